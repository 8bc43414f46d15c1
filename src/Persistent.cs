/*
 * Base for components that outlive scene loads: Awake keeps the object across scenes, publishes it
 * as the static instance and subscribes OnSceneLoaded, which OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class Persistent<T>: MonoBehaviour
{
    public static T instance;

    protected void Awake()
    {
        DontDestroyOnLoad(this);
        instance = gameObject.GetComponent<T>();
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    virtual public void OnSceneLoaded(Scene scene, LoadSceneMode mode) {}
}
