/*
 * Lets a block be knocked out by Hit and brought back by Reset without landing on a player. Hit
 * squashes the sprites flat and disables the collider. Reset re-enables it as a trigger, and
 * Update keeps it passable until no player from Game is within 5 units.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    Game game;

    public SpriteRenderer insideSprite;
    public GameObject sprites;

    Collider2D collider;

    // Start is called before the first frame update
    void Start()
    {
        collider = GetComponent<Collider2D>();
        game = GameObject.Find("Game Manager").GetComponent<Game>();
    }

    // Update is called once per frame
    void Update()
    {
        bool triggered = false;

        foreach (PlayerController player in game.Players())
        {
            if (Vector2.Distance(transform.position, player.transform.position) < 5)
            {
                triggered = true;
            }
        }
        // This only acts on the first frame the block is clear, because isTrigger is turned off
        // here, so the scale tween starts once.
        if (collider.isTrigger && !triggered)
        {
            collider.isTrigger = false;
            iTween.ScaleTo(sprites, iTween.Hash("scale", Vector3.one, "time", 0.5f));
        }
    }

    public void Hit()
    {
        iTween.ScaleTo(sprites, iTween.Hash("scale", new Vector3(0, 1, 1), "time", 0.25f, "easetype", iTween.EaseType.easeInCubic));
        collider.enabled = false;
    }

    public void Reset()
    {
        collider.enabled = true;
        collider.isTrigger = true;
    }
}
