/*
 * Forwards pointer down, up and click on this UI object to the Lua function CallUIEvent, passing
 * the event kind with the panel and control names set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class UnityButtonToLua : MonoBehaviour,IPointerClickHandler,IPointerDownHandler,IPointerUpHandler
{
    public string m_panelName;
    public string m_CtrlName;
    void Start()
    {
    }

    #region IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    public void OnPointerClick(PointerEventData eventData)
    {
        //触发方式：lua给物件绑定方法、指定触发方，指定触发方面板名称
        UnityToLua.CallLua("CallUIEvent", "Click", m_panelName, m_CtrlName);

        // Only a click plays the UI sound; down and up are forwarded silently.
        SoundControl.PlaySound("sound_ui_click");
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        UnityToLua.CallLua("CallUIEvent", "Down", m_panelName, m_CtrlName);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        UnityToLua.CallLua("CallUIEvent", "Up", m_panelName, m_CtrlName);
    }
    #endregion
}
