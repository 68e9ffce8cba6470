/*
 * Assigns the main camera to the canvas at start, then disables itself.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class SetCanvasCamera : MonoBehaviour
{

    void Start()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;
        enabled = false;
    }
}
