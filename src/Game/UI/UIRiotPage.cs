/*
 * Shows a popup describing a riot, with the riot's duration passed in as page data. Awake caches
 * the panel's text and back button, and lifts the panel for the iPhoneX layout. Refresh writes the
 * explanation plus the duration.
 */
using UnityEngine;
using TinyTeam.UI;
using UnityEngine.UI;

public class UIRiotPage : TTUIPage
{
    public Image Sprite;
    public Text Info;

    public Button Back;
    public UIRiotPage() : base(UIType.PopUp, UIMode.NeedBack, UICollider.Normal)
    {
        uiPath = "Game/Riot";
    }
    public override void Awake(GameObject go)
    {
        Sprite = transform.GetChild(0).GetChild(0).GetComponent<Image>();
        Info=transform.GetChild(0).GetChild(1).GetComponent<Text>();
        Back=transform.GetChild(0).GetChild(2).GetComponent<Button>();
        Back.onClick.AddListener(delegate() {
            AudioManager.Instance.PlayNewSound("checked");
            Hide();
        });
        // On iPhoneX the panel's anchored position is set to (0, 750). On other devices the prefab
        // position is kept.
        if(GameManager.Instance.iPhone==GameData.IPhone.iPhoneX)
        {
             transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition=new Vector2(0,750f);
        }
        
     }
    public override void Refresh()
    {
        if (data != null)
        {
            // The data must be a boxed int, or the cast throws InvalidCastException. For example,
            // data 3 gives the riot explanation, a newline, then the localized time label followed
            // by ":3".
            Info.text = LocalizationManager.Get("riot_interpretation") + "\n" + LocalizationManager.Get("riot_time") + ":" + ((int)data).ToString();
        }
    }
}
