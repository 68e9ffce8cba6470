/*
 * On enable, a window flagged as the win window picks its panel: level 20 shows lastLevel and
 * hides won, any other level does the reverse. Windows without the flag change nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetWindowImage : MonoBehaviour
{

    public string[] messages;
    public Text messageText;

    public bool wonWindow;

    public GameObject won, lastLevel;
    void OnEnable()
    {
        if(wonWindow)
        {
            if (GameManager.Instance.currentLevelIndex == 20)
            {
                lastLevel.SetActive(true);
                won.SetActive(false);
            }
            else
            {
                lastLevel.SetActive(false);
                won.SetActive(true);
            }
        }
    }
}
