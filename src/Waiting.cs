using UnityEngine;

public class Waiting : MonoBehaviour
{
    public GameObject obj;
    static GameObject tager;

    void Start()
    {
        tager = obj;
    }
    public static void WaitStatus(bool T)
    {
        if (T)
        {
            if (tager != null)
            {
                tager.SetActive(true);
            }
        }
        else
        {
            if (tager != null)
            {
                tager.SetActive(false);
            }
        }
    }
}
