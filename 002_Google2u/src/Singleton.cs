/*
 * Helpers that keep one instance per type in a static field.
 */
using UnityEngine;

public class Singleton
{
    /// <summary>
    /// Claims the static slot when it is empty and returns true; otherwise destroys the new
    /// instance's game object and returns false, leaving the slot unchanged.
    /// </summary>
    public static bool Make<T>(T _this, ref T _s) where T : MonoBehaviour
    {
        if (_s == null)
        {
            _s = _this;
            return true;
        }
        Debug.Log("Rejecting singleton of type " + typeof(T));

        if (_s as MonoBehaviour != null)
        {
            GameObject.Destroy(_this.gameObject);
        }

        return false;
    }

    public static void Destroy<T>(T _this, ref T _s) where T : MonoBehaviour
    {
        _s = null;
        GameObject.Destroy(_this.gameObject);
    }
}
