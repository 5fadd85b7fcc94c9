/*
 * Generic lazy singleton. Instance returns the cached component, or else the first T found in the
 * scene. If there is none, it logs an error and creates a GameObject named after T with T added.
 */
using UnityEngine;

/// <summary>
/// シングルトンを継承して作られたクラスで共通して呼ばれるもの
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour
    where T : MonoBehaviour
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
                    Debug.LogError(typeof(T) + "is nothing");
                    var obj = new GameObject();
                    instance = obj.AddComponent<T>();
                    obj.name = typeof(T).ToString();
                }
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        CheckInstance();
    }

    protected bool CheckInstance()
    {
        if (this == Instance)
        {
            return true;
        }
        // Only the duplicate component is destroyed, not its GameObject. Subclasses that override
        // Awake must call base.Awake to keep this check.
        Destroy(this);
        return false;
    }
}
