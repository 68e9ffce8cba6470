/*
 * Turns this object toward the AI car, whose transform it takes in Start, after each frame's
 * updates. With Smooth it slerps part of the way each frame; otherwise it snaps with LookAt.
 */
using UnityEngine;

public class SmoothLookAt : MonoBehaviour
{
    private Transform _target;
    public float Damping;
    public bool Smooth;

    public static SmoothLookAt Instance;
    void Awake()
    {
        Instance = this;
    }


    void Start()
    {
        _target = AiCar.Instance.transform;
    }


    void LateUpdate()
    {
        if (Smooth)
        {
            Quaternion rotation = Quaternion.LookRotation(_target.position - transform.position);
            // The slerp fraction is deltaTime times Damping: Damping 5 at 60 fps covers about 8%
            // of the remaining angle per frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * Damping);
        }
        else
            transform.LookAt(_target);
    }
}
