/*
 * Drives the policy (skill-tree) screen, which has three branches of seven policies each, bought
 * with unassigned points held in the current player's SkillTree. Awake wires up the scene
 * hierarchy once: it caches the buttons, connector images and frames by child index and attaches
 * click handlers. Refresh reads the player's SkillTree and redraws every icon, connector colour
 * and frame from the unlock flags and the point count. ShowPointPopup routes a node click to one
 * of two popups: ShowPopup(type, serial, unlock) buys a policy, and ShowPopup(type) resets a
 * branch. Both change the shared SkillTree and then call Refresh. Hide writes the tree back to the
 * save data and destroys the temporary masked clones that Refresh created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;
using System.Linq;
using GameData;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class UIPolicyPage : TTUIPage
{
    /// <summary>
    /// Eight buttons per branch, filled from "Content2" in Awake. Index 0 is the branch root, which
    /// opens the reset popup. Indexes 1 to 7 map to the branch's unlock flags at index minus one,
    /// so Points1[3] stands for SkillTree.Skil_1[2].
    /// </summary>
    public Button[] Points1;
    public Button[] Points2;
    public Button[] Points3;

    /// <summary>
    /// Eleven connector images per branch, taken from children 0 to 10 of the matching "Content"
    /// group. Refresh tints them with color[0] or color[1] to show which path of the branch is
    /// active.
    /// </summary>
    public Image[] Points1_image = new Image[11];
    public Image[] Points2_image = new Image[11];
    public Image[] Points3_image = new Image[11];

    /// <summary>
    /// Seven frame images per branch, taken from children 12 to 18 of the "Content" group. Entry k
    /// frames the policy for flag k, and Refresh swaps its sprite between Frame[0] (unlocked) and
    /// Frame[1] (locked).
    /// </summary>
    public Image[] Points1_image2 = new Image[7];
    public Image[] Points2_image2 = new Image[7];
    public Image[] Points3_image2 = new Image[7];
    /// <summary>
    /// Connector tints that Awake fills: color[0] is the highlight for the active path, and
    /// color[1] is plain white for the inactive one.
    /// </summary>
    public Color[] color = new Color[2]; 

    /// <summary>
    /// The three branch tabs. Clicking one tints it, stores the branch index in
    /// CameraController.Currentlocation and scrolls both content panels there.
    /// </summary>
    Button Back;
    Button Economic;
    Button RoyalPower;
    Button Military;

    /// <summary>
    /// Text shows the number of unassigned policy points. The three branch texts are the labels
    /// inside the tab buttons.
    /// </summary>
    public Text Text;
    public Text EconomicText;
    public Text RoyalPowerText;
    public Text MilitaryText;

    /// <summary>
    /// Text2 shows the research progress line, and the slider shows the same progress as a
    /// fraction. The player cannot drag the slider.
    /// </summary>
    public Text Text2;
    public Slider Slider;

    /// <summary>
    /// Parts of the unlock popup, the second child of PopupPage. They hold the policy description,
    /// the icon and the confirm and cancel buttons with their captions.
    /// </summary>
    public Text Unlock_text;
    public Text Unlock_Unlocktext;
    public Text Unlock_Canceltext;
    public Image Unlock_Image;
    public Button Unlock_Unlock;
    public Button Unlock_Cancel;

    /// <summary>
    /// Parts of the reset popup, the third child of PopupPage. Its layout matches the unlock popup:
    /// icon, text, then the confirm and cancel buttons.
    /// </summary>
    public Text Reset_text;
    public Text Reset_Unlocktext;
    public Text Reset_Canceltext;
    public Image Reset_Image;
    public Button Reset_Unlock;
    public Button Reset_Cancel;

    public Button ButtonTips;
    public Button BackButton;
    public GameObject Tips;
    public GameObject PopupPage;
    public GameObject UnlockG;
    public GameObject ResetG;

    /// <summary>
    /// The current player's tree. Refresh assigns it from the save data and Hide writes it back.
    /// Every unlock and reset handler changes this object directly.
    /// </summary>
    public SkillTree SkillTree;

    /// <summary>
    /// Disabled clones of locked policy buttons, placed behind the original so the original can
    /// show the mask sprite on top. They are destroyed at the start of each Refresh and in Hide, so
    /// they never pile up.
    /// </summary>
    public List<Button> maskedCopies = new List<Button>();

    /// <summary>
    /// A one-shot guard for the tutorial step that auto-unlocks the first economic policy. Refresh
    /// calls itself from inside that step with the same data, and this flag keeps it from
    /// repeating.
    /// </summary>
    public bool UP = true;

    /// <summary>
    /// A normal page that leaves other pages alone and has no background collider. Its prefab loads
    /// from the "Game/UIPolicy" resource path.
    /// </summary>
    public UIPolicyPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "Game/UIPolicy";
    }
    /// <summary>
    /// Caches every UI element by name or child index, so the prefab hierarchy must keep the order
    /// used here. Refresh and the popups index into the arrays filled here without bounds checks,
    /// so this must run before them.
    /// </summary>
    public override void Awake(GameObject go)
    {
        // color[0] is the active-path highlight that Refresh uses. The tab highlight below uses a
        // slightly different RGB written inline.
        color[0] = new Color(236f/255f, 214f/255, 60f/255, 1);
        color[1] = new Color(1, 1, 1, 1);

        // Registers the two scrolling panels with the camera controller, which shares them across
        // tabs. Slot 0 holds the connector and frame layer, and slot 1 holds the clickable
        // buttons.
        CameraController.Instance.Content[0] = transform.Find("Content").gameObject.AddComponent<Content>();
        CameraController.Instance.Content[1] = transform.Find("Content2").gameObject.AddComponent<Content>();

        // Children 0 to 10 of each branch group are the connectors. The frames start at child 12,
        // handled in the loop further down.
        for (int i = 0; i < 11; i++)
        {
            Points1_image[i] = transform.Find("Content/Economic").GetChild(i).GetComponent<Image>();
            Points2_image[i] = transform.Find("Content/RoyalPower").GetChild(i).GetComponent<Image>();
            Points3_image[i] = transform.Find("Content/Military").GetChild(i).GetComponent<Image>();
        }

        // Each button gets a ListItem carrying its node index and branch number (1, 2 or 3).
        Points1 = new Button[8];
        Points2 = new Button[8];
        Points3 = new Button[8];

        for (int i = 0; i < 8; i++)
        {
            Points1[i] = transform.Find("Content2/Economic").GetChild(i).GetComponent<Button>();
            Points1[i].gameObject.AddComponent<ListItem>();
            Points1[i].GetComponent<ListItem>().Index = i;
            Points1[i].GetComponent<ListItem>().Type = 1;
            // The handler does not capture the loop variable. It reads the ListItem from whatever
            // EventSystem.current has selected, which is the button just clicked. Point and branch
            // are then passed to ShowPointPopup.
            Points1[i].onClick.AddListener(delegate ()
            {
                AudioManager.Instance.PlayNewSound("checked", false);
                var clickedButton = EventSystem.current.currentSelectedGameObject.transform.GetComponent<ListItem>();
                ShowPointPopup(clickedButton.Index, clickedButton.Type);
            });

            Points2[i] = transform.Find("Content2/RoyalPower").GetChild(i).GetComponent<Button>();
            Points2[i].gameObject.AddComponent<ListItem>();
            Points2[i].GetComponent<ListItem>().Index = i;
            Points2[i].GetComponent<ListItem>().Type = 2;
            Points2[i].onClick.AddListener(delegate ()
            {
                AudioManager.Instance.PlayNewSound("checked", false);
                Debug.Log(EventSystem.current.currentSelectedGameObject.transform);
                var clickedButton = EventSystem.current.currentSelectedGameObject.transform.GetComponent<ListItem>();
                ShowPointPopup(clickedButton.Index, clickedButton.Type);
            });

            Points3[i] = transform.Find("Content2/Military").GetChild(i).GetComponent<Button>();
            Points3[i].gameObject.AddComponent<ListItem>();
            Points3[i].GetComponent<ListItem>().Index = i;
            Points3[i].GetComponent<ListItem>().Type = 3;
            Points3[i].onClick.AddListener(delegate ()
            {
                AudioManager.Instance.PlayNewSound("checked", false);
                var clickedButton = EventSystem.current.currentSelectedGameObject.transform.GetComponent<ListItem>();
                ShowPointPopup(clickedButton.Index, clickedButton.Type);
            });
            // Frames exist only for nodes 1 to 7, so child i+11 goes into index i-1. For example,
            // i = 1 reads child 12 into slot 0 and i = 7 reads child 18 into slot 6.
            if (i != 0)
            {
                Points1_image2[i-1] = transform.Find("Content/Economic").GetChild(i+11).GetComponent<Image>();
                Points2_image2[i-1] = transform.Find("Content/RoyalPower").GetChild(i+11).GetComponent<Image>();
                Points3_image2[i-1] = transform.Find("Content/Military").GetChild(i+11).GetComponent<Image>();
            }
        }



        Economic = transform.Find("Economic").GetComponent<Button>();
        RoyalPower = transform.Find("RoyalPower").GetComponent<Button>();
        Military = transform.Find("Military").GetComponent<Button>();

        // Each tab's label is its first child.
        EconomicText = Economic.transform.GetChild(0).GetComponent<Text>();
        RoyalPowerText = RoyalPower.transform.GetChild(0).GetComponent<Text>();
        MilitaryText = Military.transform.GetChild(0).GetComponent<Text>();


        Back = transform.Find("Back").GetComponent<Button>();

        Text = transform.Find("Text").GetComponent<Text>();
        Text2 = transform.Find("Text2").GetComponent<Text>();
        Slider = transform.Find("Slider").GetComponent<Slider>();
        // The slider only displays research progress, so input is turned off.
        Slider.interactable = false;
        PopupPage = transform.Find("PopupPage").gameObject;

        // PopupPage children 1 and 2 are the unlock and reset panels. In both, child 0 is the
        // icon, 1 the text, 2 the confirm button and 3 the cancel button, and each button's
        // caption is that button's first child.
        UnlockG = PopupPage.transform.GetChild(1).gameObject;
        ResetG = PopupPage.transform.GetChild(2).gameObject;

        Unlock_text = UnlockG.transform.GetChild(1).GetComponent<Text>();
        Unlock_Unlocktext = UnlockG.transform.GetChild(2).GetChild(0).GetComponent<Text>();
        Unlock_Canceltext = UnlockG.transform.GetChild(3).GetChild(0).GetComponent<Text>();
        Unlock_Image = UnlockG.transform.GetChild(0).GetComponent<Image>();
        Unlock_Unlock = UnlockG.transform.GetChild(2).GetComponent<Button>();
        Unlock_Cancel = UnlockG.transform.GetChild(3).GetComponent<Button>();

        Reset_text = ResetG.transform.GetChild(1).GetComponent<Text>();
        Reset_Unlocktext = ResetG.transform.GetChild(2).GetChild(0).GetComponent<Text>();
        Reset_Canceltext = ResetG.transform.GetChild(3).GetChild(0).GetComponent<Text>();
        Reset_Image = ResetG.transform.GetChild(0).GetComponent<Image>();
        Reset_Unlock = ResetG.transform.GetChild(2).GetComponent<Button>();
        Reset_Cancel = ResetG.transform.GetChild(3).GetComponent<Button>();

        // The page opens with the economic tab highlighted and the other two white, matching the
        // tab handlers below.
        Economic.GetComponent<Image>().color = new Color(246f / 255, 204f / 255, 4f / 255, 1f);
        RoyalPower.GetComponent<Image>().color = Color.white;
        Military.GetComponent<Image>().color = Color.white;

        EconomicText.GetComponent<Text>().color = new Color(246f / 255, 204f / 255, 4f / 255, 1f);
        RoyalPowerText.GetComponent<Text>().color = Color.white;
        MilitaryText.GetComponent<Text>().color = Color.white;

        // Back closes the page through Hide, which also saves the tree and restores the map pages.
        Back.onClick.AddListener(delegate () {
            AudioManager.Instance.PlayNewSound("cancel", false);
            Hide();
        });

        // Each tab handler repeats the same highlight pattern, then moves both content panels to
        // its index: 0 for economic, 1 for royal power, 2 for military. Only this tab plays the
        // "cancel" sound; the other two play "checked".
        Economic.onClick.AddListener(delegate () {
            Economic.GetComponent<Image>().color = new Color(246f / 255, 204f / 255, 4f / 255, 1f);
            RoyalPower.GetComponent<Image>().color = Color.white;
            Military.GetComponent<Image>().color = Color.white;

            EconomicText.GetComponent<Text>().color = new Color(246f / 255, 204f / 255, 4f / 255, 1f);
            RoyalPowerText.GetComponent<Text>().color = Color.white;
            MilitaryText.GetComponent<Text>().color = Color.white;


            AudioManager.Instance.PlayNewSound("cancel", false);
            CameraController.Instance.Currentlocation = 0;
            CameraController.Instance.Content[0].GoPOS(0);
            CameraController.Instance.Content[1].GoPOS(0);
        });
        // Same as the economic tab, with branch index 1.
        RoyalPower.onClick.AddListener(delegate () {
            RoyalPower.GetComponent<Image>().color = new Color(246f / 255, 204f / 255, 4f / 255, 1f);
            Economic.GetComponent<Image>().color = Color.white;
            Military.GetComponent<Image>().color = Color.white;

            RoyalPowerText.GetComponent<Text>().color = new Color(246f / 255, 204f / 255, 4f / 255, 1f);
            EconomicText.GetComponent<Text>().color = Color.white;
            MilitaryText.GetComponent<Text>().color = Color.white;


            AudioManager.Instance.PlayNewSound("checked", false);
            CameraController.Instance.Currentlocation = 1;
            CameraController.Instance.Content[0].GoPOS(1);
            CameraController.Instance.Content[1].GoPOS(1);
        });
        // Same as the economic tab, with branch index 2.
        Military.onClick.AddListener(delegate () {
            Military.GetComponent<Image>().color = new Color(246f / 255, 204f / 255, 4f / 255, 1f);
            Economic.GetComponent<Image>().color = Color.white;
            RoyalPower.GetComponent<Image>().color = Color.white;

            MilitaryText.GetComponent<Text>().color = new Color(246f / 255, 204f / 255, 4f / 255, 1f);
            EconomicText.GetComponent<Text>().color = Color.white;
            RoyalPowerText.GetComponent<Text>().color = Color.white;

            AudioManager.Instance.PlayNewSound("checked", false);
            CameraController.Instance.Currentlocation = 2;
            CameraController.Instance.Content[0].GoPOS(2);
            CameraController.Instance.Content[1].GoPOS(2);
        });

        // Both popups turn camera sliding off while open (see ShowPopup). Each cancel handler must
        // turn it back on, or the panels stay frozen.
        Reset_Cancel.onClick.AddListener(delegate () {
            AudioManager.Instance.PlayNewSound("cancel", false);
            ResetG.SetActive(false);
            PopupPage.SetActive(false);
            CameraController.Instance.SlideUP = true;
        });
        Unlock_Cancel.onClick.AddListener(delegate () {
            AudioManager.Instance.PlayNewSound("cancel", false);
            UnlockG.SetActive(false);
            PopupPage.SetActive(false);
            CameraController.Instance.SlideUP = true;
        });


        // The popup starts hidden. ShowPopup activates it together with exactly one of its two
        // panels.
        PopupPage.SetActive(false);

        // The camera controller uses -1 for "never positioned". The panels are initialised only in
        // that state, so a reopened page keeps its previous scroll. Refresh later replaces -1 with
        // 0.
        if (CameraController.Instance.Currentlocation == -1)
        {
            CameraController.Instance.Content[0].init();
            CameraController.Instance.Content[1].init();
        }

        // Button captions and tab labels come from the localization table, so the language must be
        // set before this page loads.
        Reset_Unlocktext.text = LocalizationManager.Get("reset");
        Reset_Canceltext.text = LocalizationManager.Get("cancel");

        Unlock_Unlocktext.text = LocalizationManager.Get("unlock");
        Unlock_Canceltext.text = LocalizationManager.Get("cancel");

        // Chinese tab labels use size 50; every other language uses 40.
        if(GameManager.Instance.SettingsDate.language == languages.Chinese)
        {
            EconomicText.fontSize = 50;
            RoyalPowerText.fontSize = 50;
            MilitaryText.fontSize = 50;
        }
        else
        {
            EconomicText.fontSize = 40;
            RoyalPowerText.fontSize = 40;
            MilitaryText.fontSize = 40;
        }

        EconomicText.text = LocalizationManager.Get("economics");
        RoyalPowerText.text = LocalizationManager.Get("kingship");
        MilitaryText.text = LocalizationManager.Get("military");

        // The help panel starts hidden and opens from ButtonTips. Its close button is child 6 of
        // the panel's first child, and children 1, 2, 4 and 5 receive localized titles and
        // explanations.
        Tips = transform.Find("Tips").gameObject;
        ButtonTips = transform.Find("ButtonTips").GetComponent<Button>();
        ButtonTips.onClick.AddListener(delegate () {
            Tips.gameObject.SetActive(true);
        });
        Tips.gameObject.SetActive(false);

        BackButton = transform.Find("Tips").transform.GetChild(0).GetChild(6).GetComponent<Button>();
        BackButton.onClick.AddListener(delegate () {
            Tips.gameObject.SetActive(false);
            AudioManager.Instance.PlayNewSound("cancel", false);
        });

        transform.Find("Tips").transform.GetChild(0).GetChild(1).GetComponent<Text>().text = LocalizationManager.Get("Culture");
        transform.Find("Tips").transform.GetChild(0).GetChild(2).GetComponent<Text>().text = LocalizationManager.Get("Culture_Explain");
        transform.Find("Tips").transform.GetChild(0).GetChild(4).GetComponent<Text>().text = LocalizationManager.Get("Policy_Point");
        transform.Find("Tips").transform.GetChild(0).GetChild(5).GetComponent<Text>().text = LocalizationManager.Get("Policy_Point_Explain");


        // On the iPhoneX layout the three background images are swapped, and the contents of both
        // panel groups move down 110 units. Children 3 to 5 are pinned at y = 200, and the first
        // child of child 13 moves to (0, -750). The default layout leaves the prefab untouched.
        switch (GameManager.Instance.iPhone)
        {
            case IPhone.iPhoneX:
                transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PilicyBG[0];
                transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PilicyBG[1];
                transform.GetChild(0).GetChild(2).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PilicyBG[2];
                // The loop changes only y, so an item at (40, -300) ends at (40, -410).
                foreach (RectTransform item in transform.GetChild(0).GetChild(0))
                {
                    item.anchoredPosition = new Vector2(item.anchoredPosition.x, item.anchoredPosition.y - 110);
                }
                foreach (RectTransform item in transform.GetChild(0).GetChild(1))
                {
                    item.anchoredPosition = new Vector2(item.anchoredPosition.x, item.anchoredPosition.y - 110);
                }
                foreach (RectTransform item in transform.GetChild(0).GetChild(2))
                {
                    item.anchoredPosition = new Vector2(item.anchoredPosition.x, item.anchoredPosition.y - 110);
                }
                foreach (RectTransform item in transform.GetChild(2).GetChild(0))
                {
                    item.anchoredPosition = new Vector2(item.anchoredPosition.x, item.anchoredPosition.y - 110);
                }
                foreach (RectTransform item in transform.GetChild(2).GetChild(1))
                {
                    item.anchoredPosition = new Vector2(item.anchoredPosition.x, item.anchoredPosition.y - 110);
                }
                foreach (RectTransform item in transform.GetChild(2).GetChild(2))
                {
                    item.anchoredPosition = new Vector2(item.anchoredPosition.x, item.anchoredPosition.y - 110);
                }
                // Only y changes here; each element keeps its own x.
                transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition.x, 200);
                transform.GetChild(4).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(4).GetComponent<RectTransform>().anchoredPosition.x, 200);
                transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition.x, 200);
                transform.GetChild(13).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -750);
                break;
            case IPhone.Default:
                break;
        }


    }
    /// <summary>
    /// Node 0 is the branch root and opens the reset popup. Any other node becomes a policy index
    /// of point - 1. The policy's unlock flag is passed as the Unlock argument, so an owned policy
    /// opens with a disabled button. A type outside 1 to 3 shows nothing.
    /// </summary>
    public void ShowPointPopup(int point, int type)
    {
        if (point == 0)
        {
            ShowPopup(type);
        }
        else
        {
            // Example: the fourth military button is point 4, type 3. It reads Skil_3[3] and opens
            // ShowPopup(3, 3, flag).
            switch (type)
            {
                case 1:
                    if (!SkillTree.Skil_1[point - 1])
                    {
                        ShowPopup(type, point - 1, false);
                    }
                    else
                    {
                        ShowPopup(type, point - 1, true);
                    }
                    break;

                case 2:
                    if (!SkillTree.Skil_2[point - 1])
                    {
                        ShowPopup(type, point - 1, false);
                    }
                    else
                    {
                        ShowPopup(type, point - 1, true);
                    }
                    break;


                case 3:
                    if (!SkillTree.Skil_3[point - 1])
                    {
                        ShowPopup(type, point - 1, false);
                    }
                    else
                    {
                        ShowPopup(type, point - 1, true);
                    }
                    break;
            }
        }
   
    }
    /// <summary>
    /// Fills and opens the unlock panel for one policy. Unlock == true means the policy cannot be
    /// bought now, either because it is owned or because its first-tier rival is owned. In that
    /// case the confirm button is greyed out. Otherwise the button is enabled only when a point is
    /// free and the branch prerequisites hold. The handler it attaches sets the flag, spends a
    /// point, runs Refresh and closes the popup.
    /// </summary>
    public void ShowPopup(int Type, int SerialNumber, bool Unlock)
    {
        // Freezes camera sliding while the popup is open. The cancel handlers and Refresh turn it
        // back on.
        CameraController.Instance.SlideUP = false;
        PopupPage.gameObject.SetActive(true);
        UnlockG.gameObject.SetActive(true);
        ResetG.gameObject.SetActive(false);

        // The icon comes from PolicyUnlock[Type - 1] at the policy index. Some camp-specific cases
        // then overwrite both icon and text with entries 7 to 9 of the same sprite list and a
        // "policy_N" key.
        switch (Type)
        {
            case 1:
                Unlock_Image.sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[0].Sprite[SerialNumber];
                switch (SerialNumber)
                {
                    // Policies 0 and 1 of each branch exclude each other. If the other one is
                    // owned, Unlock is forced to true and the confirm button is greyed out below.
                    case 0:
                        if (SkillTree.Skil_1[1])
                        {
                            Unlock = true;
                        }
                        Unlock_text.text = LocalizationManager.Get("policy_1_0");
                        break;
                    case 1:
                        if (SkillTree.Skil_1[0])
                        {
                            Unlock = true;
                        }
                        Unlock_text.text = LocalizationManager.Get("policy_1_1");
                        break;
                    case 2:
                        Unlock_text.text = LocalizationManager.Get("policy_1_2");
                        break;
                    case 3:
                        Unlock_text.text = LocalizationManager.Get("policy_1_3");
                        break;
                    // When CurrentCamp() returns 0, economic policy 4 shows sprite 7 and the
                    // "policy_0" text in place of its normal entry. The other camp checks in this
                    // method follow the same pattern for their own camp numbers.
                    case 4:
                        if (GameManager.Instance.CurrentCamp() != 0)
                        {
                            Unlock_text.text = LocalizationManager.Get("policy_1_4");
                        }
                        else
                        {
                            Unlock_Image.sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[0].Sprite[7];
                            Unlock_text.text = LocalizationManager.Get("policy_0");
                        }
                        break;
                    case 5:
                        Unlock_text.text = LocalizationManager.Get("policy_1_5");
                        break;
                    case 6:
                        Unlock_text.text = LocalizationManager.Get("policy_1_6");
                        break;
                }
                break;
            case 2:
                Unlock_Image.sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[1].Sprite[SerialNumber];
                switch (SerialNumber)
                {
                    case 0:
                        if (SkillTree.Skil_2[1])
                        {
                            Unlock = true;
                        }
                        Unlock_text.text = LocalizationManager.Get("policy_2_0");
                        break;
                    case 1:
                        if (SkillTree.Skil_2[0])
                        {
                            Unlock = true;
                        }
                        Unlock_text.text = LocalizationManager.Get("policy_2_1");
                        break;
                    case 2:
                        if (GameManager.Instance.CurrentCamp() != 2)
                        {
                            Unlock_text.text = LocalizationManager.Get("policy_2_2");
                        }
                        else
                        {
                            Unlock_Image.sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[1].Sprite[7];
                            Unlock_text.text = LocalizationManager.Get("policy_2");
                        }
                        break;
                    case 3:
                        Unlock_text.text = LocalizationManager.Get("policy_2_3");
                        break;
                    case 4:
                        if (GameManager.Instance.CurrentCamp() != 4)
                        {
                            Unlock_text.text = LocalizationManager.Get("policy_2_4");
                        }
                        else
                        {
                            Unlock_Image.sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[1].Sprite[8];
                            Unlock_text.text = LocalizationManager.Get("policy_4");
                        }
                        break;
                    case 5:
                        if (GameManager.Instance.CurrentCamp() != 3)
                        {
                            Unlock_text.text = LocalizationManager.Get("policy_2_5");
                        }
                        else
                        {
                            Unlock_Image.sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[1].Sprite[9];
                            Unlock_text.text = LocalizationManager.Get("policy_3");
                        }
                        break;
                    case 6:
                        Unlock_text.text = LocalizationManager.Get("policy_2_6");
                        break;
                }
                break;
            case 3:
                Unlock_Image.sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[2].Sprite[SerialNumber];
                switch (SerialNumber)
                {
                    case 0:
                        if (SkillTree.Skil_3[1])
                        {
                            Unlock = true;
                        }
                        Unlock_text.text = LocalizationManager.Get("policy_3_0");
                        break;
                    case 1:
                        if (SkillTree.Skil_3[0])
                        {
                            Unlock = true;
                        }
                        Unlock_text.text = LocalizationManager.Get("policy_3_1");
                        break;
                    case 2:
                        if (GameManager.Instance.CurrentCamp() != 1)
                        {
                            Unlock_text.text = LocalizationManager.Get("policy_3_2");
                        }
                        else
                        {
                            Unlock_Image.sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[2].Sprite[7];
                            Unlock_text.text = LocalizationManager.Get("policy_1");
                        }
                        break;
                    case 3:
                        Unlock_text.text = LocalizationManager.Get("policy_3_3");
                        break;
                    case 4:
                        if (GameManager.Instance.CurrentCamp() != 5)
                        {
                            Unlock_text.text = LocalizationManager.Get("policy_3_4");
                        }
                        else
                        {
                            Unlock_Image.sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[2].Sprite[8];
                            Unlock_text.text = LocalizationManager.Get("policy_5");
                        }
                        break;
                    case 5:
                        Unlock_text.text = LocalizationManager.Get("policy_3_5");
                        break;
                    case 6:
                        Unlock_text.text = LocalizationManager.Get("policy_3_6");
                        break;
                }
                break;
        }
        // Localized strings store line breaks as a backslash followed by n. This turns them into
        // real newlines before display.
        Unlock_text.text = Unlock_text.text.Replace(@"\n", "\n");


        // The confirm button is reused across every popup. Clearing old listeners stops an earlier
        // policy's unlock from firing together with this one.
        Unlock_Unlock.onClick.RemoveAllListeners();
        // Greyed by default, then enabled below only if a point is free and the prerequisites for
        // this policy index are met. With zero points the button stays greyed for every policy.
        if (!Unlock)
        {
            Unlock_Unlock.interactable = false;
            Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255, 1f);

            if (SkillTree.NotAssigned > 0)
            {
                switch (Type)
                {
                    case 1:
                        // Economic and royal power share these rules. Policies 0 and 1 need only a
                        // point, 2 and 3 need policy 0, 4 needs either 0 or 1, and 5 and 6 need
                        // policy 1. For example, with only Skil_1[1] owned, policy 4 and policies
                        // 5 and 6 can be bought, but 2 and 3 cannot.
                        switch (SerialNumber)
                        {
                            case 0:
                            case 1:
                                Unlock_Unlock.interactable = true;
                                Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                Unlock_Unlock.onClick.AddListener(delegate ()
                                {
                                    AudioManager.Instance.PlayNewSound("unlock", false);
                                    SkillTree.Skil_1[SerialNumber] = true;
                                    SkillTree.NotAssigned--;
                                    Refresh();
                                    PopupPage.gameObject.SetActive(false);
                                });
                                break;
                            case 2:
                            case 3:
                                if (SkillTree.Skil_1[0])
                                {
                                    Unlock_Unlock.interactable = true;
                                    Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                    Unlock_Unlock.onClick.AddListener(delegate ()
                                    {
                                       AudioManager.Instance.PlayNewSound("unlock", false);
                                        SkillTree.Skil_1[SerialNumber] = true;
                                        SkillTree.NotAssigned--;
                                        Refresh();
                                        PopupPage.gameObject.SetActive(false);
                                    });
                                }
                                break;
                            // Besides setting the flag, economic policy 4 adds population equal to
                            // the player's current farmland count. The reset handler takes the
                            // same amount back, counted again at reset time.
                            case 4:
                                if (SkillTree.Skil_1[0] || SkillTree.Skil_1[1])
                                {
                                    Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                    Unlock_Unlock.interactable = true;
                                    Unlock_Unlock.onClick.AddListener(delegate ()
                                    {
                                        AudioManager.Instance.PlayNewSound("unlock", false);
                                        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population += Game.Instance.Players[GameManager.Instance.CurrentPlayer()].Farmland.Count;
                                        SkillTree.Skil_1[SerialNumber] = true;
                                        SkillTree.NotAssigned--;
                                        Refresh();
                                        PopupPage.gameObject.SetActive(false);
                                    });
                                }
                                break;
                            case 5:
                            case 6:
                                if (SkillTree.Skil_1[1])
                                {
                                    Unlock_Unlock.interactable = true;
                                    Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                    Unlock_Unlock.onClick.AddListener(delegate ()
                                    {
                                        AudioManager.Instance.PlayNewSound("unlock", false);
                                        SkillTree.Skil_1[SerialNumber] = true;
                                        SkillTree.NotAssigned--;
                                        Refresh();
                                        PopupPage.gameObject.SetActive(false);
                                    });
                                }
                                break;
                        }
                        break;
                    case 2:
                        switch (SerialNumber)
                        {
                            case 0:
                            case 1:
                                Unlock_Unlock.interactable = true;
                                Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                Unlock_Unlock.onClick.AddListener(delegate ()
                                {
                                    AudioManager.Instance.PlayNewSound("unlock", false);
                                    SkillTree.Skil_2[SerialNumber] = true;
                                    SkillTree.NotAssigned--;
                                    Refresh();
                                    PopupPage.gameObject.SetActive(false);
                                });
                                break;
                            case 2:
                            case 3:
                                if (SkillTree.Skil_2[0])
                                {
                                    Unlock_Unlock.interactable = true;
                                    Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                    Unlock_Unlock.onClick.AddListener(delegate ()
                                    {
                                        AudioManager.Instance.PlayNewSound("unlock", false);
                                        SkillTree.Skil_2[SerialNumber] = true;
                                        SkillTree.NotAssigned--;
                                        Refresh();
                                        PopupPage.gameObject.SetActive(false);
                                    });
                                }
                                break;
                            case 4:
                                if (SkillTree.Skil_2[0] || SkillTree.Skil_2[1])
                                {
                                    Unlock_Unlock.interactable = true;
                                    Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                    Unlock_Unlock.onClick.AddListener(delegate ()
                                    {
                                        AudioManager.Instance.PlayNewSound("unlock", false);
                                        SkillTree.Skil_2[SerialNumber] = true;
                                        SkillTree.NotAssigned--;
                                        Refresh();
                                        PopupPage.gameObject.SetActive(false);
                                    });
                                }
                                break;
                            case 5:
                            case 6:
                                if (SkillTree.Skil_2[1])
                                {
                                    Unlock_Unlock.interactable = true;
                                    Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                    Unlock_Unlock.onClick.AddListener(delegate ()
                                    {
                                        AudioManager.Instance.PlayNewSound("unlock", false);
                                        SkillTree.Skil_2[SerialNumber] = true;
                                        SkillTree.NotAssigned--;
                                        Refresh();
                                        PopupPage.gameObject.SetActive(false);
                                    });
                                }
                                break;
                        }
                        break;
                    case 3:
                        switch (SerialNumber)
                        {
                            // Military policy 0 also adds 3 population, which the military reset
                            // removes again. Policy 1 has no side effect. The later military rules
                            // match the other branches, except that 5 and 6 are split into
                            // separate cases.
                            case 0:
                                Unlock_Unlock.interactable = true;
                                Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                Unlock_Unlock.onClick.AddListener(delegate ()
                                {
                                    AudioManager.Instance.PlayNewSound("unlock", false);
                                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population += 3;
                                    SkillTree.Skil_3[SerialNumber] = true;
                                    SkillTree.NotAssigned--;
                                    Refresh();
                                    PopupPage.gameObject.SetActive(false);
                                });
                                break;
                            case 1:
                                Unlock_Unlock.interactable = true;
                                Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                Unlock_Unlock.onClick.AddListener(delegate ()
                                {
                                    AudioManager.Instance.PlayNewSound("unlock", false);
                                    SkillTree.Skil_3[SerialNumber] = true;
                                    SkillTree.NotAssigned--;
                                    Refresh();
                                    PopupPage.gameObject.SetActive(false);
                                });
                                break;
                            case 2:
                            case 3:
                                if (SkillTree.Skil_3[0])
                                {
                                    Unlock_Unlock.interactable = true;
                                    Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                    Unlock_Unlock.onClick.AddListener(delegate ()
                                    {
                                        AudioManager.Instance.PlayNewSound("unlock", false);
                                        SkillTree.Skil_3[SerialNumber] = true;
                                        SkillTree.NotAssigned--;
                                        Refresh();
                                        PopupPage.gameObject.SetActive(false);
                                    });
                                }
                                break;
                            case 4:
                                if (SkillTree.Skil_3[0] || SkillTree.Skil_3[1])
                                {
                                    Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                    Unlock_Unlock.interactable = true;
                                    Unlock_Unlock.onClick.AddListener(delegate ()
                                    {
                                        AudioManager.Instance.PlayNewSound("unlock", false);
                                        SkillTree.Skil_3[SerialNumber] = true;
                                        SkillTree.NotAssigned--;
                                        Refresh();
                                        PopupPage.gameObject.SetActive(false);
                                    });
                                }
                                break;
                            case 5:
                                if (SkillTree.Skil_3[1])
                                {
                                    Unlock_Unlock.interactable = true;
                                    Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                    Unlock_Unlock.enabled = true;
                                    Unlock_Unlock.onClick.AddListener(delegate ()
                                    {
                                        AudioManager.Instance.PlayNewSound("unlock", false);
                                        SkillTree.Skil_3[SerialNumber] = true;
                                        SkillTree.NotAssigned--;
                                        Refresh();
                                        PopupPage.gameObject.SetActive(false);
                                    });
                                }
                                break;
                            // Military policy 6 adds skill 15 to every current unit of the player
                            // that lacks it, so no unit gets a duplicate entry.
                            case 6:
                                if (SkillTree.Skil_3[1])
                                {
                                    Unlock_Unlock.interactable = true;
                                    Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
                                    Unlock_Unlock.onClick.AddListener(delegate ()
                                    {
                                        AudioManager.Instance.PlayNewSound("unlock", false);
                                        foreach (var item in Game.Instance.Players[GameManager.Instance.CurrentPlayer()].Unit)
                                        {
                                            if (!item.UnitInfo.Unit.SKill.Contains(15))
                                            {
                                                item.UnitInfo.Unit.SKill.Add(15);
                                            }
                                        }
                                        SkillTree.Skil_3[SerialNumber] = true;
                                        SkillTree.NotAssigned--;
                                        Refresh();
                                        PopupPage.gameObject.SetActive(false);
                                    });
                                }
                                break;
                        }
                        break;
                }

            }
        }
        else
        {
            // An owned or excluded policy is always shown with a greyed, non-interactable button.
            Unlock_Unlock.interactable = false;
            Unlock_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255, 1f);
        }
    }


    /// <summary>
    /// Opens the reset panel for a branch, with the branch's root icon and the localized "reset"
    /// plus branch-name text. The confirm button works only when at least one unassigned point
    /// exists and at least one policy in the branch is owned.
    /// </summary>
    public void ShowPopup(int Type)
    {
        CameraController.Instance.SlideUP = false;
        PopupPage.gameObject.SetActive(true);
        ResetG.gameObject.SetActive(true);
        UnlockG.gameObject.SetActive(false);

        switch (Type)
        {
            case 1:
                Reset_text.text = LocalizationManager.Get("reset") + LocalizationManager.Get("economics");
                Reset_Image.sprite = Points1[0].GetComponent<Image>().sprite;
                break;
            case 2:
                Reset_text.text = LocalizationManager.Get("reset") + LocalizationManager.Get("kingship");
                Reset_Image.sprite = Points2[0].GetComponent<Image>().sprite;
                break;
            case 3:
                Reset_text.text = LocalizationManager.Get("reset") + LocalizationManager.Get("military");
                Reset_Image.sprite = Points3[0].GetComponent<Image>().sprite;
                break;

        }
        // With zero unassigned points the reset stays greyed even if policies are owned.
        if (SkillTree.NotAssigned > 0)
        {
            bool anyUnlocked= false;
            switch (Type)
            {
                case 1:
                    // Scans flags 0 to 6 (i - 1 for i = 1 to 7) and stops at the first owned one.
                    for (int i = 1; i < 8; i++)
                    {
                        if(SkillTree.Skil_1[i-1])
                        {
                            anyUnlocked = true;
                            break;
                        }
                    }
                    break;
                case 2:
                    for (int i = 1; i < 8; i++)
                    {
                        if (SkillTree.Skil_2[i - 1])
                        {
                            anyUnlocked = true;
                            break;
                        }
                    }
                    break;
                case 3:
                    for (int i = 1; i < 8; i++)
                    {
                        if (SkillTree.Skil_3[i - 1])
                        {
                            anyUnlocked = true;
                            break;
                        }
                    }
                    break;
            }
            if (anyUnlocked)
            {
                Reset_Unlock.interactable = true;
                Reset_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(50f / 255, 50f / 255, 50f / 255, 1f);
            }
            else
            {
                Reset_Unlock.interactable = false;
                Reset_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255, 1f);
            }

        }
        else
        {
            Reset_Unlock.interactable = false;
            Reset_Unlock.transform.GetChild(0).GetComponent<Text>().color = new Color(123f / 255, 123f / 255, 123f / 255, 1f);
        }
        AudioManager.Instance.PlayNewSound("checked", false);
        // The listener is attached even when the button is greyed. Interactable being false is
        // what blocks the click. Clearing first keeps one reset action per button.
        Reset_Unlock.onClick.RemoveAllListeners();
        Reset_Unlock.onClick.AddListener(delegate ()
        {
            AudioManager.Instance.PlayNewSound("determine", false);
            switch (Type)
            {
                case 1:
                    // Clears every owned flag in the branch and refunds all but one point. With
                    // three policies owned, NotAssigned rises by 2. With none owned, nothing is
                    // refunded, though the button cannot be clicked in that state.
                    int unlockedCount = 0;
                    for (int i = 0; i < SkillTree.Skil_1.Length; i++)
                    {
                        if (SkillTree.Skil_1[i])
                        {
                            // Undoes economic policy 4's bonus, using the farmland count at reset
                            // time.
                            if(i == 4)
                            {
                                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population -= Game.Instance.Players[GameManager.Instance.CurrentPlayer()].Farmland.Count;
                            }
                            unlockedCount++;
                            SkillTree.Skil_1[i] = false;
                        }
                    }
                    // Withholds one of the returned points, so a reset costs a point.
                    if (unlockedCount > 0)
                    {
                        unlockedCount--;
                    }
                    SkillTree.NotAssigned += unlockedCount;
                    Refresh();
                    break;
                case 2:
                    unlockedCount = 0;
                    for (int i = 0; i < SkillTree.Skil_2.Length; i++)
                    {
                        if (SkillTree.Skil_2[i])
                        {
                            unlockedCount++;
                            SkillTree.Skil_2[i] = false;
                        }
                    }
                    if (unlockedCount > 0)
                    {
                        unlockedCount--;
                    }
                    SkillTree.NotAssigned += unlockedCount;
                    Refresh();
                    break;
                case 3:
                    unlockedCount = 0;
                    for (int i = 0; i < SkillTree.Skil_3.Length; i++)
                    {
                        if (SkillTree.Skil_3[i])
                        {
                            // Military index 0 removes the 3 population it granted. Index 6
                            // removes skill 15 only from units whose sk15 flag is false, so units
                            // with that flag set keep the skill.
                            if(i == 0)
                            {
                                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population -= 3;
                            }
                            if (i == 6)
                            {
                                foreach (var item in Game.Instance.Players[GameManager.Instance.CurrentPlayer()].Unit)
                                {
                                    if (!item.UnitInfo.Unit.sk15)
                                    {
                                        item.UnitInfo.Unit.SKill.Remove(15);
                                    }
                                }
                            }
                            unlockedCount++;
                            SkillTree.Skil_3[i] = false;
                        }
                    }
                    if (unlockedCount > 0)
                    {
                        unlockedCount--;
                    }
                    SkillTree.NotAssigned += unlockedCount;
                    Refresh();
                    break;
            }
            PopupPage.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// Redraws the whole tree from the current player's SkillTree. It clears old masked clones,
    /// resets every node to its unlocked sprite, then applies camp-specific sprites and each
    /// branch's path state. After that it updates frames, the achievement check and the research
    /// text, and handles two tutorial steps driven by the page's data. Unlock and reset handlers
    /// call it after each change.
    /// </summary>
    public override void Refresh()
    {
        // Clones from the previous draw are destroyed first; otherwise every Refresh would stack
        // another layer of copies.
        if (maskedCopies.Count != 0)
        {
            for (int i = 0; i < maskedCopies.Count; i++)
            {
                Destroy(maskedCopies[i].gameObject);
            }
            maskedCopies.Clear();
        }

        // Re-enables camera sliding and switches the camera to the policy view. A first-ever open
        // starts on branch 0.
        CameraController.Instance.SlideUP = true;
        CameraController.Instance.CameraMoves = CameraMoves.Policy;
        if (CameraController.Instance.Currentlocation == -1)
        {
            CameraController.Instance.Currentlocation = 0;
        }

        // SkillTree is replaced here on every refresh. Changes made through it are written back to
        // the save data by Hide.
        SkillTree = GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree;

        // Baseline for nodes 1 to 7: white, button enabled, normal icon. The branch blocks below
        // overwrite parts of this.
        for (int i = 1; i < 8; i++)
        {
            Points1[i].GetComponent<Image>().color = new Color(255f / 255, 255f / 255, 255f / 255, 255f / 255);
            Points1[i].enabled = true;
            Points1[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[0].Sprite[i-1];

            Points2[i].GetComponent<Image>().color = new Color(255f / 255, 255f / 255, 255f / 255, 255f / 255);
            Points2[i].enabled = true;
            Points2[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[1].Sprite[i-1];

            Points3[i].GetComponent<Image>().color = new Color(255f / 255, 255f / 255, 255f / 255, 255f / 255);
            Points3[i].enabled = true;
            Points3[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[2].Sprite[i-1];
        }
        // Camp-specific icons override single nodes. For camps 1, 2 and 3 the override uses the
        // locked sprite list when that branch's opposite first-tier policy is the one owned.
        switch (GameManager.Instance.CurrentCamp())
        {
            case 0:
                Points1[5].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[0].Sprite[7];
                break;
            case 1:
                if (!SkillTree.Skil_3[0] && SkillTree.Skil_3[1])
                {
                    Points3[3].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[2].Sprite[7];
                }
                else
                {
                    Points3[3].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[2].Sprite[7];
                }
                break;
            case 2:
                if (!SkillTree.Skil_2[0] && SkillTree.Skil_2[1])
                {
                    Points2[3].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[1].Sprite[7];
                }
                else
                {
                    Points2[3].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[1].Sprite[7];
                }
                break;
            case 3:
                if (!SkillTree.Skil_2[1] && SkillTree.Skil_2[0])
                {
                    Points2[6].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[1].Sprite[8];
                }
                else
                {
                    Points2[6].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[1].Sprite[9];
                }
                break;
            case 4:
                Points2[5].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[1].Sprite[8];
                break;
            case 5:
                Points3[5].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[2].Sprite[8];
                break;
        }





        // Path of policy 0 only. Node 1 shows as owned and node 2 (the excluded rival) plus nodes
        // 6 and 7 (the other path) use locked sprites. Even-indexed connectors get the highlight
        // and odd-indexed ones turn white.
        if (SkillTree.Skil_1[0] && !SkillTree.Skil_1[1])
        {
            Points1[1].enabled = true;
            Points1[1].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[0].Sprite[0];
            Debug.Log(Points1[2].gameObject.name);
            Points1[2].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[0].Sprite[1];
            // With no points left, each unowned node 3 to 5 is masked so it reads as unreachable.
            // Owned nodes keep their icon.
            if (SkillTree.NotAssigned <= 0)
            {
                for (int i = 3; i < 6; i++)
                {
                    if (!SkillTree.Skil_1[i-1])
                    {
                        Debug.Log(i + "测试");
                        // Masking technique: a clone of the button goes in as the first sibling,
                        // which draws behind the others, and its Button is disabled. The original
                        // then shows the mask sprite above the clone's icon. The original button
                        // stays clickable.
                        maskedCopies.Add(Instantiate(Points1[i], Points1[i].transform.parent));
                        maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                        maskedCopies[maskedCopies.Count - 1].enabled = false;
                        Points1[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                    }
                }
            }
            // Nodes 6 and 7 belong to the policy-1 path, so they show locked sprites while policy
            // 0 is chosen.
            Points1[6].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[0].Sprite[5];
            Points1[7].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[0].Sprite[6];


            // For example, i = 0, 2 and 4 get color[0] and i = 1 and 3 get color[1].
            for (int i = 0; i < 11; i++)
            {
                if(i==1 || i == 3 || i == 5 || i == 7 || i == 9)
                {
                    Points1_image[i].color = color[1];
                }
                else
                {
                    Points1_image[i].color = color[0];
                }
            }
        }

        // Mirror case, policy 1 only. Nodes 1, 3 and 4 show locked sprites, nodes 5 to 7 are
        // masked when unowned and no point is left, and odd-indexed connectors get the highlight.
        if (!SkillTree.Skil_1[0] && SkillTree.Skil_1[1])
        {
            Points1[1].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[0].Sprite[0];
            Points1[2].enabled = true;
            Points1[2].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[0].Sprite[1];

            if (SkillTree.NotAssigned <= 0)
            {
                for (int i = 5; i < 8; i++)
                {
                    if (!SkillTree.Skil_1[i-1])
                    {
                        maskedCopies.Add(Instantiate(Points1[i], Points1[i].transform.parent));
                        maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                        maskedCopies[maskedCopies.Count - 1].enabled = false;
                        Points1[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                    }
                }
            }
            Points1[3].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[0].Sprite[2];
            Points1[4].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[0].Sprite[3];
            for (int i = 0; i < 11; i++)
            {
                if (i == 1 || i == 3 || i == 5 || i == 7 || i == 9)
                {
                    Points1_image[i].color = color[0];
                }
                else
                {
                    Points1_image[i].color = color[1];
                }
            }

        }

        // No first-tier policy owned yet. With no points every node 1 to 7 is masked; otherwise
        // only nodes 3 to 7 are, leaving both first-tier choices open. Connectors 0 to 3 are
        // highlighted and the rest turn white.
        if (!SkillTree.Skil_1[0] && !SkillTree.Skil_1[1])
        {
            if (SkillTree.NotAssigned <= 0)
            {
                for (int i = 1; i < 8; i++)
                {
                    maskedCopies.Add(Instantiate(Points1[i], Points1[i].transform.parent));
                    maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                    maskedCopies[maskedCopies.Count - 1].enabled = false;
                    Points1[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                }
            }
            else
            {
                // These nodes are masked whether or not they are owned. The flags are not read
                // here, unlike the single-path cases.
                for (int i = 3; i < 8; i++)
                {
                    maskedCopies.Add(Instantiate(Points1[i], Points1[i].transform.parent));
                    maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                    maskedCopies[maskedCopies.Count - 1].enabled = false;
                    Debug.Log(i + "测试");
                    Debug.Log(Points1[i].gameObject.name);
                    Points1[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                }
            }
            // Connectors 0, 1, 2 and 3 get color[0]; 4 to 10 get color[1].
            for (int i = 0; i < 11; i++)
            {
                if (i < 4)
                {
                    Points1_image[i].color = color[0];
                }
                else
                {
                    Points1_image[i].color = color[1];
                }
            }
        }





        // Royal power branch, policy 0 path. It repeats the economic logic with sprite list 1, but
        // node 6's locked sprite depends on the camp.
        if (SkillTree.Skil_2[0] && !SkillTree.Skil_2[1])
        {
            Points2[1].enabled = true;
            Points2[1].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[1].Sprite[0];
            Points2[2].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[1].Sprite[1];
            if (SkillTree.NotAssigned <= 0)
            {
                for (int i = 3; i < 6; i++)
                {
                    if (!SkillTree.Skil_2[i - 1])
                    {
                        maskedCopies.Add(Instantiate(Points2[i], Points2[i].transform.parent));
                        maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                        maskedCopies[maskedCopies.Count - 1].enabled = false;
                        Points2[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                    }
                }
            }
            // Camp 3 replaces node 6 with its camp-specific locked sprite (index 8), matching the
            // camp switch above.
            if(GameManager.Instance.CurrentCamp() == 3)
            {
                Points2[6].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[1].Sprite[8];
            }
            else
            {
                Points2[6].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[1].Sprite[5];
            }
            Points2[7].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[1].Sprite[6];

            for (int i = 0; i < 11; i++)
            {
                if (i == 1 || i == 3 || i == 5 || i == 7 || i == 9)
                {
                    Points2_image[i].color = color[1];
                }
                else
                {
                    Points2_image[i].color = color[0];
                }
            }
        }
        // Royal power branch, policy 1 path. Here camp 2 decides node 3's locked sprite.
        if (!SkillTree.Skil_2[0] && SkillTree.Skil_2[1])
        {
            Points2[1].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[1].Sprite[0];
            Points2[2].enabled = true;
            Points2[2].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[1].Sprite[1];
            if (SkillTree.NotAssigned <= 0)
            {
                for (int i = 5; i < 8; i++)
                {
                    if (!SkillTree.Skil_2[i-1])
                    {
                        maskedCopies.Add(Instantiate(Points2[i], Points2[i].transform.parent));
                        maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                        maskedCopies[maskedCopies.Count - 1].enabled = false;
                        Points2[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                    }
                }
            }
            // Uses the camp-2 locked icon at index 7 so it matches the overridden icon from the
            // camp switch.
            if(GameManager.Instance.CurrentCamp() == 2)
            {
                Points2[3].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[1].Sprite[7];
            }
            else
            {
                Points2[3].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[1].Sprite[2];
            }
            Points2[4].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[1].Sprite[3];
            for (int i = 0; i < 11; i++)
            {
                if (i == 1 || i == 3 || i == 5 || i == 7 || i == 9)
                {
                    Points2_image[i].color = color[0];
                }
                else
                {
                    Points2_image[i].color = color[1];
                }
            }
        }
        // Royal power with neither first-tier policy owned, masked the same way as the economic
        // case.
        if (!SkillTree.Skil_2[0] && !SkillTree.Skil_2[1])
        {
            if (SkillTree.NotAssigned <= 0)
            {
                for (int i = 1; i < 8; i++)
                {
                    maskedCopies.Add(Instantiate(Points2[i], Points2[i].transform.parent));
                    maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                    maskedCopies[maskedCopies.Count - 1].enabled = false;
                    Points2[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                }
            }
            else
            {
                for (int i = 3; i < 8; i++)
                {
                    maskedCopies.Add(Instantiate(Points2[i], Points2[i].transform.parent));
                    maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                    maskedCopies[maskedCopies.Count - 1].enabled = false;
                    Points2[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                }
            }
            for (int i = 0; i < 11; i++)
            {
                if (i < 4)
                {
                    Points2_image[i].color = color[0];
                }
                else
                {
                    Points2_image[i].color = color[1];
                }
            }
        }

        // Military branch, policy 0 path. Same rules as economic, with sprite list 2.
        if (SkillTree.Skil_3[0] && !SkillTree.Skil_3[1])
        {
            Points3[1].enabled = true;
            Points3[1].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[2].Sprite[0];
            Points3[2].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[2].Sprite[1];
            if (SkillTree.NotAssigned <= 0)
            {
                for (int i = 3; i < 6; i++)
                {
                    if (!SkillTree.Skil_3[i-1])
                    {
                        maskedCopies.Add(Instantiate(Points3[i], Points3[i].transform.parent));
                        maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                        maskedCopies[maskedCopies.Count - 1].enabled = false;
                        Points3[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                    }
                }
            }
            Points3[6].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[2].Sprite[5];
            Points3[7].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[2].Sprite[6];

            for (int i = 0; i < 11; i++)
            {
                if (i == 1 || i == 3 || i == 5 || i == 7 || i == 9)
                {
                    Points3_image[i].color = color[1];
                }
                else
                {
                    Points3_image[i].color = color[0];
                }
            }

        }
        // Military branch, policy 1 path.
        if (!SkillTree.Skil_3[0] && SkillTree.Skil_3[1])
        {
            Points3[1].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[2].Sprite[0];
            Points3[2].enabled = true;
            Points3[2].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyUnlock[2].Sprite[1];
            if (SkillTree.NotAssigned <= 0)
            {
                for (int i = 5; i < 8; i++)
                {
                    if (!SkillTree.Skil_3[i-1])
                    {
                        maskedCopies.Add(Instantiate(Points3[i], Points3[i].transform.parent));
                        maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                        maskedCopies[maskedCopies.Count - 1].enabled = false;
                        Points3[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                    }
                }
            }
            // Camp 1 shows its own locked icon (index 7) on node 3; any other camp uses the normal
            // one (index 2).
            Points3[3].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[2].Sprite[GameManager.Instance.CurrentCamp() == 1 ? 7 : 2];
            Points3[4].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.PolicyNoUnlock[2].Sprite[3];
            for (int i = 0; i < 11; i++)
            {
                if (i == 1 || i == 3 || i == 5 || i == 7 || i == 9)
                {
                    Points3_image[i].color = color[0];
                }
                else
                {
                    Points3_image[i].color = color[1];
                }
            }
        }
        // Military with neither first-tier policy owned, masked the same way as the other
        // branches.
        if (!SkillTree.Skil_3[0] && !SkillTree.Skil_3[1])
        {
            if (SkillTree.NotAssigned <= 0)
            {
                for (int i = 1; i < 8; i++)
                {
                    maskedCopies.Add(Instantiate(Points3[i], Points3[i].transform.parent));
                    maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                    maskedCopies[maskedCopies.Count - 1].enabled = false;
                    Points3[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                }
            }
            else
            {
                for (int i = 3; i < 8; i++)
                {
                    maskedCopies.Add(Instantiate(Points3[i], Points3[i].transform.parent));
                    maskedCopies[maskedCopies.Count - 1].transform.SetAsFirstSibling();
                    maskedCopies[maskedCopies.Count - 1].enabled = false;
                    Points3[i].GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Mask;
                }
            }

            for (int i = 0; i < 11; i++)
            {
                if (i < 4)
                {
                    Points3_image[i].color = color[0];
                }
                else
                {
                    Points3_image[i].color = color[1];
                }
            }
        }
        // Frame k of each branch shows Frame[0] when flag k is owned and Frame[1] otherwise.
        // unlockedCount is a running total across all three branches.
        int unlockedCount = 0;
        for (int i = 0; i < 7; i++)
        {
            if (!SkillTree.Skil_1[i])
            {
                Points1_image2[i].sprite = GameHelper.Instance.GameSprites.UI.Frame[1];
            }
            else
            {
                unlockedCount++;
                Points1_image2[i].sprite = GameHelper.Instance.GameSprites.UI.Frame[0];
            }
            if (!SkillTree.Skil_2[i])
            {
                Points2_image2[i].sprite = GameHelper.Instance.GameSprites.UI.Frame[1];
            }
            else
            {
                unlockedCount++;
                Points2_image2[i].sprite = GameHelper.Instance.GameSprites.UI.Frame[0];
            }
            if (!SkillTree.Skil_3[i])
            {
                Points3_image2[i].sprite = GameHelper.Instance.GameSprites.UI.Frame[1];
            }
            else
            {
                unlockedCount++;
                Points3_image2[i].sprite = GameHelper.Instance.GameSprites.UI.Frame[0];
            }

            // Checked inside the loop after each index, so it fires on any iteration where the
            // running total is exactly 9. It is skipped during the tutorial. A total that passes 9
            // within one iteration, for example 8 to 10, never matches.
            if(unlockedCount == 9 && !GameManager.Instance.SettingsDate.NoviceTeaching)
            {
                Game.Instance.AddAchievement(10);
            }

        }

        // Research per turn starts at 1, adds 1 for each building with id 5 and 2 for each with id
        // 15, across all the player's cities. Example: two cities, one with building 5 and one
        // with building 15, gives 1 + 1 + 2 = 4.
        int researchPerTurn = 1;
        foreach (var item in Game.Instance.Players[GameManager.Instance.CurrentPlayer()].City)
        {
            foreach (var item2 in item.CityInfo.info.Buildings)
            {
                switch (item2)
                {
                    case 5:
                        researchPerTurn++;
                        break;
                    case 15:
                        researchPerTurn+=2;
                        break;
                }
            }
        }

        // Text2 reads as "(+4 <per-turn label>)3/10", showing ResearchNumber out of Ratio.
        Text.text = SkillTree.NotAssigned.ToString();
        Text2.text = "(" + "+" + researchPerTurn.ToString() + " " + LocalizationManager.Get("PER_Turn_Growth") + ")" + SkillTree.ResearchNumber.ToString() + "/" + SkillTree.Ratio.ToString();
        // The float cast makes the division fractional, so 3 of 10 fills the bar to 0.3.
        Slider.value = (float)SkillTree.ResearchNumber / SkillTree.Ratio;


        PopupPage.gameObject.SetActive(false);

        // data is the argument the page was shown with. It is used only for the two tutorial steps
        // below.
        if(data != null)
        {
            // Tutorial step 2 with data -1 opens the first economic policy's popup. Because Unlock
            // is false, the button is enabled only if a point is free.
            if(GameManager.Instance.SettingsDate.NoviceTeaching && MapGenerator.Instance.NoviceAIAction == 2)
            {
                if((int)data == -1)
                    ShowPopup(1,0,false);
            }

            if (GameManager.Instance.SettingsDate.NoviceTeaching && MapGenerator.Instance.NoviceAIAction == 3)
            {
                // Tutorial step 3 with data -2 unlocks economic policy 0 directly and spends a
                // point without any prerequisite check.
                if ((int)data == -2)
                {
                    // The nested Refresh sees the same data again. Clearing UP first stops it from
                    // re-entering this block, so the unlock happens once per page instance.
                    if (UP)
                    {
                        UP = false;
                        AudioManager.Instance.PlayNewSound("unlock", false);
                        SkillTree.Skil_1[0] = true;
                        SkillTree.NotAssigned--;
                        Refresh();
                        PopupPage.gameObject.SetActive(false);
                    }

                }

            }
        }


    }
    /// <summary>
    /// Closes the page and saves the tree and its effects. It sets the menu's policy badge when any
    /// point is unspent, removes the masked clones, and hands the screen back to the game menu
    /// pages and the map camera.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        // SkillTree was taken from this slot in Refresh. Writing it back keeps the save data
        // pointing at the tree this page changed.
        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree = SkillTree;
        // PolicyRed is set when one or more points remain, otherwise cleared.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.NotAssigned >= 1)
        {
            Game.Instance.UiMenu.PolicyRed = true;
        }
        else
        {
            Game.Instance.UiMenu.PolicyRed = false;
        }
        // The clones live in the page's hierarchy, so they are destroyed here as in Refresh.
        if (maskedCopies.Count != 0)
        {
            for (int i = 0; i < maskedCopies.Count; i++)
            {
                Destroy(maskedCopies[i].gameObject);
            }
            maskedCopies.Clear();
        }
        // Restores the game menu with its existing instance, switches the camera back to map
        // movement and shows the info page. The popup is hidden so the next open starts closed.
        TTUIPage.ShowPage<UIGameMenuPage>(Game.Instance.UiMenu);
        CameraController.Instance.CameraMoves = CameraMoves.Map;
        TTUIPage.ShowPage<UIGameMenuInfoPage>();
        PopupPage.SetActive(false);
    }



}
