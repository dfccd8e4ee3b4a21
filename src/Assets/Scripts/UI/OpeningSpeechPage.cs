/*
 * Shows the opening prologue, choosing the Conquer or Dominate text from the saved game mode. Its
 * confirm button plays a sound, hides the page, records in the settings that the speech has been
 * seen and, only in single-player games, opens the dominate prompt page.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOpeningSpeechPage : TinyTeam.UI.TTUIPage
{
    public UIOpeningSpeechPage() : base(TinyTeam.UI.UIType.PopUp, TinyTeam.UI.UIMode.DoNothing, TinyTeam.UI.UICollider.None) { uiPath = "Game/OpeningSpeechPage"; }

    public override void Awake(GameObject go)
    {
        if (GameManager.Instance.Completefile.GameSettings.GameMode == GameData.GameMode.Conquer)
        {
            transform.GetChild(0).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("Prologue_Conquer");
        }
        else
        {
            transform.GetChild(0).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("Prologue_Dominate");
        }
        transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("determine", false, false, null, GameData.AudioTybe.Sound);
            Hide();
            // Speech marks the prologue as already shown in the saved game settings.
            GameManager.Instance.Completefile.GameSettings.Speech = true;
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)//单人模式
            {
                TinyTeam.UI.TTUIPage.ShowPage<UIDominatePromptPage>();
            }
        });
        transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("Got_It");
    }
}
