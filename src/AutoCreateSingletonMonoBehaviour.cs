/*
 * Lazily supplies one component of type T. The first read of Instance looks for an existing T in
 * the scene, or else creates a new GameObject named after the type and adds T to it, then caches
 * the result in a static field. OnDestroy empties that cache, so the next read searches again.
 */
using UnityEngine;

public class AutoCreateSingletonMonoBehaviour<T>
    : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));

                if (instance == null)
                {
                    Debug.Log("create singleton object: " + typeof(T).Name);

                    var obj = new GameObject();
                    obj.name = typeof(T).Name;
                    instance = obj.AddComponent<T>();

                    if (instance == null)
                    {
                        Debug.LogWarning("can't find singleton object: " + typeof(T).Name);
                        Debug.LogError("can't create singleton object: " + typeof(T).Name);
                        return null;
                    }
                    else
                    {
                        return instance;
                    }
                }
            }

            return instance;
        }
    }

    public virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Returns true and destroys this GameObject when the cached instance is a different object. If
    /// nothing is cached yet, reading Instance here may find and cache this object or another one.
    /// </summary>
    protected bool CheckInstance()
    {
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike Instance, reading Exists never searches for or creates an object.
    /// </summary>
    public static bool Exists
    {
        get { return (instance != null); }
    }
}
