/*
 * Confirmation pop-up for leaving the game. Determine quits the application, and Cancel plays a
 * sound and hides the page. Active refuses to show the page while the tutorial flag is set, and
 * Refresh fills in the localized text.
 */
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class UIQuitPage : TTUIPage
{

    public Button Cancel, Determine;
    public Text CancelText, DetermineText, Text;
    private static UnityAction kt;

    public UIQuitPage()
    : base(UIType.PopUp, UIMode.DoNothing, UICollider.Normal)
    {
        uiPath = "Public/UIQuit";
    }
    public override void Awake(GameObject go)
    {
        Determine = transform.Find("Image/Determine").GetComponent<Button>();
        CancelText = transform.Find("Image/Cancel").GetChild(0).GetComponent<Text>();
        DetermineText = transform.Find("Image/Determine").GetChild(0).GetComponent<Text>();
        Cancel = transform.Find("Image/Cancel").GetComponent<Button>();
        Text = transform.Find("Image/Text").GetComponent<Text>();
        Determine.onClick.AddListener(() =>
        {
            Application.Quit();
        });


        Cancel.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("cancel", false, false, null, GameData.AudioTybe.Sound);
            Hide();
        });
    }
    /// <summary>
    /// Skipping base.Active while NoviceTeaching is true keeps the page from activating during the
    /// tutorial.
    /// </summary>
    public override void Active()
    {
        if (GameManager.Instance.SettingsDate.NoviceTeaching == true)
        {
            return;
        }
        else
        {
            base.Active();
        }
    }
    public override void Refresh()
    {
        // Chinese text uses normal style without bold tags, while other languages wrap the title
        // and body in bold. Both put the title at size 47, then a blank line, then the body at
        // size 32.
        if (GameManager.Instance.SettingsDate.language == GameData.languages.Chinese)
        {
            Text.fontStyle = FontStyle.Normal;
            Text.text = "<size=47>" + LocalizationManager.Get("quit_game") + "</size>\n" + "\n" + "<size=32>" + LocalizationManager.Get("quit_content") + "</size>";
        }
        else
        {
            Text.text = "<b><size=47>" + LocalizationManager.Get("quit_game") + "</size></b>\n" + "\n" + "<b><size=32>" + LocalizationManager.Get("quit_content") + "</size></b>";
        }
        CancelText.text = LocalizationManager.Get("cancel");
        DetermineText.text = LocalizationManager.Get("quit");
    }
}
