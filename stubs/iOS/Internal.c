/* Stand-in for the iOS player's native functions imported from "__Internal" (store, WeChat, SDK, HTTPDNS). */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/utsname.h>
#include <unistd.h>

static char last_call[1024];
static char *user_data;

/* Strings handed to .NET are freed by the marshaller with free(): always give a malloc'd copy. */
static char *copy(const char *s) { return strdup(s ? s : ""); }

static void keep(char **field, const char *s) { free(*field); *field = copy(s); }

/* Each call is logged and kept as the last call (billing and sign-in requests are only recorded). */
static void record(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(last_call, sizeof last_call, fmt, ap);
    va_end(ap);
    printf("[iOS] %s\n", last_call);
    fflush(stdout);
}

char *InternalLastCall(void) { return copy(last_call); }

/* UnitySendMessage: the engine stand-in hands its function over when it loads this library. */
static void (*send_message)(const char *object, const char *method, const char *text);
void InternalSetSendMessage(void (*fn)(const char *, const char *, const char *)) { send_message = fn; }
static void answer(const char *object, const char *method, const char *text)
{
    if (send_message)
        send_message(object, method, text);
}

/* Store (PurchaseManager): no product is available and nothing is bought. */
void InitIAPManager(void) { record("InitIAPManager()"); }
int IsProductAvailable(void) { record("IsProductAvailable()"); return 0; }
void RequstProductInfo(const char *s) { record("RequstProductInfo(%s)", s); }
void BuyProduct(const char *s) { record("BuyProduct(%s)", s); }
void setOrderid(const char *s) { record("setOrderid(%s)", s); }
void setAppleID(const char *s) { record("setAppleID(%s)", s); }

/* WeChat: no WeChat app here; requests are recorded, login answers "not installed" (0), shares end cancelled (-2). */
void IOSWXLogin(const char *callback) { record("IOSWXLogin(%s)", callback); answer(callback, "WXCallBack", "0"); }
void IOSWXImgShare(int scene, const char *path)
{
    record("IOSWXImgShare(%d, %s)", scene, path);
    answer("_GameObject_", "WXShareResult", "-2");
}
void IOSWXWebShare(int scene, const char *title, const char *description, const char *url)
{
    record("IOSWXWebShare(%d, %s, %s, %s)", scene, title, description, url);
    answer("_GameObject_", "WXShareResult", "-2");
}
void IOSWXTextShare(int scene, const char *text)
{
    record("IOSWXTextShare(%d, %s)", scene, text);
    answer("_GameObject_", "WXShareResult", "-2");
}
void Unity2OC(const char *json) { record("Unity2OC(%s)", json); }
int CheckWeChatUseable(void) { record("CheckWeChatUseable()"); return 0; }

/* SDK (XcodeSDK): user data kept in memory, device info of this machine, HTTPDNS gives the URL back. */
void SDKInit(const char *callbackPath)
{
    record("SDKInit(%s)", callbackPath);
    answer(callbackPath, "GetUserDataCallBack", user_data ? user_data : "");
}
void PressTestButton(void) { record("PressTestButton()"); }
void SaveUserData(const char *data) { keep(&user_data, data); record("SaveUserData(%s)", data); }
char *GetUserData(void) { return copy(user_data); }

char *DeletUserData(void)
{
    char *old = copy(user_data);
    free(user_data);
    user_data = NULL;
    record("DeletUserData()");
    return old;
}

char *GetIOSDevices(void)
{
    struct utsname u;
    char buf[600];
    uname(&u);
    snprintf(buf, sizeof buf, "{\"model\":\"%s\",\"os\":\"%s %s\",\"cpu\":\"%s\",\"cores\":%ld}",
             u.nodename, u.sysname, u.release, u.machine, sysconf(_SC_NPROCESSORS_ONLN));
    return copy(buf);
}

void SetHTTPDNSHostFilterIOS(const char *preResolve, const char *degradation)
{
    record("SetHTTPDNSHostFilterIOS(%s, %s)", preResolve, degradation);
}

char *GetIpByHTTPDNSAsyncIOS(const char *url) { return copy(url); }
