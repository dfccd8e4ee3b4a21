/*
 * Shows a top-ten high score table for one ranking list, picked by two flags. Awake wires the Back
 * button and two tab buttons, styles the selected tab and turns the hidden list row into a
 * template. Refresh sets the header texts and calls Create. Create clears earlier clones, selects
 * a list from GameRanking, sorts it by score, trims it to ten and clones one row per entry with
 * its rank. Hide destroys the clones.
 */
using System.Collections.Generic;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIRankingPage : TTUIPage
{
    private Button Back;

    private Button ConquerOrDominate;

    private Button SingleOrHotSeat;

    private Text UINameText;

    private Text ConquerOrDominateText;

    private Text SingleOrHotSeatText;

    private Text RankingText;

    private Text NameText;

    private Text DefficultyText;

    private Text TheNumberOfText;

    private Text RoundsText;

    private Text ScoreText;

    /// <summary>
    /// Header row holding the column titles. Item, below, is the row template cloned for each
    /// entry.
    /// </summary>
    private GameObject RankingItem;

    private GameObject Item;

    /// <summary>
    /// Refers to a list owned by GameRanking while rows are shown; OnDestroy sets it to null.
    /// </summary>
    public List<GameData.Rankings> Ranking;

    /// <summary>
    /// Awake sets this to false and no handler here changes it, so Create picks its list by Single
    /// alone.
    /// </summary>
    private bool Conquer = true;

    private bool Single = true;

    private List<GameObject> RankingItems = new List<GameObject>();

    private Color color1 = new Color(0.98f, 0.282f, 0.561f, 0.8f);

    private Color color2 = new Color(0f, 0.522f, 0.855f);

    public UIRankingPage()
            : base(UIType.Normal, UIMode.HideOther, UICollider.Normal)
    {
        uiPath = "MueUI/UIRanking";
    }

    public override void Awake(GameObject go)
    {
        Back = transform.Find("Back").GetComponent<Button>();
        ConquerOrDominate = transform.Find("ConquerOrDominate").GetComponent<Button>();
        SingleOrHotSeat = transform.Find("SingleOrHotSeat").GetComponent<Button>();
        RankingItem = transform.Find("RankingList/item").gameObject;
        Item = transform.Find("RankingList/Viewport/Content/item").gameObject;
        Item.AddComponent<global::RankingItem>();
        Item.GetComponent<global::RankingItem>().Init();
        Item.gameObject.SetActive(value: false);
        UINameText = transform.Find("UIName").GetComponent<Text>();
        ConquerOrDominateText = transform.Find("ConquerOrDominate").GetChild(0).GetComponent<Text>();
        SingleOrHotSeatText = transform.Find("SingleOrHotSeat").GetChild(0).GetComponent<Text>();
        RankingText = RankingItem.transform.Find("Ranking").GetComponent<Text>();
        DefficultyText = RankingItem.transform.Find("Defficulty").GetComponent<Text>();
        NameText = RankingItem.transform.Find("Name").GetComponent<Text>();
        TheNumberOfText = RankingItem.transform.Find("TheNumberOf").GetComponent<Text>();
        RoundsText = RankingItem.transform.Find("Rounds").GetComponent<Text>();
        ScoreText = RankingItem.transform.Find("Score").GetComponent<Text>();
        Back.onClick.AddListener(delegate
        {
            AudioManager.Instance.PlayNewSound("cancel");
            ClosePage();
        });
        ConquerOrDominate.onClick.AddListener(delegate
        {
            AudioManager.Instance.PlayNewSound("checked");
            // This tab sets Single to false, so with Conquer false Create shows DominateAndSingle.
            // The other tab sets Single back to true, which gives ConquerAndSingle.
            Single = false;
            // The selected tab gets the shared button sprite in near-opaque white. The other tab
            // loses its sprite and turns translucent blue, and only the selected label is bold.
            ConquerOrDominate.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            ConquerOrDominate.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.9f);
            SingleOrHotSeat.GetComponent<Image>().sprite = null;
            SingleOrHotSeat.GetComponent<Image>().color = new Color(0f, 0.522f, 0.855f, 0.7f);
            SingleOrHotSeatText.fontStyle = FontStyle.Normal;
            ConquerOrDominateText.fontStyle = FontStyle.Bold;
            Create();
        });
        SingleOrHotSeat.onClick.AddListener(delegate
        {
            AudioManager.Instance.PlayNewSound("checked");
            SingleOrHotSeat.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            SingleOrHotSeat.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.9f);
            ConquerOrDominate.GetComponent<Image>().sprite = null;
            ConquerOrDominate.GetComponent<Image>().color = new Color(0f, 0.522f, 0.855f, 0.7f);
            ConquerOrDominateText.fontStyle = FontStyle.Normal;
            SingleOrHotSeatText.fontStyle = FontStyle.Bold;
            Single = true;
            Create();
        });
        // The initial state matches the SingleOrHotSeat tab being pressed.
        Conquer = false;
        Single = true;
        SingleOrHotSeat.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
        SingleOrHotSeat.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.9f);
        ConquerOrDominate.GetComponent<Image>().sprite = null;
        ConquerOrDominate.GetComponent<Image>().color = new Color(0f, 0.522f, 0.855f, 0.7f);
        ConquerOrDominateText.fontStyle = FontStyle.Normal;
        SingleOrHotSeatText.fontStyle = FontStyle.Bold;
    }

    public override void Hide()
    {
        OnDestroy();
        base.Hide();
    }

    /// <summary>
    /// Header texts are read from LocalizationManager again on every Refresh, so a language change
    /// shows the next time the page opens.
    /// </summary>
    public override void Refresh()
    {
        if (GameManager.Instance.SettingsDate.language == GameData.languages.English)
        {
            UINameText.fontStyle = FontStyle.Bold;
        }
        else
        {
            UINameText.fontStyle = FontStyle.Normal;
        }
        ConquerOrDominateText.text = LocalizationManager.Get("dominate");
        UINameText.text = LocalizationManager.Get("high_scores");
        SingleOrHotSeatText.text = LocalizationManager.Get("conquer");
        RankingText.text = LocalizationManager.Get("ranking");
        DefficultyText.text = LocalizationManager.Get("difficulty");
        NameText.text = LocalizationManager.Get("player");
        TheNumberOfText.text = LocalizationManager.Get("turns");
        RoundsText.text = LocalizationManager.Get("score");
        ScoreText.text = LocalizationManager.Get("tribe");
        Create();
    }

    /// <summary>
    /// Destroys every clone but leaves the template, and drops the reference to the ranking list.
    /// </summary>
    public void OnDestroy()
    {
        foreach (GameObject rankingItem in RankingItems)
        {
            Object.Destroy(rankingItem);
        }
        RankingItems.Clear();
        Ranking = null;
    }

    public void Create()
    {
        Debug.Log(Single);
        Debug.Log(Conquer);
        OnDestroy();
        // With Conquer true, Single picks ConquerAndSingle and otherwise ConquerAndHotSeat. With
        // Conquer false, Single picks ConquerAndSingle and otherwise DominateAndSingle.
        if (Conquer)
        {
            if (Single)
            {
                Ranking = GameManager.Instance.GameRanking.ConquerAndSingle;
            }
            else
            {
                Ranking = GameManager.Instance.GameRanking.ConquerAndHotSeat;
            }
        }
        else if (Single)
        {
            Ranking = GameManager.Instance.GameRanking.ConquerAndSingle;
        }
        else
        {
            Ranking = GameManager.Instance.GameRanking.DominateAndSingle;
        }
        // The comparer returns 1 whenever first.Score is not greater, which puts higher scores
        // first: scores 40, 90, 70 sort to 90, 70, 40. Sort and RemoveRange work on the list held
        // by GameRanking itself, so entries past the tenth are dropped from it.
        Ranking.Sort((GameData.Rankings first, GameData.Rankings second) => (first.Score <= second.Score) ? 1 : (-1));
        if (Ranking.Count > 10)
        {
            Ranking.RemoveRange(10, Ranking.Count - 10);
        }
        for (int i = 0; i < Ranking.Count; i++)
        {
            // Ranks start at 1, so the entry at index 0 is shown as rank 1.
            CreateRankingItem(Ranking[i], i + 1);
        }
    }

    public void CreateRankingItem(GameData.Rankings Rankings, int rank)
    {
        // Clones go under the template's parent at unit scale and are kept in RankingItems so
        // OnDestroy can remove them.
        GameObject item = Object.Instantiate(Item, Item.transform.parent);
        item.transform.localScale = Vector3.one;
        item.GetComponent<global::RankingItem>().Show(Rankings, rank);
        item.SetActive(value: true);
        RankingItems.Add(item);
    }
}
