using UnityEngine;

/// <summary>
/// A MonoBehaviour singleton bridged to one Java class (javaClassName) of an Android plugin.
/// </summary>
public abstract class AndroidBehaviour<T> : MonoBehaviour where T : AndroidBehaviour<T>
{
    static T _instance;

    /// <summary>
    /// The T in the scene, or a new one on its own object.
    /// </summary>
    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return _instance;
        }
    }

    protected abstract string javaClassName { get; }

    /// <summary>
    /// Calls a static method of the Java class; only Android has it, elsewhere the call is logged.
    /// </summary>
    public void CallStatic(string method, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass(javaClassName))
            {
                jc.CallStatic(method, args);
            }
        }
        else
        {
            Debug.Log("AndroidBehaviour.CallStatic(" + javaClassName + "." + method + ") needs Android");
        }
    }
}
