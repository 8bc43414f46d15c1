/*
 * Keeps a marker hidden at zero scale until Play pops it to full size, punches it, then squashes
 * its height to zero over the second half of animationLength.
 */
using UnityEngine;

public class Checkmark : MonoBehaviour {
    public float animationLength = 1f;

    void Start () {
        transform.localScale = Vector3.zero;    
    }

    public void Play() {
        transform.localScale = Vector3.one;
        iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one * 0.25f, "time", animationLength / 2f));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 0), "time", animationLength / 2f, "delay", animationLength / 2f, "easetype", iTween.EaseType.easeInQuart));
    }
}
