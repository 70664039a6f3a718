using UnityEngine;

namespace CYVANO.Common.DesignPatterns
{
    /// <summary>
    /// One instance per type: the one already in the scene, else one made on first use on its own
    /// object, which lasts across scene loads.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null) CreateInstance();
                }
                return _instance;
            }
        }

        public static T CreateInstance()
        {
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }

        public virtual void Awake()
        {
            if (_instance == null) _instance = this as T;
        }
    }
}
