/*
 * Runs a camp-selection screen. It builds a fresh Completefile from the settings passed in as page
 * data, then lets one player (Single) or each seat in turn (HotSeat) pick one of six camps.
 * Refresh clears the old list and sizes Playeinfo and Camps to the GameSettings.NumberOfCamps
 * value + 2. It then seeds the first seat's name and builds the entries through Create. Clicking
 * an entry calls ShowDesc, which fills the confirm panel and rebinds Determine; that handler
 * writes the camp, AI flag and starting resources. The NumberOfCamps field is the index of the
 * seat now choosing, shared by the name input, the AI/Humanity toggles and the confirm handler.
 * GameManager.Mapinfo runs once every seat has a camp.
 */
using System;
using System.Collections.Generic;
using GameData;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 阵营选择界面
/// </summary>
public class UIGameCampPage : TTUIPage
{
    /// <summary>
    /// 返回按钮
    /// </summary>
    private Button Back;

    /// <summary>
    /// Index of the seat now choosing, into Playeinfo and Camps, not a total. Refresh resets it to
    /// 0, and each HotSeat confirm advances it. GameSettings.NumberOfCamps is a different value:
    /// two less than the seat count.
    /// </summary>
    private int NumberOfCamps;

    /// <summary>
    /// AI and Humanity form a two-way toggle for the current seat's player type. The selected one
    /// is disabled and shows the MuenUISprites.Button sprite; the other stays clickable and plain.
    /// </summary>
    private Button AI;
    private Button Humanity;

    /// <summary>
    /// Its listener is replaced on every ShowDesc call, so it always confirms the camp shown last.
    /// </summary>
    private Button Determine;

    private Button Cancel;

    private InputField NameInput;

    /// <summary>
    /// Set from page data in Refresh and handed to GameManager.Mapinfo once all seats are filled.
    /// </summary>
    public UIGameSettings UIGameSettings;

    /// <summary>
    /// CampConfirm is the description and confirm panel. Campltem is the hidden template cloned
    /// once per list entry, and Viewport is the scroll area resized per game type.
    /// </summary>
    private GameObject CampConfirm;
    private GameObject Campltem;
    private GameObject Viewport;

    private Text UINameText;
    private Text PlayerTypeText;
    private Text AIText;
    private Text HumanityText;
    private Text Camp;
    private Text CampNameText;
    private Text CampExplanationText;
    private Text DetermineText;
    private Text CancelText;

    /// <summary>
    /// Clones in creation order, so the list index equals the camp number 0-5. The HotSeat confirm
    /// relies on this to disable the chosen entry.
    /// </summary>
    private List<GameObject> CampItemS = new List<GameObject>();

    /// <summary>
    /// Slot 0 shows the camp's player sprite, and slots 1-4 show its four CampSprite images.
    /// </summary>
    private Image[] image = new Image[5];

    private GameObject sprite;

    private GameObject cmap1;
    private GameObject cmap2;

    //阵营选择界面构造
    public UIGameCampPage()
        : base(UIType.Normal, UIMode.HideOther, UICollider.Normal)
    {
        // Prefab path the base page loads; every Find in Awake assumes that prefab's child layout.
        uiPath = "MueUI/UIGameCamp";
    }

    public override void Awake(GameObject go)
    {
        {
            // Each widget is found by a fixed child path. If the prefab hierarchy changes, the
            // matching lookup returns null and the later GetComponent call throws.
            Back = transform.Find("Back").GetComponent<Button>();

            AI = transform.Find("ArchiveList/AI").GetComponent<Button>();
            // The player-type toggles start hidden; Refresh shows them only for HotSeat.
            AI.gameObject.SetActive(false);
            Humanity = transform.Find("ArchiveList/Humanity").GetComponent<Button>();
            Humanity.gameObject.SetActive(false);

            Determine = transform.Find("CampConfirm/Image/Determine").GetComponent<Button>();

            Cancel = transform.Find("CampConfirm/Image/Cancel").GetComponent<Button>();

            // The button label is taken as the first child of each button.
            DetermineText = transform.Find("CampConfirm/Image/Determine").GetChild(0).GetComponent<Text>();

            CancelText = transform.Find("CampConfirm/Image/Cancel").GetChild(0).GetComponent<Text>();

            NameInput = transform.Find("NameInput").GetComponent<InputField>();

            UINameText = transform.Find("UIName").GetComponent<Text>();

            Viewport = transform.Find("ArchiveList/Viewport").gameObject;

            sprite = transform.Find("ArchiveList/Image").gameObject;
            sprite.gameObject.SetActive(false);

            PlayerTypeText = transform.Find("ArchiveList/PlayerType").GetComponent<Text>();
            PlayerTypeText.gameObject.SetActive(false);

            Camp = transform.Find("ArchiveList/Camp").GetComponent<Text>();

            AIText = AI.gameObject.transform.GetChild(0).GetComponent<Text>();
            HumanityText = Humanity.gameObject.transform.GetChild(0).GetComponent<Text>();

            CampNameText = transform.Find("CampConfirm/Image/CampName").GetComponent<Text>();

            CampExplanationText = transform.Find("CampConfirm/Image/CampText").GetComponent<Text>();

            for (int i = 0; i < 5; i++)
            {
                // Uses children 1 to 5 of the panel image, skipping child 0. If the panel has
                // fewer children, GetChild throws here.
                image[i] = transform.Find("CampConfirm/Image").GetChild(1 + i).GetComponent<Image>();
            }

            Campltem = transform.Find("ArchiveList/Viewport/Content/Image").gameObject;
            // The template stays inactive; each clone is activated on its own in CreateCampItem.
            Campltem.SetActive(false);

            CampConfirm = transform.Find("CampConfirm").gameObject;
            CampConfirm.SetActive(false);

            //返回按钮点击事件
            Back.onClick.AddListener(() =>
            {
                AudioManager.Instance.PlayNewSound("cancel", false,false, null, AudioTybe.Sound);
                // Leaving drops the Completefile under construction, so a later Refresh needs page
                // data to build a new one.
                GameManager.Instance.Completefile = null;
                ClosePage();
            });

            AI.onClick.AddListener(OnAI);
            Humanity.onClick.AddListener(OnHumanity);
            NameInput.onValueChanged.AddListener(OnNameInput);
            // Cancel only hides the panel. No camp is recorded and the seat index is unchanged.
            Cancel.onClick.AddListener(() => 
            {
                AudioManager.Instance.PlayNewSound("cancel", false, false, null, AudioTybe.Sound);
                CampConfirm.SetActive(false);
            });

            // iPhoneX layout: repositions the page's direct children by index, so it depends on
            // their sibling order.
            if (GameManager.Instance.iPhone == IPhone.iPhoneX)
            {
                transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -200);
                transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition = new Vector2(375, -210);
                transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -334);
                transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1002);
                transform.GetChild(3).GetComponent<RectTransform>().sizeDelta = new Vector2(710, 1170);
            }
        }
    }

    /// <summary>
    /// Marks the current seat as AI and disables the AI button so it cannot be clicked again.
    /// Humanity is re-enabled with no sprite and the blue tint (0,133,218).
    /// </summary>
    public void OnAI()
    {
        AudioManager.Instance.PlayNewSound("checked", false, false, null, AudioTybe.Sound);
        GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].AI = true;
        AI.enabled = false;
        AI.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
        AI.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        Humanity.GetComponent<Image>().sprite = null;
        Humanity.GetComponent<Image>().color = new Color(0 / 255f, 133 / 255f, 218 / 255f, 1);
        Humanity.enabled = true;
    }

    /// <summary>
    /// Mirror of OnAI: marks the current seat human, shows Humanity as selected and restores the AI
    /// button to the clickable blue style.
    /// </summary>
    public void OnHumanity()
    {
        AudioManager.Instance.PlayNewSound("checked", false, false, null, AudioTybe.Sound);
        GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].AI = false;
        Humanity.enabled = false;
        Humanity.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
        Humanity.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        AI.GetComponent<Image>().sprite = null;
        AI.GetComponent<Image>().color = new Color(0 / 255f, 133 / 255f, 218 / 255f, 1);
        AI.enabled = true;
    }

    /// <summary>
    /// Stores the typed name on the current seat. In Single games it is also saved under the
    /// PlayerPrefs key "Name", which Refresh reads to prefill the field next time.
    /// </summary>
    public void OnNameInput(string name)
    {
        GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Name=name;
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameTybe.Single)
            PlayerPrefs.SetString("Name", name);
    }

    /// <summary>
    /// With page data, starts a new Completefile copied from the UIGameSettings fields. Without
    /// data, it reuses GameManager.Instance.Completefile, which must already exist because the
    /// switch below reads it.
    /// </summary>
    public override void Refresh()
    {
        GameManager.Instance.open = true;
        // When the manager's cmap1 flag is set, it is copied into SettingsDate and saved.
        // CreateCampItem reads that saved flag to offer camp 2 as selectable.
        if (GameManager.Instance.cmap1)
        {
            GameManager.Instance.cmap1 = true;
            GameManager.Instance.SettingsDate.cmap1 = true;
            GameManager.Instance.SaveSettings();
        }

        // Same for cmap2, which gates camp 5.
        if (GameManager.Instance.cmap2)
        {
            GameManager.Instance.cmap2 = true;
            GameManager.Instance.SettingsDate.cmap2 = true;
            GameManager.Instance.SaveSettings();
        }

        if (data != null)
        {
            UIGameSettings = (UIGameSettings)data;

            GameManager.Instance.Completefile = new Completefile();
            GameManager.Instance.Completefile.GameSettings.GameTybe = UIGameSettings.GameTybe;
            GameManager.Instance.Completefile.GameSettings.ArchiveName = UIGameSettings.ArchiveName;
            GameManager.Instance.Completefile.GameSettings.NumberOfCamps = UIGameSettings.NumberOfCamps;
            GameManager.Instance.Completefile.GameSettings.GameDifficulty = UIGameSettings.GameDifficulty;
            GameManager.Instance.Completefile.GameSettings.GameMode = UIGameSettings.GameMode;
        }      

        // Removes the previous clones and hides the panel before rebuilding, so repeated Refresh
        // calls do not stack duplicate entries.
        OnDestroy();
        NumberOfCamps = 0;

        switch (GameManager.Instance.Completefile.GameSettings.GameTybe)
        {
            //单人游戏
            case GameTybe.Single:

                AI.gameObject.SetActive(false);
                Humanity.gameObject.SetActive(false);
                sprite.gameObject.SetActive(false);
                PlayerTypeText.gameObject.SetActive(false);
                // Single layout: the type toggles stay hidden and the list gets the taller
                // viewport. The header is bold only when the language is not Chinese.
                Camp.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -65);
                if (GameManager.Instance.iPhone == IPhone.iPhoneX)
                {
                    transform.GetChild(3).GetChild(5).GetComponent<RectTransform>().anchoredPosition = new Vector2(-310, 1040);
                    transform.GetChild(3).GetChild(5).GetComponent<RectTransform>().sizeDelta = new Vector2(620, 1040);
                }
                else
                {
                    Viewport.GetComponent<RectTransform>().anchoredPosition=new Vector2(-310,840);
                    Viewport.GetComponent<RectTransform>().sizeDelta = new Vector2(620, 840);
                }
                if (GameManager.Instance.SettingsDate.language == languages.Chinese)
                {
                    UINameText.text = "<size=42>" + LocalizationManager.Get("pick_your_tribe") + "</size>" + "\n\n <size=32>" + LocalizationManager.Get("you_name") + "</size>";
                }
                else
                {
                    UINameText.text = "<b><size=42>" + LocalizationManager.Get("pick_your_tribe") + "</size></b>" + "\n\n <size=32>" + LocalizationManager.Get("you_name") + "</size>";

                }
                break;

            case GameTybe.HotSeat:
                AI.gameObject.SetActive(true);
                Humanity.gameObject.SetActive(true);
                sprite.gameObject.SetActive(true);
                PlayerTypeText.gameObject.SetActive(true);
                Camp.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -225);
                Viewport.GetComponent<RectTransform>().anchoredPosition = new Vector2(-310, 680);
                Viewport.GetComponent<RectTransform>().sizeDelta = new Vector2(620, 680);
                // The header shows a seat counter. With a NumberOfCamps setting of 2 it reads
                // "(0/4)", since the seat count is the setting + 2.
                UINameText.text = "<b><size=42>" + LocalizationManager.Get("pick_your_tribe") + "</size></b> \n\n <size=32>" + LocalizationManager.Get("you_name") + "</size>" + "(" + NumberOfCamps.ToString() + "/" + (GameManager.Instance.Completefile.GameSettings.NumberOfCamps + 2) + ")";
                break;
        }      
        DetermineText.text = LocalizationManager.Get("sure");
        CancelText.text = LocalizationManager.Get("cancel");
        Camp.text = LocalizationManager.Get("pick_your_tribe");     

        GameManager.Instance.Completefile.GameSettings.Round = 1;       

        // Seat count is the setting + 2; a setting of 0 gives two seats and 1 gives three. Camps
        // and Playeinfo are both rebuilt at that length, so every seat index below is in range.
        GameManager.Instance.Completefile.GameSettings.Camps = new int[GameManager.Instance.Completefile.GameSettings.NumberOfCamps + 2];
        GameManager.Instance.Completefile.Playeinfo = new List<Playeinfo>();
            for(int i = 0; i < GameManager.Instance.Completefile.GameSettings.NumberOfCamps + 2; i++)
            {
                GameManager.Instance.Completefile.Playeinfo.Add(new Playeinfo());
            }
            
        // Default camp for seat 0 until a choice is confirmed.
        GameManager.Instance.Completefile.Playeinfo[0].Camp = 0;
        // NumberOfCamps is 0 here, so the default name is the localized "Player" text followed by
        // 1.
        GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Name = LocalizationManager.Get("Player") + (NumberOfCamps + 1);
        // HotSeat always starts with the default name. Single prefers the name saved by
        // OnNameInput, if one exists.
        if (GameManager.Instance.Completefile.GameSettings.GameTybe != GameTybe.Single)
        {
            NameInput.text = LocalizationManager.Get("Player") + (NumberOfCamps + 1);
        }
        else
        {
            if (!PlayerPrefs.HasKey("Name"))
            {
                NameInput.text = LocalizationManager.Get("Player") + (NumberOfCamps + 1);
            }
            else
            {
                NameInput.text = PlayerPrefs.GetString("Name");
            }

        }
        //输入框已显示该名字时不会触发改变事件
        GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Name = NameInput.text;

        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameTybe.HotSeat)
        {
            PlayerTypeText.text = LocalizationManager.Get("playe_type");
            AIText.text = LocalizationManager.Get("ai");
            HumanityText.text = LocalizationManager.Get("human");

            // Seat 0 starts human.
            GameManager.Instance.Completefile.Playeinfo[0].AI = false;
            // NumberOfCamps was just reset to 0, so Refresh takes this branch. Humanity is locked
            // as selected, and AI is greyed out (205 grey, 145 text) and disabled, so the first
            // seat cannot be made AI.
            if (NumberOfCamps == 0)
            {
                Humanity.enabled = false;
                Humanity.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
                Humanity.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                AI.GetComponent<Image>().sprite = null;
                AI.GetComponent<Image>().color = new Color(205 / 255f, 205 / 255f, 205 / 255f, 1);
                AI.transform.GetChild(0).GetComponent<Text>().color = new Color(145 / 255f, 145 / 255f, 145 / 255f, 1);
                AI.enabled = false;
            }
            else
            {
                Humanity.enabled = false;
                Humanity.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
                Humanity.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                AI.GetComponent<Image>().sprite = null;
                AI.GetComponent<Image>().color = new Color(0 / 255f, 133 / 255f, 218 / 255f, 1);
                AI.transform.GetChild(0).GetComponent<Text>().color = new Color(0, 0, 0, 1);
                AI.enabled = true;
            }
        }

        // Built last, after Playeinfo and Camps exist, because entry clicks read them.
        Create();
    }

    public override void Hide()
    {
        // Clears the open flag set by Refresh and destroys the entries so nothing lingers while
        // hidden.
        GameManager.Instance.open = false;
        OnDestroy();
        base.Hide();
    }

    /// <summary>
    /// Called directly by Refresh and Hide. Destroys every clone and empties CampItemS, so after
    /// the next Create the list index again matches the camp number. It also hides the confirm
    /// panel.
    /// </summary>
    public void OnDestroy()
    {
        foreach (var contentItem in CampItemS)
        {
            UnityEngine.Object.Destroy(contentItem);
        }
        CampItemS.Clear();
        CampConfirm.SetActive(false);
    }

    public void Create()
    {
        // Six entries, camps 0 to 5, created in order so each lands at the matching CampItemS
        // index.
        for (int i = 0; i < 6; i++)
        {
            CreateCampItem(i);
        }
    }

    /// <summary>
    /// Camps 2 and 5 are gated by SettingsDate.cmap1 and cmap2. While locked, the entry uses
    /// RefreshNotUnlocked, and its button calls GameManager Unlock1 or Unlock2 instead of opening
    /// the panel. Every branch adds exactly one item to CampItemS, keeping index equal to number.
    /// </summary>
    public void CreateCampItem(int number)
    {
        GameObject item = null;
        Campltem camp = null;
        switch (number)
        {
            case 2:

                //未解锁
                if (!GameManager.Instance.SettingsDate.cmap1)
                {
                    item = UnityEngine.Object.Instantiate(Campltem, Campltem.transform.parent);
                    item.transform.localScale = Vector3.one;
                    item.SetActive(true);
                    // Moving each clone last keeps on-screen order the same as creation order, 0
                    // to 5.
                    item.transform.SetAsLastSibling();
                    // The component is added at runtime; OnClickCampItem reads its number field to
                    // learn which camp was clicked.
                    camp = item.AddComponent<Campltem>();
                    camp.RefreshNotUnlocked(number);

                    // Child 0 is the clickable button, so the Campltem component sits on its
                    // parent.
                    item.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(GameManager.Instance.Unlock1);

                    CampItemS.Add(item);
                }
                else
                {
                    item = UnityEngine.Object.Instantiate(Campltem, Campltem.transform.parent);
                    item.transform.localScale = Vector3.one;
                    item.SetActive(true);
                    item.transform.SetAsLastSibling();
                    camp = item.AddComponent<Campltem>();
                    camp.Refresh(number);
                    item.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(OnClickCampItem);

                    CampItemS.Add(item);
                }
                break;

            case 5:

                //未解锁
                if (!GameManager.Instance.SettingsDate.cmap2)
                {
                    item = UnityEngine.Object.Instantiate(Campltem, Campltem.transform.parent);
                    item.transform.localScale = Vector3.one;
                    item.SetActive(true);
                    item.transform.SetAsLastSibling();
                    camp = item.AddComponent<Campltem>();
                    camp.RefreshNotUnlocked(number);

                    item.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(GameManager.Instance.Unlock2);

                    CampItemS.Add(item);
                }
                else
                {
                    item = UnityEngine.Object.Instantiate(Campltem, Campltem.transform.parent);
                    item.transform.localScale = Vector3.one;
                    item.SetActive(true);
                    item.transform.SetAsLastSibling();
                    camp = item.AddComponent<Campltem>();
                    camp.Refresh(number);
                    item.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(OnClickCampItem);

                    CampItemS.Add(item);
                }
                break;

            default:
                item = UnityEngine.Object.Instantiate(Campltem, Campltem.transform.parent);
                item.transform.localScale = Vector3.one;
                item.SetActive(true);
                item.transform.SetAsLastSibling();
                camp = item.AddComponent<Campltem>();
                camp.Refresh(number);
                item.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(OnClickCampItem);

                CampItemS.Add(item);
                break;
        }
    }

    void OnClickCampItem()
    {
        // Ignores clicks while the panel is already open, and when the current seat's name is
        // null. An empty string is not null and passes.
        if (CampConfirm.activeSelf)
            return;
        if (GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Name == null)
            return;
        AudioManager.Instance.PlayNewSound("checked", false, false, null,AudioTybe.Sound);
        // The clicked button is the EventSystem's selected object; its parent carries the
        // Campltem, which gives the camp number.
        var campItem = EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<Campltem>();
        ShowDesc(campItem.number);
    }

    /// <summary>
    /// Fills the panel from the localization keys "camp_" + camp and "camp_Description_" + camp,
    /// plus the camp's sprites. It then binds Determine to a closure that captures this camp.
    /// </summary>
    void ShowDesc(int camp)
    {
        
        CampNameText.text = LocalizationManager.Get("camp_" + camp);
        CampExplanationText.text = LocalizationManager.Get("camp_Description_" + camp);

        // The camp number indexes PlayerCampSprite and CampSprite directly, so both arrays need at
        // least six entries.
        image[0].sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.PlayerCampSprite[camp];
            for (int j = 1; j < 5; j++)
            {
                image[j].sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.CampSprite[camp].Sprite[j - 1];
            }
        
        // Without clearing, the listener for a camp shown earlier would also run on confirm.
        Determine.onClick.RemoveAllListeners();
        Determine.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("determine", false, false, null, AudioTybe.Sound);
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameTybe.Single)
                    {
                        GameManager.Instance.Completefile.Playeinfo[0].Camp = camp;
                        GameManager.Instance.Completefile.GameSettings.Camps[0] = camp;
                        GameManager.Instance.Completefile.Playeinfo[0].AI = false;

                        // The pool holds the five camps other than the player's. Each AI seat
                        // draws one without replacement, so all seats end with distinct camps.
                        List<int> freeCamps = new List<int>();
                        for (int j = 0; j < 6; j++)
                        {
                            if (j != camp)
                            {
                                freeCamps.Add(j);
                            }
                        }

                        for (int i = 1; i < GameManager.Instance.Completefile.GameSettings.NumberOfCamps + 2; i++)
                        {
                            GameManager.Instance.Completefile.Playeinfo[i].Name = LocalizationManager.Get("Player") + (i + 1);
                            // Random.Range with ints excludes the upper bound. Example: the player
                            // picks 3, so the pool is {0,1,2,4,5}; a draw of index 2 gives camp 2,
                            // which is removed, and the next draw uses Range(0,4).
                            int index = UnityEngine.Random.Range(0, freeCamps.Count);
                            index = freeCamps[index];
                            // index now holds a camp number, so Remove deletes that value from the
                            // pool.
                            freeCamps.Remove(index);
                            GameManager.Instance.Completefile.Playeinfo[i].Camp = index;
                            GameManager.Instance.Completefile.Playeinfo[i].AI = true;

                            GameManager.Instance.Completefile.GameSettings.Camps[i] = index;
                        }

                        // Starting resources: human seats follow the difficulty table,
                        // Gold/Crystal 20/10, 15/8, 10/6, 8/4 and 6/2 for difficulty 0 to 4. Any
                        // other difficulty leaves the values unchanged. AI seats always get 15/8.
                        // In Single games only seat 0 is human.
                        for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.NumberOfCamps + 2; i++)
                        {
                            if (GameManager.Instance.Completefile.Playeinfo[i].AI==false)
                            {
                                switch (GameManager.Instance.Completefile.GameSettings.GameDifficulty)
                                {
                                    case 0:
                                        GameManager.Instance.Completefile.Playeinfo[i].Gold = 20;
                                        GameManager.Instance.Completefile.Playeinfo[i].Crystal = 10;
                                        break;
                                    case 1:
                                        GameManager.Instance.Completefile.Playeinfo[i].Gold = 15;
                                        GameManager.Instance.Completefile.Playeinfo[i].Crystal = 8;
                                        break;
                                    case 2:
                                        GameManager.Instance.Completefile.Playeinfo[i].Gold = 10;
                                        GameManager.Instance.Completefile.Playeinfo[i].Crystal = 6;
                                        break;
                                    case 3:
                                        GameManager.Instance.Completefile.Playeinfo[i].Gold = 8;
                                        GameManager.Instance.Completefile.Playeinfo[i].Crystal = 4;
                                        break;
                                    case 4:
                                        GameManager.Instance.Completefile.Playeinfo[i].Gold = 6;
                                        GameManager.Instance.Completefile.Playeinfo[i].Crystal = 2;
                                        break;
                                }
                            }
                            else
                            {
                                GameManager.Instance.Completefile.Playeinfo[i].Gold = 15;
                                GameManager.Instance.Completefile.Playeinfo[i].Crystal = 8;
                            }
                        }
                        // Every seat is filled in one step, so Single hands off to map setup right
                        // away.
                        GameManager.Instance.Mapinfo(UIGameSettings);
                
            }

            else
            {
                //第几个阵营
                GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Camp = camp;
                // Records the choice for the current seat in both Playeinfo and the Camps array.
                GameManager.Instance.Completefile.GameSettings.Camps[NumberOfCamps] = camp;
                
                // Uses the same difficulty table as Single for a human seat, and 15/8 for an AI
                // seat. Here every seat also gets Population 10.
                if (!GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].AI)
                {
                    switch (GameManager.Instance.Completefile.GameSettings.GameDifficulty)
                    {
                        case 0:
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Gold = 20;
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Crystal = 10;
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Population = 10;
                            break;
                        case 1:
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Gold = 15;
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Crystal = 8;
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Population = 10;
                            break;
                        case 2:
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Gold = 10;
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Crystal = 6;
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Population = 10;
                            break;
                        case 3:
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Gold = 8;
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Crystal = 4;
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Population = 10;
                            break;
                        case 4:
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Gold = 6;
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Crystal = 2;
                            GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Population = 10;
                            break;
                    }
                }
                else
                {
                    GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Gold = 15;
                    GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Crystal = 8;
                    GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Population = 10;
                }

                // Disables the chosen entry so later seats cannot take the same camp. This depends
                // on CampItemS index equalling the camp number.
                CampItemS[camp].transform.GetChild(0).GetComponent<Button>().interactable = false;

                CampConfirm.SetActive(false);

                // Moves on to the next seat. With four seats the header reads "(1/4)" after the
                // first confirm.
                NumberOfCamps++;

                UINameText.text = "<b><size=47>" + LocalizationManager.Get("tribe") + "</size></b> \n\n <b><size=32>" + LocalizationManager.Get("you_name") + "</size></b>" + "(" + (NumberOfCamps) + "/" + (GameManager.Instance.Completefile.GameSettings.NumberOfCamps + 2) + ")";

                // Once the counter reaches the seat count, every seat has a camp and map setup
                // begins. Otherwise the UI is reset for the next seat.
                if (NumberOfCamps == GameManager.Instance.Completefile.GameSettings.NumberOfCamps + 2)
                {
                    GameManager.Instance.Mapinfo(UIGameSettings);
                }
                else
                {
                    // Later seats default to human, but unlike seat 0 the AI button stays enabled
                    // in the normal blue style, so they may switch to AI.
                    Humanity.enabled = false;
                    Humanity.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
                    Humanity.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                    AI.GetComponent<Image>().sprite = null;
                    AI.GetComponent<Image>().color = new Color(0 / 255f, 133 / 255f, 218 / 255f, 1);
                    AI.transform.GetChild(0).GetComponent<Text>().color = new Color(0, 0, 0, 1);
                    AI.enabled = true;

                    // The next seat starts human with the default name, numbered from 1. For
                    // example, NumberOfCamps 1 gives the localized "Player" text followed by 2.
                    GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].AI = false;
                    GameManager.Instance.Completefile.Playeinfo[NumberOfCamps].Name = LocalizationManager.Get("Player") + (NumberOfCamps + 1);
                    NameInput.text = LocalizationManager.Get("Player") + (NumberOfCamps + 1);
                }
            }
        
       });

        // Opened only after Determine is rebound, so a confirm always applies the camp just shown.
        CampConfirm.SetActive(true);
    }
    

}
