/*
 * Drives a pooled fish: while alive it moves forward each frame, eases its rotation toward
 * tagerRotation, and reports itself to Lua and deactivates once it leaves a fixed box in local x
 * and z. Two clicks within a 2-second window go to Lua as a double click. Press and release are
 * forwarded as the back-button events of the fight panel. BeDie disables the collider and plays a
 * die animation before hiding, and OnEnable turns the collider back on and clears the die flag
 * when the fish is reused.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class FishAction : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    //目标方向向量
    public Vector3 tagerRotation;
    //当前方向向量
    private Vector3 rotation;
    //动画组件
    private Transform my;
    private Animator Am;

    public float moveSpeed = 0.01f;
    public float rotateSpeed = 0.01f;
    /// <summary>
    /// Starts true and is never cleared here, so the fish stays still until outside code sets it to
    /// false.
    /// </summary>
    public bool isDie = true;

    void Update()
    {
        Move();
    }

    public void Move()
    {
        if (isDie)
        {
            return;
        }
        //前进
        my.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
        //翻转平滑过渡
        my.localRotation = Quaternion.Lerp(my.localRotation, Quaternion.Euler(tagerRotation), rotateSpeed * Time.deltaTime);
        // Outside these bounds the fish is removed; its object name must be an integer, or
        // int.Parse throws.
        if (my.localPosition.x < -1736 || my.localPosition.x > 2872 || my.localPosition.z < -1280 || my.localPosition.z > 1880)
        {
            UnityToLua.CallLua("OnFishDie", int.Parse(my.name), "0");
            gameObject.SetActive(false);
        }
        // The double-click window counts down in unscaled time, and only while the fish is alive
        // and moving.
        if (clickdis > 0)
        {
            clickdis -= Time.unscaledDeltaTime;
        }
    }
    private float clickdis;
    public void OnPointerClick(PointerEventData eventData)
    {
        // A click inside the window fires the double-click call and closes the window; any other
        // click opens a new 2-second window.
        if (clickdis > 0)
        {
            UnityToLua.CallLua("OnDoubleClickFish", int.Parse(my.name), gameObject);
            clickdis = 0;
        }
        else
        {
            clickdis = 2;
        }
    }
    //按连射流程
    public void OnPointerDown(PointerEventData eventData)
    {
        UnityToLua.CallLua("CallUIEvent", "Down", "FightPanel","BackPic/backbutton");
    }
    //按连射流程
    public void OnPointerUp(PointerEventData eventData)
    {
        UnityToLua.CallLua("CallUIEvent", "Up", "FightPanel", "BackPic/backbutton");
    }
    void OnEnable()
    {
        //这里防止对象池没有经过Awake和start(专业名词没记住，好像是暴死了)
        if (my == null)
        {
            my = transform;
            Am = my.GetComponentInChildren<Animator>();
        }

        //打开Collider组件
        if (Am != null && Am.parameters.Length > 0)
        {
            Am.SetBool("die", false);
        }
        GetComponent<Collider>().enabled = true;
    }
    /// <summary>
    /// 死亡待机
    /// </summary>
    public void BeDie()
    {
        GetComponent<Collider>().enabled = false;
        isDie = true;
        // With no animator parameters the fish hides at once; otherwise the die flag plays for one
        // second first.
        if (Am != null && Am.parameters.Length > 0)
        {
            Am.SetBool("die", true);
            StartCoroutine(WaitDisabled());
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator WaitDisabled()
    {
        //死亡动画时间，播放完成失效
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }

    // 用于限制所允许的视角旋转
    private float ClampAngle(float angle, float minAngle, float maxAngle)
    {
        if (angle <= -360)
        {
            angle += 360;
        }
        if (angle >= 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, minAngle, maxAngle);
    }
}
