/*
 * Moves a monster toward a target local position and forwards clicks on it to Lua with its id.
 * MoveTo and MoveBy parse a vector string, set targetPosition and turn on needMove, and Update
 * then lerps until within 0.1 units. Spider monsters also draw a two-point white line while
 * moving. Fly and FlyGoblin types mirror horizontally to face the way they move. Clicks come
 * through an EventTrigger entry that RegisterButtonClickEvent adds once and
 * UnRegisterButtonClickEvent removes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LuaInterface;
using UnityEngine.EventSystems;


public class MonsterEvent : MonoBehaviour
{
    #region 成员变量
    private bool needMove = false;
    private Vector3 targetPosition;
    private LineRenderer lr;
    private EventTrigger.Entry entry;

    static float m_SpiderOffset = 72.0f;

    public float m_MoveSpeed = 0.01f;
    public float waitToEscapeTime = 0.0f; // 逃跑等待时间
    public int m_MonsterType; // 怪物类型
    public int m_CurHP; // 剩余生命
    public int m_Id;
    #endregion

    void Awake()
    {
    }

    void Start()
    {
        if (m_MonsterType == (int)MonsterType.Spider)
        {
            lr = GetComponent<LineRenderer>();
            if (lr != null)
            {
                lr.SetVertexCount(2); // 设置两个顶点
                lr.SetColors(Color.white, Color.white); // 设置成白色
                lr.SetWidth(0.1f, 0.1f); // 设置宽度
            }
        }
    }

    void Update()
    {
        if (needMove)
        {
            float distance = Vector3.Distance(targetPosition, transform.localPosition);
            if (distance > 0.1f)
            {
                // The lerp moves a fixed fraction of the remaining distance each frame, so the
                // monster slows near the target; speed 0.01 at 60 fps covers about 0.017% per
                // frame.
                transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, m_MoveSpeed * Time.deltaTime);//设置运动
                //只是蜘蛛鱼附加效果
                if (m_MonsterType == (int)MonsterType.Spider && lr != null)
                {
                    // The line runs between two fixed points at x 0, one at twice the screen
                    // height and one at m_SpiderOffset, both at z -100; it is set on every moving
                    // frame and left as is when movement stops.
                    Vector3 v1 = new Vector3(0.0f, Screen.height * 2, -100.0f);
                    Vector3 v2 = new Vector3(0.0f, m_SpiderOffset, -100.0f);
                    lr.SetPosition(0, v1);
                    lr.SetPosition(1, v2);
                }
            }
            else
            {
                needMove = false;
            }
        }
    }

    /// <summary>
    /// 注册鱼的点击事件
    /// </summary>
    public void RegisterButtonClickEvent()
    {
        // entry also marks registration, so repeated calls add only one listener; an EventTrigger
        // is added if the object has none.
        if (null == entry)
        {
            EventTrigger trigger = GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = this.gameObject.AddComponent<EventTrigger>();
            }
            entry = new EventTrigger.Entry();
            entry.eventID = EventTriggerType.PointerClick;
            entry.callback = new EventTrigger.TriggerEvent();

            entry.callback.AddListener(OnPointerClick);
            trigger.triggers.Add(entry);
        }
    }
    /// <summary>
    /// 注销鱼的点击事件
    /// </summary>
    public void UnRegisterButtonClickEvent()
    {
        if (null != entry)
        {
            EventTrigger trigger = GetComponent<EventTrigger>();
            trigger.triggers.Remove(entry);
            entry = null;
        }
    }
    public void OnPointerClick(BaseEventData eventData)
    {
        UnityToLua.CallLua("OnMonsterClicked", m_Id, gameObject);
    }
    public void MoveTo(string _point)
    {
        Vector3 point = MethodLibrary.StrToVec3(_point);
        // Keeps the current z, so only x and y affect the move and the distance check.
        point.z = this.transform.localPosition.z;
        float distance = Vector3.Distance(point, this.transform.localPosition);

        if (distance < 0.01)
        {
            return;
        }
        // 九鱼和十鱼，只有左右两个朝向
        if (m_MonsterType == (int)MonsterType.Fly || m_MonsterType == (int)MonsterType.FlyGoblin)
        {
            // 计算方向
            Vector3 vec = point - this.transform.localPosition;
            // Moving right mirrors with x scale -1 and moving left restores 1; a purely vertical
            // move keeps the current facing.
            if (vec.x > 0)
            {
                this.transform.localScale = new Vector3(-1, 1, 1);
            }
            else if (vec.x < 0)
            {
                this.transform.localScale = new Vector3(1, 1, 1);
            }
        }
        targetPosition = point;
        needMove = true;
    }
    public void MoveBy(string _point)
    {
        Vector3 point = MethodLibrary.StrToVec3(_point);

        // Offsets shorter than 0.1 units (squared length under 0.01) are ignored.
        if (point.sqrMagnitude < 0.01f)
        {
            return;
        }

        this.targetPosition = this.transform.localPosition + point;
        this.needMove = true;
    }
}
