/*
 * Tints a settings panel's backgrounds and option highlights, and slides its left and right
 * element groups in and out. Awake records each group member's local position, and the two Animate
 * methods pass those cached positions to SharedLogic with offsets of 1500 units to either side.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour {
  public Image backgroundLeftColor;
  public Image backgroundRightColor;
  public Image backgroundOptions;

  public GameObject options;

  public List<GameObject> leftObjects;
  public List<GameObject> rightObjects;

  private List<SharedLogic.ObjectOriginalPosition> leftOriginalPositions;
  private List<SharedLogic.ObjectOriginalPosition> rightOriginalPositions;

  /// <summary>
  /// The null checks build each cache only once, from the positions the objects hold at that
  /// moment.
  /// </summary>
  private void Awake() {
    if (leftOriginalPositions == null) {
      leftOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>();
      foreach (var leftObject in leftObjects) {
        leftOriginalPositions.Add(new SharedLogic.ObjectOriginalPosition(leftObject.gameObject, leftObject.transform.localPosition));
      }
    }
    if (rightOriginalPositions == null) {
      rightOriginalPositions = new List<SharedLogic.ObjectOriginalPosition>();
      foreach (var rightObject in rightObjects) {
        rightOriginalPositions.Add(new SharedLogic.ObjectOriginalPosition(rightObject.gameObject, rightObject.transform.localPosition));
      }
    }
  }
  /// <summary>
  /// Only direct children of options that carry an OptionSelector get the highlight colour, which
  /// follows leftColor like the options background.
  /// </summary>
  public void Color(Color leftColor, Color rightColor) {
    this.backgroundLeftColor.color = leftColor;
    this.backgroundRightColor.color = rightColor;
    this.backgroundOptions.color = leftColor;
    foreach (Transform option in options.transform) {
      OptionSelector optionSelector = option.GetComponent<OptionSelector>();
      if (optionSelector != null) {
        option.GetComponent<OptionSelector>().selectionColor = leftColor;
      }
    }
  }
  /// <summary>
  /// Left objects are given an x offset of -1500 and right objects +1500, in the same order for
  /// both directions.
  /// </summary>
  public void AnimateLeftAndRightOut() {
    SharedLogic.AnimateLeftAndRightOut(leftOriginalPositions, rightOriginalPositions,
                                       new Vector3(-1500f, 0f), new Vector3(1500f, 0f));
  }
  public void AnimateLeftAndRightIn() {
    SharedLogic.AnimateLeftAndRightIn(leftOriginalPositions, rightOriginalPositions,
                                      new Vector3(-1500f, 0f), new Vector3(1500f, 0f));
  }
}
