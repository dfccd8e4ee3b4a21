/*
 * Asks the player to confirm "next_step_text". Confirm hides the dialog and then calls
 * Game.Instance.OnNext. Cancel only hides it. Awake wires both buttons once, and Refresh rewrites
 * the localized texts on every show.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIGameTipsPage : TinyTeam.UI.TTUIPage
{
    public Button Cancel;
    public Button Determine;
    public Text CancelText;
    public Text DetermineText;
    public Text Text;
    public UIGameTipsPage()
        : base(TinyTeam.UI.UIType.Normal, TinyTeam.UI.UIMode.DoNothing, TinyTeam.UI.UICollider.None)
    {
        uiPath = "Game/UIGameTips";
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
            AudioManager.Instance.PlayNewSound("determine", false, false, null,  GameData.AudioTybe.Sound);
            Hide();
            Game.Instance.OnNext();
        });
        Cancel.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("cancel", false, false, null, GameData.AudioTybe.Sound);
            Hide();
        });
        // Only iPhoneX moves the panel, setting both x=0 and y=237. Other models keep the prefab
        // position.
        switch (GameManager.Instance.iPhone)
        {
            case GameData.IPhone.Default:
                break;
            case GameData.IPhone.iPhoneX:
                transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 237);
                break;
            default:
                break;
        }
    }
    public override void Refresh()
    {
        // Chinese text gets only the size tag. Other languages are also wrapped in bold.
        if (GameManager.Instance.SettingsDate.language == GameData.languages.Chinese)
        {
            Text.text = "<size=47>" + LocalizationManager.Get("next_step_text") + "</size>";
        }
        else
        {
            Text.text = "<b><size=47>" + LocalizationManager.Get("next_step_text") + "</size></b>";
        }
        CancelText.text = LocalizationManager.Get("cancel");
        DetermineText.text = LocalizationManager.Get("sure");
    }
}
