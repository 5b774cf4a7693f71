/*
 * Instance searches loaded scenes for an object of type T on first use and caches it; OnDestroy
 * clears the cache, so later access searches again.
 */
using DravaRix;
using Sirenix.OdinInspector;
using UnityEngine;


public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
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
