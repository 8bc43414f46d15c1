/*
 * Watches the ball each frame to award saves and scoring credit. Update casts a ray along the
 * velocity, plus one bounce off the first surface that is not a backboard, to predict a backboard
 * hit. If a prediction that was true last frame turns false just after a touch by a player on
 * their own side of x = 0 (left team at x ≤ 0), that player gets a Save, with a 0.5 s cooldown.
 * Goal credits the latest opposing player and adds a Sandwich after a recent shield break. Rays
 * are drawn green on a predicted goal and blue during the cooldown.
 */
using UnityEngine;

public class BallStats : MonoBehaviour
{
    private float saveDuration = 0.5f;
    private float saveWindow = 0.1f;

    private float velocityPercent = 0.4f;

    private bool willHitGoalPreviously;
    private float saveTimer;

    private float rayDistance = 35;

    private float sandwichWindow = 0.15f;
    
    public LayerMask whatIsNotBall;
    
    private BallController ball;

    void Start()
    {
        ball = GetComponent<BallController>();
    }

    void Update()
    {
        Vector2 direction = ball.body.velocity.normalized;
        
        // Make a ray about it.
        RaycastHit2D rayHit = Physics2D.Raycast(transform.position, direction, rayDistance, whatIsNotBall);
        RaycastHit2D reflectedRayHit = new RaycastHit2D();
        
        Color rayColor = Color.white;

        bool hitGoal = false;
        if (rayHit.collider != null)
        {
            if (rayHit.collider.tag == "Backboard")
            {
                hitGoal = true;
            }
            else
            {
                // Make a reflected ray
                Vector3 hitPoint = rayHit.point + rayHit.normal * 0.01f;
                // The bounce ray starts 0.01 off the surface and uses the remaining length, so a
                // wall 20 away leaves 15.
                reflectedRayHit = Physics2D.Raycast(hitPoint, Vector3.Reflect(direction, rayHit.normal), rayDistance - rayHit.distance, whatIsNotBall);
                if (reflectedRayHit.collider != null && reflectedRayHit.collider.tag == "Backboard")
                {
                    hitGoal = true;
                }
            }
        }

        PlayerController player = null;
        if (ball.LastPlayerToInteractWithBall != null)
        {
            player = ball.LastPlayerToInteractWithBall.GetComponent<PlayerController>();
        }

        // The last two interactors must differ, so repeated touches by one player never count.
        bool hitByEnemy = player != null &&
            ball.TimeSinceLastInteraction < saveWindow &&
            (((ball.transform.position.x <= 0) && player.Team() == Game.Side.Left)
            || ((ball.transform.position.x > 0) && player.Team() == Game.Side.Right)) &&
            ball.LastPlayerBeforeLastToInteractWithBall != ball.LastPlayerToInteractWithBall;

        if (!hitGoal && willHitGoalPreviously && hitByEnemy && saveTimer <= 0)
        {
            saveTimer = saveDuration;
            player.GetComponent<PlayerStats>().Save();
        }

        if (hitGoal)
        {
            rayColor = Color.green;
        }
        else if (saveTimer > 0)
        {
            rayColor = Color.blue;
        }

        willHitGoalPreviously = hitGoal;

        // Shoot ray story
        float distance = rayDistance;

        if (rayHit.collider != null)
        {
            distance = rayHit.distance;

            float length = hitGoal ? 0f : rayDistance - rayHit.distance;
            if (reflectedRayHit.collider != null)
            {
                length = reflectedRayHit.distance;
            }

            Debug.DrawRay(rayHit.point + rayHit.normal * 0.01f, Vector3.Reflect(direction, rayHit.normal) * length, rayColor);
        }

        // Shoot ray
        Debug.DrawRay(transform.position, ball.body.velocity.normalized * distance, rayColor);

        saveTimer -= Time.deltaTime;
    }

    /// <summary>
    /// A ball at x ≤ 0 credits the right team's latest player, and one at x &gt; 0 the left team's.
    /// Sandwich also needs that player to be the overall last interactor and a shield break less
    /// than 0.15 s ago.
    /// </summary>
    public void Goal()
    {
        if (ball.transform.position.x <= 0 && ball.LastPlayerToInteractWithBallOnRightTeam != null)
        {
            PlayerStats player = ball.LastPlayerToInteractWithBallOnRightTeam.GetComponent<PlayerStats>();
            
            if (ball.LastPlayerToInteractWithBallOnRightTeam == ball.LastPlayerToInteractWithBall
                && ball.TimeSinceLastShieldBreak < sandwichWindow)
            {
                player.Sandwich();
            }

            player.Goal();
        }
        else if (ball.transform.position.x > 0 && ball.LastPlayerToInteractWithBallOnLeftTeam != null)
        {
            PlayerStats player = ball.LastPlayerToInteractWithBallOnLeftTeam.GetComponent<PlayerStats>();

            if (ball.LastPlayerToInteractWithBallOnLeftTeam == ball.LastPlayerToInteractWithBall
                && ball.TimeSinceLastShieldBreak < sandwichWindow)
            {
                player.Sandwich();
            }

            player.Goal();
        }
    }
}
