/*
 * Switches a background Image between its starting sprite and unselectedBackground: Start saves
 * the original sprite, Active sets the flag, and Update applies the matching sprite every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubStep : MonoBehaviour {

    public Sprite unselectedBackground;
    public Image background;

    private Sprite original;
    private bool setActive;

    private bool active = true;

    // Use this for initialization
    void Start() {
        original = background.sprite;
    }

    // Update is called once per frame
    void Update() {
        if (active) {
            background.sprite = original;
        } else {
            background.sprite = unselectedBackground;
        }
    }

    public void Active(bool state) {
        active = state;
    }
}
