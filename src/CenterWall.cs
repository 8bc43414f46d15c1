/*
 * Shows one of two centre walls, depending on whether the match is confined, and in confined
 * matches ties the wall's look and solidity to the game state.
 */
using UnityEngine;

public class CenterWall : MonoBehaviour
{
    Game game;
    public GameObject normal;
    public GameObject confined;

    // Start is called before the first frame update
    void Start()
    {
        game = GameObject.Find("Game Manager").GetComponent<Game>();
        confined.SetActive(false);
        normal.SetActive(true);
        // The wall is chosen once at Start, and Update never swaps normal and confined, so a later
        // change to Confined does not change which wall is shown.
        if (game.Confined)
        {
            confined.SetActive(true);
            normal.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (game.Confined)
        {
            switch (game.State)
            {
                case Game.GameState.Setup:
                    confined.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
                    confined.GetComponent<BoxCollider2D>().enabled = false;
                    break;
                case Game.GameState.Countdown:
                case Game.GameState.FirstCountdown:
                case Game.GameState.InProgress:
                    confined.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1f);
                    confined.GetComponent<BoxCollider2D>().enabled = true;
                    break;
            }
        }
    }
}
