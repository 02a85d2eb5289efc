/*
 * Persistent bootstrap object that creates the network and timer singletons once, then each frame
 * drains queued server packets on the main thread and advances the timer.
 */
using UnityEngine;

public class ClientObject :MonoBehaviour{


    void Awake()
    {
        Application.runInBackground = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;//设置游戏App永不暂停

        DontDestroyOnLoad(gameObject);
        if (ClientConnect.Instance == null)//--生成单一实例
        {
            ClientConnect.Instance = new ClientConnect();
        }
        if (ConnectUpdate.Instance == null)//--生成单一实例
        {
            ConnectUpdate.Instance = new ConnectUpdate();
        }
        TimeControl.TC = new TimeControl();

        // Reads the stored language setting and stores 0 if reading it throws.
        try
        {
            PlayerPrefs.GetInt("Langage");
        }
        catch 
        {
            PlayerPrefs.SetInt("Langage", 0);
        }

    }
	// Update is called once per frame
	void Update () 
    {
       SocketReceive.UpdateDo();//--运算接收到数据
       TimeControl.TC.UpdateTick();
	} 

    void OnApplicationQuit()
    {
        UIDebug.Log("OnApplicationQuit 游戏断开连接！");
        ClientConnect.Instance.DisConnect(true);
    }
}
