/*
 * Keeps a static pool of UI objects. InitObj registers scene objects as templates under a shared
 * PACKAGE parent; Getobj returns an inactive pooled object with the asked name or else clones a
 * template into the pool; RecycleObj deactivates an object and puts it back. Objects are matched
 * by GameObject name, which PackageItem restores on disable. Templates are not handed out or
 * recycled themselves.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 缓存管理接口，给lua使用
/// </summary>
public class PackageManager : MonoBehaviour
{

    /// <summary>当需要实列化物体时，先访问包，看是否存在，读到obj取出，如果不存在则在新创建，存到表里</summary>
    static List<RectTransform> packobj = new List<RectTransform>();

    /// <summary>初始化过的模板物体，在需要时从这里复制</summary>
    static List<GameObject> oldSave = new List<GameObject>();

    /// <summary>
    /// Grows by one per new template before use, so templates sit 200 units apart in x at y 10000:
    /// the first at x 400, the next at 600.
    /// </summary>
    static int count = 1;

    static Transform objparent = null;


    public static RectTransform Getobj(string _name)
    {
        if (packobj.Count > 0)
        {
            for (int i = 0; i < packobj.Count; i++)
            {
                if (packobj[i] != null)
                {
                    // An object set inactive counts as free; one in use under a hidden parent does not.
                    if (packobj[i].name.Equals(_name) && !packobj[i].gameObject.activeSelf && packobj[i].gameObject)
                    {
                        return packobj[i];
                    }
                }
            }
        }



        //在池子里没有，需要到模板列表里面去寻找
        for (int i = 0; i < oldSave.Count; i++)
        {
            if (oldSave[i].name.Equals(_name))
            {
                GameObject _tmpobj = GameObject.Instantiate(oldSave[i]);
                _tmpobj.transform.SetParent(objparent);
                _tmpobj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                _tmpobj.name = _name;
                // The clone joins the pool now, so after it is recycled or deactivated later calls
                // can reuse it.
                packobj.Add(_tmpobj.GetComponent<RectTransform>());
                return _tmpobj.GetComponent<RectTransform>();
            }
        }

        return null;
    }

    /// <summary>在在编辑器当中保存的物体需要初始化路径</summary>
    /// <param name="_obj"></param>
    public static void InitObj(GameObject _obj)
    {
        if (objparent == null)
        {
            // Looked up on the first call only; if that path does not exist, .transform throws.
            objparent = GameObject.Find("UIS/Canvas/Panel/PACKAGE").transform;
        }
        if (!oldSave.Contains(_obj))
        {
            count++;
            _obj.transform.SetParent(objparent);
            _obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            _obj.transform.localPosition = new Vector3(count * 200, 10000, 1);
            // The PackageItem keeps the template's name, which each clone inherits and restores on
            // disable.
            PackageItem _item = _obj.AddComponent<PackageItem>();
            _item.objName = _obj.name;
            oldSave.Add(_obj);
        }
    }

    /// <summary>回收物体</summary>
    /// <param name="_obj"></param>
    public static void RecycleObj(GameObject _obj)
    {
        // Templates are refused so they stay available for cloning.
        if (_obj == null || oldSave.Contains(_obj))
        {
            return;
        }
        // Getobj hands out again any pooled object of the same name that is inactive.
        _obj.SetActive(false);
        _obj.transform.SetParent(objparent);
        RectTransform rt = _obj.GetComponent<RectTransform>();
        // Objects without a RectTransform are deactivated but not pooled; ones already pooled are
        // not added twice.
        if (rt != null && !packobj.Contains(rt))
        {
            packobj.Add(rt);
        }
    }
}
