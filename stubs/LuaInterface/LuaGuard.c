/* Stand-in part of ToLua's native library: a C# function that Lua calls ends its error after it has returned,
   and the Lua error is raised here, in C. NLua raises it from inside C# (lua_error, a longjmp over .NET frames),
   which .NET on Linux does not survive. KeraLua loads Lua 5.4 through this library, which needs liblua54.so: its
   lua_pushcclosure puts every C# function behind guard_call, and its lua_error, called from C# inside such a
   function, only marks the error; LuaState.cs hands in the C# side (call). */
#include <dlfcn.h>

typedef struct lua_State lua_State;
typedef int (*lua_CFunction)(lua_State *L);

#define LUA_REGISTRYINDEX (-1000000 - 1000)
#define lua_upvalueindex(i) (LUA_REGISTRYINDEX - (i))

void lua_pushlightuserdata(lua_State *L, void *p);
void *lua_touserdata(lua_State *L, int idx);

static int (*real_error)(lua_State *L);
static void (*real_pushcclosure)(lua_State *L, lua_CFunction f, int n);
static int (*call)(lua_State *L, lua_CFunction f, int *raised);
static __thread int *raised;

void luaguard_init(int (*csharp_call)(lua_State *L, lua_CFunction f, int *raised))
{
    void *lua = dlopen("liblua54.so", RTLD_LAZY | RTLD_NOLOAD);
    real_error = (int (*)(lua_State *))dlsym(lua, "lua_error");
    real_pushcclosure = (void (*)(lua_State *, lua_CFunction, int))dlsym(lua, "lua_pushcclosure");
    call = csharp_call;
}

/* C# returns the number of results, or -1 with the error value on top of the stack. */
static int guard_call(lua_State *L)
{
    int flag = 0;
    int *outer = raised;
    raised = &flag;
    int n = call(L, (lua_CFunction)lua_touserdata(L, lua_upvalueindex(1)), &flag);
    raised = outer;
    return n < 0 ? real_error(L) : n;
}

void lua_pushcclosure(lua_State *L, lua_CFunction f, int n)
{
    if (n != 0 || call == 0)
    {
        real_pushcclosure(L, f, n);
        return;
    }
    lua_pushlightuserdata(L, (void *)f);
    real_pushcclosure(L, guard_call, 1);
}

int lua_error(lua_State *L)
{
    if (raised == 0)
    {
        return real_error(L);
    }
    *raised = 1;
    return 0;
}
