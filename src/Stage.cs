/*
 * Holds a stage's sprite object, assigned in the Unity inspector.
 */
using UnityEngine;

public class Stage : MonoBehaviour
{
    public GameObject stageSprite;
}
