/*
 * Pop-up telling the player a purchase failed. Its only control, Cancel, plays the cancel sound
 * and hides the page.
 */
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;

public class UIFailedPurchasePage : TTUIPage
{

    public Button Cancel;
    public Text CancelText;
    public Text Text;

    public UIFailedPurchasePage()
        : base(UIType.PopUp, UIMode.DoNothing, UICollider.Normal)
    {
        uiPath = "Public/UIFailedPurchase";
    }
    public override void Awake(GameObject go)
    {
        // CancelText is the first child of the Cancel button. Text is found but given no content
        // here.
        CancelText = transform.Find("Image/Cancel").GetChild(0).GetComponent<Text>();
        Text = transform.Find("Image/Text").GetComponent<Text>();
        Cancel = transform.Find("Image/Cancel").GetComponent<Button>();
        Cancel.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("cancel", false, false, null, GameData.AudioTybe.Sound);
            Hide();
        });

    }
}
