/*
 * Runs once on load: records that the opening animation was shown, saves settings, destroys itself
 * and opens the main page.
 */
using TinyTeam.UI;
using UnityEngine;

public class AnimOpening : MonoBehaviour
{
    void Awake()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;
        GameManager.Instance.SettingsDate.AnimOpening = false;
        GameManager.Instance.SaveSettings();
        Destroy(gameObject);
        TTUIPage.ShowPage<UIMainPage>();
    }
}
