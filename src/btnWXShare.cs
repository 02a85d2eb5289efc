using UnityEngine;

public class btnWXShare : MonoBehaviour {

    public PurchaseManager puch;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <param name="index">0微信好友 1微信朋友圈 2微信收藏</param>
    /// <param name="title">分享标题</param>
    /// <param name="descript">分享描述</param>
    /// <param name="url">分享url</param>
    public void btnClick(int index,string title,string descript,string url) {
        // The native share functions exist only in the iPhone player, so on other platforms the
        // click does nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            PurchaseManager.GetInstance().IOSWXSHAREWEB(index,title,descript,url);
        }
    }
}
