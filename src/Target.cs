/*
 * A challenge target that can follow a path and disappears when the ball reaches it. While
 * ChallengeManager is InProgress, percent moves along the path points, either bouncing between the
 * ends or wrapping to the start. A trigger contact with "Game Ball", or a countered ball within 5
 * units, triggers slow motion, a sound and a punch, then deactivates the target 0.1 seconds later.
 * ChallengeManager counts inactive targets to detect completion and calls Reset on restart.
 */
using UnityEngine;

public class Target : MonoBehaviour {

    //Bools
    public bool move;
    public bool loop;
    private bool forward = true;
    /// <summary>
    /// Prevents a second hit while the first is playing out.
    /// </summary>
    private bool hit = false;

    public float speed = 1;

    private Vector3 originalPosition;
    public Transform[] path;

    private ChallengeManager challengeManager;
    private BallController ball;
    private AudioSource audioSource;
    /// <summary>
    /// Progress along the path, from 0 to 1.
    /// </summary>
    private float percent;

    // Start is called before the first frame update
    void Start() {
        challengeManager = GameObject.Find("Game Manager").GetComponent<ChallengeManager>();
        ball = GameObject.Find("Ball").GetComponent<BallController>();
        audioSource = GetComponent<AudioSource>();
        // Store original position
        originalPosition = transform.position;
    }

    // Update is called once per frame
    void Update() {

        // Needs at least two path points. It is placed every frame, so outside InProgress the
        // target holds its place.
        if (move && path.Length > 1) {
            iTween.PutOnPath(gameObject, path, percent);
        }

        // A countered ball scores without touching the target, as long as it is within 5 units.
        if (!hit && Vector2.Distance(transform.position, ball.transform.position) < 5f && ball.Countered) {
            Hit();
        }

        if (challengeManager.StateIsInProgress()) {
            if (forward) {
                percent += speed * Time.deltaTime;
            } else {
                percent -= speed * Time.deltaTime;
            }

            // Bounce mode clamps to [0, 1] and flips direction at either end. For example, with
            // speed 1, percent 0.98 and a 0.05 frame: 1.03 → 1, it flips, and the next frame moves
            // back.
            if (!loop) {
                if (percent > 1f) {
                    percent = 1;
                }
                if (percent < 0f) {
                    percent = 0;
                }

                if (percent >= 1 || percent <= 0) {
                    forward = !forward;
                }
            } else {
                // Loop mode jumps back to 0 and drops the overshoot.
                if (percent > 1f) {
                    percent = 0;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if(!hit && collision.CompareTag("Game Ball")) {
            Hit();
        }
    }


    public void Hit() {
        // Drops time to 0.15 with no hold, so recovery starts right away.
        challengeManager.SlowDown(0.15f, 0f);
        audioSource.Play();
        hit = true;
        iTween.PunchScale(gameObject, iTween.Hash("amount", Vector3.one * 2, "time", 0.5f));
        // Uses scaled seconds, so the slow motion just set stretches this delay.
        Invoke("CompleteHit", 0.1f);
    }

    public void Reset() {
        hit = false;
        // Returns to the path start. The current direction is kept.
        percent = 0;
        gameObject.SetActive(true);
    }

    private void CompleteHit() {
        // If Reset ran before this fired, hit is false and the target stays active.
        if (hit) {
            gameObject.SetActive(false);
        }
    }
}
