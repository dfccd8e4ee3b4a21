/*
 * Builds the saved-game list screen for one game mode, either single player or hot seat, chosen by
 * the data passed to Refresh. Awake looks up the widgets, hides the two confirmation panels and
 * turns the hidden list row into a template. Refresh sets the texts and calls Create, which clears
 * earlier clones and makes one clone per stored archive, plus an optional tutorial row. Row
 * buttons either load an archive or open a confirmation panel, and confirming a delete removes the
 * archive and rebuilds the list. The clones stay in ArchiveItems until Hide or the next Create
 * destroys them.
 */
using System.Collections.Generic;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UINewGamePage : TTUIPage
{
    private Button Back;

    private Button NewGame;

    private Button Determine;

    private Button Cancel;

    private Button NoviceDetermine;

    private Button NoviceCancel;

    private Text UINameText;

    private Text NewGameText;

    private Text AcitveGameText;

    private Text DetermineTextText;

    private Text DetermineText;

    private Text CancelText;

    private Text NoviceDeletTextText;

    private Text NoviceDeletText;

    private Text NoviceCancelText;

    /// <summary>
    /// Mode shown by the page. It keeps its last value when Refresh is called without data, and
    /// starts at the enum's default until some Refresh supplies one.
    /// </summary>
    private GameData.GameTybe GameTybe;

    /// <summary>
    /// Hidden template row. Every list row is cloned from it and placed under the same parent.
    /// </summary>
    private GameObject Archivelltem;

    private GameObject DeletPage;

    private GameObject NoviceDeletPage;

    /// <summary>
    /// Row whose delete panel is open. ShowDeletePage sets it, OnDetermine reads its number and the
    /// Cancel button clears it.
    /// </summary>
    private Archivelltem currentItem;

    /// <summary>
    /// Clones made by Create. The template itself is never added, so clearing them leaves the
    /// template in place.
    /// </summary>
    private List<GameObject> ArchiveItems = new List<GameObject>();

    public UINewGamePage()
            : base(UIType.Normal, UIMode.HideOther, UICollider.Normal)
    {
        uiPath = "MueUI/UINewGame";
    }

    public override void Awake(GameObject go)
    {
        Back = transform.Find("Back").GetComponent<Button>();
        NewGame = transform.Find("NewGame").GetComponent<Button>();
        // Both confirmation panels share one child layout: child 0 is the message text, child 1
        // the confirm button and child 2 the cancel button, each button holding its label as child
        // 0.
        Determine = transform.Find("DeletPage/Image").GetChild(1).GetComponent<Button>();
        Cancel = transform.Find("DeletPage/Image").GetChild(2).GetComponent<Button>();
        NoviceDetermine = transform.Find("NoviceDeletPage/Image").GetChild(1).GetComponent<Button>();
        NoviceCancel = transform.Find("NoviceDeletPage/Image").GetChild(2).GetComponent<Button>();
        UINameText = transform.Find("UIName").GetComponent<Text>();
        NewGameText = transform.Find("NewGame").GetChild(0).GetComponent<Text>();
        AcitveGameText = transform.Find("ArchiveList/Viewport/Content/AcitveGame").GetComponent<Text>();
        DetermineTextText = transform.Find("DeletPage/Image").GetChild(0).GetComponent<Text>();
        DetermineText = transform.Find("DeletPage/Image").GetChild(1).GetChild(0).GetComponent<Text>();
        CancelText = transform.Find("DeletPage/Image").GetChild(2).GetChild(0).GetComponent<Text>();
        NoviceDeletTextText = transform.Find("NoviceDeletPage/Image").GetChild(0).GetComponent<Text>();
        NoviceDeletText = transform.Find("NoviceDeletPage/Image").GetChild(1).GetChild(0).GetComponent<Text>();
        NoviceCancelText = transform.Find("NoviceDeletPage/Image").GetChild(2).GetChild(0).GetComponent<Text>();
        DeletPage = transform.Find("DeletPage").gameObject;
        DeletPage.SetActive(value: false);
        NoviceDeletPage = transform.Find("NoviceDeletPage").gameObject;
        NoviceDeletPage.SetActive(value: false);
        // The template gets its row component and Init before being hidden, so every clone made by
        // Instantiate already carries an initialised component.
        Archivelltem = transform.Find("ArchiveList/Viewport/Content/item").gameObject;
        Archivelltem.AddComponent<global::Archivelltem>();
        Archivelltem.GetComponent<global::Archivelltem>().Init();
        Archivelltem.SetActive(value: false);
        Back.onClick.AddListener(delegate
        {
            AudioManager.Instance.PlayNewSound("cancel");
            ClosePage();
        });
        NewGame.onClick.AddListener(delegate
        {
            AudioManager.Instance.PlayNewSound("determine");
            ShowPage<UIGameSettingsPage>(GameTybe);
        });
        Cancel.onClick.AddListener(delegate
        {
            AudioManager.Instance.PlayNewSound("cancel");
            currentItem = null;
            DeletPage.SetActive(value: false);
        });
        Determine.onClick.AddListener(OnDetermine);
        NoviceCancel.onClick.AddListener(delegate
        {
            AudioManager.Instance.PlayNewSound("cancel");
            NoviceDeletPage.SetActive(value: false);
        });
        NoviceDetermine.onClick.AddListener(delegate
        {
            // Setting Delet stops Create from adding the tutorial row. The setting is saved and
            // the list rebuilt at once, so the row disappears straight away.
            GameManager.Instance.SettingsDate.Delet = true;
            GameManager.Instance.SaveSettings();
            Create();
            NoviceDeletPage.SetActive(value: false);
        });
    }

    public override void Hide()
    {
        // Destroying the clones on hide means the list is rebuilt from GameData on the next
        // Refresh.
        OnDestroy();
        base.Hide();
    }

    public void OnDestroy()
    {
        foreach (GameObject archiveItem in ArchiveItems)
        {
            Object.Destroy(archiveItem);
        }
        ArchiveItems.Clear();
    }

    public override void Refresh()
    {
        if (data != null)
        {
            GameTybe = (GameData.GameTybe)data;
        }
        NewGameText.text = LocalizationManager.Get("new_game");
        switch (GameTybe)
        {
            case GameData.GameTybe.Single:
                // Only the single-player title changes font style by language; the hot seat title
                // keeps whatever style it had before.
                if (GameManager.Instance.SettingsDate.language == GameData.languages.English)
                {
                    UINameText.fontStyle = FontStyle.Bold;
                }
                else
                {
                    UINameText.fontStyle = FontStyle.Normal;
                }
                UINameText.text = LocalizationManager.Get("single_player");
                break;
            case GameData.GameTybe.HotSeat:
                UINameText.text = LocalizationManager.Get("pass&play");
                break;
        }
        AcitveGameText.text = LocalizationManager.Get("active_game");
        DetermineText.text = LocalizationManager.Get("sure");
        CancelText.text = LocalizationManager.Get("cancel");
        Create();
    }

    public void Create()
    {
        // Old clones are destroyed first so that repeated calls never duplicate rows.
        OnDestroy();
        switch (GameTybe)
        {
            case GameData.GameTybe.Single:
                for (int k = 0; k < GameManager.Instance.GameData.Archive1.Count; k++)
                {
                    // Archives that IsArchive rejects are removed from the stored list itself, and
                    // k is stepped back so the entry that slides into slot k is checked next. With
                    // entries A, B, C and B rejected, A gets number 0 and C, now at index 1, gets
                    // number 1.
                    if (!GameManager.Instance.IsArchive(GameTybe, GameManager.Instance.GameData.Archive1[k].Player))
                    {
                        GameManager.Instance.GameData.Archive1.RemoveAt(k);
                        k--;
                        continue;
                    }
                    CreateArchiveItem(GameManager.Instance.GameData.Archive1[k], k);
                }
                break;
            case GameData.GameTybe.HotSeat:
                for (int j = 0; j < GameManager.Instance.GameData.Archive2.Count; j++)
                {
                    if (!GameManager.Instance.IsArchive(GameTybe, GameManager.Instance.GameData.Archive2[j].Player))
                    {
                        GameManager.Instance.GameData.Archive2.RemoveAt(j);
                        j--;
                        continue;
                    }
                    CreateArchiveItem(GameManager.Instance.GameData.Archive2[j], j);
                }
                break;
        }
        // The tutorial row is a template clone stripped of its row component and of three text
        // children. Its buttons therefore call BranchesStart and BranchesDelete instead of the
        // archive handlers.
        if (!GameManager.Instance.SettingsDate.Delet)
        {
            GameObject item = Object.Instantiate(Archivelltem, Archivelltem.transform.parent);
            Object.Destroy(item.GetComponent<global::Archivelltem>());
            item.transform.localScale = Vector3.one;
            // The tutorial row is created after the archive rows and also placed at sibling index
            // 1, so it sits above all of them.
            item.transform.SetSiblingIndex(1);
            item.transform.GetChild(0).GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.PlayerCampSprite[0];
            item.transform.GetChild(1).GetChild(0).GetChild(0)
                .GetComponent<Text>()
                .text = LocalizationManager.Get("guidance_name");
            Object.Destroy(item.transform.GetChild(1).GetChild(0).GetChild(1).gameObject);
            Object.Destroy(item.transform.GetChild(1).GetChild(0).GetChild(2).gameObject);
            Object.Destroy(item.transform.GetChild(1).GetChild(0).GetChild(3).gameObject);
            item.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 110f);
            item.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);
            if (GameManager.Instance.SettingsDate.CompleteNewbieGuide)
            {
                item.transform.GetChild(1).GetChild(1).gameObject.SetActive(value: true);
            }
            else
            {
                item.transform.GetChild(1).GetChild(1).gameObject.SetActive(value: false);
            }
            item.transform.GetChild(1).GetChild(1).gameObject.SetActive(value: true);
            item.transform.GetChild(1).GetChild(1).GetComponent<Button>().onClick.AddListener(BranchesDelete);
            item.transform.GetChild(1).GetChild(0).GetComponent<Button>().onClick.AddListener(BranchesStart);
            item.SetActive(value: true);
            ArchiveItems.Add(item);
        }
        // While tutorial mode is on, list scrolling is switched off and the tutorial overlay page
        // is shown.
        if (GameManager.Instance.SettingsDate.NoviceTeaching)
        {
            transform.GetChild(4).GetComponent<ScrollRect>().enabled = false;
            ShowPage<UINoviceTeaching2Page>();
        }
    }

    public void BranchesStart()
    {
        // Tutorial mode is set in memory but not saved here. The Loading scene is then entered
        // with UItybe set to Loading.
        GameManager.Instance.SettingsDate.NoviceTeaching = true;
        GameManager.Instance.UItybe = GameData.UItybe.Loading;
        SceneManager.LoadScene("Loading");
    }

    public void BranchesDelete()
    {
        NoviceDeletTextText.text = LocalizationManager.Get("guidance_delete");
        NoviceDeletText.text = LocalizationManager.Get("sure");
        NoviceCancelText.text = LocalizationManager.Get("cancel");
        NoviceDeletPage.SetActive(value: true);
    }

    public void CreateArchiveItem(GameData.Archive Archive, int number)
    {
        GameObject item = Object.Instantiate(Archivelltem, Archivelltem.transform.parent);
        item.transform.localScale = Vector3.one;
        // Each new row goes to sibling index 1, ahead of rows made earlier, so the last archive
        // appears first.
        item.transform.SetSiblingIndex(1);
        // number is the archive's index in Archive1 or Archive2 after Create's pruning.
        // ShowDeletePage, StartTheGame and OnDetermine all use it as that index.
        item.GetComponent<global::Archivelltem>().Refresh(Archive, number);
        ArchiveItems.Add(item);
        item.transform.GetChild(1).GetChild(1).GetComponent<Button>()
            .onClick.AddListener(OnClickDeleteItem);
        item.transform.GetChild(1).GetChild(0).GetComponent<Button>()
            .onClick.AddListener(StartTheGame);
        item.SetActive(value: true);
    }

    public void StartTheGame()
    {
        AudioManager.Instance.PlayNewSound("determine");
        // The clicked button sits two levels below the row root, so parent.parent reaches the row
        // component. Hide destroys the rows, but Object.Destroy takes effect at the end of the
        // frame, so component.number can still be read afterwards.
        global::Archivelltem component = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform.parent.parent.GetComponent<global::Archivelltem>();
        Hide();
        GameManager.Instance.ReadTheArchive(GameTybe, component.number);
    }

    private void OnClickDeleteItem()
    {
        AudioManager.Instance.PlayNewSound("determine");
        ShowDeletePage(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform.parent.parent.GetComponent<global::Archivelltem>());
    }

    private void ShowDeletePage(global::Archivelltem item)
    {
        currentItem = item;
        switch (GameTybe)
        {
            case GameData.GameTybe.Single:
                // The message shows the archive's game name large and bold above the localized
                // delete prompt, using rich text tags.
                DetermineTextText.text = "<b><size=47>" + GameManager.Instance.GameData.Archive1[item.number].GameName + "</size></b>\n\n<b><size=32>" + LocalizationManager.Get("delete_game") + "</size></b> ";
                break;
            case GameData.GameTybe.HotSeat:
                DetermineTextText.text = "<b><size=47>" + GameManager.Instance.GameData.Archive2[item.number].GameName + "</size></b>\n\n<b><size=32>" + LocalizationManager.Get("delete_game") + "</size></b> ";
                break;
        }
        DeletPage.SetActive(value: true);
    }

    private void OnDetermine()
    {
        AudioManager.Instance.PlayNewSound("checked");
        GameManager.Instance.Remove(GameTybe, currentItem.number);
        DeletPage.SetActive(value: false);
        // Create runs after Remove so row numbers are reassigned to match the shortened list.
        Create();
    }
}
