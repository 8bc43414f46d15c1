/*
 * Shows one player paddle for each connected joystick. Start wraps the first four PlayerPaddles in
 * Paddle records that keep their starting positions. Every frame Update hides all paddle images,
 * then enables them in list order up to the joystick count.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System.Collections.Generic;

public class PlayerSelect : MonoBehaviour {


	public class Paddle 
	{
		public Vector2 OriginalPosition {get;set;}
		public GameObject gameObject {get;set;}

		public Position State = Position.Middle;
		public bool IsMoving {get;set;}

		public void ChangePosition(Position position)
		{
			State = position;
		}

		public void Move()
		{

		}
	}

	public enum Position
	{
		Left,
		Right,
		Middle
	}

	[SerializeField]
	public List<GameObject> PlayerPaddles;

	private List<Paddle> _paddles;
	public float Radius = 100;


	public static int NumberOfControllers
	{
		get
		{
			// Counts the names Unity reports for joysticks; the paddle loop caps this at the
			// number of paddles.
			return Input.GetJoystickNames().Length;
		}
	}


	// Use this for initialization
	void Start () {
		_paddles = new List<Paddle>();
		// The count is fixed at four, so PlayerPaddles needs at least four entries or the indexing
		// throws.
		for(int i=0; i<4; i++)
		{
			_paddles.Add(new Paddle(){gameObject=PlayerPaddles[i], OriginalPosition = PlayerPaddles[i].transform.position});
		}

	}
	
	// Update is called once per frame
	void Update () {
		// Every frame, shows one paddle per connected joystick in order, up to the four paddles.
		foreach(Paddle p in _paddles)
		{
			p.gameObject.GetComponent<Image>().enabled = false;
		}

		for(int i=0; i<NumberOfControllers && i<_paddles.Count; i++)
		{
			Paddle p = _paddles[i];
			p.gameObject.GetComponent<Image>().enabled = true;
		}

	}

	private void MovePlayer(int player)
	{
		float x = Input.GetAxis("Horizontal " + player);
		if(x == 0)
		{
			return;
		}

		if(x > 0)
		{
		}

	}
}
