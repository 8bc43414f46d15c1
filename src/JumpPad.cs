/*
 * Plays a squash-and-stretch punch on the pad's sprite each time Bounce is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JumpPad : MonoBehaviour
{
    public SpriteRenderer sprite;
    
    private Vector3 originalScale;
    // Start is called before the first frame update
    void Start()
    {
        originalScale = sprite.transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Bounce()
    {
        StartCoroutine(PunchSprite());
    }

    /// <summary>
    /// Stopping the old tween and restoring the saved scale first keeps repeated bounces from
    /// compounding the scale. The short realtime wait lets the stop finish before the new punch
    /// begins.
    /// </summary>
    IEnumerator PunchSprite()
    {
        iTween.Stop(sprite.gameObject);
        sprite.transform.localScale = originalScale;
        yield return new WaitForSecondsRealtime(0.01f);
        iTween.PunchScale(sprite.gameObject, iTween.Hash("amount", new Vector3(0.05f, 0.1f, 0), "time", 1f));
    }
}
