/*
 * Lazily resolves one component per subclass type: the first Instance read looks for an existing
 * one in the scene. Otherwise it adds the component to a GameObject named after the type, found or
 * newly created, and marks that object persistent.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    //获取一个唯一的实例  
    protected static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                // With duplicates, the first one found is kept and returned after logging.
                if (FindObjectsOfType<T>().Length>1)
                {
                    Debug.Log("该类型存在不止一个");
                    return _instance;
                }
                if (_instance==null)
                {
                    ///DontDestroyOnLoad 不会把挂载的子物体一起删除
                    string instanceName = typeof(T).Name;
                    GameObject instanceObject = GameObject.Find(instanceName);
                    if (instanceObject == null)
                    {
                        instanceObject = new GameObject(instanceName);
                    }
                    _instance = instanceObject.AddComponent<T>();
                    DontDestroyOnLoad(instanceObject);
                }
            }

            return _instance;
        }
    }
}
