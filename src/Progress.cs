/*
 * Animates an Image toward a target sprite frame. SetProgress and Reset choose the target index,
 * and Update steps the shown frame toward it by animationSpeed each frame, clamping at the target
 * and punching the scale on arrival.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class Progress : MonoBehaviour {

    private Image image;
    private int currentFrame;

    public int animationSpeed = 1;

    public List<Sprite> frames;
    private int lerpToFrame = 0;

    // Use this for initialization
    void Start() {
        image = GetComponent<Image>();
        
    }
	
	// Update is called once per frame
	void Update () {
        if (currentFrame < lerpToFrame) {
            currentFrame += animationSpeed;
            if (currentFrame > lerpToFrame) {
                currentFrame = lerpToFrame;
            }
        } else if (currentFrame > lerpToFrame) {
            currentFrame -= animationSpeed;
            if (currentFrame < lerpToFrame) {
                currentFrame = lerpToFrame;
            }
        }
        if (image.sprite != frames[currentFrame]) {
            image.sprite = frames[currentFrame];
            // The punch fires only on the frame where the sprite changes onto the target index.
            if (currentFrame == lerpToFrame) { 
                iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one * 0.1f,
                                                      "time", 0.5f));
            }
        }
    }

    public void SetProgress(float percentage) {
        if (percentage > 1) {
            percentage = 1f;
        }
        // Maps 0..1 onto the frame indices, rounding to the nearest; with 11 frames, 0.37 gives
        // 3.7 and so index 4.
        lerpToFrame = System.Convert.ToInt32(percentage * (frames.Count - 1));
    }

    public void Reset() {
        lerpToFrame = 0;
    }
}
