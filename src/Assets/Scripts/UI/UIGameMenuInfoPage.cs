/*
 * Top status bar showing gold, crystal, population and round for one player. Awake caches the text
 * fields. It wires the Country button to open the state page, but only when the current player
 * isn't AI. On iPhoneX it resizes the bar and lowers every child except Country. Refresh reads
 * Completefile.Playeinfo for the player passed in as page data, or Completefile.Player when there
 * is none. It colours population red when the player is at or over the limit.
 */
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;

public class UIGameMenuInfoPage : TTUIPage
{
    public Text GoldText;
    public Text CrystalText;
    public Text PopulationText;
    public Text RoundText;

    public Button Country;

    public UIGameMenuInfoPage() : base(UIType.Fixed, UIMode.NoNeedBack, UICollider.None)
    {
        uiPath = "Game/UI_1_Up";
    }

    public override void Awake(GameObject go)
    {
        GoldText = transform.Find("GoldText").GetComponent<Text>();
        CrystalText = transform.Find("CrystalText").GetComponent<Text>();
        PopulationText = transform.Find("PopulationText").GetComponent<Text>();
        RoundText = transform.Find("RoundText").GetComponent<Text>();
        Country = transform.Find("Country").GetComponent<Button>();
        // The AI check uses CurrentPlayer(), while Refresh uses Completefile.Player or the page
        // data. The button therefore follows whoever is acting, not necessarily the player shown.
        Country.onClick.AddListener(delegate ()
        {
            if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
            {
                AudioManager.Instance.PlayNewSound("determine");
                TTUIPage.ShowPage<UIGameStateOfStatePage>();
            }
        });

        switch (GameManager.Instance.iPhone)
        {
            case GameData.IPhone.iPhoneX:

                // iPhoneX layout puts the bar 75 below its anchor at 750x150. Each child except
                // Country keeps its x and moves to y -30.
                transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -75);
                transform.GetComponent<RectTransform>().sizeDelta = new Vector2(750, 150);

                // Iterating a Transform visits only direct children. Each child is cast to
                // RectTransform, so every child must be a UI element.
                foreach (RectTransform child in transform)
                {
                    if (child.name != "Country")
                    {
                        child.anchoredPosition = new Vector2(child.anchoredPosition.x, -30f);
                    }
                }
                break;

            default:
                break;
        }
    }

    public override void Refresh()
    {

        // Only logs; the refresh goes ahead the same for any player value.
        if (GameManager.Instance.Completefile.Player != 0)
        {
            Debug.LogError("刷新国家状态" + GameManager.Instance.Completefile.Player);
        }

        // Page data, when given, is treated as a boxed int index into Playeinfo. For example, data
        // = 2 shows Playeinfo[2]. Null falls back to Completefile.Player.
        if (data == null)
        {

            GoldText.text = GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Gold.ToString();
            CrystalText.text = GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Crystal.ToString();
            PopulationText.text = GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].ActualPopulation.ToString() +
                                "/" + GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Population.ToString();
            // Conquer mode shows only the round count, e.g. "12" plus the localized word. Other
            // modes add the limit, e.g. "12/30".
            if (GameManager.Instance.Completefile.GameSettings.GameMode == GameData.GameMode.Conquer)
            {
                RoundText.text = GameManager.Instance.Completefile.GameSettings.Round.ToString() + LocalizationManager.Get("rounds");
            }
            else
            {
                RoundText.text = GameManager.Instance.Completefile.GameSettings.Round.ToString() + "/" + Game.Instance.Roundlimit.ToString() + LocalizationManager.Get("rounds");
            }
        }
        else
        {


            GoldText.text = GameManager.Instance.Completefile.Playeinfo[(int)data].Gold.ToString();
            CrystalText.text = GameManager.Instance.Completefile.Playeinfo[(int)data].Crystal.ToString();
            PopulationText.text = GameManager.Instance.Completefile.Playeinfo[(int)data].ActualPopulation.ToString() +
                                "/" + GameManager.Instance.Completefile.Playeinfo[(int)data].Population.ToString();

            if (GameManager.Instance.Completefile.GameSettings.GameMode == GameData.GameMode.Conquer)
            {

                RoundText.text = GameManager.Instance.Completefile.GameSettings.Round.ToString() + LocalizationManager.Get("rounds");

            }
            else
            {

                RoundText.text = GameManager.Instance.Completefile.GameSettings.Round.ToString() + "/" + Game.Instance.Roundlimit.ToString() + LocalizationManager.Get("rounds");
            }
        }

        // Uses the same player choice as above. Population turns red when actual reaches the cap:
        // 10/10 is red, 9/10 is white.
        if (GameManager.Instance.Completefile.Playeinfo[data == null ? GameManager.Instance.Completefile.Player : (int)data].ActualPopulation >=
            GameManager.Instance.Completefile.Playeinfo[data == null ? GameManager.Instance.Completefile.Player : (int)data].Population)
        {
            PopulationText.color = new Color(1, 0.075f, 0.075f,1);
        }
        else
        {
            PopulationText.color = Color.white;
        }
    }
}
