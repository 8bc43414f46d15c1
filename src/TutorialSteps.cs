/*
 * Runs a scripted tutorial as an ordered list of instructions, each pairing a state with a scene
 * object and a target value. Update watches the current step, and when its state differs from the
 * last one it shows that step's object and resets the scene. It then measures the first player's
 * progress with a per-state condition; once the target is reached, it plays the checkmark and
 * schedules NextStep. All conditions share the holdTime and timesDone counters, which
 * ClearConditionProgress clears on every step change, skip or restart. After the last instruction,
 * NextStep sets End and Update keeps every tutorial object hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialSteps : MonoBehaviour 
{	
	public enum InstructionState {
		Start,
		ReadyUp,
		Move,
		Jump,
		DoubleJump,
		Kick,
		Tether,
		SuperKick,
		SuperTether,
		Goal,
		Shield,
		End
	};

	[System.Serializable]
	public class Instruction {
        public InstructionState state; // for fast switch statement in update
		public GameObject gameObject; // the actual step object
		public float value; // time or repetitions is expected to complete action
		public bool hasSteps;
	}
    
    // CurrentState shows the InstructionState of the tutorial
    private InstructionState currentState = InstructionState.Start;
    public InstructionState CurrentState {
        get { return currentState; }
    }

	// a list of instructions in the gameobject
	public List<Instruction> tutorialInstructions;

	private Tutorial tutorial; // tutorial component on tutorial gameobject
	public Progress progress; // the progress bar component
	public Checkmark checkmark; // the checkmark component
	public TextController helperText; // helpful text component
    /// <summary>
    /// Stays null when no object named Ball exists at Start; the tether condition reads its
    /// position, so tether steps need that object.
    /// </summary>
    private BallController ballController;

	public float transitionTime = 1f; // on complete of a step wait before going to the next
	private float holdTime = 0f; // accumulated hold time for move and tether steps
	private int timesDone = 0; // used for counting completed actions
	private bool transitioning = false; // flagging if transitioning between steps 
	private bool readyToCheckCondition = true; // flag on whether or not step conditions can be checked
	private int currentStep = 0; // index of current step
    public int CurrentStep {
        get { return currentStep; }
    }
	public int TotalSteps {
		get { return tutorialInstructions.Count; }
	}
	private bool regeneratedShields = false;
	public GameObject tutorialObject; // parent object of all tutorial objects
	private bool charging = false; // detects transitions between charge/non-charge for super kick/tether steps
	private bool onSecondStep = false; // separate substeps within steps help guide the player

    private bool highlightFirstStep = false; // for a multistep instruction, a step starts out with the second step highlighted
	/// <summary>
	/// Restart sets this so that a NextStep call arriving afterwards returns early; Update and
	/// SkipForward clear it when they move on deliberately.
	/// </summary>
	private bool ignoreNextStep = false;

	void Start ()
    {
        tutorial = GetComponent<Tutorial>();
        ballController = null;
        if(GameObject.Find("Ball") != null)
        {
            ballController = GameObject.Find("Ball").GetComponent<BallController>();
        }

		// Substeps are reset before all children are hidden; onSecondStep is false here, so each
		// multistep instruction starts with its first substep active.
		SetMultistepInstructionsDefault();
		DeactivateAllTutorials();
		// start the tutorial steps from the beginning
		Instruction startingStep = tutorialInstructions[currentStep];
		startingStep.gameObject.SetActive(true);
		progress.Reset();

		currentState = InstructionState.Start;
	}

	void Update () 
	{
		// Nothing advances until the tutorial has at least one player, since the conditions read
		// player 0's input.
		if(currentStep < tutorialInstructions.Count && tutorial.Players().Count > 0 && currentState != InstructionState.End)
		{
			var step = tutorialInstructions[currentStep];

			// changed state
			if(currentState != step.state)
			{
				// Only the first step opens the flag here; later steps get theirs from NextStep.
				// When consecutive instructions share a state, this block is skipped between them,
				// so the scene is not reset.
				if(currentState == InstructionState.Start)
                {
                    tutorial.Flag().TutorialStepOpen(string.Format("STEP {0}", currentStep+1), tutorial.leftTeamColor, tutorial.rightTeamColor);
                }

				currentState = step.state;
				DeactivateAllTutorials();
				step.gameObject.SetActive(true);
				tutorial.Reset();
				progress.Reset();
				tutorial.Balls()[0].MoveToCenter();
				readyToCheckCondition = true;
			}

			// check instructions
			if(MetInstructionCondition(step) && !transitioning)
			{
				transitioning = true;
				readyToCheckCondition = false;
				checkmark.Play();
				ignoreNextStep = false;
				Invoke("NextStep", transitionTime);
			}
		}
		else if (currentState == InstructionState.End)
		{
			DeactivateAllTutorials();
		}
	}

	private void SetMultistepInstructionsDefault()
	{
		foreach(Instruction instruction in tutorialInstructions) 
		{
			if(instruction.hasSteps)
			{
				SetDefaultSubSteps(instruction.gameObject);
			}
		}
	}

    public void SkipForward()
    {
		// Skipping forward is refused during a transition and on the last step, so it never
		// reaches End.
		if(!transitioning && (currentStep+1) < tutorialInstructions.Count)
		{
			ignoreNextStep = false;
			NextStep(); 
		}
    }

    public void SkipBackward()
    {
        // Moving back only lowers the index; the next Update resets the scene only if the earlier
        // step's state differs. Progress is cleared even when the index cannot move.
        if(!transitioning && currentStep > 0)
        {
            currentStep--;
        }

		ClearConditionProgress();
    }

	private void NextStep()
	{
		if(ignoreNextStep) return;
		transitioning = false;
		// With no players the index stays put, but transitioning is cleared and progress reset, so
		// the same step must be met again.
		if(tutorial.Players().Count > 0)
		{
			if(currentStep+1 < tutorialInstructions.Count) 
			{
				currentStep++;
                tutorial.Flag().TutorialStepOpen(string.Format("STEP {0}", currentStep+1), tutorial.leftTeamColor, tutorial.rightTeamColor);
            }
			else
			{
				currentState = InstructionState.End;
			}
		}

		ClearConditionProgress();
	}

	public string NameOfCurrentStep() 
	{	
		return tutorialInstructions[currentStep].gameObject.name;
	}

	private bool MetInstructionCondition(Instruction instruction)
	{
		bool value = false;
		// Only the first player's controller and input are checked; the Start and End states leave
		// result at 0.
		PlayerController playerController = tutorial.Players()[0].GetComponent<PlayerController>();
		Rewired.Player input = playerController.Player;
		float result = 0f;

		switch(instruction.state) {
			case InstructionState.ReadyUp:
				result = ReadyUpCondition(playerController, input);
				break;
			case InstructionState.Move:
				result = MoveCondition(input);
				break;
			case InstructionState.Jump:
				result = JumpCondition(playerController, input);
				break;
			case InstructionState.DoubleJump:
				result = DoubleJumpCondition(playerController, input);
				break;
			case InstructionState.Kick:
				result = KickCondition(playerController);
				break;
			case InstructionState.Tether:
				result = TetherCondition(playerController, ballController, input);
				break;
			case InstructionState.SuperKick:
				result = SuperKickCondition(playerController);
				break;
			case InstructionState.SuperTether:
				result = SuperTetherCondition(playerController);
				break;
			case InstructionState.Goal:
				result = GoalCondition();
				break;
			case InstructionState.Shield:
				result = ShieldCondition();
				break;
        }

		if(instruction.hasSteps)
		{
			HighlightSubSteps(instruction.gameObject);
		}

		// With value 3 and two jumps the bar gets 0.67 and the step is not met; a third jump makes
		// 1.0 and meets it. A value of 0 meets at once, and 0f/0f gives NaN.
		progress.SetProgress(result / instruction.value);
		if (result >= instruction.value) 
		{
			value = true;
		}

		return value;
	}

	private float MoveCondition(Rewired.Player input)
	{
		// Any nonzero horizontal input adds the frame time and release never resets it, so with
		// value 2 the step completes after two seconds of movement in total, not necessarily
		// continuous.
		float moveVal = input.GetAxis("Move Horizontal");
		if(moveVal != 0) 
		{
			holdTime += Time.deltaTime;
		}

		return holdTime;
	}

	private float ReadyUpCondition(PlayerController playerController, Rewired.Player input)
	{
		bool readyUp = input.GetButtonDown("Ready Up");
		if(!playerController.ReadiedUp && readyUp) 
		{
			timesDone++;	
		}

		return timesDone;
	}

	private float JumpCondition(PlayerController playerController, Rewired.Player input)
	{
		bool jump = input.GetButtonDown("Jump");
		if(jump && playerController.Grounded) 
		{
			timesDone++;	
		}

		return timesDone;
	}

	private float DoubleJumpCondition(PlayerController playerController, Rewired.Player input)
	{
		bool jump = input.GetButtonDown("Jump");
		if(jump && !playerController.Grounded && playerController.CanDoubleJump) 
		{
			timesDone++;	
		}	

		return timesDone;
	}

	// 1. kick the ball
	// 2. try tapping
	private float KickCondition(PlayerController playerController)
	{
		if(playerController.KickedBall) 
		{
			timesDone++;	
		}

		// A super kick does not count toward this step; it only shows a hint to tap instead.
		if(playerController.SuperKickedBall) 
		{
            FlashHelperText("TRY TAPPING!");
        }

		return timesDone;
	}

	// 1. hold tether near the ball for a few seconds
	// 2. try tether - too far away
	// 3. the ball goes to the player (clear helper text)
	private float TetherCondition(PlayerController playerController, BallController ballController, Rewired.Player input)
	{
		// holdTime grows on every frame the player tethers the ball, regardless of the distance
		// checks below.
		if(playerController.TetheringBall)
		{
			holdTime += Time.deltaTime;
		}

		// far away detection
		var tetherDown = input.GetButtonDown("Tether");
		var tetherHeld = input.GetButton("Tether");
		// A fresh press out of range flashes the warning, and holding within range hides it.
		if(tetherDown && Vector2.Distance(playerController.transform.position, ballController.transform.position) > playerController.AttractDistance)
        {
            FlashHelperText("TOO FAR FROM BALL!");
        }
		else if(tetherHeld && Vector2.Distance(playerController.transform.position, ballController.transform.position) <= playerController.AttractDistance)
		{
            HideHelperText();
		}

		return holdTime;
	}

	private float SuperKickCondition(PlayerController playerController)
	{
		// The second substep is highlighted while charging. onSecondStep turns on only on the
		// frame charging begins, as seen through last frame's charging flag, and off when a super
		// kick lands.
		if(playerController.Charging) 
		{
			highlightFirstStep = false;
			if(!onSecondStep && !charging)
			{
				onSecondStep = true;
			}
		}
		else 
		{
			// on completion keep the first step highlighted
			highlightFirstStep = true;
		}

		if(playerController.SuperKickedBall) 
		{
			timesDone++;
			onSecondStep = false;
		}

		// A kick in progress with the button already released and no super kick means a tap, so
		// the charge hint is shown.
		if(playerController.Kicking && !playerController.Player.GetButton("Kick") && !playerController.SuperKicked)
		{
            FlashHelperText("TRY HOLDING KICK TO CHARGE");
		}
		charging = playerController.Charging;

		return timesDone;
	}

    private float SuperTetherCondition(PlayerController playerController)
	{
		if(playerController.Charging) {
            ClearHelperText();
			highlightFirstStep = false;
			if(!onSecondStep && !charging)
			{
				onSecondStep = true;
			}
		}
		else 
		{	
			// on completion keep the first step highlighted
			highlightFirstStep = true;
		}

		if(playerController.SuperTetheredBall) {
			timesDone++;
			onSecondStep = false;
		}

		// After a released kick, no super kick prompts holding, while a super kick on the second
		// substep prompts tethering during the charge.
		if(playerController.Kicking && !playerController.Player.GetButton("Kick")) 
		{
			if(!playerController.SuperKicked)
			{
                FlashHelperText("TRY HOLDING KICK TO CHARGE");
			}
			else if(onSecondStep)
			{
                FlashHelperText("TRY TETHER WHILE CHARGING");
			}
		}
		charging = playerController.Charging;

		return timesDone;
	}		

	private void HighlightSubSteps(GameObject instructionObject)
	{
		var first = instructionObject.transform.GetChild(0);
		var second = instructionObject.transform.GetChild(1);
		first.GetComponent<SubStep>().Active(highlightFirstStep);
		second.GetComponent<SubStep>().Active(!highlightFirstStep);
	}

	private void SetDefaultSubSteps(GameObject instructionObject)
	{
		var first = instructionObject.transform.GetChild(0);
		var second = instructionObject.transform.GetChild(1);
		first.GetComponent<SubStep>().Active(!onSecondStep);
		second.GetComponent<SubStep>().Active(onSecondStep);
	}

	private float GoalCondition()
	{
		if(tutorial.GoalScored)
		{
			timesDone++;
		}

		return timesDone;
	}

	private float ShieldCondition()
	{
		if(tutorial.ShieldBroken)
		{
			timesDone++;
		}

		return timesDone;
	}

	private void DeactivateAllTutorials() 
	{
		foreach (Transform child in tutorialObject.transform)
		{
			child.gameObject.SetActive(false);
		}
	}

	public void Restart()
	{
		// With the state back at Start, the next Update opens the STEP 1 flag, provided the first
		// instruction's state is not Start.
		currentStep = 0;
		currentState = InstructionState.Start;
		transitioning = false;
		SetMultistepInstructionsDefault();
		DeactivateAllTutorials();
		Instruction startingStep = tutorialInstructions[currentStep];
		startingStep.gameObject.SetActive(true);
		ClearConditionProgress();
		// A NextStep still pending from the step met before the restart is dropped.
		CancelInvoke("NextStep");
		ignoreNextStep = true;
	}

	private void ClearConditionProgress()
	{
		regeneratedShields = false;
		holdTime = 0f;
		timesDone = 0;
		tutorial.GoalScored = false;
		tutorial.ShieldBroken = false;
		onSecondStep = false;
		progress.Reset();
	}

	private void FlashHelperText(string text)
	{
		helperText.SetText(text);
		// When the punch ends after one second, iTween calls ClearHelperText by name on this
		// object, so the text clears itself.
		iTween.PunchPosition(helperText.gameObject, 
			iTween.Hash("amount", new Vector3(0f, 2f), "time", 1f, "oncomplete", "ClearHelperText", "oncompletetarget", gameObject));
	}

	private void HideHelperText()
	{
		// Same effect as ClearHelperText; the tether condition uses this one to remove the warning
		// once the player is back in range.
		helperText.SetText(string.Empty);
	}

	private void ClearHelperText()
	{
		helperText.SetText(string.Empty);
	}
}
