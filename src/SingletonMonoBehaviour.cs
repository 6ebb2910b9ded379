/*
 * Gives each subclass T a single shared instance. Instance finds one in the scene when the static
 * field is still null. Awake registers the first object to wake up. Any other object that wakes
 * later and is not the stored instance is removed.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindAnyObjectByType(typeof(T));
            }

            return instance;
        }
    }

    private void Awake()
    {
        CheckInstance();
    }

    // 既に存在する場合、GameObjectを削除
    // true: instanceが無い、または Awake() した GameObject を instance とする場合
    // false: Awake() した GameObject を削除する場合
    protected bool CheckInstance()
    {
        if (instance == null)
        {
            instance = (T)this;
            return true;
        }
        else if (Instance == this)
        {
            return true;
        }
        else if (this == Instance)
        {
            return true;
        }

        // The duplicate removes its whole GameObject, not just this component, so any other
        // components on it go too.
        Destroy(gameObject);
        return false;
    }
}
