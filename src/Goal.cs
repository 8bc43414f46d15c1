/*
 * Tracks one goal's colour and shield. Update redraws the goal sprite every frame, dimmed while
 * the game manager reports no active goal, and pushes this component's shield settings and
 * regeneration time onto the Shield. ResetShield requests a block reset that is carried out on the
 * first Update in which the game is in its countdown state. SetColor shows a temporary colour and
 * restores the given original after a delay.
 */
using UnityEngine;

public class Goal : MonoBehaviour {
    public Shield shield;
    public SpriteRenderer sprite;
    public SpriteRenderer background;
    public bool playWithShield;
    public Color backgroundColor;
    public GameObject blocks;

    public float ShieldDuration {
        set { shieldDuration = value; }
    }

    private Color originalColor;
    private IHasGoal hasGoal;
    private Game game;
    private bool resetBlocks = false;
    private float shieldDuration = 6f;

    public Color Color { get; set; }
    
    void Start () {
        var gameManager = GameObject.Find("Game Manager");
        game = gameManager.GetComponent<Game>();
        hasGoal = gameManager.GetComponent<IHasGoal>();
        shield.disabled = true;
    }

    public void ResetShield() {
        resetBlocks = true;
        if (playWithShield)
            shield.Reset();
    }

    /// <summary>
    /// Invoke schedules the restore by method name; if called again before it fires, every pending
    /// restore applies the most recent originalColor.
    /// </summary>
    public void SetColor(Color tempColor, Color originalColor, float duration) {
        this.originalColor = originalColor;
        Color = tempColor;
        Invoke("SetToOriginalColor", duration);
    }

    void SetToOriginalColor() {
        Color = originalColor;
    }

    /// <summary>
    /// The punch axis follows the shield's orientation: a vertical shield punches the sprite along
    /// x, a horizontal one along y.
    /// </summary>
    public void ScoreGoal() {
        if (shield.isVertical)
            iTween.PunchScale(sprite.gameObject, iTween.Hash("x", 2f, "time", 2f));
        else
            iTween.PunchScale(sprite.gameObject, iTween.Hash("y", 2f, "time", 2f));
    }
    
    void Update () {
        shield.disabled = !playWithShield;

        shield.RegenTime = shieldDuration;

        if (!hasGoal.GoalActive()) {
            float brightness = 0.65f;
            float tint = 0.1f;
            // Dims the colour: each channel drops by 0.1 and is then scaled by 0.65, so a red
            // channel of 1.0 becomes 0.585.
            sprite.color = new Color((Color.r - tint) * brightness, (Color.g - tint) * brightness, (Color.b - tint) * brightness, 1);
            background.color = backgroundColor;
        }
        else {
            sprite.color = new Color(Color.r, Color.g, Color.b, 1);
            background.color = backgroundColor;
        }

        // The flag persists until a countdown frame arrives, so a reset requested mid-game waits
        // for the next countdown; blocks are expected as the first two children of the blocks
        // object, each holding Block components.
        if (resetBlocks)
            if (game != null && game.StateIsCountdown() && blocks != null) {
                resetBlocks = false;
                
                foreach (Transform block in blocks.transform.GetChild(0))
                    block.GetComponent<Block>().Reset();
                foreach (Transform block in blocks.transform.GetChild(1))
                    block.GetComponent<Block>().Reset();
        }
	}

    public void RegenerateShield() {
        shield.RegenerateShield();
    }
}
