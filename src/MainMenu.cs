/*
 * Drives the main menu's layout and intro. SetupIntro centers a large logo, pushes the options
 * below and moves the background art off screen. AnimateIntro then tweens everything into the menu
 * layout, while SetupMainMenu jumps straight to that layout without tweens. Awake captures the
 * rest positions of the logo and options, and the left and right lists are captured on first use.
 * Color tints the logo, background art and option selectors from two colors and picks background
 * sprites by color name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour 
{
	public BackgroundArtAnimation backgroundArt;
	public LogoAnimation introAnimation;
	public GameObject logo;
	public GameObject options;
	private Vector3 optionsOriginalPosition;
	private Vector3 logoOriginalPosition;
	public List<GameObject> leftObjects;
	public List<GameObject> rightObjects;
	private List<SharedLogic.ObjectOriginalPosition> leftOriginalPositions;
	private List<SharedLogic.ObjectOriginalPosition> rightOriginalPositions;
	
	/// <summary>
	/// Logo scales: 3 during the intro, an overshoot to 3.5, and a settle at 2.2 in the menu.
	/// </summary>
	private float logoScaleBounce = 3.5f;
	private float logoScaleIntro = 3f;
	private float logoScaleMenu = 2.2f;

	public Sprite lowerYellow;
	public Sprite lowerOrange;
	public Sprite lowerBlue;
	public Sprite lowerGreen;
	public Sprite lowerPink;
	public Sprite lowerPurple;
	public Sprite lowerRed;
	
	public Sprite upperYellow;
	public Sprite upperOrange;
	public Sprite upperBlue;
	public Sprite upperGreen;
	public Sprite upperPink;
	public Sprite upperPurple;
	public Sprite upperRed;

    void Awake()
	{
		optionsOriginalPosition = options.transform.localPosition;
		logoOriginalPosition = logo.transform.localPosition;
    }

	public void SetupIntro()
	{
		options.transform.localPosition = new Vector3(optionsOriginalPosition.x, -700);
		// Child 3 of options shows only when the debug settings allow quitting; children 0 and 1
		// are the entries returned by PlayAMatchOption and TutorialOption.
		options.transform.GetChild(3).gameObject.SetActive(Persistent<DebugSettings>.instance.showQuit);
		logo.transform.localPosition = Vector3.zero;
		// The Vector2 converts to a Vector3 with z set to 0, so an intro scale of 3 gives (3, 3,
		// 0).
		logo.transform.localScale = Vector2.one * logoScaleIntro;
		logo.GetComponent<LogoAnimation>().Play();
		backgroundArt.MoveToOffScreenPosition();
	}

	private void SetOriginalPositionsOfLeftAndRight()
	{
		// Each list is built only while null, so positions come from whichever of the in or out
		// animations runs first. The objects must be at rest at that moment, and later edits to
		// leftObjects or rightObjects are not picked up.
		if(leftOriginalPositions == null)
		{
			leftOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>();
			foreach(GameObject o in leftObjects)
			{
				leftOriginalPositions.Add(new SharedLogic.ObjectOriginalPosition(o.gameObject, o.transform.localPosition));
			}
		}
		
		if(rightOriginalPositions == null)
		{
			rightOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>();
			foreach(GameObject o in rightObjects)
			{
				rightOriginalPositions.Add(new SharedLogic.ObjectOriginalPosition(o.gameObject, o.transform.localPosition));
			}
		}
	}

	public void AnimateIntro()
	{
		iTween.Stop(gameObject);
		// Skip snaps introAnimation's targets to the rest state its Play recorded, so the tweens
		// below start from there instead of from mid-intro values.
		introAnimation.Skip();
		iTween.MoveTo(logo,
			iTween.Hash("position", logoOriginalPosition, "time", .75f, "easetype", iTween.EaseType.easeInCubic, "islocal", true, "delay", .25f));
		// The scale overshoots to 3.5 over 0.35 s, then the second tween, delayed 0.35 s, eases
		// down to 2.2. It ends at 1.0 s, together with the logo move (0.25 + 0.75).
		iTween.ScaleTo(logo, iTween.Hash("scale", Vector3.one * logoScaleBounce, "time", .35f, "easetype", iTween.EaseType.easeOutQuart));
		iTween.ScaleTo(logo, iTween.Hash("scale", Vector3.one * logoScaleMenu, "time", .65f, "delay", .35f, "easetype", iTween.EaseType.easeInQuart));

		iTween.MoveTo(options,
			iTween.Hash("position", optionsOriginalPosition, "time", 1f, "delay", .25f, "easetype", iTween.EaseType.easeInQuart, "islocal", true));

		backgroundArt.Play();
	}

	public void AnimateLeftAndRightOut()
	{
		SetOriginalPositionsOfLeftAndRight();
		// Left objects use the -1150 x offset and right objects +1150, in both directions.
		SharedLogic.AnimateLeftAndRightOut(leftOriginalPositions, rightOriginalPositions, new Vector3(-1150, 0), new Vector3(1150, 0));
	}

	public void AnimateLeftAndRightIn()
	{
		SetOriginalPositionsOfLeftAndRight();
		SharedLogic.AnimateLeftAndRightIn(leftOriginalPositions, rightOriginalPositions, new Vector3(-1150, 0), new Vector3(1150, 0));
	}

	public GameObject PlayAMatchOption()
	{
		return options.transform.GetChild(0).gameObject;
	}

	public GameObject TutorialOption()
	{
		return options.transform.GetChild(1).gameObject;
	}

	public void SetupMainMenu()
	{
		options.transform.localPosition = optionsOriginalPosition;
		logo.transform.localPosition = logoOriginalPosition;
		logo.transform.localScale = Vector2.one * logoScaleMenu;
		backgroundArt.MoveToOnScreenPosition();
	}

	public void Color(Color leftColor, Color rightColor)
	{
	 	// Logo child 0 takes the left color and child 1 the right, while the background art's
	 	// children are crossed: child 0 right, child 1 left.
	 	logo.transform.GetChild(0).GetComponent<Image>().color = leftColor;
		logo.transform.GetChild(1).GetComponent<Image>().color = rightColor;

	    backgroundArt.transform.GetChild(0).GetComponent<Image>().color = rightColor;
        backgroundArt.transform.GetChild(1).GetComponent<Image>().color = leftColor;
		
		foreach(Transform child in options.transform)
		{
		    var menuSelector = child.GetComponent<MenuSelector>();
			if(menuSelector != null)
				menuSelector.barSelectionColor = leftColor;
		}

        var lowerImage = backgroundArt.transform.GetChild(0).GetChild(0).GetComponent<Image>();
        var upperImage = backgroundArt.transform.GetChild(1).GetChild(0).GetComponent<Image>();

		// Names are lowercased before matching, and a name outside the seven cases leaves the
		// sprite as it was. The upper sprite follows the right color and the lower one the left.
		switch(PlayerColor.GetColorName(rightColor).ToLower())
        {
            case "yellow":
			    upperImage.sprite = upperYellow;
                break;
            case "orange":
			    upperImage.sprite = upperOrange;
                break;
            case "blue":
			    upperImage.sprite = upperBlue;
                break;
            case "red":
			    upperImage.sprite = upperRed;
                break;
            case "pink":
			    upperImage.sprite = upperPink;
                break;
            case "purple":
			    upperImage.sprite = upperPurple;
                break;
            case "green":
			    upperImage.sprite = upperGreen;
                break;
        }

		switch(PlayerColor.GetColorName(leftColor).ToLower())
        {
            case "yellow":
			    lowerImage.sprite = lowerYellow;
                break;
            case "orange":
			    lowerImage.sprite = lowerOrange;
                break;
            case "blue":
			    lowerImage.sprite = lowerBlue;
                break;
            case "red":
			    lowerImage.sprite = lowerRed;
                break;
            case "pink":
			    lowerImage.sprite = lowerPink;
                break;
            case "purple":
			    lowerImage.sprite = lowerPurple;
                break;
            case "green":
			    lowerImage.sprite = lowerGreen;
                break;
        }
	}
}
