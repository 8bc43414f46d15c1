/*
 * Drives one player character. Update reads Rewired input into per-frame flags, then handles
 * ready-up during setup, ground checks, jumping and fast falling, tethering balls from a draining
 * energy pool, and kick, charge and super-kick timing. FixedUpdate turns the cached stick values
 * into movement and air forces. Kicks pass through NormalKick, SuperKick or DurationKick into
 * KickHit, which launches nearby balls, detects clashes with the previous kicker and records
 * stats. Timers count down in DecrementTimers at the end of the unpaused branch, so most abilities
 * wait for a timer to drop below zero. Wall collisions set up wall sliding and wall jumps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Rewired;

public class PlayerController : MonoBehaviour
{
  /// <summary>
  /// Raw stick values from the Move axes. Update zeroes them first and reads them again only while
  /// a Player is assigned and the game is neither paused nor leaving through the pause menu;
  /// FixedUpdate uses whatever values were left.
  /// </summary>
  private float horizontalAxis;
  private float verticalAxis;
  private bool holdingJump;
  private bool pressingJump;
  private bool holdingKick;
  private bool releasingKick;
  private bool pressingKick;
  private bool pressingLeave;
  /// <summary>
  /// Set by Leave. Once true, Update skips its whole gameplay block and clears the tether line
  /// colors every frame.
  /// </summary>
  private bool leaving;
  private bool pressingReady;

  /// <summary>
  /// Recomputed each unpaused Update from overlap circles at groundCheck, so standing on top of
  /// another player also counts as ground.
  /// </summary>
  private bool grounded;
  /// <summary>
  /// True only in a frame where KickHit launched a ball with a non-super kick; Update clears it
  /// just before the kick logic runs.
  /// </summary>
  private bool kickedBall;

  private bool superKickedBall;

  /// <summary>
  /// Cleared every gameplay frame and set again only while some active ball is inside
  /// attractDistance during a normal tether.
  /// </summary>
  private bool tetheringBall;
  private bool superTetheredBall;

  private bool holdingDown;
  private bool pressingDown;
  private bool holdingUp;
  private bool holdingLeft;
  private bool holdingRight;
  private bool canDoubleJump;
  private bool pressedKick;
  private bool holdingAttract;
  private bool pressingAttract;
  /// <summary>
  /// Set by KickHit when a super kick hits a ball that already reports Super, and cleared when a
  /// new kick press starts.
  /// </summary>
  private bool countered;
  private bool tethering;
  /// <summary>
  /// Counts down from kickDuration. While it is positive, Kicking is true and DurationKick retries
  /// the hit every frame, so a ball that drifts into range later in the swing can still be struck,
  /// though only once per swing because of recentKickedBalls.
  /// </summary>
  private float kickingTimer;
  /// <summary>
  /// Set to wallJumpTime whenever wall contact happens while the stick pushes into the wall. An air
  /// jump while it is positive becomes a wall jump, and FixedUpdate keeps wall-slide lift active
  /// until it falls below wallJumpTime - 0.2.
  /// </summary>
  private float wallJumpTimer;
  private bool wallJumpOnLeft;
  /// <summary>
  /// Blocks the tether from activating while positive. A released super kick sets it to 0.3 s (0.1
  /// times 3).
  /// </summary>
  private float disableTetherTimer;
  private bool canFastFall = true;
  /// <summary>
  /// SetSize scales the value already stored: Large gives 60 * 1.2 = 72 and Small gives 48. Both
  /// tethering and the tether intensity falloff measure against it.
  /// </summary>
  private float attractDistance = 60;
  private float kickDistance = 9;
  /// <summary>
  /// The tether energy pool, kept between 0 and maximumTetherForce. It drains by tetherLoss each
  /// frame a tether runs, refills otherwise, sets the tether pull strength, and its depletion
  /// drives the energy bar alpha.
  /// </summary>
  private float attractForce;
  /// <summary>
  /// Tether line width factor. For a normal tether it is the intensity times the pool ratio. A
  /// super tether sets it to 1 and then lowers it by 0.05 per frame.
  /// </summary>
  private float strength;
  /// <summary>
  /// Set by SuperKick and kept until the next kick press. While set, DurationKick keeps hitting
  /// with charge-scaled super strength, and clash force lookups from other players read it.
  /// </summary>
  private bool superKicked;
  /// <summary>
  /// Set when a super tether fires. While set it blocks new tethers and kick presses. It clears
  /// when the pool is full again, when the charging branch sees any energy left, or when a charge
  /// is cancelled with the tether button.
  /// </summary>
  private bool superTethered;
  /// <summary>
  /// Stays true while the white super-tether lines fade. It also suppresses the light charging
  /// vibration.
  /// </summary>
  private bool superTethering;

  /// <summary>
  /// A zero value means there is no reset target: Reset only tweens back when it is nonzero. Update
  /// also returns the player here when it leaves the gameplay boundaries.
  /// </summary>
  public Vector2 startPosition;
  public Vector2 originalPosition;
  private float jumpScale;
  /// <summary>
  /// Captured by SetSize from the first line renderer's start width. Tether line widths are
  /// strength times this value, doubled at the start of the line.
  /// </summary>
  private float originalTetherWidth;
  /// <summary>
  /// Opened for 0.1 s by a Ready Up press during play. A grounded kick press inside that window
  /// turns into a wave dash instead of a normal press.
  /// </summary>
  private float waveDashTimer;
  private float originalTrailTime;
  private float superJumpTimer;

  private bool kickAlreadyHit;
  /// <summary>
  /// Set by GrindingEffect on wall contact. While false, Update destroys any grinding particles
  /// every frame.
  /// </summary>
  private bool sliding;
  private float energyBarYScaleOriginal;
  private bool tetherDisabled;
  /// <summary>
  /// A kick press only starts a kick once this is below zero. Normal kicks set it to 0.4 s;
  /// SuperKick then overrides it to 0.6 s.
  /// </summary>
  private float kickCoolDownTimer;
  /// <summary>
  /// Starts at chargeDuration on each kick. While it is non-negative, letting go of the button ends
  /// the press. Once negative, holding the button in a charge mode starts charging.
  /// </summary>
  private float chargeTimer;
  private bool charging;
  /// <summary>
  /// Rewired player index stored by SetPlayerInput. The local of the same name in Start is a
  /// separate jersey id.
  /// </summary>
  private int playerId;
  private bool readiedUp;
  /// <summary>
  /// One flag per tether line, sized for three balls and rebuilt on every tether pass. Lines whose
  /// flag is false get clear colors at the end of the tether block.
  /// </summary>
  private bool[] lineRenderersToActivate;
  /// <summary>
  /// Counts down to the next slowfall ring spawn, which happens every 0.1 s.
  /// </summary>
  private float slowfallTimer;

  /// <summary>
  /// Null until SetPlayerInput runs with setInput true. Update reads no input while it is null.
  /// </summary>
  public Rewired.Player Player { get; private set; }

  // Configuration parameters.
  private readonly float wallJumpTime = 0.15f;
  /// <summary>
  /// Applied as a fixed fraction per frame. Each Update moves the sprite color 10% of the remaining
  /// distance toward lerpToColor.
  /// </summary>
  private readonly float colorLerpRate = 0.1f;
  private readonly float nudgeToReadyUpInterval = 1f;
  /// <summary>
  /// A super kick's strength is the charge-scaled kick times 2, or times 2.72 once counterModifier
  /// is added for a ball that is already Super.
  /// </summary>
  private readonly float superKickMultiplier = 2f;

  /// <summary>
  /// The ground and air top speeds are equal, so being grounded only changes acceleration: 130 on
  /// the ground, 100 in the air.
  /// </summary>
  private readonly float moveSpeedAir = 115f;
  private readonly float moveSpeedGround = 115f;
  private readonly float accelerationAir = 100f;
  private readonly float accelerationGround = 130f;
  /// <summary>
  /// Update rescales any velocity longer than this back to exactly 200 in the same direction.
  /// </summary>
  private readonly float maxMagnitude = 200f;
  /// <summary>
  /// Written directly as vertical velocity on each jump, after scaling by the player speed
  /// modifier. For example, Fast gives 125 * 1.3 = 162.5.
  /// </summary>
  private readonly float jumpSpeed = 125f;
  private readonly float normalKickSpeed = 110f;
  private readonly float clashStrength = 1200f;
  /// <summary>
  /// Full size of the tether pool. Super tether impulses are also derived from it: 3700/2 as a
  /// probe, 3700/4 or 3700/3.5 for the ball, and 3700/8 for the player.
  /// </summary>
  private readonly float maximumTetherForce = 3700f;
  /// <summary>
  /// Loss and recovery are per frame, not per second. Draining a full pool takes 3700/25 = 148
  /// frames of tethering, and an exhausted pool refills at 45 per frame, which takes about 83
  /// frames.
  /// </summary>
  private readonly float tetherLoss = 25f;
  private readonly float tetherRecovery = 25f;
  private readonly float tetherExhaustRecovery = 45f;
  /// <summary>
  /// Continuous air force along the vertical stick axis, letting the player steer a fall up or
  /// down.
  /// </summary>
  private readonly float vectoring = 500f;
  /// <summary>
  /// Upward air force while jump is held, producing the slow fall.
  /// </summary>
  private readonly float influence = 2600f;
  private readonly float fastFallSpeed = 100f;
  /// <summary>
  /// Added to superKickMultiplier when a super kick counters a ball that is already super.
  /// </summary>
  private readonly float counterModifier = .72f;
  /// <summary>
  /// Falling below this y triggers Reset.
  /// </summary>
  private readonly float yReset = -50f;
  private readonly float checkRadius = 2f;
  /// <summary>
  /// Upward force during a wall slide, applied in place of the jump-hold influence.
  /// </summary>
  private readonly float wallSlidingForce = 2700f;
  private readonly float kickCoolDown = 0.4f;
  private readonly float kickDuration = 0.4f;
  /// <summary>
  /// Holding kick past this time begins a charge when kick or tether is Super.
  /// </summary>
  private readonly float chargeDuration = 0.3f;
  private readonly float disableTetherDuringKickDuration = 0.1f;
  /// <summary>
  /// Duration of the commentary bubble's pop-in scale tween.
  /// </summary>
  private readonly float commentaryDefaultDuration = 0.4f;
  /// <summary>
  /// Braking impulse applied against horizontal motion while the stick is centred.
  /// </summary>
  private readonly float standingFriction = 30;
  /// <summary>
  /// Reset at the start of each KickHit. It is set by this player's own clash, or through Clashed
  /// by another player's KickHit, so a pair of players is pushed apart only once per clash.
  /// </summary>
  private bool clashed;

  private Speed ballSpeed = Speed.Normal;
  private Speed playerSpeed = Speed.Normal;
  private Size size = Size.Normal;
  /// <summary>
  /// SetGravity stores this value, but only Start multiplies the rigidbody's gravity scale by it. A
  /// later change has no effect after Start.
  /// </summary>
  private float gravityScale = 1f;

  public GameObject playerNumber;

  #region Get/Set and Properties

  /// <summary>
  /// While true, jump input is ignored until the jump button is released, and then the flag clears
  /// itself. This stops a press carried over from elsewhere from causing a jump.
  /// </summary>
  public bool IgnoreNextJump { get; set; }
  public bool Paused { get { return Time.timeScale == 0f; } }
  public bool Kicking { get { return kickingTimer > 0f; } }
  public bool SuperKicked { get { return superKicked; } }
  public bool Grounded { get { return grounded; } }
  public bool CanDoubleJump { get { return canDoubleJump; } }
  public bool KickedBall { get { return kickedBall; } }
  public bool TetheringBall { get { return tetheringBall; } }
  public bool SuperKickedBall { get { return superKickedBall; } }
  public bool SuperTetheredBall { get { return superTetheredBall; } }
  public bool Charging { get { return charging; } }
  public bool Leaving { get { return leaving; } }
  public bool ReadiedUp { get { return readiedUp; } }
  public GameObject grindingEffect;
  private GameObject currentGrindingEffect;
  private Vector2 holdVelocity;

  /// <summary>
  /// The lerp target before the most recent SetColor change.
  /// </summary>
  public Color PreviousColor { get { return previousColor; } }

  public float AttractDistance { get { return attractDistance; } }

  /// <summary>
  /// When true, the player is drawn white while a match or countdown runs, including while paused
  /// from those states.
  /// </summary>
  public bool AnonMode { get { return anonMode; } set { anonMode = value; } }

  public bool Clashed { get { return clashed; } set { clashed = value; } }

  public Color LerpToColor { get { return lerpToColor; } set { lerpToColor = value; } }

  /// <summary>
  /// The body velocity recorded just before the recoil impulse of this player's last kick that was
  /// not a clash.
  /// </summary>
  public Vector2 ClashResetVelocity { get { return clashResetVelocity; } }

  public Ability KickAbility { get { return kick; } }

  public Ability TetherAbility { get { return tether; } }

  /// <summary>
  /// Looked up in the menu's player-to-number dictionary. TryGetValue leaves the number at 0 when
  /// the Rewired player has no entry.
  /// </summary>
  public int JerseyNumber
  {
    get
    {
      int number = 0;
      Persistent<Menu>.instance.Players.TryGetValue(Player, out number);
      return number;
    }
  }


  #endregion

  public SpriteRenderer sprite;
  public SpriteRenderer outlineSprite;
  public GameObject energyBar;
  public Poof poof;
  public ReadyUp readyUp;

  public Transform groundCheck;
  public LayerMask whatIsGround;

  public LayerMask whatIsPlayer;

  public AudioSource audioSource;
  public AudioSource audioSourceTether;
  public AudioClip firstJump;
  public AudioClip secondJump;
  public AudioClip ballKick;
  public AudioClip superKick;
  public AudioClip counterKick;
  public AudioClip superAttract;
  public AudioClip fall;
  public AudioClip hit;
  public AudioClip hitPlayer;
  public AudioClip whiff;
  public AudioClip ready;
  public AudioClip unready;
  public AudioClip jumpPadHit;
  public AudioClip ballClash;

  public TrailRenderer fastFallTrail;

  /// <summary>
  /// One line per ball. The index matches the ball list index when end points are set.
  /// </summary>
  public LineRenderer lineRenderer1;
  public LineRenderer lineRenderer2;
  public LineRenderer lineRenderer3;

  public GameObject ring;
  public GameObject sparkEffect;
  public GameObject clashEffect;

  /// <summary>
  /// Parent transform that the pop-in and shrink tweens scale. The short, medium and long children
  /// are its text variants.
  /// </summary>
  public GameObject commentary;
  public GameObject commentaryShort;
  public GameObject commentaryMedium;
  public GameObject commentaryLong;


  /// <summary>
  /// True while the stick points past 0.5 toward the side of the last wall contact. For example, a
  /// contact left of centre sets wallJumpOnLeft, and then holding left counts as sliding.
  /// </summary>
  private bool wallSliding { get { return ((wallJumpOnLeft && holdingLeft) || (!wallJumpOnLeft && holdingRight)); } }

  private Rigidbody2D body;
  /// <summary>
  /// Taken from the game manager's IHasGoal. It is null when there is none, and every ball feature
  /// is skipped in that case.
  /// </summary>
  private List<BallController> balls;
  private BallController closestBall; 
  /// <summary>
  /// Balls already hit by the current kick. It is cleared when each kick starts, so each ball is
  /// hit at most once across the DurationKick frames of one swing.
  /// </summary>
  private List<BallController> recentKickedBalls;

  private Vector2 spriteOriginalScale;
  private Color energyBarColorOriginal;
  private Color previousColor;

  private IGameplay gameplay;
  private IHasGoal hasGoal;
  private Game game;
  private TimeScale timeScaleManager;
  private Team team;
  private List<LineRenderer> lineRenderers;
  private Color lerpToColor;
  private Color teamColor;
  private Vector3 commentaryOriginalScale;
  private PlayerStats playerStats;
  private GameCamera gameCamera;
  private Vector2 clashResetVelocity;
  /// <summary>
  /// True during the Reset tween and blocks jumping. MoveToResetPositionComplete clears it.
  /// </summary>
  private bool movingToResetPosition;
  /// <summary>
  /// Chosen at the end of every Update from grounded. FixedUpdate and the wave dash read them.
  /// </summary>
  private float moveSpeed;
  private float acceleration;
  /// <summary>
  /// Starts at 0, so it drops below zero after one frame and the first ready-up nudge can fire
  /// almost at once.
  /// </summary>
  private float nudgeToReadyUpTimer = 0f;

  /// <summary>
  /// Target ring alpha for this frame: 1 while jump is held during a fall, otherwise 0.
  /// newSlowfallRingVisibility eases toward it.
  /// </summary>
  private float slowfallRingVisibility;
  private float newSlowfallRingVisibility;

  private GameObject activeCommentary;
  /// <summary>
  /// Incremented by each commentary coroutine. Only the one holding the latest number hides the
  /// bubble.
  /// </summary>
  private int commentaryCount;

  private Ability kick;
  private Ability tether;
  private bool anonMode;

  /// <summary>
  /// Builds the line renderer list here, before Start, because SetSize reads lineRenderers[0] and
  /// can be called from SetConfiguration before Start runs. It also hides the three commentary
  /// variants.
  /// </summary>
  private void Awake()
  {
    ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
    lineRenderers = new List<LineRenderer> { lineRenderer1, lineRenderer2, lineRenderer3 };
    commentaryShort.SetActive(false);
    commentaryMedium.SetActive(false);
    commentaryLong.SetActive(false);
  }

  /// <summary>
  /// During setup, a disconnect of one of this player's joysticks removes the player. During pause,
  /// any disconnect hands the menu to all players.
  /// </summary>
  private void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args)
  {
    if (gameplay.StateIsSetup() && Player.controllers.ContainsController(ControllerType.Joystick, args.controllerId))
    {
      Leave();
    }
    else if (gameplay.StateIsPaused())
    {
      gameplay.GiveMenuToAllPlayers();
    }
  }

  // Initialization
  private void Start()
  {
    // Caches components from the scene objects named Game Manager and Game Camera. hasGoal and
    // game may be null on a manager without those components, and later code checks for that.
    body = GetComponent<Rigidbody2D>();
    var gameManager = GameObject.Find("Game Manager");
    gameplay = gameManager.GetComponent<IGameplay>();
    hasGoal = gameManager.GetComponent<IHasGoal>();
    game = gameManager.GetComponent<Game>();
    timeScaleManager = gameManager.GetComponent<TimeScale>();
    team = gameManager.GetComponent<Team>();
    playerStats = GetComponent<PlayerStats>();
    gameCamera = GameObject.Find("Game Camera").GetComponent<GameCamera>();

    audioSource.volume = Persistent<OptionsManager>.instance.GetSfxVolume();
    audioSourceTether.volume = Persistent<OptionsManager>.instance.GetSfxVolume();

    // Interpolation smooths rendering between physics steps, because movement runs in FixedUpdate.
    body.interpolation = RigidbodyInterpolation2D.Interpolate;

    // The tether pool starts full.
    attractForce = maximumTetherForce;
    startPosition = Vector2.zero;
    originalPosition = transform.position;
    spriteOriginalScale = sprite.transform.localScale;
    energyBarYScaleOriginal = energyBar.transform.localScale.y;
    energyBarColorOriginal = energyBar.GetComponent<SpriteRenderer>().color;

    // Setup.
    readyUp.gameObject.SetActive(true);
    // Applies the gravity modifier stored by SetGravity once, on top of the rigidbody's configured
    // scale.
    body.gravityScale *= gravityScale;
    poof.gameObject.SetActive(false);
    outlineSprite.color = Color.clear;
    commentaryOriginalScale = commentary.transform.localScale;
    foreach (var lr in lineRenderers)
    {
      lr.sortingLayerName = "Trails";
    }

    // Three flags, one per line renderer, all false until a tether flags some.
    lineRenderersToActivate = new bool[3];

    IgnoreNextJump = false;
    // Saves the trail length and then zeroes it, so the trail shows only during a fast fall, which
    // restores this length. Rising or landing zeroes it again.
    originalTrailTime = fastFallTrail.time;
    fastFallTrail.time = 0f;
    playerNumber.GetComponent<TextController>().SetText(string.Empty);

    previousColor = Color.clear;

    balls = hasGoal != null ? hasGoal.Balls() : null;
    recentKickedBalls = new List<BallController>();

    fastFallTrail.sortingLayerName = "Trails";

    // Takes whatever color SetColor set before Start as the team color that the anon-mode logic
    // returns to.
    teamColor = lerpToColor;

    // Gives this Rewired player a jersey id if it has none. The next free id comes from the menu's
    // stack. If the stack is empty, the id of the first enumerated entry whose player is no longer
    // in the game is reclaimed and that entry removed. If neither exists, the id stays -1.
    if (!Persistent<Menu>.instance.Players.ContainsKey(Player))
    {
      int playerId = -1;
      if (Persistent<Menu>.instance.AvailablePlayerIds.Count == 0)
      {
        List<Rewired.Player> playersInGame = new List<Rewired.Player>();
        foreach (var p in gameplay.Players())
        {
          playersInGame.Add(p.Player);
        }
        bool playerIdSet = false;
        Rewired.Player player = null;
        foreach (var pair in Persistent<Menu>.instance.Players)
        {
          if (!playerIdSet && !playersInGame.Contains(pair.Key))
          {
            player = pair.Key;
            playerId = pair.Value;
            playerIdSet = true;
          }
        }
        if (playerIdSet)
        {
          Persistent<Menu>.instance.Players.Remove(player);
        }
      }
      else
      {
        playerId = Persistent<Menu>.instance.AvailablePlayerIds.Pop();
      }
      Persistent<Menu>.instance.Players.Add(Player, playerId);
    }
  }

  /// <summary>
  /// Input is assigned first. Gravity only takes effect if this runs before Start, and SetSize
  /// needs the line renderer list built in Awake.
  /// </summary>
  public void SetConfiguration(int playerId, bool setInput, Game.Gravity gravity, Size size, Ability kickAbility, Ability tetherAbility, Speed ballSpeed, Speed playerSpeed, bool anonMode)
  {
    SetPlayerInput(playerId, setInput);
    SetGravity(gravity);
    SetSize(size);
    SetAbilities(kickAbility, tetherAbility);
    SetSpeed(ballSpeed, playerSpeed);
    AnonMode = anonMode;
  }

  // Main Update Loop.
  private void Update()
  {
    // Player Input
    horizontalAxis = 0f;
    verticalAxis = 0f;
    holdingJump = false;
    pressingJump = false;
    holdingKick = false;
    pressingKick = false;
    pressingAttract = false;
    holdingAttract = false;
    holdingDown = false;
    pressingDown = false;
    holdingUp = false;
    releasingKick = false;
    holdingLeft = false;
    holdingRight = false;

    // Input is read only when a Player is assigned, the game is not paused, and no scene change
    // from the pause menu is pending.
    if (Player != null && !gameplay.StateIsPaused() && !gameplay.GoToSceneFromPause())
    {
      horizontalAxis = Player.GetAxis("Move Horizontal");
      verticalAxis = Player.GetAxis("Move Vertical");

      if (!IgnoreNextJump)
      {
        holdingJump = Player.GetButton("Jump");
        pressingJump = Player.GetButtonDown("Jump");
      }
      else if (Player.GetButtonUp("Jump"))
      {
        IgnoreNextJump = false;
      }

      holdingKick = Player.GetButton("Kick");
      pressingKick = Player.GetButtonDown("Kick");
      releasingKick = Player.GetButtonUp("Kick");
      holdingAttract = Player.GetButton("Tether");
      pressingAttract = Player.GetButtonDown("Tether");

      // Up and down count only when the stick is mostly vertical. For example, (0.8, -0.6) is not
      // holdingDown, so it cannot cancel a wall slide.
      if (Mathf.Abs(horizontalAxis) < 0.75f)
      {
        if (verticalAxis > 0f)
        {
          holdingUp = true;
        }
        else if (verticalAxis < 0f)
        {
          holdingDown = true;
        }
      }

      // Left and right use a lower 0.5 threshold, so a stick at (-0.6, -0.8) is both holdingLeft
      // and holdingDown.
      const float directionalThreshold = 0.5f;
      holdingLeft = horizontalAxis < -directionalThreshold;
      holdingRight = horizontalAxis > directionalThreshold;
      // A fresh press toward negative vertical. This drives the fast fall.
      pressingDown = Player.GetNegativeButtonDown("Move Vertical");

      pressingReady = Player.GetButtonDown("Ready Up");
      pressingLeave = Player.GetButtonDown("Exit");
    }

    // Anon mode turns the player white while a match or countdown is in progress, or paused from
    // one of those states; otherwise the player shows the team color.
    if (game != null && anonMode == true && (gameplay.StateIsInProgress() || ((gameplay.StateIsPaused() && gameplay.UnpausedStateIsInProgress()) || game.StateIsCountdown() || (gameplay.StateIsPaused() && game.UnpausedStateIsCountdown()))))
    {
      lerpToColor = Color.white;
    }
    else
    {
      lerpToColor = teamColor;
    }

    sprite.color = Color.Lerp(sprite.color, lerpToColor, colorLerpRate);

    if (charging)
    {
      // Fades the outline toward white at a deltaTime-scaled rate while a kick is charging.
      outlineSprite.color = Color.Lerp(outlineSprite.color, Color.white, 3f * Time.deltaTime);
    }
    else
    {
      // Otherwise the outline fades toward opaque black at the fixed per-frame rate.
      outlineSprite.color = Color.Lerp(outlineSprite.color, new Color(lerpToColor.r * 0f, lerpToColor.g * 0f, lerpToColor.b * 0f), colorLerpRate);
    }

    fastFallTrail.startColor = lerpToColor;
    fastFallTrail.endColor = lerpToColor;

    if (balls != null)
    {
      float closestDistance = 0f;
      foreach (var ball in balls)
      {
        var delta = (transform.position - ball.transform.position);
        // The first ball always seeds the minimum because zero marks "none yet"; a ball sitting
        // exactly on the player leaves it at zero, so the next ball replaces it.
        if (closestDistance == 0 || delta.magnitude < closestDistance)
        {
          closestDistance = delta.magnitude;
          closestBall = ball;
        }
      }
    }

    if (!Paused && !leaving)
    {
      // The ready-up UI runs during setup, or while paused from setup, and not while the game is
      // starting.
      if (gameplay.StateIsSetup() || (gameplay.UnpausedStateIsSetup() && gameplay.StateIsPaused()))
      {
        if (!leaving && (game == null || (game != null && !game.Starting())))
        {
          // Each Ready Up press toggles the ready state, unless the ready indicator is still
          // animating.
          if (pressingReady && !readyUp.Animating)
          {
            readiedUp = !readiedUp;
            if (readiedUp)
            {
              audioSource.PlayOneShot(ready, 0.35f);
            }
            else
            {
              audioSource.PlayOneShot(unready, 0.35f);
            }
          }

          if (!readiedUp)
          {
            // All other players count as ready only when there are at least two players. A lone
            // player is never nudged.
            bool allOtherPlayersReady = false;
            if (gameplay.Players().Count > 1)
            {
              allOtherPlayersReady = true;
              foreach (var player in gameplay.Players())
              {
                if (!player.gameObject.Equals(gameObject) && !player.ReadiedUp)
                {
                  allOtherPlayersReady = false;
                }
              }
            }

            // If everyone else is ready, the controller vibrates and the indicator punches, at
            // most once per nudgeToReadyUpInterval.
            if (allOtherPlayersReady && nudgeToReadyUpTimer < 0f)
            {
              VibrateController(0.5f, 0.5f, 0.25f, 0.25f);
              readyUp.Punch();
              nudgeToReadyUpTimer = nudgeToReadyUpInterval;
            }

            readyUp.NotReady();
          }
          else
          {
            readyUp.Ready();
          }
        }
      }
      else
      {
        readyUp.Hide();
      }

      // Reset every frame. Only the airborne jump-hold check below can raise it.
      slowfallRingVisibility = 0f;

      // Ground layers are checked first, then any player collider other than this one within
      // checkRadius of groundCheck.
      grounded = Physics2D.OverlapCircle(groundCheck.position, checkRadius, whatIsGround);

      Collider2D[] other = Physics2D.OverlapCircleAll(groundCheck.position, checkRadius, whatIsPlayer);
      foreach (var c in other)
      {
        if (c.gameObject != gameObject)
          grounded = true;
      }

      // Rotation is zeroed and frozen every frame, so collisions never tip the player over.
      transform.rotation = Quaternion.Euler(0, 0, 0);
      body.constraints = RigidbodyConstraints2D.FreezeRotation;

      // Prep Wave Dash
      if (game != null && gameplay.StateIsInProgress() && waveDashTimer < 0f && pressingReady == true)
      {
        // During play, a Ready Up press opens a 0.1 s wave dash window. It reopens only after the
        // timer drops below zero.
        waveDashTimer = 0.1f;
      }
      else if (waveDashTimer > 0f && pressingKick == true && grounded == true && Kicking == false)
      {
        // Clears the press so the kick check later in this frame does not treat it as a new press.
        pressingKick = false;

        // A down-diagonal stick with 0.1 < |x| < 0.95 sets horizontal velocity to x times
        // moveSpeed and zeroes vertical. For example, x = -0.7 gives -80.5.
        if (Mathf.Abs(horizontalAxis) < 0.95f && Mathf.Abs(horizontalAxis) > 0.1f && verticalAxis < 0f)
        {
          waveDashTimer = 0f;
          body.velocity = new Vector2(horizontalAxis * moveSpeed, 0f);
        }
      }

      // Hides the fast-fall trail while rising or on the ground.
      if (body.velocity.y >= 0f || grounded == true)
      {
        fastFallTrail.time = 0f;
      }

      // Scales both the fast-fall speed and every jump: 1.3 for Fast and 0.9 for Slow. FixedUpdate
      // uses 0.8 for Slow movement instead.
      float fastFallSpeedModifier = 1f;
      if (playerSpeed == Speed.Fast)
      {
        fastFallSpeedModifier = 1.3f;
      }
      else if (playerSpeed == Speed.Slow)
      {
        fastFallSpeedModifier = 0.9f;
      }

      // Touching ground restores both the fast fall and the double jump.
      if (grounded == true)
      {
        canFastFall = true;
        canDoubleJump = true;
        if (pressingJump == true && movingToResetPosition == false)
        {
          float speed = jumpSpeed * fastFallSpeedModifier;
          body.velocity = new Vector2(body.velocity.x, speed);
          audioSource.PlayOneShot(firstJump);
        }
      }
      else
      {
        superJumpTimer = 0.2f;

        // Fast falling by tapping Down.
        if (pressingDown == true && holdingJump == false && canFastFall == true)
        {
          // Fast fall halves horizontal speed and sets vertical speed to -100 times the modifier.
          // It works once per airtime, until a jump or landing restores it, and never while jump
          // is held.
          canFastFall = false;
          fastFallTrail.time = originalTrailTime;
          body.velocity = new Vector2(body.velocity.x / 2f, -fastFallSpeed * fastFallSpeedModifier);
        }

        // Normal Jumping.
        if (pressingJump == true && movingToResetPosition == false)
        {
          // A wall jump takes priority and does not use up the double jump, so both can happen in
          // one airtime. The jump ring appears 0.125 s later.
          if (wallJumpTimer > 0f)
          {
            canFastFall = true;
            wallJumpTimer = 0f;
            body.velocity = new Vector2(body.velocity.x, jumpSpeed * fastFallSpeedModifier);
            jumpScale = 2.2f;
            audioSource.PlayOneShot(secondJump);
            Invoke("CreateJumpRing", 0.125f);
          }
          else if (canDoubleJump == true)
          {
            canFastFall = true;
            canDoubleJump = false;
            body.velocity = new Vector2(body.velocity.x, jumpSpeed * fastFallSpeedModifier);
            audioSource.PlayOneShot(secondJump);
            Invoke("CreateJumpRing", 0.125f);
          }
        }

        if (holdingJump == true)
        {
          // The slowfall ring shows only while jump is held during a fall faster than 1 unit per
          // second.
          if (body.velocity.y < -1f)
          {
            slowfallRingVisibility = 1f;
          }
          else
          {
            slowfallRingVisibility = 0f;
          }
        }
      }

      // Both tether flags are recomputed from scratch each frame by the tether block below.
      tetheringBall = false;
      superTetheredBall = false;

      // Setting the points of the tether (for each ball).
      Vector3[] points = new[] { transform.position, transform.position };
      // points is reused across lines. A line whose ball is missing or inactive keeps the previous
      // line's end point, or the player's own position for the first line. The activation flags
      // hide such lines later.
      if (balls != null)
      {
        // Reads balls[0] directly, so a non-null ball list must hold at least one ball.
        if (balls[0].gameObject.activeSelf)
        {
          points[1] = balls[0].transform.position;
        }
        lineRenderers[0].SetPositions(points);

        if (balls.Count > 1 && balls[1].gameObject.activeSelf)
        {
          points[1] = balls[1].transform.position;
        }
        lineRenderers[1].SetPositions(points);

        if (balls.Count > 2 && balls[2].gameObject.activeSelf)
        {
          points[1] = balls[2].transform.position;
        }
        lineRenderers[2].SetPositions(points);
      }

      bool ballsArePresent = false;
      if (balls != null)
      {
        // True when a single active ball exists, or when the list holds two or more balls whatever
        // their active state.
        ballsArePresent = (balls.Count == 1 && balls[0].gameObject.activeSelf) || balls.Count > 1;
      }

      var spriteColor = sprite.color;
      Color tetherColor = new Color(spriteColor.r, spriteColor.g, spriteColor.b, 1);
      bool tetherCanNotActivate = disableTetherTimer > 0;

      // Pressing tether while charging after a super tether cancels the charge. Setting the
      // cooldown to zero lets the next kick start at once.
      if (pressingAttract && charging && superTethered)
      {
        poof.Disable();
        poof.lerpToColor = lerpToColor;
        poof.GetComponent<SpriteRenderer>().color = lerpToColor;
        kickCoolDownTimer = 0f;
        charging = false;
        pressedKick = false;
        kickAlreadyHit = false;
        superTethered = false;
      }
      else if (holdingAttract && !tetherCanNotActivate && !tetherDisabled && !superTethered && tether != Ability.None && ballsArePresent)
      {
        // A super tether needs the Super tether ability, plus either an active charge or no kick
        // ability with the kick button pressed or held.
        if ((charging || (kick == Ability.None && (pressingKick || holdingKick))) && tether == Ability.Super)
        {
          lineRenderersToActivate = new bool[3];
          int ballTetherCount = 0;
          bool superTetherSoundPlayed = false;
          foreach (var ball in balls)
          {
            if (ball.gameObject.activeSelf)
            {
              // Set as soon as an active ball exists, even one out of range. The pool is emptied
              // only for balls inside attractDistance.
              superTethered = true;
              var fromSelfToBall = (transform.position - ball.transform.position);
              if (fromSelfToBall.magnitude < attractDistance)
              {
                lineRenderersToActivate[ballTetherCount] = true;
                ball.Tether(true, Vector2.zero, gameObject);

                float speedModifier = 1f;
                if (ballSpeed == Speed.Fast)
                {
                  speedModifier = 1.3f;
                }
                else if (ballSpeed == Speed.Slow)
                {
                  speedModifier = 0.8f;
                }

                superTethering = true;
                superTetheredBall = true;
                strength = 1f;

                // Briefly slows time for the tether snap.
                timeScaleManager.SlowDown(0.5f, 0.1f);
                if (!superTetherSoundPlayed)
                {
                  audioSource.PlayOneShot(superAttract);
                  superTetherSoundPlayed = true;
                }

                float duration = 0.2f;
                VibrateController(0.8f, 0.8f, duration, duration);
                ball.SetSuper(true);

                // The first SuperTether call is a probe at half the pool. If it sped the ball up,
                // the velocity is restored and the pull reapplied at 3700/4 = 925, or 3700/3.5 ≈
                // 1057 for a ball slower than 10, times the ball speed modifier. Otherwise a ball
                // reporting Super has its speed cut to a third.
                var originalVelocity = ball.body.velocity;
                ball.SuperTether(fromSelfToBall.normalized * (maximumTetherForce / 2f));
                Vector2 newVelocity = ball.body.velocity;

                float absoluteForce = 0f;
                if (newVelocity.magnitude > originalVelocity.magnitude)
                {
                  float factor = 4f;
                  if (originalVelocity.magnitude < 10f)
                  {
                    factor = 3.5f;
                  }
                  ball.body.velocity = originalVelocity;
                  ball.SuperTether(fromSelfToBall.normalized * (maximumTetherForce / factor) * speedModifier);
                  absoluteForce = ball.body.velocity.magnitude;
                }
                else if (ball.Super)
                {
                  Vector2 dampedVelocity = ball.body.velocity.normalized;
                  ball.body.velocity = dampedVelocity * (ball.body.velocity.magnitude / 3f);
                  absoluteForce = ball.body.velocity.magnitude;
                }
                // Impulses the player toward the ball with 3700/8 = 462.5.
                body.AddForce(-fromSelfToBall.normalized * (maximumTetherForce / 8), ForceMode2D.Impulse);

                // Emptying the pool marks it exhausted on this same frame. It then refills at 45
                // per frame, and superTethered clears once it is full again.
                attractForce = 0f;
              }

              // Counts active balls only, and this count chooses the line flag.
              ballTetherCount++;
            }
          }

          // The super-tether stat is recorded once per activation, however many balls were pulled.
          if (superTetherSoundPlayed)
          {
            playerStats.SuperTether();
          }
        }
        else
        {
          lineRenderersToActivate = new bool[3];
          float tetherIntensityScale = 0f;
          float speedModifierNotSuper = 1f;
          if (ballSpeed == Speed.Fast)
          {
            speedModifierNotSuper = 1.3f;
          }
          else if (ballSpeed == Speed.Slow)
          {
            speedModifierNotSuper = 0.8f;
          }
          int i = 0;
          bool tetheringBallOccured = false;
          foreach (var ball in balls)
          {
            if (ball.gameObject.activeSelf)
            {
              var fromSelfToBall = (transform.position - ball.transform.position);
              // Falls off linearly with distance. For example, a ball 30 units away with
              // attractDistance 60 gets 0.5, and with a full pool it is pulled by 0.5 * 3700 =
              // 1850 times the speed modifier.
              tetherIntensityScale = 1f - (fromSelfToBall.magnitude / attractDistance);

              if (fromSelfToBall.magnitude < attractDistance)
              {
                lineRenderersToActivate[i] = true;
                tetheringBall = true;
                float forceRatio = attractForce / maximumTetherForce;
                strength = tetherIntensityScale * forceRatio;
                ball.Tether(false, fromSelfToBall.normalized * tetherIntensityScale * attractForce * speedModifierNotSuper, gameObject);
                // Vibration scales with the remaining pool: one fifth of the pool ratio.
                VibrateController(forceRatio / 5, forceRatio / 5, 0.05f, 0.05f);
              }
              i++;
              // Set for any active ball, even one beyond range, so holding tether still drains the
              // pool and counts tether time.
              tetheringBallOccured = true;
            }
          }
          if (tetheringBallOccured)
          {
            playerStats.AddTetherTime(Time.deltaTime);
            if (!audioSourceTether.isPlaying)
            {
              audioSourceTether.Play();
            }
            if (tethering == false)
            {
              tethering = true;
              // The tether loop sound starts silent and fades in through the strength-based volume
              // lerp below.
              audioSourceTether.volume = 0f;
            }
            attractForce -= tetherLoss;

            if (attractForce <= 0f)
            {
              attractForce = 0f;
            }
          }
        }
      }
      else
      {
        // When not tethering, the pool refills 25 per frame, or 45 while exhausted. It holds still
        // during a charge and is capped at the maximum.
        tethering = false;

        if (!superTethered)
        {
          strength = 0f;
        }

        float recoverySpeed = tetherDisabled ? tetherExhaustRecovery : tetherRecovery;
        if (!charging)
        {
          attractForce += recoverySpeed;
        }

        if (attractForce > maximumTetherForce)
        {
          attractForce = maximumTetherForce;
        }

        audioSourceTether.Stop();
        if (!superTethered)
        {
          // Outside a super tether the line color becomes fully transparent.
          tetherColor = new Color(spriteColor.r, spriteColor.g, spriteColor.b, 0);
        }
      }

      // Hysteresis: below 1% the tether locks, and it unlocks only when the pool is completely
      // full. For example, draining to 0 blocks tethering until all 3700 are back.
      float tetherValue = attractForce / maximumTetherForce;
      if (tetherValue >= 1f)
      {
        superTethered = false;
        tetherDisabled = false;
      }
      else if (tetherValue < 0.01f)
      {
        tetherDisabled = true;
      }

      if (tetherDisabled)
      {
        // Bar alpha is (1 - ratio) / 1.75. It is invisible when full and about 0.57 when empty,
        // drawn black while exhausted and white otherwise.
        energyBar.GetComponent<SpriteRenderer>().color = new Color(Color.black.r, Color.black.g, Color.black.b, ((1f - tetherValue) / 1.75f));
      }
      else
      {
        energyBar.GetComponent<SpriteRenderer>().color = new Color(Color.white.r, Color.white.g, Color.white.b, ((1f - tetherValue) / 1.75f));
      }

      foreach (var lr in lineRenderers)
      {
        lr.startColor = tetherColor;
        lr.endColor = tetherColor;
        // The line is twice as wide at the player end as at the ball end.
        lr.startWidth = strength * originalTetherWidth * 2;
        lr.endWidth = strength * originalTetherWidth;
      }

      // Super-tether lines are white and shrink 0.05 per frame from strength 1, ending after about
      // 20 frames.
      if (superTethered)
      {
        foreach (var lr in lineRenderers)
        {
          lr.startColor = Color.white;
          lr.endColor = Color.white;
          lr.startWidth = strength * originalTetherWidth * 2;
          lr.endWidth = strength * originalTetherWidth * 1.5f;
        }

        if (strength > 0f)
        {
          strength = strength - 0.05f;
        }

        if (strength <= 0f)
        {
          strength = 0f;
          superTethering = false;
        }
      }

      // Disabling tethers that aren't being used.
      for (int i = 0; i < lineRenderers.Count; i++)
      {
        // Lines not flagged during the last tether pass are hidden.
        if (!lineRenderersToActivate[i])
        {
          lineRenderers[i].startColor = Color.clear;
          lineRenderers[i].endColor = Color.clear;
        }
      }

      // The tether sound volume eases toward strength times the effects volume.
      audioSourceTether.volume = Mathf.Lerp(audioSourceTether.volume, strength * Persistent<OptionsManager>.instance.GetSfxVolume(), 3f * Time.deltaTime);

      kickedBall = false;
      superKickedBall = false;

      // Begin kick expression.
      bool kickCanBeUsed = kick != Ability.None;
      bool superKickMode = kick == Ability.Super;
      // Charging is possible when either the kick or the tether is Super.
      bool chargeKickMode = (kick == Ability.Super || tether == Ability.Super);
      // In a charge mode, holding the button counts as kick input as well as pressing it.
      bool kickButtonInput = (pressingKick || (holdingKick && chargeKickMode));

      // A kick starts only when the cooldown has expired, no poof is showing, no super tether is
      // active, and a kick ability exists. Starting resets all kick and charge state and clears
      // the hit list.
      if (kickButtonInput == true && kickCoolDownTimer < 0f && poof.gameObject.activeSelf == false && !superTethered && kickCanBeUsed)
      {
        kickingTimer = kickDuration;
        kickCoolDownTimer = kickCoolDown;
        chargeTimer = chargeDuration;
        pressedKick = true;
        kickAlreadyHit = false;
        superKicked = false;

        countered = false;
        charging = false;
        superTethered = false;

        recentKickedBalls.Clear();
        NormalKick();
      }
      else
      {
        if (pressedKick == true)
        {
          // Within the first 0.3 s, releasing the button ends the press. This also lifts the
          // tether exhaustion lock.
          if (chargeTimer >= 0f)
          {
            if (holdingKick == false)
            {
              pressedKick = false;
            }
            tetherDisabled = false;
          }
          else
          {
            // Holding past the charge window in a charge mode ends the swing and starts the poof
            // charge.
            if (chargeTimer < 0f && holdingKick == true && charging == false && chargeKickMode)
            {
              kickingTimer = 0f;
              charging = true;
              poof.Charge();
            }

            if (charging == true)
            {
              if (!superTethering)
              {
                float duration = 0.05f;
                VibrateController(0.1f, 0.1f, duration, duration);
              }
            }

            // While charging, any energy left in the pool clears a pending super tether.
            if (attractForce > 0f)
            {
              superTethered = false;
            }

            // Releasing a charged kick.
            if (charging == true)
            {
              // A charge is released by letting go of the button. Outside pause, a button that is
              // simply no longer held counts too.
              if ((releasingKick == true || (holdingKick == false && !gameplay.StateIsPaused())))
              {
                if (superKickMode)
                {
                  // The cooldown set here is overridden to 0.6 s inside SuperKick. The tether
                  // stays blocked for 0.3 s after the kick.
                  kickingTimer = kickDuration;
                  kickCoolDownTimer = kickCoolDown;
                  disableTetherTimer = disableTetherDuringKickDuration * 3;
                  charging = false;
                  pressedKick = false;
                  kickAlreadyHit = false;

                  recentKickedBalls.Clear();
                  SuperKick();
                }
                else
                {
                  // With only the tether as Super, releasing a charge fires nothing: it resets the
                  // poof and kick state and allows an immediate next kick.
                  poof.Disable();
                  poof.lerpToColor = lerpToColor;
                  poof.GetComponent<SpriteRenderer>().color = lerpToColor;
                  kickCoolDownTimer = 0f;
                  charging = false;
                  pressedKick = false;
                  kickAlreadyHit = false;
                  superTethered = false;

                  recentKickedBalls.Clear();
                }
              }
            }
          }
        }
      }

      if (Kicking == true)
      {
        // Each frame of an active swing retries the hit on balls not yet struck.
        DurationKick();
      }

      // Timers only count down here, so they freeze while paused or after leaving.
      DecrementTimers();
    }

    // Chosen after the gameplay block so that FixedUpdate uses this frame's grounded result.
    acceleration = grounded ? accelerationGround : accelerationAir;
    moveSpeed = grounded ? moveSpeedGround : moveSpeedAir;

    if (body.velocity.magnitude > maxMagnitude)
    {
      body.velocity = body.velocity.normalized * maxMagnitude;
    }

    // Grinding particles are removed as soon as wall contact no longer counts as sliding.
    if (sliding == false)
    {
      DestroyGrindingEffect();
    }

    // In setup, Exit removes the player, but only when the player is not readied up.
    if (gameplay.StateIsSetup() && pressingLeave && !readiedUp)
    {
      Leave();
    }

    if (transform.position.y < yReset)
    {
      Reset();
    }

    // In four-player games outside anon mode, the jersey number is shown. Colour-blind mode adds
    // an arrow for the side: "<" for left, ">" for right. With no team, the text stays empty.
    if (game != null && game.IsFourPlayer == true && anonMode == false)
    {
      string numberText = string.Empty;
      if (!Persistent<OptionsManager>.instance.colorBlind)
      {
        numberText = string.Format("{0}", JerseyNumber);
      }
      else
      {
        switch (Team())
        {
          case Game.Side.Left:
            numberText = string.Format("<{0}", JerseyNumber);
            break;
          case Game.Side.Right:
            numberText = string.Format("{0}>", JerseyNumber);
            break;
        }
      }
      playerNumber.GetComponent<TextController>().SetText(numberText);
    }
    else
    {
      playerNumber.GetComponent<TextController>().SetText(string.Empty);
    }

    if (!gameplay.CheckInBoundaries(transform.position))
    {
      // Outside the play area, the player is tweened back to startPosition over 0.25 s.
      iTween.MoveTo(gameObject, iTween.Hash("position", (Vector3)startPosition, "time", 0.25f, "oncomplete", "ClearVelocity"));
    }

    if (leaving)
    {
      foreach (var lr in lineRenderers)
      {
        lr.startColor = Color.clear;
        lr.endColor = Color.clear;
      }
    }

    // Eases the ring alpha toward this frame's target at 20 times deltaTime.
    newSlowfallRingVisibility = Mathf.Lerp(newSlowfallRingVisibility, slowfallRingVisibility, 20f * Time.deltaTime);

    // Spawns a ring child every 0.1 s. Because the timer only counts down in the gameplay branch,
    // spawning stops while paused or leaving.
    if (slowfallTimer <= 0)
    {
      GameObject ringInstantiation = Instantiate(ring, transform);
      ringInstantiation.transform.localPosition = new Vector2(0f, -2.8f);
      ringInstantiation.AddComponent<SlowfallRing>();
      ringInstantiation.GetComponent<SpriteRenderer>().color = new Color(lerpToColor.r, lerpToColor.g, lerpToColor.b, newSlowfallRingVisibility);

      slowfallTimer = 0.1f;
    }

    // Every existing ring is recoloured to the current alpha, so all rings fade in and out
    // together.
    var slowfallRings = GetComponentsInChildren<SlowfallRing>();
    foreach (var slowfallRing in slowfallRings)
    {
      var originalRingColor = slowfallRing.GetComponent<SpriteRenderer>().color;
      var ringColor = new Color(lerpToColor.r, lerpToColor.g, lerpToColor.b, newSlowfallRingVisibility);
      slowfallRing.GetComponent<SpriteRenderer>().color = ringColor;
    }

    // The visible commentary bubble and its text follow the player's current display color.
    if (activeCommentary != null && activeCommentary.activeSelf)
    {
      activeCommentary.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = PlayerColor();
      activeCommentary.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().color = PlayerColor();
    }
  }

  private void FixedUpdate()
  {
    // Movement speed modifier: Fast is 1.3 and Slow is 0.8.
    float speedModifier = 1f;
    if (playerSpeed == Speed.Fast)
    {
      speedModifier = 1.3f;
    }
    else if (playerSpeed == Speed.Slow)
    {
      speedModifier = 0.8f;
    }

    var originalVelocity = body.velocity;

    // Horizontal stick input is applied as an impulse each physics step.
    body.AddForce(new Vector2(horizontalAxis * acceleration * speedModifier, 0f), ForceMode2D.Impulse);

    // If the horizontal speed read after the impulse exceeds moveSpeed times the modifier (115 *
    // 1.3 = 149.5 when Fast), the velocity saved before the impulse is restored. A higher speed
    // from outside forces is kept but not increased.
    float velocityMax = moveSpeed * speedModifier;
    if (Mathf.Abs(body.velocity.x) > velocityMax)
    {
      body.velocity = originalVelocity;
    }


    // With the stick centred and any motion above 1, a 30 impulse opposes the direction of
    // horizontal travel.
    if (horizontalAxis == 0f)
    {
      if (body.velocity.magnitude > 1f)
      {
        body.AddForce(new Vector2(-body.velocity.normalized.x * standingFriction, 0f), ForceMode2D.Impulse);
      }
    }

    if (!grounded)
    {
      body.AddForce(new Vector2(0f, verticalAxis * vectoring));

      var additionalFall = true;
      // Wall slide lift lasts until wallJumpTimer falls below -0.05, that is, 0.2 s after the last
      // wall contact refresh. It needs the stick held into the wall and not held down, and it
      // takes the place of the jump-hold lift.
      if (wallJumpTimer > wallJumpTime - 0.2f && !holdingDown && wallSliding)
      {
        body.AddForce(new Vector2(0f, wallSlidingForce));
        additionalFall = false;
        playerStats.AddWallTime(Time.deltaTime);
      }
      else if (holdingJump)
      {
        body.AddForce(new Vector2(0f, influence));
      }

      // Air time is not counted while wall sliding. That time is recorded as wall time instead.
      if (additionalFall)
      {
        playerStats.AddAirTime(Time.deltaTime);
      }
    }
  }

  #region Public Methods

  public Color PlayerColor()
  {
    // The team color is used when a team component exists; otherwise the current lerp target.
    Color originalColor = team == null ? lerpToColor : team.MainColor(gameObject);
    if (anonMode && !game.StateIsComplete())
    {
      // Anon mode forces white, except when the game is complete or paused out of a completed
      // state.
      if (!game.StateIsPaused() || !game.UnpausedStateIsComplete())
      {
        originalColor = Color.white;
      }
    }
    return originalColor;
  }

  public Color TeamColor()
  {
    return team == null ? lerpToColor : team.MainColor(gameObject);
  }

  /// <summary>
  /// Returns null when the game manager has no team component.
  /// </summary>
  public Game.Side? Team()
  {
    if (team != null)
    {
      return team.OnWhichTeam(gameObject);
    }
    return null;
  }

  /// <summary>
  /// The id is stored either way. The Rewired player is only looked up when setInput is true.
  /// </summary>
  public void SetPlayerInput(int id, bool setInput)
  {
    playerId = id;
    if (setInput == true)
    {
      Player = ReInput.players.GetPlayer(playerId);
    }
  }

  public int PlayerId()
  {
    return playerId;
  }

  #endregion

  #region Private Methods

  private void Leave()
  {
    // The player is removed from the gameplay roster before the leaving flag stops its Update
    // logic.
    gameplay.Remove(gameObject);
    leaving = true;
    readiedUp = false;
    readyUp.Hide();
  }

  /// <summary>
  /// Every timer keeps going negative without a floor. The checks elsewhere only compare against
  /// zero or a threshold.
  /// </summary>
  private void DecrementTimers()
  {
    jumpScale -= Time.deltaTime;
    wallJumpTimer -= Time.deltaTime;
    kickingTimer -= Time.deltaTime;
    kickCoolDownTimer -= Time.deltaTime;
    disableTetherTimer -= Time.deltaTime;
    chargeTimer -= Time.deltaTime;
    waveDashTimer -= Time.deltaTime;
    nudgeToReadyUpTimer -= Time.deltaTime;


    superJumpTimer -= Time.deltaTime;

    slowfallTimer -= Time.deltaTime;
  }

  public void DrawCommentaryMedium(string text)
  {
    StartCoroutine(DrawCommentaryHack(text, commentaryMedium));
  }

  public void DrawCommentaryShort(string text)
  {
    StartCoroutine(DrawCommentaryHack(text, commentaryShort));
  }

  public void DrawCommentaryLong(string text)
  {
    StartCoroutine(DrawCommentaryHack(text, commentaryLong));
  }

  private IEnumerator DrawCommentaryHack(string text, GameObject commentaryObject)
  {
    // Takes a sequence number before waiting, so a newer call can tell older coroutines not to
    // hide the bubble.
    int commentaryNumber = ++commentaryCount;
    commentaryShort.SetActive(false);
    commentaryMedium.SetActive(false);
    commentaryLong.SetActive(false);
    // All variants are hidden for a quarter second before the new text appears.
    yield return new WaitForSeconds(0.25f);

    // Cancels a hide scheduled by an earlier commentary, which would otherwise switch this one off
    // 0.3 s later.
    CancelInvoke("EndCommentary");
    activeCommentary = commentaryObject;
    activeCommentary.SetActive(true);
    activeCommentary.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = text;
    // Pops the bubble from 25% to full size over 0.4 s, then shows it for 2 s.
    commentary.transform.localScale = commentaryOriginalScale * 0.25f;
    iTween.ScaleTo(commentary, iTween.Hash("scale", commentaryOriginalScale, "time", commentaryDefaultDuration, "easetype", iTween.EaseType.easeOutQuint));
    yield return new WaitForSeconds(2f);
    // Only the latest commentary shrinks and hides the bubble, so an earlier one can't cut a
    // newer one short.
    if (commentaryNumber == commentaryCount)
    {
      iTween.ScaleTo(commentary, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
      Invoke("EndCommentary", 0.3f);
    }
  }

  /// <summary>
  /// Also called by Reset to clear any visible commentary at once.
  /// </summary>
  private void EndCommentary()
  {
    commentaryShort.SetActive(false);
    commentaryMedium.SetActive(false);
    commentaryLong.SetActive(false);
  }

  /// <summary>
  /// Invoked by name 0.125 s after an air jump. The ring is a child of the player, so it follows
  /// them.
  /// </summary>
  private void CreateJumpRing()
  {
    GameObject ringInstantiation = Instantiate(ring, transform);
    ringInstantiation.transform.localPosition = new Vector2(0, -2.5f);
    ringInstantiation.AddComponent<JumpRing>();
    ringInstantiation.GetComponent<SpriteRenderer>().color = new Color(lerpToColor.r, lerpToColor.g, lerpToColor.b, 1f);
  }

  public void SetColor(Color color)
  {
    // Only an actual change flashes the sprite and outline white. Update then fades them to the
    // new color, and previousColor keeps the old target.
    if (lerpToColor.Equals(color) == false)
    {
      sprite.color = Color.white;
      outlineSprite.color = Color.white;
      previousColor = lerpToColor;
      teamColor = color;
      lerpToColor = color;
    }
  }

  /// <summary>
  /// Light gives 0.8 and Heavy gives 1.2. The value only takes effect if Start has not run yet.
  /// </summary>
  public void SetGravity(Game.Gravity gravity)
  {
    float gravityModifier = 1f;
    if (gravity == Game.Gravity.Light)
    {
      gravityModifier = 0.8f;
    }
    else if (gravity == Game.Gravity.Heavy)
    {
      gravityModifier = 1.2f;
    }
    gravityScale = gravityModifier;
  }

  public void SetSize(Size size)
  {
    this.size = size;
    // Normal size keeps the renderer's existing width as the tether base.
    originalTetherWidth = lineRenderers[0].startWidth;
    
    if (size == Size.Large)
    {
      transform.localScale = Vector2.one * 1.9f;
      // Reach and tether range scale with size: Large gives 9 → 10.8 and 60 → 72, Small gives 7.2
      // and 48.
      kickDistance = kickDistance * 1.2f;
      attractDistance = attractDistance * 1.2f;
      originalTetherWidth = lineRenderers[0].startWidth * 1.2f;
      foreach (var lr in lineRenderers)
      {
        lr.startWidth = originalTetherWidth;
      }
      fastFallTrail.startWidth = fastFallTrail.startWidth * 1.2f;
    }
    else if (size == Size.Small)
    {
      transform.localScale = Vector2.one * 1.2f;
      kickDistance = kickDistance * 0.8f;
      attractDistance = attractDistance * 0.8f;
      originalTetherWidth = lineRenderers[0].startWidth * 0.8f;
      foreach (var lr in lineRenderers)
      {
        lr.startWidth = originalTetherWidth;
      }
      fastFallTrail.startWidth = fastFallTrail.startWidth * 0.8f;
    }
  }

  private void DurationKick()
  {
    // A super swing keeps using the poof's charge on every retry frame, matching the strength of
    // its first hit.
    float strength = normalKickSpeed;
    if (superKicked)
    {
      strength = normalKickSpeed * poof.GetCharge();
    }
    KickHit(strength, superKicked);
  }

  private void NormalKick()
  {
    float strength = normalKickSpeed;
    poof.Kick(false);
    poof.lerpToColor = lerpToColor;
    poof.GetComponent<SpriteRenderer>().color = lerpToColor;

    // Resets the sprite scale and stops running tweens, so back-to-back kicks restart the squash
    // animation cleanly.
    sprite.transform.localScale = Vector3.one;
    iTween.Stop(sprite.gameObject);
    iTween.ScaleTo(sprite.gameObject, iTween.Hash("x", 1.5f, "y", 1.25f, "time", 0.05f));
    iTween.ScaleTo(sprite.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.35f, "delay", 0.05f));

    VibrateController(0.5f, 0.5f, 0.1f, 0.1f);

    KickHit(strength, false);
  }

  private void SuperKick()
  {
    superKicked = true;
    poof.Kick(true);

    poof.lerpToColor = lerpToColor;
    poof.GetComponent<SpriteRenderer>().color = lerpToColor;

    sprite.transform.localScale = Vector3.one;
    iTween.Stop(sprite.gameObject);
    float duration = 0.1f;
    iTween.ScaleTo(sprite.gameObject, iTween.Hash("x", 2f, "y", 1.5f, "time", duration));
    iTween.ScaleTo(sprite.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.4f, "delay", duration));

    // Charge-scaled base strength. For example, a full charge of 1.0 gives 110 before the speed
    // modifier and the super multiplier.
    float strength = normalKickSpeed * poof.GetCharge();

    float controllerDuration = 0.25f;
    VibrateController(0.9f, 0.9f, controllerDuration, controllerDuration);
    kickCoolDownTimer = kickCoolDown * 1.5f;
    KickHit(strength, true);
    gameCamera.ShakeCamera(3.5f);
  }

  /// <summary>
  /// Hits every active ball within kickDistance that this swing has not hit yet. It either launches
  /// the ball away from the player or resolves a clash with the ball's previous kicker, then plays
  /// feedback and records stats.
  /// </summary>
  private bool KickHit(float strength, bool superKicked)
  {
    clashed = false;
    AudioClip kickClip = ballKick;
    bool successfulKick = false;

    float speedMod = 1f;

    if (ballSpeed == Speed.Fast)
    {
      speedMod = 1.3f;
    }
    else if (ballSpeed == Speed.Slow)
    {
      speedMod = 0.8f;
    }

    // The ball speed setting scales the strength. For example, a Fast normal kick gives 110 * 1.3
    // = 143.
    strength = strength * speedMod;
    float kickStrength = strength;

    if (balls != null)
    {
      foreach (var ball in balls)
      {
        Rigidbody2D ballBody = ball.GetComponent<BallController>().body;
        var delta = ball.transform.position - transform.position;
        if (delta.magnitude < kickDistance && ball.gameObject.activeSelf && !recentKickedBalls.Contains(ball))
        {
          recentKickedBalls.Add(ball);

          if (superKicked)
          {
            float modifier = 0f;
            kickClip = superKick;

            if (ball.Super)
            {
              modifier = counterModifier;
              countered = true;
              kickClip = counterKick;
            }
            // Super kicks multiply the speed-scaled strength by 2, or by 2.72 against a ball that
            // is already super. For example, 110 becomes 220 normally and 299.2 as a counter.
            strength = kickStrength * (superKickMultiplier + modifier);
          }

          successfulKick = true;
          kickAlreadyHit = true;

          var lastPlayer = ball.LastPlayerToKickBall != null ? ball.LastPlayerToKickBall.GetComponent<PlayerController>() : null;
          var direction = delta.normalized;

          bool wasClash = false;
          if (lastPlayer != null)
          {
            var distanceThreshold = 15;
            // It is a clash when the two kickers are at least 90 degrees apart as seen from the
            // ball, and the ball is within 15 units of both.
            var notFacingEachOther = Vector2.Angle(transform.position - ball.transform.position, lastPlayer.transform.position - ball.transform.position) >= 90;
            var ballIsCloseToKicker = Vector2.Distance(ball.transform.position, transform.position) < distanceThreshold;
            var ballIsCloseToClashedPlayer = Vector2.Distance(ball.transform.position, lastPlayer.transform.position) < distanceThreshold;
            var ballIsBetweenPlayers = notFacingEachOther && ballIsCloseToKicker && ballIsCloseToClashedPlayer;
            wasClash = ballIsBetweenPlayers;
          }

          // A clash also needs the ball to allow clashing and its last kicker to be someone else.
          // Both the ball and this player are stopped dead before the push-back.
          if (lastPlayer != null && ball.CanClash && !ball.LastPlayerToKickBall.Equals(gameObject) && wasClash)
          {
            clashed = true;

            ballBody.velocity = Vector2.zero;
            body.velocity = Vector2.zero;

            body.AddForce(DetermineClashForce(direction, superKicked, lastPlayer.superKicked), ForceMode2D.Impulse);
            VibrateController(0.5f, 0.5f, 0.25f, 0.25f);
            playerStats.BallClash();

            // The other player is pushed only if they have not already been clashed, which avoids
            // a double push when both kick into each other.
            if (!lastPlayer.Clashed)
            {
              var ballDirection = (ball.transform.position - lastPlayer.transform.position).normalized;

              lastPlayer.body.velocity = lastPlayer.ClashResetVelocity;
              lastPlayer.body.velocity = Vector2.zero;

              lastPlayer.body.AddForce(DetermineClashForce(ballDirection, lastPlayer.superKicked, superKicked), ForceMode2D.Impulse);
              lastPlayer.VibrateController(0.5f, 0.5f, 0.25f, 0.25f);
              lastPlayer.GetComponent<PlayerStats>().BallClash();

              lastPlayer.Clashed = true;
            }

            kickClip = ballClash;
          }
          else
          {
            // A normal hit sets the ball's velocity outright. The player recoils with 3.5 times
            // the strength: 110 becomes a 385 impulse.
            ballBody.velocity = direction * strength;
            clashResetVelocity = body.velocity;
            body.AddForce(-direction * (strength * 3.5f), ForceMode2D.Impulse);
            Debug.Log(strength);
          }

          // Only super kicks slow time, to 0.05 scale. It lasts 0.5 s, 0.4 s at a charge above
          // 0.95, and 0.2 s on a counter.
          float timeScaleDuration = 0.5f;
          if (poof.GetCharge() > 0.95f && superKicked)
          {
            timeScaleDuration = 0.4f;
          }
          float timeScaleAmount = 0.05f;
          if (countered)
          {
            timeScaleDuration = 0.2f;
          }
          ball.Kick(gameObject, countered, direction, superKicked, wasClash);

          if (countered)
          {
            playerStats.Counter();
          }
          else if (superKicked)
          {
            playerStats.SuperKick();
          }
          else
          {
            playerStats.Kick();
          }

          if (superKicked)
          {
            timeScaleManager.SlowDown(timeScaleAmount, timeScaleDuration);
          }

          if (superKicked)
          {
            superKickedBall = true;
          }
          else
          {
            kickedBall = true;
          }

          audioSource.PlayOneShot(kickClip);

          ball.SetColor(Color.white, PlayerColor(), 0.1f);

          // Clashes use the clash particle prefab. The spark is tinted 25% brighter than the
          // player's color, or white for super kicks and clashes.
          GameObject spark = Instantiate<GameObject>(clashed ? clashEffect : sparkEffect);
          spark.transform.position = new Vector2(ball.transform.position.x, ball.transform.position.y);
          spark.GetComponent<ParticleSystem>().Play();
          ParticleSystem.MainModule settings = spark.GetComponent<ParticleSystem>().main;

          Color startColor = new Color(PlayerColor().r * 1.25f, PlayerColor().g * 1.25f, PlayerColor().b * 1.25f);
          if (superKicked || clashed)
          {
            startColor = Color.white;
          }

          settings.startColor = startColor;
        }
      }
    }

    return successfulKick;
  }

  /// <summary>
  /// The push always points back along the kick direction. If neither kick is super, it is half
  /// strength (600). If only the other kick is super, or both are, it is full (1200). If only this
  /// kick is super, there is no push.
  /// </summary>
  private Vector3 DetermineClashForce(Vector2 direction, bool playerSuperKick, bool otherSuperKick)
  {
    if (!playerSuperKick && !otherSuperKick)
    {
      return -direction * (clashStrength / 2);
    }
    else if (!playerSuperKick && otherSuperKick)
    {
      return -direction * clashStrength;
    }
    else if (playerSuperKick && !otherSuperKick)
    {
      return Vector3.zero;
    }
    else
    {
      return -direction * clashStrength;
    }
  }

  private void OnCollisionEnter2D(Collision2D collision)
  {
    string tag = collision.collider.tag;

    switch (tag)
    {
      case "Game Ball":
        // Stop the ball's sound if this player is kicking.
        if (Kicking == true)
        {
          if (collision.gameObject.GetComponent<AudioSource>().isPlaying)
          {
            collision.gameObject.GetComponent<AudioSource>().Stop();
          }
        }

        // Player collides with a ball that has been countered.
        if (collision.gameObject.GetComponent<BallController>().Countered == true)
        {
          Vector3 deltaToBall = transform.position - collision.transform.position;
        }

        break;
      case "Player":
        break;
      case "Shield":
      case "Block":
      case "Wall":
        audioSource.PlayOneShot(hit, 0.1f);

        // The first contact point decides which side the wall is on. The wall jump window opens
        // only when the stick pushes toward that side.
        ContactPoint2D contactPoint = collision.contacts[0];

        wallJumpOnLeft = contactPoint.point.x < transform.position.x;
        if (wallSliding == true)
        {
          wallJumpTimer = wallJumpTime;
        }

        GrindingEffect(contactPoint);

        break;
      case "Jump Pad":
        // The jump pad does its own bounce; the player only plays the sound.
        collision.gameObject.GetComponent<JumpPad>().Bounce();
        audioSource.PlayOneShot(jumpPadHit);
        break;
    }
  }

  /// <summary>
  /// Refreshes the wall jump window and the grinding effect every frame of wall contact, not just
  /// on first touch.
  /// </summary>
  private void OnCollisionStay2D(Collision2D collision)
  {
    string tag = collision.collider.tag;

    switch (tag)
    {
      case "Player":
        break;
      case "Wall":
      case "Shield":
      case "Block":
        ContactPoint2D contactPoint = collision.contacts[0];

        wallJumpOnLeft = contactPoint.point.x < transform.position.x;
        if (wallSliding == true)
        {
          wallJumpTimer = wallJumpTime;
        }
        GrindingEffect(contactPoint);
        break;
      case "Game Ball":
        break;
    }
  }

  /// <summary>
  /// Leaving a wall removes the grinding particles at once.
  /// </summary>
  private void OnCollisionExit2D(Collision2D collision)
  {
    string tag = collision.collider.tag;

    switch (tag)
    {
      case "Wall":
      case "Shield":
      case "Block":
        DestroyGrindingEffect();
        break;
    }
  }

  /// <summary>
  /// Slides only count in the air while pushing into the wall. A grounded contact clears sliding,
  /// so Update removes the effect.
  /// </summary>
  private void GrindingEffect(ContactPoint2D contactPoint)
  {
    sliding = false;
    if (!grounded && wallSliding)
    {
      sliding = true;
      CreateGrindingEffect(contactPoint);
    }
  }

  public void VibrateController(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration)
  {
    // Only the first joystick vibrates, and only when vibration is enabled in options and the game
    // is not paused.
    if (Player.controllers.joystickCount > 0 && Persistent<OptionsManager>.instance.vibration == true && !gameplay.StateIsPaused())
    {
      Player.controllers.Joysticks[0].SetVibration(leftMotorLevel, rightMotorLevel, leftMotorDuration, rightMotorDuration);
    }
  }

  private void CreateGrindingEffect(ContactPoint2D contactPoint)
  {
    // At most one tracked grinding effect exists at a time. It sits at the contact x and the
    // player's y, tinted 25% brighter.
    if (currentGrindingEffect == null)
    {
      GameObject grindingEffectInstantiation = Instantiate(grindingEffect, transform);
      grindingEffectInstantiation.transform.position = new Vector2(contactPoint.point.x, transform.position.y);
      grindingEffectInstantiation.GetComponent<ParticleSystem>().Play();

      ParticleSystem.MainModule settings = grindingEffectInstantiation.GetComponent<ParticleSystem>().main;
      settings.startColor = new Color(lerpToColor.r * 1.25f, lerpToColor.g * 1.25f, lerpToColor.b * 1.25f);

      currentGrindingEffect = grindingEffectInstantiation;
    }
  }

  private void DestroyGrindingEffect()
  {
    if (currentGrindingEffect != null)
    {
      Destroy(currentGrindingEffect);
      currentGrindingEffect = null;
    }
    else
    {
      // With no tracked effect, every child holding a particle system is destroyed instead.
      foreach (Transform child in transform)
      {
        if (child.GetComponent<ParticleSystem>() != null)
        {
          Destroy(child.gameObject);
        }
      }
    }
  }

  public void Reset()
  {
    readiedUp = false;

    // Tweens to startPosition over 0.5 s, shifting y by the size offset. For example, a Small
    // player at start y 20 goes to 20.3. Jumps are blocked until the tween completes.
    if (startPosition != Vector2.zero)
    {
      float offset = 1f;
      if (this.size == Size.Small)
      {
        offset = 1.015f;
      }
      else if (this.size == Size.Large)
      {
        offset = 0.975f;
      }
      Vector3 resetPosition = new Vector3(startPosition.x, startPosition.y * offset);
      movingToResetPosition = true;
      iTween.MoveTo(gameObject, iTween.Hash("position", resetPosition, "time", 0.5f, "oncomplete", "MoveToResetPositionComplete"));
    }

    // Stats reset, commentary hides and velocity is zeroed whether or not a tween started.
    playerStats.Reset();

    EndCommentary();

    body.velocity = new Vector2(0f, 0f);
  }

  /// <summary>
  /// Called by the Reset tween when it completes. It stops any drift picked up during the tween and
  /// re-enables jumping.
  /// </summary>
  public void MoveToResetPositionComplete()
  {
    body.velocity = new Vector2(0f, 0f);
    movingToResetPosition = false;
  }

  public void Restart()
  {
    // Resets the ready indicator as well as the player state.
    readyUp.Reset();
    Reset();
  }

  public void SetAbilities(Ability newKick, Ability newTether)
  {
    kick = newKick;
    tether = newTether;
  }

  public void SetSpeed(Speed newBallSpeed, Speed newPlayerSpeed)
  {
    ballSpeed = newBallSpeed;
    playerSpeed = newPlayerSpeed;
  }

  public Vector2 StartPosition()
  {
    return startPosition;
  }

  #endregion

  #region Supporting Types

  /// <summary>
  /// None disables the ability. Super enables charging: a charged super kick, or a super tether
  /// fired while charging.
  /// </summary>
  public enum Ability
  {
    Super, Normal, None,
  }

  /// <summary>
  /// Scales jump and movement speed for players, and kick and tether strength for balls.
  /// </summary>
  public enum Speed
  {
    Slow, Normal, Fast,
  }

  /// <summary>
  /// Sets body scale, kick reach, tether range and line widths in SetSize, and the Reset height
  /// offset.
  /// </summary>
  public enum Size
  {
    Small, Normal, Large,
  }

  #endregion
}
