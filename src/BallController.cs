/*
 * Drives a physics ball. Start caches the scene managers, sprite scales and trail settings, then
 * calls Reset. Each Update blends colours, turns the sprites, caps speed, shapes the trail and
 * runs per-type behaviour such as Spike sticking and Magnet homing. Players act on the ball
 * through Kick and Tether, which record who touched it last in a chain of player fields that
 * BallStats reads. Collision and trigger callbacks play sounds, clear sticking and report goals.
 * Tether only stores a force, which FixedUpdate applies once and then clears, so a steady pull
 * needs Tether called again before every physics step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Attached to the Game Object which has the Ball or which is the Ball.
// Handles all the collisions and Ball state.
// Communicates whether the Ball was hit and what it was hit with.
public class BallController : MonoBehaviour
{
    /// <summary>
    /// Variant chosen through SetBallType. Update turns a Normal ball's sprites to face its
    /// velocity, sticks a Spike ball to players and steers a Magnet ball toward the nearest
    /// opponent. Kick turns the transform to the move direction for every type except Normal,
    /// Wobble and Magnet.
    /// </summary>
    public enum BallType
    {
        Normal,
        Block,
        Rugby,
        SuperStar,
        Spike,
        Wobble,
        Magnet
    }

    /// <summary>
    /// Update rescales any faster velocity down to this. It also scales collision volume: speed /
    /// 195 + 0.05, so a speed of about 185 already reaches full volume.
    /// </summary>
    private float maxMagnitude = 300;
    private float colorLerp = 10f;
    private float trailWidthLerp = 2f;
    private float trailTimeLerp = 5f;
    /// <summary>
    /// A super ball keeps its white trail only while faster than this. At or below it, Update
    /// clears super and Countered.
    /// </summary>
    private float speedThreshold = 110;
    /// <summary>
    /// Seconds after a fresh kick during which a second valid kick becomes a clash instead of a new
    /// kick (see Kick).
    /// </summary>
    private float clashWindow = 0.1f;

    private bool super;
    public bool Super
    {
        get { return super; }
    }
    /// <summary>
    /// Set by Kick. While the ball is super and fast, this widens the trail 1.8 times and doubles
    /// its time, and sounding collisions shake the camera.
    /// </summary>
    public bool Countered { get; private set; }

    /// <summary>
    /// True from MoveToCenter until Reset runs at the end of the tween. While it is set, Update
    /// keeps the held colour and hides the trail.
    /// </summary>
    private bool movingToCenter;

    private float originalTrailWidth;
    private float originalTrailTime;

    private float yReset;

    /// <summary>
    /// Only acted on for Spike balls. While true, Update pins the ball to
    /// lastPlayerThatBallWasStuckTo. Kicks, shields and surfaces clear it.
    /// </summary>
    private bool stuckToPlayer;

    private float originalColliderRadius;

    public Rigidbody2D body;

    public GameObject hitEffect;

    public GameObject sparkEffect;

    public SpriteRenderer sprite;

    public SpriteRenderer insideSprite;

    /// <summary>
    /// Counts down in unscaled time. While positive, the inside sprite keeps the flash colour
    /// instead of LerpToColor.
    /// </summary>
    private float flashTimer;

    public SpriteRenderer shadowSprite;

    /// <summary>
    /// Neutral colour used by Start, Reset, Hold and BlowUp, and while moving to the centre.
    /// </summary>
    public Color heldColor;
    /// <summary>
    /// Target colour for the inside sprite and the trail. Magnet behaviour compares it exactly with
    /// the team colours to pick which team to chase.
    /// </summary>
    public Color LerpToColor { get; set; }

    /// <summary>
    /// Set to clashWindow by a fresh kick and decremented in Update. CanClash is true while it is
    /// positive.
    /// </summary>
    private float clashWindowTimer;
    /// <summary>
    /// Set when a clash starts and cleared by EndClash. While set, Update forces the outer sprite
    /// white.
    /// </summary>
    private bool clashing;
    public bool CanClash
    {
        get
        {
            return clashWindowTimer > 0;
        }
    }

    private bool collidedWithFloor;
    public bool CollidedWithFloor
    {
        get { return collidedWithFloor; }
        set { collidedWithFloor = value; }
    }

    /// <summary>
    /// Reset to zero by SetLastPlayerToInteract and grown by Update. BallStats compares it with its
    /// save window.
    /// </summary>
    private float timeSinceLastInteraction = 0;

    /// <summary>
    /// Starts large so no shield break counts as recent before ResetTimeSinceLastShieldBreak is
    /// first called.
    /// </summary>
    private float timeSinceLastShieldBreak = 9999f;
    /// <summary>
    /// Floor contact sets ballRollingTimer to this. Collision sounds stay muted until the timer
    /// drops below zero, so a ball rolling along the floor stays quiet.
    /// </summary>
    private float ballRollingTime = 0.25f;
    private float ballRollingTimer;

    private AudioSource audioSource;
    public AudioClip touch;
    public AudioClip bounce;
    public AudioClip shield;
    public AudioClip hit;
    public AudioClip jumpPadHit;

    /// <summary>
    /// Pending force from a non-super Tether. FixedUpdate applies it once and then clears the flag.
    /// </summary>
    private bool forceTether;
    private Vector2 forceOfTether;

    // Keep track of the last player to hit the ball
    private GameObject lastPlayerThatBallWasStuckTo;
    /// <summary>
    /// Set only by Kick, and Reset does not clear it.
    /// </summary>
    private GameObject lastPlayerToKickBall;
    private GameObject lastPlayerToTouchBall;
    private GameObject lastPlayerToTetherBall;


    public GameObject LastPlayerToKickBall
    {
        get { return lastPlayerToKickBall; }
    }
    private GameObject lastPlayerToInteractWithBall;
    /// <summary>
    /// Updated by kicks, tethers and player collisions through SetLastPlayerToInteract, and cleared
    /// by Reset.
    /// </summary>
    public GameObject LastPlayerToInteractWithBall
    {
        get { return lastPlayerToInteractWithBall; }
    }
    private GameObject lastPlayerBeforeLastToInteractWithBall;
    /// <summary>
    /// Shifted from the previous last player by kicks and player collisions but not by tethers. A
    /// tether therefore replaces the last player without moving the old one here.
    /// </summary>
    public GameObject LastPlayerBeforeLastToInteractWithBall
    {
        get { return lastPlayerBeforeLastToInteractWithBall; }
    }
    private GameObject lastPlayerToInteractWithBallOnLeftTeam;
    /// <summary>
    /// Latest left-team interactor. BallStats.Goal uses it to credit goals scored while the ball is
    /// at x &gt; 0.
    /// </summary>
    public GameObject LastPlayerToInteractWithBallOnLeftTeam
    {
        get { return lastPlayerToInteractWithBallOnLeftTeam; }
    }
    private GameObject lastPlayerToInteractWithBallOnRightTeam;
    public GameObject LastPlayerToInteractWithBallOnRightTeam
    {
        get { return lastPlayerToInteractWithBallOnRightTeam; }
    }

    public float TimeSinceLastInteraction
    {
        get { return timeSinceLastInteraction; }
    }

    public float TimeSinceLastShieldBreak
    {
        get { return timeSinceLastShieldBreak; }
    }

    /// <summary>
    /// Local position captured in Start. Reset, Hold, MoveToCenter and the out-of-bounds return all
    /// send the ball back here.
    /// </summary>
    private Vector2 startPosition;

    /// <summary>
    /// Offset from the player to the ball at the moment of sticking. Update scales it by 0.85, so
    /// an offset of (10, 0) holds the ball 8.5 units right of the player.
    /// </summary>
    private Vector2 stuckVector;


    private GameCamera gameCamera;
    private TimeScale timeScale;

    private IGameplay gameplay;
    private IHasGoal hasGoal;
    private OptionsManager settings;

    private TrailRenderer trailRenderer;

    private Vector2 originalScale;
    private Vector2 originalScaleInside;
    private Vector2 originalScaleShadow;
    private Quaternion originalRotation;

    private BallType ballType;

    private Collider2D bodyCollider;

    // Use this for initialization
    void Start()
    {
        // Managers are found by exact object name. If one is missing, the GetComponent call after
        // Find fails.
        GameObject gameManager = GameObject.Find("Game Manager");
        gameplay = gameManager.GetComponent<IGameplay>();
        hasGoal = gameManager.GetComponent<IHasGoal>();
        timeScale = gameManager.GetComponent<TimeScale>();

        gameCamera = GameObject.Find("Game Camera").GetComponent<GameCamera>();
        settings = GameObject.Find("Settings Manager").GetComponent<OptionsManager>();

        // Interpolation smooths the rendered motion between physics steps.
        body.interpolation = RigidbodyInterpolation2D.Interpolate;
        bodyCollider = body.GetComponent<Collider2D>();

        audioSource = GetComponent<AudioSource>();
        audioSource.volume = settings.GetSfxVolume();

        startPosition = transform.localPosition;

        // Original scales, rotation and trail settings are cached so that tweens, Hold and Reset
        // can restore them later.
        originalScale = sprite.transform.localScale;
        originalScaleInside = insideSprite.transform.localScale;
        originalScaleShadow = shadowSprite.transform.localScale;
        originalRotation = transform.localRotation;

        trailRenderer = body.GetComponent<TrailRenderer>();
        originalTrailWidth = trailRenderer.startWidth;
        originalTrailTime = trailRenderer.time;

        if (GetComponent<CircleCollider2D>() != null)
        {
            originalColliderRadius = GetComponent<CircleCollider2D>().radius;
        }

        trailRenderer.sortingLayerName = "Trails";

        SetColor(heldColor);

        // Reset uses the cached scales and trail values, so it has to run after them.
        Reset();
    }

    // Update is called once per frame
    void Update()
    {
        // Shadow sits 0.4 right of and 0.4 below the sprite.
        shadowSprite.transform.position = new Vector2(sprite.transform.position.x + 0.4f, sprite.transform.position.y - 0.4f);
        shadowSprite.transform.rotation = body.transform.rotation;

        // Set ball color
        float delta = Time.deltaTime*colorLerp;
        // Outer sprite eases toward black at a rate of deltaTime × 10. At 60 fps it moves about a
        // sixth of the remaining way each frame, and a clash overrides it with white.
        sprite.color = Color.Lerp(sprite.color, new Color(LerpToColor.r * 0, LerpToColor.g * 0, LerpToColor.b * 0), delta);
        if (clashing)
        {
            sprite.color = Color.white;
        }

        // Once the flash has expired, the inside sprite shows the target colour directly.
        if(flashTimer <= 0)
        {
            insideSprite.color = LerpToColor;
        }

        trailRenderer.startColor = Color.Lerp(trailRenderer.startColor, LerpToColor, delta);
        trailRenderer.endColor = Color.Lerp(trailRenderer.endColor, LerpToColor, delta);

        Vector2 direction = body.velocity.normalized;

        // A zero velocity normalizes to zero and is skipped, so a stopped Normal ball keeps its
        // last facing.
        if (direction != Vector2.zero && ballType == BallType.Normal)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
            sprite.transform.rotation = q;
            insideSprite.transform.rotation = q;
            shadowSprite.transform.rotation = q;
        }

        // A velocity of 400 is scaled down to 300 and keeps its direction.
        if (body.velocity.magnitude > maxMagnitude)
        {
            body.velocity = body.velocity.normalized * maxMagnitude;
        }

        // A fast super ball gets a full-size white trail. Otherwise the trail width and time ease
        // toward zero, and the trail switches off below 0.05 s. The else branch also clears super
        // and Countered, so a super kick ends once the ball slows to speedThreshold.
        if (super && body.velocity.magnitude > speedThreshold)
        {
            trailRenderer.enabled = true;
            trailRenderer.startColor = Color.white;
            trailRenderer.endColor = Color.white;

            trailRenderer.time = originalTrailTime;
            trailRenderer.startWidth = originalTrailWidth;
            if (Countered)
            {
                trailRenderer.startWidth = originalTrailWidth * 1.8f;
                trailRenderer.time = originalTrailTime * 2f;
            }
        }
        else
        { 
            trailRenderer.startWidth = Mathf.Lerp(trailRenderer.startWidth, 0f, Time.deltaTime*trailWidthLerp);

            float time = (originalTrailTime / 2);
            if (body.velocity.magnitude < 20)
            {
                time = originalTrailTime / 5;
            }
            trailRenderer.time = Mathf.Lerp(trailRenderer.time, 0f, Time.deltaTime * trailTimeLerp);
            if (trailRenderer.time < 0.05f)
            {
                trailRenderer.enabled = false;
            }
            super = false;
            Countered = false;
        }

        // Out of bounds, the ball is tweened back to its start in 0.25 s, and ClearVelocity then
        // stops it.
        if (!gameplay.CheckInBoundaries(transform.position))
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", (Vector3)startPosition, "time", 0.25f, "oncomplete", "ClearVelocity"));
        }

        // A stuck Spike ball follows the player's position plus the scaled offset, matches the
        // player's velocity and becomes a trigger. Trigger contacts with surfaces or a shield then
        // unstick it in OnTriggerEnter2D.
        if (ballType == BallType.Spike)
        {
            float mag = 0.85f;
            if (stuckToPlayer)
            {
                transform.position = new Vector2(
                    lastPlayerThatBallWasStuckTo.transform.position.x + (stuckVector.x) * (mag), 
                    lastPlayerThatBallWasStuckTo.transform.position.y + (stuckVector.y) * (mag));
                
                body.angularVelocity = 0;
                body.velocity = lastPlayerThatBallWasStuckTo.GetComponent<Rigidbody2D>().velocity;

                bodyCollider.isTrigger = true;
            }
            else
            {
                bodyCollider.isTrigger = false;
            }
        }
        
        if (movingToCenter)
        {
            SetColor(heldColor);
            trailRenderer.enabled = false;
        }

        // A ball in the left team's colour chases the right team, and the reverse. Any other
        // colour finds no target. The nearest enemy pulls with a force of 400 every frame.
        if (ballType == BallType.Magnet)
        {
            Game game = (Game)gameplay;
            if (game != null)
            {
                // move towards enemy player.
                Color leftColor = game.Team.ColorLeftMain;
                Color rightColor = game.Team.ColorRightMain;

                List<GameObject> team = null;
                if (LerpToColor == leftColor)
                {
                    team = game.Team.RightTeam;
                }
                else if (LerpToColor == rightColor)
                {
                    team = game.Team.LeftTeam;
                }

                float closestDistance = float.MaxValue;
                GameObject closestEnemy = null;
                
                if (team != null && team.Count > 0)
                {
                    foreach (GameObject enemy in team)
                    {
                        float d = Vector2.Distance(transform.position, enemy.transform.position);
                        if (d < closestDistance)
                        {
                            closestDistance = d;
                            closestEnemy = enemy;
                        }
                    }

                    if (closestEnemy != null)
                    {
                        Vector3 directionOfEnemy = closestEnemy.transform.position - transform.position;
                        this.body.AddForce(directionOfEnemy.normalized * 400);


                        // The angle between the facing (transform.right) and the enemy is
                        // measured, and a positive cross product marks a counter-clockwise target,
                        // mapped to 360 minus the angle. Example: an enemy 90° counter-clockwise
                        // gives 270, so the angular velocity is +300. An angleToTurn of 1 or less
                        // zeroes the spin.
                        Vector3 myRotation = transform.right;
                        float angleToTurn = Vector2.Angle(directionOfEnemy, myRotation);
                        if (Vector3.Cross(myRotation, directionOfEnemy).z > 0)
                        {
                            angleToTurn = 360 - angleToTurn;
                        }

                        if (angleToTurn > 1f)
                        {
                            this.body.angularVelocity = angleToTurn < 180 ? -300 : 300;
                        }
                        else
                        {
                            this.body.angularVelocity = 0;
                        }

                    }
                }
            }
        }


        // The flash timer runs in unscaled time, so TimeScale slow motion does not lengthen it.
        // The other timers follow scaled time.
        flashTimer -= Time.unscaledDeltaTime;
        clashWindowTimer -= Time.deltaTime;
        timeSinceLastInteraction += Time.deltaTime;
        timeSinceLastShieldBreak += Time.deltaTime;
        ballRollingTimer -= Time.deltaTime;
    }

    void FixedUpdate()
    {
        // The force is applied only if Tether was called since the last physics step.
        if (forceTether)
        {
            this.body.AddForce(forceOfTether);
        }

        forceTether = false;
    }

    /// <summary>
    /// Applies an immediate impulse and does not touch the pending tether force.
    /// </summary>
    public void SuperTether(Vector3 force)
    {
        body.AddForce(force, ForceMode2D.Impulse);
    }

    public void ClearVelocity()
    {
        body.velocity = new Vector2(0, 0);
    }

    /// <summary>
    /// Parks the ball at the start with an upward velocity of 30 and the held colour, and resets
    /// the trail size while hiding the trail. Unlike Reset, it keeps the interaction history and
    /// the flash and clash state, and it restores rotation.
    /// </summary>
    public void Hold()
    {
        trailRenderer.startWidth = originalTrailWidth;
        trailRenderer.time = originalTrailTime;

        LerpToColor = heldColor;

        trailRenderer.enabled = false;

        super = false;

        stuckToPlayer = false;

        transform.localRotation = originalRotation;
        this.body.angularVelocity = 0;

        transform.position = startPosition;
        body.velocity = new Vector2(0, 30);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {

        // Running scale tweens are stopped and the scales restored, so squash effects do not stack
        // across contacts.
        iTween.Stop(sprite.gameObject);
        sprite.transform.localScale = originalScale;
        iTween.Stop(insideSprite.gameObject);
        insideSprite.transform.localScale = originalScaleInside;
        iTween.Stop(shadowSprite.gameObject);
        shadowSprite.transform.localScale = originalScaleShadow;

        Vector2 velocity = gameObject.GetComponent<Rigidbody2D>().velocity;

        // A sound plays only above speed 5, when the ball is not stuck and not rolling. Example:
        // speed 100 gives 100/195 + 0.05 ≈ 0.56, which picks bounce. If a clip is already playing
        // the volume is divided by 5 to about 0.11, which picks touch.
        if (velocity.magnitude > 5 && !stuckToPlayer && ballRollingTimer < 0f)
        {
            AudioClip clip = touch;
            float volume = velocity.magnitude / (maxMagnitude * 0.65f) + 0.05f;
            if (volume > 1f)
            {
                volume = 1f;
            }

            if (audioSource.isPlaying)
            {
                volume /= 5f;
            }
            if (volume < 0.55f)
            {
                clip = touch;
            }
            else if (volume < 0.95f)
            {
                clip = bounce;
            }
            else
            {
                clip = hit;
            }

            // The jump-pad boost of 25% lives inside the sound block, so a slow or rolling contact
            // gets no boost.
            if (collision.collider.tag == "Jump Pad")
            {
                body.velocity = body.velocity * 1.25f;
                collision.gameObject.GetComponent<JumpPad>().Bounce();
                clip = jumpPadHit;
            }

            audioSource.PlayOneShot(clip, volume);

            if (Countered)
            {
                gameCamera.ShakeCamera(2, 0.3f);
            }
        }

        // Touching a player takes on that player's colour and records them as the interactor. A
        // Spike ball sticks on first contact and stores its offset. Touching a different player
        // while stuck releases it, and touching the same player keeps it stuck.
        if (collision.collider.tag == "Player")
        {
            SetColor(collision.collider.GetComponent<PlayerController>().PlayerColor());

            lastPlayerToTouchBall = collision.gameObject;
            SetLastPlayerToInteract(collision.gameObject, true);

            if (ballType == BallType.Spike)
            {
                if (!stuckToPlayer)
                {
                    stuckToPlayer = true;

                    lastPlayerThatBallWasStuckTo = collision.gameObject;

                    stuckVector = transform.position - collision.transform.position;

                    bodyCollider.isTrigger = false;

                    body.angularVelocity = 0;
                    body.velocity = Vector2.zero;
                }

                else if (lastPlayerThatBallWasStuckTo != collision.gameObject)
                {
                    stuckToPlayer = false;
                }
            }
        }

        if (gameplay.StateIsInProgress() || gameplay.UnpausedStateIsSetup()) // Prevent clash when countering into shield at start of round
        {
            // Shield contact releases the ball, plays the shield sound, briefly slows time and
            // spawns a white spark.
            if (collision.collider.tag == "Shield")
            {
                stuckToPlayer = false;

                audioSource.PlayOneShot(shield);

                timeScale.SlowDown(0.15f, 0.1f);

                GameObject spark = Instantiate(sparkEffect);
                spark.transform.position = new Vector2(transform.position.x, transform.position.y);
                spark.GetComponent<ParticleSystem>().Play();
                ParticleSystem.MainModule main = spark.GetComponent<ParticleSystem>().main;
                main.startColor = Color.white;
            }
        }

        if (collision.collider.tag == "Floor" ||
            collision.collider.tag == "Ceiling" ||
            collision.collider.tag == "Wall" ||
            collision.collider.tag == "Block")
        {
            stuckToPlayer = false;
        }

        // Floor contact restarts the rolling mute. This class only ever sets CollidedWithFloor to
        // true; it is cleared only through the property setter.
        if (collision.collider.tag == "Floor")
        {
            ballRollingTimer = ballRollingTime;
            collidedWithFloor = true;
        }

        if (collision.collider.tag == "Block")
        {
            collision.gameObject.GetComponent<Block>().Hit();
        }
    }

    /// <summary>
    /// Staying in contact repeats the unstick and keeps refreshing the rolling timer. Sounds stay
    /// muted until 0.25 s after the ball leaves the floor.
    /// </summary>
    void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.collider.tag == "Floor" ||
            collision.collider.tag == "Ceiling" ||
            collision.collider.tag == "Wall" ||
            collision.collider.tag == "Block")
        {
            stuckToPlayer = false;
        }

        if (collision.collider.tag == "Floor")
        {
            collidedWithFloor = true;

            ballRollingTimer = ballRollingTime;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {

        // The goal is scored only in running or paused states while the goal is active. The Goal
        // component is read from the backboard's parent.
        if (gameplay.StateIsInProgress() || gameplay.StateIsPaused() || gameplay.UnpausedStateIsInProgress())
        {
            if (hasGoal.GoalActive() && collision.tag == "Backboard")
            {
                hasGoal.ScoreGoal(gameObject, collision.transform.parent.GetComponent<Goal>());
            }
        }
        
        // Trigger contact with a surface or shield releases a stuck Spike ball and restores its
        // solid collider.
        if (collision.tag == "Floor" ||
            collision.tag == "Ceiling" ||
            collision.tag == "Wall" ||
            collision.tag == "Shield" ||
            collision.tag == "Block")
        {
            stuckToPlayer = false;
            bodyCollider.isTrigger = false;
        }
    }

    /// <summary>
    /// The spawned hit effect grows to 4 times its size in 0.15 s, then shrinks to nothing over 0.5
    /// s after a 0.15 s delay.
    /// </summary>
    public void BlowUp()
    {
        SetColor(heldColor);

        GameObject effect = Instantiate(hitEffect);
        effect.transform.position = transform.position;
        effect.GetComponent<HitEffect>().duration = 0.5f;
        iTween.ScaleTo(effect.gameObject, iTween.Hash("scale", Vector3.one * 4, "time", 0.15f));
        iTween.ScaleTo(effect.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", 0.15f));
    }

    /// <summary>
    /// Restores the scales, stops the tweens and waits 0.01 s of real time. It then punches the
    /// scale by stretch on x and −0.25 on y over 1 s.
    /// </summary>
    IEnumerator StretchBall(float stretch)
    {
        if (this.gameObject.activeSelf)
        {
            sprite.transform.localScale = originalScale;
            insideSprite.transform.localScale = originalScaleInside;
            shadowSprite.transform.localScale = originalScaleShadow;

            iTween.Stop(sprite.gameObject);
            iTween.Stop(insideSprite.gameObject);
            iTween.Stop(shadowSprite.gameObject);

            yield return new WaitForSecondsRealtime(0.01f);

            iTween.PunchScale(sprite.gameObject, iTween.Hash("amount", new Vector3(stretch, -0.25f), "time", 1f));
            iTween.PunchScale(insideSprite.gameObject, iTween.Hash("amount", new Vector3(stretch, -0.25f), "time", 1f));
            iTween.PunchScale(shadowSprite.gameObject, iTween.Hash("amount", new Vector3(stretch, -0.25f), "time", 1f));
        }
    }

    /// <summary>
    /// Same restore as StretchBall, then schedules EndClash 0.35 s later in scaled time, ending the
    /// white clash look.
    /// </summary>
    IEnumerator ShakeBall(float stretch)
    {
        if (this.gameObject.activeSelf)
        {
            sprite.transform.localScale = originalScale;
            insideSprite.transform.localScale = originalScaleInside;
            shadowSprite.transform.localScale = originalScaleShadow;

            iTween.Stop(sprite.gameObject);
            iTween.Stop(insideSprite.gameObject);
            iTween.Stop(shadowSprite.gameObject);

            yield return new WaitForSecondsRealtime(0.01f);

            Invoke("EndClash", 0.35f);
        }
    }

    void EndClash()
    {
        clashing = false;
    }

    /// <summary>
    /// Full round reset. Restores the scales, cuts the trail time to a fifth and returns the ball
    /// to the start moving upward at 30. Clears super, sticking, flash and interactor history, and
    /// re-enables the collider that MoveToCenter turns off.
    /// </summary>
    public void Reset()
    {
        sprite.transform.localScale = originalScale;
        insideSprite.transform.localScale = originalScaleInside;
        shadowSprite.transform.localScale = originalScaleShadow;

        trailRenderer.startWidth = originalTrailWidth;
        trailRenderer.time = originalTrailTime / 5;
        
        transform.position = startPosition;

        body.velocity = new Vector2(0, 30);

        this.body.angularVelocity = 0;

        super = false;

        movingToCenter = false;

        bodyCollider.enabled = true;

        stuckToPlayer = false;

        this.lastPlayerToInteractWithBall = null;
        this.lastPlayerBeforeLastToInteractWithBall = null;
        this.lastPlayerToInteractWithBallOnLeftTeam = null;
        this.lastPlayerToInteractWithBallOnRightTeam = null;

        flashTimer = 0;
        SetColor(heldColor);
    }

    /// <summary>
    /// The collider is off during the 1 s tween. iTween's oncomplete then calls Reset by name,
    /// which turns the collider back on.
    /// </summary>
    public void MoveToCenter()
    {
        movingToCenter = true;
        bodyCollider.enabled = false;
        iTween.MoveTo(this.gameObject, iTween.Hash("position", (Vector3)startPosition, "time", 1f, "oncomplete", "Reset"));
    }

    /// <summary>
    /// Ignored while the object is inactive. If the window has expired or validClash is false, the
    /// kick stretches the ball (2 for super, 1.5 otherwise) and opens a 0.1 s window. A valid kick
    /// inside the window starts a clash once and does not reopen the window.
    /// </summary>
    public void Kick(GameObject player, bool countered, Vector2 moveDirection, bool superKicked, bool validClash)
    {
        if (this.gameObject.activeSelf)
        {
            lastPlayerToKickBall = player;
            lastPlayerToTouchBall = player;

            SetLastPlayerToInteract(player, true);

            super = superKicked;
            Countered = countered;

            float stretch = superKicked ? 2f : 1.5f;

            sprite.transform.localScale = originalScale;

            if (moveDirection != Vector2.zero && ballType != BallType.Normal && ballType != BallType.Wobble && ballType != BallType.Magnet)
            {
                float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;

                Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
                transform.rotation = q;
            }

            stuckToPlayer = false;

            if (clashWindowTimer <= 0 || !validClash)
            {
                StartCoroutine(StretchBall(stretch));

                clashWindowTimer = clashWindow;
            }
            else if (!clashing && validClash)
            {
                StartCoroutine(ShakeBall(stretch));
                clashing = true;
            }
        }
    }

    /// <summary>
    /// A player whose side is not Left counts as right team. Every call restarts the interaction
    /// timer, and the player must have a PlayerController.
    /// </summary>
    private void SetLastPlayerToInteract(GameObject player, bool recordLastPlayerBeforeLast)
    {
        if (recordLastPlayerBeforeLast)
        {
            lastPlayerBeforeLastToInteractWithBall = lastPlayerToInteractWithBall;
        }

        lastPlayerToInteractWithBall = player;

        if (player.GetComponent<PlayerController>().Team() == Game.Side.Left)
        {
            lastPlayerToInteractWithBallOnLeftTeam = player;
        }
        else
        {
            lastPlayerToInteractWithBallOnRightTeam = player;
        }

        timeSinceLastInteraction = 0f;
    }

    public void ResetTimeSinceLastShieldBreak()
    {
        timeSinceLastShieldBreak = 0f;
    }

    /// <summary>
    /// A super tether always releases the ball. A normal one releases it only when the force is
    /// above 1500 and comes from a player other than the holder. A non-super force is queued unless
    /// a Spike ball is still stuck; for example, 1200 from another player leaves the ball stuck and
    /// unmoved.
    /// </summary>
    public void Tether(bool super, Vector2 force, GameObject playerTethering)
    {
        if (super)
        {
            stuckToPlayer = false;
        }
        else if (force.magnitude > 1500f && playerTethering != lastPlayerThatBallWasStuckTo)
        {
            stuckToPlayer = false;
        }

        if (!stuckToPlayer || ballType != BallType.Spike)
        {
            if (!super)
            {
                forceTether = true;
                forceOfTether = force;
            }
        }
        
        lastPlayerToTetherBall = playerTethering;

        SetLastPlayerToInteract(playerTethering, false);
    }

    public void SetSuper(bool superKicked)
    {
        super = superKicked;
    }

    /// <summary>
    /// Multiplies the current scale, so calls compound: two Heavy calls give 1.8 × 1.8 = 3.24.
    /// </summary>
    public void SetGravity(Game.Gravity gravity)
    {
        float multiplier = 1;
        if (gravity == Game.Gravity.Light)
        {
            multiplier = 0.5f;
        }
        else if (gravity == Game.Gravity.Heavy)
        {
            multiplier = 1.8f;
        }

        body.gravityScale *= multiplier;
    }

    public void SetColor(Color color)
    {
        SetColor(color, color);
    }

    public void SetColor(Color flashColor, Color lerpToColor)
    {
        SetColor(flashColor, lerpToColor, 0);
    }

    /// <summary>
    /// The inside sprite shows flashColor for flashLength unscaled seconds, after which Update
    /// switches it to lerpToColor. A length of zero means the next Update overwrites it.
    /// </summary>
    public void SetColor(Color flashColor, Color lerpToColor, float flashLength)
    {
        flashTimer = flashLength;
        insideSprite.color = flashColor;

        LerpToColor = lerpToColor;
    }

    public Vector2 StartPosition()
    {
        return startPosition;
    }

    /// <summary>
    /// Only stores the type; Update and Kick read it each time.
    /// </summary>
    public void SetBallType(BallType type)
    {
        ballType = type;
    }
}
