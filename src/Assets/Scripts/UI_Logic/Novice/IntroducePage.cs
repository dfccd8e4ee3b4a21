/*
 * Switches this panel to the guidance_5 text, shows the assigned button and hides the child named
 * Button.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroducePage : MonoBehaviour
{
    public Button button;
    public void wake()
    {
        button.gameObject.SetActive(true);
        transform.Find("Text").GetComponent<Text>().text = LocalizationManager.Get("guidance_5");
        transform.Find("Button").gameObject.SetActive(false);
    }
}
