using UnityEngine;
using UnityEngine.UI;

public class GamePlayButtons : MonoBehaviour
{
	public GameObject steerControl, selectControl, tiltTutorial, touchTutorial, firstLevelIntroText;
	public GameObject gameoveeWindow, gameUi, wonWindow, carUnlocked;
	public Text gameOverText;
	public static GamePlayButtons Instance;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// "Camera" switches the main camera between its chase view and its look-at view.
	/// </summary>
	public void Click(string button)
	{
		if (button == "Camera")
		{
			SmoothLookAt.Instance.enabled = SmoothFollow.Instance.enabled;
			SmoothFollow.Instance.enabled = !SmoothLookAt.Instance.enabled;
		}
	}
}
