/*
 * Removes its own game object after duration seconds, or immediately when duration is zero or
 * negative.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour {
    public float duration;

    void Start() {
        if (duration > 0)
            Invoke("DestroySelf", duration);
        else
            Destroy(gameObject);
    }

    void DestroySelf() {
        Destroy(gameObject);
    }
}
