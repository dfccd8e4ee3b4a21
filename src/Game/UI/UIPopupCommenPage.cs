/*
 * Shows the rate-the-game prompt with localized body and button texts. Agree opens the store page
 * and clears the PopupComment flag. Refuse adds one to the Wins counter and saves the settings.
 * Both buttons only hide the page, and it is not closed.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIPopupCommenPage : TTUIPage
{
    public Text text;
    public Text AgreeText;
    public Text RefuseText;
    public Button Agree;
    public Button Refuse;

    public UIPopupCommenPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "MueUI/PopupCommenPage";
    }

    public override void Awake(GameObject go)
    {
       text = transform.GetChild(0).Find("Text").GetComponent<Text>();
        AgreeText = transform.GetChild(0).Find("Agree").GetChild(0).GetComponent<Text>();
        RefuseText = transform.GetChild(0).Find("Refuse").GetChild(0).GetComponent<Text>();
        Agree= transform.GetChild(0).Find("Agree").GetComponent<Button>();
        Refuse= transform.GetChild(0).Find("Refuse").GetComponent<Button>();
        // Agree sets PopupComment to false in memory. Unlike Refuse, this handler does not call
        // SaveSettings.
        Agree.onClick.AddListener(delegate ()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME");
            GameManager.Instance.SettingsDate.PopupComment = false;

            Hide();
        });
        // Wins is bumped and persisted at once through SaveSettings before the popup hides.
        Refuse.onClick.AddListener(delegate ()
        {
            GameManager.Instance.SettingsDate.Wins ++;
            GameManager.Instance.SaveSettings();
            Hide();
        });
    }

    public override void Refresh()
    {
        text.text = LocalizationManager.Get("evaluate_guidance");
        AgreeText.text = LocalizationManager.Get("evaluate_guidance_yes");
        RefuseText.text = LocalizationManager.Get("evaluate_guidance_no");
    }
}
