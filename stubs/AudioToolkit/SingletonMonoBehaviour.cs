// Stand-in for the audio toolkit's SingletonMonoBehaviour<T>. A stand-in: the first component of
// type T to wake registers itself as the instance; a lookup finds a live one if none registered.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    /// <summary>The live instance, or null when none exists.</summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public static bool DoesInstanceExist()
    {
        return Instance != null;
    }

    protected virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }

    protected virtual void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
        {
            instance = null;
        }
    }
}
