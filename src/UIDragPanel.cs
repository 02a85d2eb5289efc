/*
 * While dragging, moves DragObj so that its place within LimitRect mirrors the pointer's place on
 * screen; without LimitRect nothing moves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[AddComponentMenu("FENVEVEX/公用函数/拖动UIDragPanel")]
public class UIDragPanel : MonoBehaviour, IDragHandler, IPointerDownHandler,IEventSystemHandler
{
    [Header("限制区域")]
    public RectTransform LimitRect;//限制UI移动区域
    public RectTransform DragObj;
    Vector2 vec;

    public void OnPointerDown(PointerEventData data)
    {
    }
    // 拖动位置限定在某个区域
    public void OnDrag(PointerEventData data)
    {
        if(LimitRect!=null)
        {
            // The mouse position becomes a screen fraction scaled to LimitRect's size, then
            // clamped to that range. For example, (960,540) on 1920 by 1080 with a 400 by 300 rect
            // gives (200,150).
            vec = new Vector2(Input.mousePosition.x/(Screen.width*1.0f), Input.mousePosition.y / (Screen.height*1.0f));
            DragObj.anchoredPosition = new Vector2(LimitRect.sizeDelta.x*vec.x, LimitRect.sizeDelta.y * vec.y);
            DragObj.localPosition = new Vector2(Mathf.Clamp(DragObj.localPosition.x, 0, LimitRect.sizeDelta.x), Mathf.Clamp(DragObj.localPosition.y, 0, LimitRect.sizeDelta.y));
        }
        
    }
    
    
}
