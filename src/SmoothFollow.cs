using UnityEngine;

public class SmoothFollow : MonoBehaviour
{

	public GameObject arrow;

	public float distance = 10.0f;
	public float height = 5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;


	public Transform target;
	public bool rotate;
	public static SmoothFollow Instance;
	void Awake()
	{
		Instance = this;
	}


	/// <summary>
	/// The camera watches the thief first; RaceManager.Prepare later switches it to the player.
	/// </summary>
	void Start()
	{
		target = AiCar.Instance.transform;
		Set(GameManager.Instance.forAI);
	}

	// Update is called once per frame
	void LateUpdate()
	{
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;



		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;

		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

		// Damp the height
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		// Convert the angle into a rotation
		var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;

		// Only the target's heading is followed, so the camera sits directly behind it at the
		// current distance.
		transform.position -= currentRotation * Vector3.forward * distance;

		// Set the height of the camera
		transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

		// Always look at the target
		if (!rotate)
		{
			// Aiming at a point at the camera's own height keeps it level instead of tilting down.
			transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));
		}
		else
		{
			transform.LookAt(target);
		}
	}

	/// <summary>
	/// Copies only the values; target and rotate are left as they are.
	/// </summary>
	public void Set(CamDetails details)
	{
		distance = details.distance;
		height = details.height;
		camera.farClipPlane = details.farClipPlane;
	}
}
