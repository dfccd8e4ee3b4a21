/*
 * Bottom menu bar with Menu, Policy, Unit and NEXT buttons and localized labels. Every click is
 * ignored while Game.Instance.PerformAi is set. Menu opens settings. Policy closes both bars and
 * opens the policy page. Unit calls Game.OnUnit. NEXT either asks for confirmation or ends the
 * round. Refresh raises Game.MenuOpen and enables the buttons from UiMenu.open. It also decides
 * whether NEXT is drawn red, sets the button sprites and resets the camera selection. Hide lowers
 * MenuOpen again.
 */
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;

public class UIGameMenuPage : TTUIPage
{

    Button Menu;
    Button Policy;
    Button Unit;
    Button NEXT;
    Text MenuText;
    Text PolicyText;
    Text UnitText;
    Text NEXTText;

    public bool hava = false;

    public UIGameMenuPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "Game/UI_1_Down";
    }

    public override void Awake(GameObject go)
    {

        Menu = transform.Find("Menu").GetComponent<Button>();
        Policy = transform.Find("Policy").GetComponent<Button>();
        Unit = transform.Find("Unit").GetComponent<Button>();
        NEXT = transform.Find("NEXT").GetComponent<Button>();
        // Each label is expected to be the first child of its button.
        MenuText = transform.Find("Menu").GetChild(0).GetComponent<Text>();
        PolicyText = transform.Find("Policy").GetChild(0).GetComponent<Text>();
        UnitText = transform.Find("Unit").GetChild(0).GetComponent<Text>();
        NEXTText = transform.Find("NEXT").GetChild(0).GetComponent<Text>();

        Menu.onClick.AddListener(delegate ()
        {

            // Returning early during AI play means human clicks made while the AI acts are
            // dropped, not queued.
            if (Game.Instance.PerformAi)
            {
                return;
            }

            AudioManager.Instance.PlayNewSound("determine");
            TTUIPage.ShowPage<UIGameMenuSettingPage>();
        });

        Policy.onClick.AddListener(delegate ()
        {

            if (Game.Instance.PerformAi)
            {
                return;
            }

            AudioManager.Instance.PlayNewSound("determine");
            // Both bars are closed before the policy page opens, so it shows without them.
            TTUIPage.ClosePage<UIGameMenuInfoPage>();
            TTUIPage.ClosePage<UIGameMenuPage>();
            TTUIPage.ShowPage<UIPolicyPage>();
        }); //政策按钮

        Unit.onClick.AddListener(delegate ()
        {

            if (Game.Instance.PerformAi)
            {
                return;
            }

            AudioManager.Instance.PlayNewSound("determine");
            Game.Instance.OnUnit();

        });

        NEXT.onClick.AddListener(delegate ()
        {
            if (Game.Instance.PerformAi)
            {
                return;
            }

            AudioManager.Instance.PlayNewSound("determine");
            // With the round-end check on, the tips page is shown and OnNext isn't called here.
            // Without it, the round ends immediately.
            if (GameManager.Instance.SettingsDate.RoundEndCheck)
            {
                TTUIPage.ShowPage<UIGameTipsPage>();
            }
            else
            {
                Game.Instance.OnNext();
            }
        });  //结束回合

        MenuText.text = LocalizationManager.Get("menu");
        PolicyText.text = LocalizationManager.Get("policy");
        UnitText.text = LocalizationManager.Get("unit");
        NEXTText.text = LocalizationManager.Get("next_step");

        switch (GameManager.Instance.iPhone)
        {
            case GameData.IPhone.iPhoneX:

                // iPhoneX layout makes child 0 180 high, centred at y 90. Children 1 to 4 keep
                // their x and move to y 180, above it.
                transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 90);
                transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(0, 180);

                transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition.x, 180);
                transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition.x, 180);
                transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition.x, 180);
                transform.GetChild(4).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(4).GetComponent<RectTransform>().anchoredPosition.x, 180);

                break;
            default:
                break;
        }

    }

    public override void Refresh()
    {
        // Set on every refresh and cleared only in Hide, so it reflects whether this bar is
        // showing.
        Game.Instance.MenuOpen = true;
        // All four buttons share one enabled state taken from UiMenu.open.
        if (!Game.Instance.UiMenu.open)
        {
            Menu.interactable = false;
            Unit.interactable = false;
            Policy.interactable = false;
            NEXT.interactable = false;
        }
        else
        {
            Menu.interactable = true;
            Unit.interactable = true;
            Policy.interactable = true;
            NEXT.interactable = true;
        }

        // NextRed is recomputed only for a human player. On an AI turn it keeps its last value.
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
        {
            // A player with no units gets a red NEXT.
            if (Game.Instance.Players[GameManager.Instance.CurrentPlayer()].Unit.Count == 0)
            {
                Game.Instance.UiMenu.NextRed = true;
            }
            else
            {
                // A player can still act if any unit isn't resting or any unit has MovingForc
                // above zero. For example, two units both resting with MovingForc 0 leave canAct
                // false and make NEXT red.
                bool canAct = false;
                foreach (Tile unit in Game.Instance.Players[GameManager.Instance.CurrentPlayer()].Unit)
                {

                    if (!unit.UnitInfo.Unit.rest)
                    {
                        canAct = true;
                        break;
                    }
                }
                foreach (Tile unit in Game.Instance.Players[GameManager.Instance.CurrentPlayer()].Unit)
                {

                    if (unit.UnitInfo.Unit.MovingForc > 0)
                    {
                        canAct = true;
                        break;
                    }
                }

                if (!canAct)
                {
                    Game.Instance.UiMenu.NextRed = true;
                }
                else
                {
                    Game.Instance.UiMenu.NextRed = false;
                }
            }
        }

        if (Game.Instance.UiMenu.NextRed)
        {
            // Index 1 of Menu and MenuRed is used for NEXT and index 0 for Policy.
            NEXT.image.sprite = GameHelper.Instance.GameSprites.UI.MenuRed[1];
        }
        else
        {
            NEXT.image.sprite = GameHelper.Instance.GameSprites.UI.Menu[1];
        }

        // PolicyRed is only read in this class, never set.
        if (Game.Instance.UiMenu.PolicyRed)
        {
            Policy.image.sprite = GameHelper.Instance.GameSprites.UI.MenuRed[0];
        }
        else
        {
            Policy.image.sprite = GameHelper.Instance.GameSprites.UI.Menu[0];
        }

        // Clears the camera's selection and sets unit stratification each time the bar refreshes.
        CameraController.Instance.Selected = null;
        CameraController.Instance.stratification = GameData.Stratification.Unit;
    }

    public override void Hide()
    {
        // MenuOpen is lowered after the base hide runs, undoing the flag raised in Refresh.
        base.Hide();
        Game.Instance.MenuOpen = false;
    }
}
