/*
 * Sets up the rules screen's colors, scroll snapping and slide animation. Awake records the
 * resting local position of each left and right object, and the two Animate methods pass those
 * records to SharedLogic with fixed x offsets. Color tints the backgrounds and the selection color
 * of the scroll's option selectors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Rules : MonoBehaviour
{
    /* Public variables */
    public Scroll rulesScroll;
    public Image backgroundLeftColor;
    public Image backgroundRightColor;
    public Image backgroundPreset;
    public Image backgroundRules;
    public List<GameObject> leftObjects;
    public List<GameObject> rightObjects;

    /* Private variables */
    private List<SharedLogic.ObjectOriginalPosition> leftOriginalPositions;
    private List<SharedLogic.ObjectOriginalPosition> rightOriginalPositions;

    /* Functions */
    private void Awake()
    {
        // The null checks keep recorded positions from being retaken; the Animate methods rely on
        // Awake having filled both lists first.
        if (leftOriginalPositions == null)
        {
            leftOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>();
            foreach (GameObject go in leftObjects)
            {
                leftOriginalPositions.Add(new SharedLogic.ObjectOriginalPosition(go.gameObject, go.transform.localPosition));
            }
        }

        if (rightOriginalPositions == null)
        {
            rightOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>();
            foreach (GameObject go in rightObjects)
            {
                rightOriginalPositions.Add(new SharedLogic.ObjectOriginalPosition(go.gameObject, go.transform.localPosition));
            }
        }
    }

    public void SnapScroll()
    {
        rulesScroll.Snap();
    }

    public void Color(Color leftColor, Color rightColor)
    {
        // The colors cross over: the left background takes rightColor and the right one takes
        // leftColor.
        backgroundLeftColor.color   = rightColor;
        backgroundRightColor.color  = leftColor;
        backgroundPreset.color      = leftColor;
        backgroundRules.color       = leftColor;

        // Update menu colors.
        foreach (Transform child in rulesScroll.transform)
        {
            // Only direct children of the scroll are checked; children without an OptionSelector
            // keep their color.
            OptionSelector selector = child.GetComponent<OptionSelector>();
            if (selector != null)
            {
                selector.selectionColor = leftColor;
            }
        }
    }

    public void AnimateLeftAndRightOut()
    {
        // Left objects get a -700 x offset and right objects +1500, the same values the In call
        // below uses.
        SharedLogic.AnimateLeftAndRightOut(leftOriginalPositions, rightOriginalPositions, new Vector3(-700f, 0f), new Vector3(1500f, 0f));
    }
    public void AnimateLeftAndRightIn()
    {
        SharedLogic.AnimateLeftAndRightIn(leftOriginalPositions, rightOriginalPositions, new Vector3(-700f, 0f), new Vector3(1500f, 0f));
    }
}
