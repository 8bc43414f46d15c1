/*
 * Drives the match camera in LateUpdate, after gameplay has moved players and balls. Depending on
 * the state it holds a fixed framing when the camera is static, eases to the start framing during
 * countdowns, or calls PullCamera, which follows the outermost players and balls and zooms in as
 * they bunch together. ShakeCamera punches the same transform through iTween, and the roll angle
 * eases toward lerpToAngle after a one-second delay. Start looks up settings and the gameplay,
 * goal and tutorial components by object name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    Camera gameCamera;
    GameObject mostLeftPlayer;
    GameObject mostRightPlayer;

    GameObject mostLeftBall;
    GameObject mostRightBall;

    IGameplay gameplay;
    IHasGoal hasGoal;
    Game game;
    Tutorial tutorial;

    /// <summary>
    /// Fetched once from IHasGoal in Start and reused every frame; it stays null when the Game
    /// Manager has no IHasGoal.
    /// </summary>
    List<BallController> balls = null;
    Vector3 originalPosition = Vector3.zero;
    float originalOrthographicSize;

    List<PlayerController> players;

    OptionsManager settings;

    /// <summary>
    /// Counts down in scaled seconds in LateUpdate, and the rotation toward lerpToAngle only starts
    /// once it drops below zero.
    /// </summary>
    float cameraAngleDelay = 1;
    bool goalOnBall = false;
    /// <summary>
    /// These are PullCamera's fractions: how far each outermost player or ball drags the target
    /// away from the current camera position, and how far the result is then pulled back toward the
    /// stage origin.
    /// </summary>
    float playerPullPower = 0.35f, ballPullPower = 0.2f, stagePullPower = 0.35f;
    float snappiness = 0.5f;
    bool screenShake = true;
    bool shaking = false;
    float currentShakingIntensity = 1;
    bool uninterruptable = false;
    float cameraShakeTimer;
    float currentDuration = 0;

    public bool staticCamera = false;
    public float lerpToAngle = 0;

    void Start()
    {
        gameCamera = GetComponent<Camera>();
        GameObject gameplayGameObject = GameObject.Find("Game Manager");
        game = gameplayGameObject.GetComponent<Game>();
        tutorial = gameplayGameObject.GetComponent<Tutorial>();
        gameplay = gameplayGameObject.GetComponent<IGameplay>();
        hasGoal = gameplayGameObject.GetComponent<IHasGoal>();
        settings = GameObject.Find("Settings Manager").GetComponent<OptionsManager>();
        staticCamera = settings.staticCamera;
        screenShake = settings.screenShake;
        originalPosition = Vector3.zero;
        originalOrthographicSize = gameCamera.orthographicSize;
        if (hasGoal != null)
        {
            balls = hasGoal.Balls();
        }
    }

    void LateUpdate()
    {
        // Lerping by Time.deltaTime each frame closes about that fraction of the remaining gap, so
        // the turn slows as it nears the target angle.
        if(cameraAngleDelay < 0)
        {
            transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, new Vector3(0, 0, lerpToAngle), 1 * Time.deltaTime);
        }

        players = gameplay.Players();
        if (!staticCamera)
        {
            // During a countdown the camera recentres on the origin at z -10 and slowly zooms to
            // 90% of its starting size. goalOnBall is cleared so the next round starts with normal
            // ball framing.
            if (game != null && game.StateIsCountdown())
            {
                goalOnBall = false;
                Vector3 newPosition = originalPosition;
                newPosition.z = -10;
                gameCamera.orthographicSize = Mathf.Lerp(gameCamera.orthographicSize, originalOrthographicSize * 0.9f, Time.deltaTime * 0.5f);
                gameCamera.transform.localPosition = Vector3.Lerp(gameCamera.transform.localPosition, newPosition, 3 * Time.deltaTime);

            }
            else
            {
                PullCamera();
            }
        }
        else
        {
            // With a static camera it slides back to the origin quickly and holds the size at 95%
            // of the original, skipping all follow logic.
            Vector3 newPosition = originalPosition;
            newPosition.z = -10;
            gameCamera.transform.localPosition = Vector3.Lerp(gameCamera.transform.localPosition, newPosition, 8 * Time.deltaTime);
            gameCamera.orthographicSize = originalOrthographicSize * 0.95f;
        }
        cameraAngleDelay -= Time.deltaTime;
        cameraShakeTimer -= Time.unscaledDeltaTime;
    }

    public void ShakeCamera(float intensity)
    {
        ShakeCamera(intensity, 1);
    }

    public void ShakeCamera(float intensity, float duration)
    {
        ShakeCamera(intensity, duration, false);
    }

    public void ShakeCamera(float intensity, float duration, bool uninterruptable)
    {
        if (screenShake)
        {
            // A new shake replaces the current one unless the current one is uninterruptable and
            // still in its first half. For example, an uninterruptable shake of duration 2 blocks
            // others until cameraShakeTimer, which counts down in unscaled time, falls below 1.
            if (cameraShakeTimer < (currentDuration / 2) || !this.uninterruptable)
            {
                Game game = gameplay.GetGameObject().GetComponent<Game>();
                if (game != null)
                {
                    // Scaled by the game's TimeSpeed; for example, a 1-second shake at TimeSpeed
                    // 0.5 runs for 0.5 seconds.
                    duration *= game.TimeSpeed;
                }
                shaking = true;
                currentShakingIntensity = intensity;
                currentDuration = duration;
                cameraShakeTimer = duration;
                this.uninterruptable = uninterruptable;
                StartCoroutine(ShakeCameraAnimation(intensity, duration));
            }
        }
    }

    IEnumerator ShakeCameraAnimation(float intensity, float duration)
    {
        // Stopping any running tween first keeps an older punch from adding onto the new one. The
        // tiny realtime wait lets that stop finish before the new punch is added, and iTween calls
        // StopShaking by name when the punch ends.
        iTween.Stop(gameObject);
        yield return new WaitForSecondsRealtime(0.001f);
        iTween.PunchPosition(gameObject, iTween.Hash("y", intensity, "time", duration, "oncomplete", "StopShaking", "ignoretimescale", true));
    }

    void StopShaking()
    {
        shaking = false;
        currentShakingIntensity = 0;
    }

    void PullCamera()
    {
        Vector3 newPosition = originalPosition;
        // With no players the position eases by snappiness/5 (0.1) per frame. Once players exist
        // the modifier becomes 1 and it eases by 0.5 per frame.
        float snappinessModifier = 5;
        float orthographicSnappiness = 1;
        
        float orthographicSize = originalOrthographicSize;

        if (players != null && players.Count >= 1)
        {
            foreach (PlayerController player in players)
            {
                if (!player.gameObject.activeSelf)
                {
                    continue;
                }
                // mostLeftPlayer and mostRightPlayer are kept between frames and replaced by someone
                // further out, or by any active player once the stored one is inactive.
                if (mostLeftPlayer == null || !mostLeftPlayer.activeSelf || mostLeftPlayer.transform.position.x > player.transform.position.x)
                {
                    mostLeftPlayer = player.gameObject;
                }
                if (mostRightPlayer == null || !mostRightPlayer.activeSelf || mostRightPlayer.transform.position.x < player.transform.position.x)
                {
                    mostRightPlayer = player.gameObject;
                }
            }

            // Each outermost player pulls only part of the way from the camera, and the two
            // results are averaged. Example: with the camera at x 0, the leftmost player at -20
            // and the rightmost at 40, left gives -7, right gives 14, and the midpoint is 3.5.
            // With no balls, the stage pull below turns that into 3.5 × 0.65 ≈ 2.28.
            Vector2 leftPlayerPosition = Vector2.Lerp(gameCamera.transform.localPosition, mostLeftPlayer.transform.position, playerPullPower);
            Vector2 rightPlayerPosition = Vector2.Lerp(gameCamera.transform.localPosition, mostRightPlayer.transform.position, playerPullPower);

            Vector2 playersPosition = Vector2.Lerp(leftPlayerPosition, rightPlayerPosition, 0.5f);
            Vector2 allObjectsPosition = playersPosition;

            if (hasGoal != null && balls.Count > 0)
            {
                foreach (BallController ball in balls)
                {
                    //left
                    if (mostLeftBall == null || mostLeftBall.transform.position.x > ball.transform.position.x)
                    {
                        mostLeftBall = ball.gameObject;
                    }

                    //right
                    if (mostRightBall == null || mostRightBall.transform.position.x < ball.transform.position.x)
                    {
                        mostRightBall = ball.gameObject;
                    }
                }

                Vector2 leftBallPosition = Vector2.Lerp(gameCamera.transform.localPosition, mostLeftBall.transform.position, ballPullPower);
                Vector2 rightBallPosition = Vector2.Lerp(gameCamera.transform.localPosition, mostRightBall.transform.position, ballPullPower);

                // goalOnBall raises the blend between the two outermost balls from 0.2 to 0.6,
                // leaning toward the rightmost ball.
                Vector2 ballsPosition = Vector2.Lerp(leftBallPosition, rightBallPosition, goalOnBall ? ballPullPower * 3 : ballPullPower);

                float ballYs = 0;
                foreach (BallController ball in balls)
                {
                    ballYs += ball.transform.position.y;
                }
                float averageBallY = ballYs / balls.Count;
                // The players' x is paired with half the average ball height, and that point is
                // averaged with the ball position, so high balls lift the camera only partly.
                allObjectsPosition = Vector2.Lerp(new Vector2(playersPosition.x, averageBallY / 2), ballsPosition, 0.5f);
            }
            newPosition = Vector2.Lerp(allObjectsPosition, originalPosition, stagePullPower);

            snappinessModifier = 1;

            if (players.Count > 1 || (balls != null && players.Count > 0 && balls.Count > 0))
            {
                float fullZoomOutDistance = 100f;
                float distanceSpeed = 1;
                GameObject leftmostObject = null;
                GameObject rightmostObject = null;
                leftmostObject = mostLeftPlayer;
                if (mostLeftBall != null)
                {
                    if (mostLeftBall.transform.position.x < mostLeftPlayer.transform.position.x)
                    {
                        leftmostObject = mostLeftBall;
                    }
                }
                rightmostObject = mostRightPlayer;
                if (mostRightBall != null)
                {
                    if (mostRightBall.transform.position.x > mostRightPlayer.transform.position.x)
                    {
                        rightmostObject = mostRightBall;
                    }
                }
                    
                // The spread is the distance between the outermost player or ball, divided by 100
                // and capped at 1. At a spread of 0.3 the normal size is Lerp(size, 0.65 × size,
                // 0.7) = 0.755 × size, and at the cap it stays at full size. Zoom speed doubles
                // above 0.5 and quadruples at 1.
                float distance = Vector3.Distance(leftmostObject.transform.position, rightmostObject.transform.position) / fullZoomOutDistance;
                if (distance > 1)
                {
                    distance = 1;
                }
                distanceSpeed = distance;

                if (distanceSpeed > 0.5f)
                {
                    orthographicSnappiness = 2;
                }
                if (distanceSpeed == 1)
                {
                    orthographicSnappiness = 4;
                }
                // Setup, goalOnBall or a present tutorial limit zoom-in to 90% of the size instead
                // of 65%; the gameplay null check only guards the StateIsSetup call.
                if(gameplay != null && gameplay.StateIsSetup() || goalOnBall || tutorial != null)
                {
                    orthographicSize = Mathf.Lerp(originalOrthographicSize, originalOrthographicSize * 0.9f, 1 - distanceSpeed);
                }
                else
                {
                    orthographicSize = Mathf.Lerp(originalOrthographicSize, originalOrthographicSize * 0.65f, 1 - distanceSpeed);
                }
            }
        }
        // Converting from Vector2 above left z at 0, so it is set back to -10 here.
        newPosition.z = -10;

        gameCamera.transform.localPosition = Vector3.Lerp(gameCamera.transform.localPosition, newPosition, snappiness / snappinessModifier);
        gameCamera.orthographicSize = Mathf.Lerp(gameCamera.orthographicSize, orthographicSize, Time.deltaTime * orthographicSnappiness);
    }

    public void GoalOnBall()
    {
        // Makes PullCamera lean toward the rightmost ball and limit zoom-in, until Restart or the
        // next countdown clears it.
        goalOnBall = true;
    }

    public void Restart()
    {
        goalOnBall = false;
    }

    public void Pause()
    {

    }
}
