/*
 * Resets the object's name to its template name whenever it is disabled, so PackageManager.Getobj
 * can find it by that name again.
 */
using UnityEngine;

/// <summary>需要回收的对象会挂这个脚本控制</summary>
public class PackageItem : MonoBehaviour
{
    public string objName;

    void OnDisable()
    {
        gameObject.name = objName;
    }


    void Recycle()
    {
        PackageManager.RecycleObj(gameObject);
    }

}
