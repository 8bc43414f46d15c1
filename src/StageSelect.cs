/*
 * Runs the stage-select screen by sliding its left and right panels, showing an animated preview
 * of the chosen stage and toggling a mode-change state. Awake records panel positions before any
 * animation so the shared slide helpers can return to them, and Start locates the scene objects
 * that LoadStageSprite later replaces and places. Color stores team colours that later preview
 * loads use for tinting. ShowModeChanger saves the current mode, and CancelNewMode restores it
 * before HideWithDelay reverts the button labels and scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageSelect : MonoBehaviour
{
    public Image backgroundFade;
    public GameObject modeButton;
    public GameObject customizeButton;
    public GameObject playButton;
    public GameObject backButton;
    public GameObject modeAndButtons;
    public Image backgroundLeftColor;
    public Image backgroundRightColor;
    public Image backgroundStagePreview;
    public Image backgroundMode;
    public GameObject options;
    public GameObject modeOption;
    public List<GameObject> leftObjects;
    public List<GameObject> rightObjects;

    /// <summary>
    /// The preview currently shown; it is destroyed and replaced on each LoadStageSprite call.
    /// </summary>
    private GameObject currentStage;
    private Vector2 stagePreviewLocalPosition;
    private Color leftColor;
    private Color rightColor;
    private List<SharedLogic.ObjectOriginalPosition> leftOriginalPositions;
    private List<SharedLogic.ObjectOriginalPosition> rightOriginalPositions;
    /// <summary>
    /// The mode saved when the mode changer opened, restored on cancel.
    /// </summary>
    private string previousMode;


    private void Awake()
    {
        // The null guards record positions only once, so they stay the layout positions even if
        // Awake runs again after objects moved.
        if (leftOriginalPositions == null)
        {
            leftOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>();
            foreach (GameObject leftObject in leftObjects)
            {
                leftOriginalPositions.Add(new SharedLogic.ObjectOriginalPosition(leftObject.gameObject, leftObject.transform.localPosition));
            }
        }

        if (rightOriginalPositions == null)
        {
            rightOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>();
            foreach (GameObject rightObject in rightObjects)
            {
                rightOriginalPositions.Add(new SharedLogic.ObjectOriginalPosition(rightObject.gameObject, rightObject.transform.localPosition));
            }
        }
    }

    void Start()
    {
        // A preview object already in the scene counts as loaded, so the first LoadStageSprite
        // call after this replaces it and takes the pulse path rather than the grow-in path.
        currentStage = GameObject.Find("Standard Stage");
        stagePreviewLocalPosition = GameObject.Find("Stage Preview Position") != null ? GameObject.Find("Stage Preview Position").transform.localPosition : Vector3.zero;
    }

    public void AnimateLeftAndRightOut()
    {
        // Left panels leave 1500 units to the left and right panels 900 units to the right.
        SharedLogic.AnimateLeftAndRightOut(leftOriginalPositions, rightOriginalPositions, new Vector3(-1500f, 0f), new Vector3(900f, 0f));
    }

    public void AnimateLeftAndRightIn()
    {
        SharedLogic.AnimateLeftAndRightIn(leftOriginalPositions, rightOriginalPositions, new Vector3(-1500f, 0f), new Vector3(900f, 0f));
    }

    /// <summary>
    /// Creates the preview from the given prefab under the "Stage Preview" object, tints it with
    /// the stored team colours and animates it. The tint depends on layout: with one child, its
    /// first two grandchildren get the colours; with two children, those children do; any other
    /// count stays untinted.
    /// </summary>
    public void LoadStageSprite(GameObject stageSprite)
    {
        bool firstLoad = true;
        if (currentStage != null)
        {
            Object.Destroy(currentStage);
            firstLoad = false;
        }
        currentStage = Object.Instantiate(stageSprite, GameObject.Find("Stage Preview").transform);
        currentStage.transform.localPosition = stagePreviewLocalPosition;
        Vector3 originalScale = currentStage.transform.localScale;
        if (currentStage.transform.childCount == 1)
        {
            currentStage.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = leftColor;
            currentStage.transform.GetChild(0).GetChild(1).GetComponent<Image>().color = rightColor;
        }
        else if (currentStage.transform.childCount == 2)
        {
            currentStage.transform.GetChild(0).GetComponent<Image>().color = leftColor;
            currentStage.transform.GetChild(1).GetComponent<Image>().color = rightColor;
        }
        // The first preview grows from zero height to full size over 0.5s; later ones pulse to
        // 1.05 times size in 0.25s, then back after a 0.25s delay, so the two tweens run one after
        // the other.
        if (firstLoad)
        {
            currentStage.transform.localScale = new Vector2(originalScale.x, 0f);
            iTween.ScaleTo(currentStage, iTween.Hash("scale", originalScale, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            currentStage.transform.localScale = originalScale;
            iTween.ScaleTo(currentStage, iTween.Hash("scale", originalScale * 1.05f, "time", 0.25f, "easetype", iTween.EaseType.easeOutCubic));
            iTween.ScaleTo(currentStage, iTween.Hash("scale", originalScale, "time", 0.25f, "delay", 0.25f, "easetype", iTween.EaseType.easeInOutCubic));
        }
    }

    public void DestroyStage()
    {
        Object.Destroy(currentStage);
    }

    /// <summary>
    /// Only stages with a PreviewShiftAnimation have anything to stop; currentStage must exist when
    /// this is called.
    /// </summary>
    public void StopStagePreviewAnimation()
    {
        if (currentStage.GetComponent<PreviewShiftAnimation>() != null)
        {
            currentStage.GetComponent<PreviewShiftAnimation>().Stop();
        }
    }

    public void ShowModeChanger()
    {
        modeButton.SetActive(false);
        customizeButton.SetActive(true);
        backgroundFade.gameObject.SetActive(true);
        previousMode = modeOption.GetComponent<OptionController>().GetItem();

        // Labels read ACCEPT and CANCEL while the mode changer is open, and HideWithDelay sets
        // them back to PLAY and BACK.
        playButton.transform.GetChild(0).GetComponent<Text>().text = "ACCEPT";
        backButton.transform.GetChild(0).GetComponent<Text>().text = "CANCEL";
        iTween.ScaleTo(modeAndButtons, iTween.Hash("scale", Vector3.one * 1.1f, "time", 0.25f));
    }

    public void AcceptNewMode(float delay)
    {
        StartCoroutine(HideWithDelay(delay));
    }

    public void CancelNewMode(float delay)
    {
        // The saved mode is restored only if the option still lists it; otherwise the newly chosen
        // mode stays.
        if (modeOption.GetComponent<OptionController>().items.Contains(previousMode))
        {
            modeOption.GetComponent<OptionController>().SetItem(previousMode);
        }
        StartCoroutine(HideWithDelay(delay));
    }

    /// <summary>
    /// Waits in realtime so the delay still runs while time is scaled to zero.
    /// </summary>
    private IEnumerator HideWithDelay(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        modeButton.SetActive(true);
        customizeButton.SetActive(false);

        playButton.transform.GetChild(0).GetComponent<Text>().text = "PLAY";
        backButton.transform.GetChild(0).GetComponent<Text>().text = "BACK";

        backgroundFade.gameObject.SetActive(false);
        iTween.ScaleTo(modeAndButtons, iTween.Hash("scale", Vector3.one, "time", 0.2f));
    }

    /// <summary>
    /// Tints the backgrounds and option highlights, and stores both colours so later
    /// LoadStageSprite calls tint previews to match. A preview already shown keeps its old colours
    /// until the next load.
    /// </summary>
    public void Color(Color leftColor, Color rightColor)
    {
        this.leftColor = leftColor;
        this.rightColor = rightColor;
        backgroundLeftColor.color = leftColor;
        backgroundRightColor.color = rightColor;
        backgroundStagePreview.color = leftColor;
        backgroundMode.color = leftColor;
        foreach (Transform option in options.transform)
        {
            MenuSelector selector = option.GetComponent<MenuSelector>();
            if (selector != null)
            {
                selector.textSelectionColor = rightColor;
            }
        }
        modeOption.GetComponent<OptionSelector>().selectionColor = leftColor;
    }
}
