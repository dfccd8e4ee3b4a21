/*
 * Confirms upgrading a city to its next level, reusing the UI_8 prefab with a LinkImageText
 * description. Refresh reads the CityInfo passed as data. It takes the cost from
 * Buildinglist[Grade+1].CityUpResources, with gold reduced to 70% when the owner's Skil_2[3] is
 * set, and enables the button only when the player can pay and the city is neither Riot nor use.
 * Confirming calls UpGrade, hides this page, closes UIGameCityPage and shows UIGameMenuPage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIcityUpPage : TinyTeam.UI.TTUIPage
{
    public Button Back;
    public Button Button;
    public Text GoldText;
    public Text CrystalText;

    public Text Name;
   
    public Text ButtonText;
    public LinkImageText Info;
    public CityInfo CityInfo;

    public Image Sprite;
    public UIcityUpPage()
        : base(TinyTeam.UI.UIType.Normal, TinyTeam.UI.UIMode.DoNothing, TinyTeam.UI.UICollider.Normal)
    {
        uiPath = "Game/UI_8";
    }

    public override void Awake(GameObject go)
    {
        GoldText = transform.GetChild(0).Find("GoldText").GetComponent<Text>();
        CrystalText = transform.GetChild(0).Find("CrystalText").GetComponent<Text>();
        Name = transform.GetChild(0).Find("Name").GetComponent<Text>();
        Info = transform.GetChild(0).Find("Info").GetComponent<LinkImageText>();

        Back = transform.GetChild(0).Find("Back").GetComponent<Button>();
        Button = transform.GetChild(0).Find("Button").GetComponent<Button>();
        Sprite = transform.GetChild(0).Find("Sprite").GetComponent<Image>();
        ButtonText = transform.GetChild(0).Find("Button").GetChild(0).GetComponent<Text>();
        Back.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("cancel", false, false, null, GameData.AudioTybe.Sound);
            Hide();
        });
        // The steps run in order: upgrade, hide this page, close the city page, then return to the
        // menu.
        Button.onClick.AddListener(() => {
            AudioManager.Instance.PlayNewSound("determine", false, false, null, GameData.AudioTybe.Sound);
            CityInfo.UpGrade();
            Hide();
            ClosePage<UIGameCityPage>();
            ShowPage<UIGameMenuPage>();
        });
        if (GameManager.Instance.iPhone == GameData.IPhone.iPhoneX)
        {
            transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x, -682);
        }

    }

    public override void Refresh() {
        if (data != null) {
            // New data replaces the stored CityInfo and closes the menu. Buildinglist must hold an
            // entry at Grade+1.
            CityInfo = (CityInfo)data;
            ClosePage<UIGameMenuPage>();
        }
    
    // The discount rounds through Mathf.RoundToInt, so a cityupgold of 20 becomes 14, and 15
    // becomes 10 because 10.5 rounds to even.
    int gold = 0;
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.Camp)].SkillTree.Skil_2[3])
    {
        gold = Mathf.RoundToInt(0.7f * CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold);
    }
    else
    {
        gold = CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold;
    }
        // The check uses the discounted gold but the full crystal cost.
        if (Game.Instance.GetGold() >= gold && Game.Instance.GetCrystal() >= CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupcrystal
            &&CityInfo.info.Riot==false&&CityInfo.info.use==false)
        {
            Button.interactable = true;
        }
        else {
            Button.interactable = false;
        }
        ButtonText.text = LocalizationManager.Get("upgrade");
        // The target is Grade+2 because Grade is zero-based: a city showing level 1 offers an
        // upgrade to level 2.
        Name.text = LocalizationManager.Get("upgrade_to") +(CityInfo.info.Grade+2).ToString() + LocalizationManager.Get("level");
        // This uses the same three-way layout as UIBuildingPage. A discount that brings gold to 0
        // also hides the gold pair.
        if (gold == 0)
        {
            GoldText.gameObject.SetActive(false);
            transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        }
        else if (CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupcrystal == 0)
        {
            GoldText.GetComponent<RectTransform>().anchoredPosition = new Vector2(475, -50);
            transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(525, -50);
            GoldText.gameObject.SetActive(true);
            transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            GoldText.GetComponent<RectTransform>().anchoredPosition = new Vector2(365, -50);
            transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(415, -50);
            GoldText.gameObject.SetActive(true);
            transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }
        if (CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupcrystal == 0)
        {
            CrystalText.gameObject.SetActive(false);
            transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            CrystalText.gameObject.SetActive(true);
            transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
            CrystalText.GetComponent<RectTransform>().anchoredPosition = new Vector2(475, -50);
            transform.GetChild(0).GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(525, -50);
        }
        GoldText.text = gold.ToString();
        CrystalText.text = CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupcrystal.ToString();
        Info.text = LocalizationManager.Get("upgrade_text");
        // The CityUP list is indexed by Camp, not Camp+1 as in UICityPage, and its sprites by the
        // next grade.
        Sprite.sprite = GameHelper.Instance.GameSprites.UI.CityUP[CityInfo.info.Camp].Sprite[CityInfo.info.Grade + 1];

    }
}
