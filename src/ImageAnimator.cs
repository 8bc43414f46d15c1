/*
 * Cycles a UI Image through a list of sprite frames, holding each for secondsPerFrame times its
 * own length. Start caches the Image, and Update then swaps the sprite whenever it differs from
 * the current frame. Once the elapsed time passes that frame's duration, Update moves to the next
 * frame, and in PingPong mode it reverses direction at either end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageAnimator : MonoBehaviour {

    public enum AnimationType {
        Loop,
        PingPong
    }

    [System.Serializable]
    public class Frame {
        public Sprite image;
        /// <summary>
        /// Multiplier on secondsPerFrame: with 0.5 seconds per frame and length 2, this frame stays
        /// up until more than 1 second has elapsed.
        /// </summary>
        public float length = 1;
    }

    private Image image;

    private int currentFrame;
    private float elapsedTime;

    public List<Frame> frames;

    public float secondsPerFrame = 1;
    public AnimationType animationType;

    private bool forward = true;

    private void Start() {
        image = GetComponent<Image>();
    }

    private void Update() {
        if (!image.sprite.Equals(frames[currentFrame].image)) {
            image.sprite = frames[currentFrame].image;
        }

        float frameLength = frames[currentFrame].length;

        if (elapsedTime > (secondsPerFrame * frameLength)) {
            // Reset to 0 rather than reduced, so any time past the frame's duration is dropped.
            elapsedTime = 0;
            if (forward) {
                if ((currentFrame + 1) < frames.Count) {
                    currentFrame++;
                } else {
                    if (animationType == AnimationType.Loop) {
                        currentFrame = 0;
                    } else if (animationType == AnimationType.PingPong) {
                        // With three frames the order is 0, 1, 2, 1, 0, 1, 2; with one frame
                        // Mathf.Max keeps the index at 0.
                        forward = false;
                        currentFrame = Mathf.Max(currentFrame - 1, 0);
                    }
                }
            } else {
                if ((currentFrame - 1) >= 0) {
                    currentFrame--;
                } else {
                    if (animationType == AnimationType.Loop) {
                        currentFrame = 0;
                    } else if (animationType == AnimationType.PingPong) {
                        forward = true;
                        currentFrame = Mathf.Min(currentFrame + 1, frames.Count - 1);
                    }
                }
            }
        }
        elapsedTime += Time.deltaTime;
    }
}
