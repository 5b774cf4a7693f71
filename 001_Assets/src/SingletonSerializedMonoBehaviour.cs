/*
 * Same lazy singleton lookup as the plain variant, but for Odin SerializedMonoBehaviour types:
 * Instance finds and caches an object of T, and OnDestroy clears it.
 */
using DravaRix;
using Sirenix.OdinInspector;
using UnityEngine;


public class SingletonSerializedMonoBehaviour<T> : SerializedMonoBehaviour where T : SerializedMonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = GameObject.FindObjectOfType<T>();

            return _instance;
        }
    }

    public virtual void OnDestroy()
    {
        _instance = null;
    }
}
