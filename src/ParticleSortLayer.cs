/*
 * Puts this object's renderer on the "Particles" sorting layer when it starts.
 */
using UnityEngine;

public class ParticleSortLayer : MonoBehaviour
{
    void Start()
    {
        GetComponent<Renderer>().sortingLayerName = "Particles";
    }
}
