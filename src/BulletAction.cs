/*
 * Moves a UI bullet forward each frame inside a fixed rectangle and reflects its heading off the
 * edges. While a target is set, it steers toward that target until the target dies or leaves its
 * area. A trigger hit on the target, or on anything when no target is set, reports the hit to Lua
 * for the player's own bullets, spawns an impact effect and deactivates the object. OnDisable
 * clears the target, so a reactivated bullet starts untargeted.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletAction : MonoBehaviour {
	public GameObject TargObj;

	RectTransform my, rectT;
    public string LuaFuc = "OnBulletHitFish";
    public bool others;
    public Image image;
    public Sprite[] bulletSprites;
    private FishAction FA;
    Vector3 point;
	
	void Start () {
		my = transform.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		//--碰到边框
		if(my.anchoredPosition3D.x > 568  || my.anchoredPosition3D.x <-568){
			// Reflects the yaw across a side wall, so a heading of 30° becomes 330°. The position
			// is then clamped to the edge and the test is strictly greater, so the flip happens
			// once per contact rather than every frame.
			my.transform.localEulerAngles = new Vector3(0,360-transform.localEulerAngles.y,0);
		}
		if(my.anchoredPosition3D.z > 320 || my.anchoredPosition3D.z <-320 ) {
            // Reflects the yaw across the top or bottom wall, so a heading of 30° becomes 150°.
            my.transform.localEulerAngles = new Vector3(0,180-transform.localEulerAngles.y,0);
		}

		if(my.localEulerAngles.x != 0 )  {
            my.transform.localEulerAngles= new Vector3(0,my.transform.localEulerAngles.y,0);//==,防止撞击出现偏移
		}
		//限制在屏幕内
		my.anchoredPosition3D = new Vector3(Mathf.Clamp(my.anchoredPosition3D.x,-568,568), 0 ,Mathf.Clamp(my.anchoredPosition3D.z,-320,320)); //必须执行

		// Moves 80 units per second along the bullet's own forward axis, so the reflected or
		// steered yaw sets the direction.
		transform.Translate(Vector3.forward * 80 * Time.deltaTime);
		//基于已发射子弹，追踪目标运动
        if (TargObj != null )
        {

            // The target's components are looked up once and cached until the target is dropped.
            if (FA == null) { FA = TargObj.GetComponent<FishAction>(); }
            if (rectT == null) { rectT = TargObj.GetComponent<RectTransform>(); }
            // The target is dropped when it is dead or its anchored position leaves 1..1135 on x
            // or 1..639 on z; the early return also skips this frame's sprite update.
            if (FA.isDie || rectT.anchoredPosition3D.x < 1 || rectT.anchoredPosition3D.x > 1135 || rectT.anchoredPosition3D.z < 1 || rectT.anchoredPosition3D.z > 639)
            {
                TargObj = null;
                rectT = null;
                FA = null;
                return;
            }
            else
            {
                // Looks at the target at the bullet's own height, so only the yaw turns.
                transform.LookAt(new Vector3(TargObj.transform.position.x, transform.position.y, TargObj.transform.position.z));
            }
		}

        if (others)////-- 他人子弹图片资源
        {
            // bulletSprites needs at least two entries: index 0 for own bullets and index 1 for
            // others.
            image.sprite = bulletSprites[1];
        }
        else
        {
            image.sprite = bulletSprites[0]; //--自己的子弹图片资源
        }
	}



void OnTriggerEnter(Collider hit)
{
    if (TargObj != null)
    {
        // With a target locked, contacts with any other collider are ignored and the bullet flies
        // on.
        if (hit.gameObject.Equals(TargObj))
        {
            //--若碰到的和其自动锁定的目标同一个
            if (!others) {
                // Lua gets the bullet's object name and the hit object; other players' bullets
                // only disappear.
                UnityToLua.CallLua(LuaFuc, my.name, hit.gameObject);            
            }
            TargObj = null;
            FA = null;
            ToDisable();
        }
    }
    else
    {
        // Without a target, the first trigger contact ends the bullet; a Lua error is logged and
        // the bullet is still disabled.
        try
        {
            if(!others && hit.gameObject != null)
            {
                UnityToLua.CallLua(LuaFuc, my.name, hit.gameObject);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }
        TargObj = null;
        FA = null;
        ToDisable();
    }

}


void ToDisable()
{
    try
    {
        // Spawns the impact effect at the bullet's current anchored position; any failure is
        // ignored so the deactivation below still runs.
        UnityToLua.CreatResouce("TX_bullet", "UIS/Canvas/Panel/Bullets", my.anchoredPosition3D.ToString(), "(1, 1, 1)", "(0,0,0)", true);     //子弹撞击动画
    }
    catch
    {

    }

        gameObject.SetActive(false);
}


void OnDisable(){
         TargObj = null;
         FA = null;
        rectT = null;
}
}
