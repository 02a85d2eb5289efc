/*
 * Fills a loading bar from 0 to 1 at 0.02 per frame, so 50 frames, updating the slider and a
 * whole-percent label. Once full, it calls the Lua finish handler every frame while
 * bNeedSendFinishMsg stays true.
 */
using UnityEngine;
using UnityEngine.UI;

public class BYUpdateAssets : MonoBehaviour
{
    public Slider progress;
    public Text progressNum;
    private float pNum;
    public bool bNeedSendFinishMsg = true;

    void Start()
    {
    }
    void Update()
    {
        // lua脚本不再监听C#发出message，改用回调方式
        if (pNum >= 1f && bNeedSendFinishMsg)
        {
            UnityToLua.CallLua("CallUIEvent", "Click", "LoadingPanel", "OnFinishUpdata");
            return;
        }
        pNum = Mathf.MoveTowards(pNum, 1f, 0.02f);
        progress.value = pNum;
        progressNum.text = (int)(pNum * 100) + "%";
    }
}
