/*
 * Shows the recruitment panel for one trainable unit. It displays gold, crystal and population
 * costs, the name, info and sprite, plus Skill and Training buttons. Refresh stores the InitUnit
 * from the page data and decides whether training is allowed. It also lays out the cost icons for
 * a gold-only, crystal-only or mixed price. The Skill button hands off to UISkillDescriptionPage,
 * which reopens this page on Back. Training forwards the stored InitUnit to GameUI.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIUnitPage : TTUIPage
{
    public Text GoldText;
    public Text CrystalText;
    public Text Name;
    public Text UnitInfo;
    public Text SkillText;
    public Text TrainingText;
    public Text PopulationText;

    public Image Sprite;
    public Button Back;
    public Button Skill;
    public Button Training;

    /// <summary>
    /// The last unit passed in. A Refresh without data reuses it, and both button handlers read it.
    /// </summary>
    public GameData.InitUnit InitUnit;


    public UIUnitPage() : base(UIType.Normal, UIMode.NeedBack, UICollider.Normal)
    {
        uiPath = "Game/UI_6";
    }

    public override void Awake(GameObject go)
    {
        GoldText = transform.GetChild(0).GetChild(1).GetComponent<Text>();
        CrystalText = transform.GetChild(0).GetChild(3).GetComponent<Text>();
        PopulationText = transform.GetChild(0).GetChild(11).GetComponent<Text>();
        Name = transform.GetChild(0).Find("Name").GetComponent<Text>();
        UnitInfo = transform.GetChild(0).Find("UnitInfo").GetComponent<Text>();
        SkillText = transform.GetChild(0).Find("Skill").GetChild(0).GetComponent<Text>();
        TrainingText = transform.GetChild(0).Find("Training").GetChild(0).GetComponent<Text>();
        Sprite = transform.GetChild(0).Find("Sprite").GetComponent<Image>();
        Back = transform.GetChild(0).Find("Back").GetComponent<Button>();
        Skill = transform.GetChild(0).Find("Skill").GetComponent<Button>();
        Training = transform.GetChild(0).Find("Training").GetComponent<Button>();
        Back.onClick.AddListener(delegate() {
            AudioManager.Instance.PlayNewSound("cancel");
            Hide();
        });
        Skill.onClick.AddListener(delegate()
        {
            AudioManager.Instance.PlayNewSound("checked");
            // The array order {description, name} is the order that UISkillDescriptionPage reads.
            string[] Strings = new string[2] { InitUnit.SkillDescription, InitUnit.Name };
            // This page is closed before the description page is shown. The description page's
            // Back is what shows it again.
            ClosePage<UIUnitPage>();
            ShowPage<UISkillDescriptionPage>(Strings);

        });
        Training.onClick.AddListener(delegate()
        {
            AudioManager.Instance.PlayNewSound("checked");
            GameUI.Instance.OnUiInitUnit(InitUnit);
        });
        // On iPhoneX only the panel's y is moved, to -682. The x position is kept.
        if(GameManager.Instance.iPhone==GameData.IPhone.iPhoneX)
        {
            transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition=new Vector2(transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x,-682);
        }
    }

    public override void Active()
    {

    }


    public override void Refresh()
    {
        if (data != null)
        {
            InitUnit = (GameData.InitUnit)data;
            // New data closes any open skill description, so it cannot show details for a previous
            // unit.
            ClosePage<UISkillDescriptionPage>();
        }


        // Training is enabled only if all of these hold: no unit is on the city's tile, gold and
        // crystal cover the cost, the city is not marked as used, the city is not in riot, and
        // Population() returns false. For example, a unit costing 60 gold with 50 gold in hand
        // leaves the button disabled.
        if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(InitUnit.CityInfo.Tile.Position)] == null && Game.Instance.GetGold() >= InitUnit.Gold && Game.Instance.GetCrystal() >= InitUnit.Crystal && !InitUnit.CityInfo.info.use&&!InitUnit.CityInfo.info.Riot&&!GameManager.Instance.Population())
        {
            Training.interactable = true;
            
        }
        else
        {
            Training.interactable = false;
        }
        Debug.Log(gameObject.activeSelf);
      
        SkillText.text = LocalizationManager.Get("skill");
        TrainingText.text = LocalizationManager.Get("training");
        GoldText.text = InitUnit.Gold.ToString();
        CrystalText.text = InitUnit.Crystal.ToString();
        PopulationText.text = InitUnit.Population.ToString();
        // Child 0 is the gold icon and child 2 is the crystal icon. With gold 0, gold is hidden.
        // With crystal 0, gold takes the right slot (text x 415, icon x 365). Otherwise gold
        // shifts left (305 / 255) so crystal can use the right slot.
        if (InitUnit.Gold == 0)
        {
            GoldText.gameObject.SetActive(false);
            transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        }
        else if (InitUnit.Crystal == 0)
        {
            GoldText.GetComponent<RectTransform>().anchoredPosition = new Vector2(415, -50);
            transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(365, -50);
            GoldText.gameObject.SetActive(true);
            transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            GoldText.GetComponent<RectTransform>().anchoredPosition = new Vector2(305, -50);
            transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(255, -50);
            GoldText.gameObject.SetActive(true);
            transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }
        // Crystal always uses the right slot at x 415 / 365 when it has a cost.
        if (InitUnit.Crystal == 0)
        {
            CrystalText.gameObject.SetActive(false);
            transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            CrystalText.gameObject.SetActive(true);
            transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
            CrystalText.GetComponent<RectTransform>().anchoredPosition = new Vector2(415, -50);
            transform.GetChild(0).GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(365, -50);
        }

      
        // A null name is replaced with an empty string, so the ToString on the next line does not
        // throw.
        if (InitUnit.Name==null) InitUnit.Name = string.Empty;
        Name.text = InitUnit.Name.ToString();
        UnitInfo.text = InitUnit.Info.ToString();
        // Activation and the isActived flag are set here, so a refresh also makes the page
        // visible.
        gameObject.SetActive(true);
        isActived = true;

        // With no skills, the Skill button is hidden and Training moves to x -288. Otherwise
        // Training sits at -150 beside Skill.
        if (InitUnit.skillcout == 0)
        {
            Skill.gameObject.SetActive(false);
            Training.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-288, -200);
        }
        else
        {
            Skill.gameObject.SetActive(true);
            Training.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150, -200);
        }
        Sprite.sprite = InitUnit.Sprite;
         
    }


}
