/*
 * Publishes the inspector's obj through a static field so WaitStatus can show or hide it from
 * anywhere. WaitStatus does nothing until some instance's Start has run, and the last instance to
 * start sets the target.
 */
using UnityEngine;

public class Waiting : MonoBehaviour
{
    public GameObject obj;
    static GameObject target;

    void Start()
    {
        target = obj;
    }
    public static void WaitStatus(bool show)
    {
        if (show)
        {
            if (target != null)
            {
                target.SetActive(true);
            }
        }
        else
        {
            if (target != null)
            {
                target.SetActive(false);
            }
        }
    }
}
