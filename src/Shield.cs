/*
 * Manages a breakable goal shield whose visibility and collider follow the game state. When a ball
 * touches it, the collider is turned off, a bulge-and-collapse tween plays along the shield's thin
 * axis and a countdown of RegenTime seconds starts; Update regrows it once that countdown goes
 * negative while play is running. Regrowing notifies the goal owner, restores colour and collider
 * and animates the shield out from zero along its long axis. Start records the colour and scale
 * these animations return to, so it must run before any break or regrow.
 */
using System.Collections;
using UnityEngine;

public class Shield : MonoBehaviour {
    public bool isVertical = true;
    public bool disabled;
    public GameObject colorSprite;
    public SpriteRenderer gleam;

    /// <summary>
    /// Seconds a broken shield stays down; Goal overwrites it every frame through RegenTime.
    /// </summary>
    private float regenTime = 6f;
    private float regenTimer;
    private bool betweenRound;
    private Vector2 originalScale;

    private IGameplay gameplay;
    private IHasGoal hasGoal;
    private Game game;
    private GameCamera gameCamera;
    private Color originalColor;

    public float RegenTime {
        get { return regenTime; }
        set { regenTime = value; }
    }

    void Start () {
        var gameManager = GameObject.Find("Game Manager");
        gameplay = gameManager.GetComponent<IGameplay>();
        game = gameManager.GetComponent<Game>();
        hasGoal = gameManager.GetComponent<IHasGoal>();
        gameCamera = GameObject.Find("Game Camera").GetComponent<GameCamera>();
        originalColor = GetComponent<SpriteRenderer>().color;
        originalScale = transform.localScale;
        GetComponent<BoxCollider2D>().enabled = false;
    }

    void Update() {
        // In setup or when disabled, sprite and gleam are hidden and the collider dropped, so a
        // ball cannot hit an invisible shield.
        if (gameplay.StateIsSetup() || disabled) {
            GetComponent<SpriteRenderer>().color = Color.clear;
            gleam.color = Color.clear;
            GetComponent<BoxCollider2D>().enabled = false;
        }
        else if (!gameplay.StateIsPaused() && !gameplay.StateIsComplete()) {
            // Because && binds tighter than ||, the game null check guards only the countdown
            // test; either of the other two conditions alone also allows regrowth.
            if (game != null && game.StateIsCountdown() || gameplay.StateIsInProgress() || !gameplay.UnpausedStateIsComplete()) {
                if (regenTimer < 0) {
                    RegenerateShield();
                }
            }
        }
        // Decremented every frame by scaled delta time, so the countdown freezes while
        // Time.timeScale is 0 and keeps running while the shield is hidden.
        regenTimer -= Time.deltaTime;
    }
    
    public void RegenerateShield() {
        // The collider doubles as the shield-is-up flag: an active or disabled shield is left
        // alone, so repeat calls do nothing.
        if (!GetComponent<BoxCollider2D>().enabled && !disabled) {
            hasGoal.ShieldRegenerate();
            GetComponent<BoxCollider2D>().enabled = true;
            GetComponent<SpriteRenderer>().color = originalColor;
            gleam.color = Color.white;

            if (isVertical)
                StartCoroutine(AnimateShieldVertically());
            else
                StartCoroutine(AnimateShieldHorizontally());
        }
    }

    IEnumerator AnimateShieldVertically() {
        iTween.Stop(gameObject);
        // Scale collapses to zero on the growing axis so the tween grows from nothing; the
        // realtime wait puts the new ScaleTo after the Stop even while Time.timeScale is 0.
        transform.localScale = new Vector2(originalScale.x, 0);
        yield return new WaitForSecondsRealtime(0.01f);
        iTween.ScaleTo(gameObject, iTween.Hash("y", originalScale.y, "time", 1.5f));
    }

    IEnumerator AnimateShieldHorizontally() {
        iTween.Stop(gameObject);
        transform.localScale = new Vector2(0, originalScale.y);
        yield return new WaitForSecondsRealtime(0.01f);
        iTween.ScaleTo(gameObject, iTween.Hash("x", originalScale.x, "time", 1.5f));
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (collision.collider.tag == "Game Ball" && !gameplay.StateIsSetup() ) {
            DisableShield();
            // The side passed on is derived from the ball's position, not the shield's.
            hasGoal.BreakShield(collision.gameObject, Game.DetermineSide(collision.transform.position));
            gameCamera.ShakeCamera(5f);
        }
    }

    //In case the ball is seeded into a shield
    private void OnCollisionStay2D(Collision2D collision) {
        if (collision.collider.tag == "Game Ball" && !gameplay.StateIsSetup()) {
            DisableShield();
            hasGoal.BreakShield(collision.gameObject, Game.DetermineSide(collision.transform.position));
            gameCamera.ShakeCamera(5f);
        }
    }

    public void DisableShield() {
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().color = Color.white;
        gleam.color = Color.clear;
        // Restarts the regrowth countdown at the full RegenTime.
        regenTimer = regenTime;

        iTween.Stop(gameObject);

        if (isVertical) {
            // The two tweens run back to back: a 0.15 s bulge to three times the original width,
            // then after a 0.15 s delay a 0.1 s collapse to zero width.
            iTween.ScaleTo(gameObject, iTween.Hash("x", originalScale.x * 3, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "time", 0.1f, "delay", 0.15f, "easetype", iTween.EaseType.easeInCubic));
        }
        else {
            iTween.ScaleTo(gameObject, iTween.Hash("y", originalScale.y * 3, "time", 0.15f, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(gameObject, iTween.Hash("y", 0f, "time", 0.1f, "delay", 0.15f, "easetype", iTween.EaseType.easeInCubic));
        }
    }

    public void Reset() {
        // Zero is not below zero, so regrowth waits for the next Update's decrement to make the
        // timer negative and then needs a state that allows it.
        regenTimer = 0;
    }
}
