/*
 * Shows one city: its name, level, picture, per-turn output and a row of icons for the buildings
 * it holds. Refresh sums gold, crystal and supply from the city's grade, its building IDs and
 * skill-tree flags, then writes the totals as rich text. Each building gets a clone of a hidden
 * template button tagged with a BuildingInfo ID. A click on a clone goes through OnBuilding, which
 * opens UIBuilding1Page with GameHelper.Price for that ID. The clones are tracked in _UnitItem and
 * destroyed on every Refresh and on Hide.
 */
using System.Collections.Generic;
using UnityEngine;
using TinyTeam.UI;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 页面
/// </summary>
public class UICityPage : TTUIPage{
   /// <summary>
   /// This is the city being shown. It is replaced only when Refresh receives data.
   /// </summary>
   public GameData.City info;
    public Text Name;
    public Text Grade;
    public Text Info;
    public Text BuildingText;
    /// <summary>
    /// Holds the icon clones made by the last Refresh.
    /// </summary>
    public List<GameObject> _UnitItem = new List<GameObject>();
    public Image Sprite;
    public GameObject BuildingItem;

    public Button Back;
      
public     UICityPage()
        : base(UIType.Normal, UIMode.DoNothing, UICollider.Normal)
{
    uiPath = "Game/UI_7";
}

public override void Awake(GameObject go) {
        Name = transform.GetChild(0).Find("Name").GetComponent<Text>();
        Info = transform.GetChild(0).Find("Info").GetComponent<Text>();
        Grade = transform.GetChild(0).Find("Grade").GetComponent<Text>();
        Back = transform.GetChild(0).Find("Back").GetComponent<Button>();
        Sprite = transform.GetChild(0).Find("Sprite").GetComponent<Image>();
        BuildingText = transform.GetChild(0).Find("BuildingText").GetComponent<Text>();
        // The first child of "Building" is a template that is only cloned and is kept hidden
        // itself.
        BuildingItem = transform.GetChild(0).Find("Building").GetChild(0).gameObject;
        BuildingItem.SetActive(false);
        Back.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("cancel", false, false, null, GameData.AudioTybe.Sound);
            Hide();
        });

        if (GameManager.Instance.iPhone== GameData.IPhone.iPhoneX)
        {
            transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x,-750);
        }
    }
public override void Refresh()
    {
        // Old clones are removed first, so repeated refreshes do not stack duplicate icons.
        foreach (GameObject item in _UnitItem)
{
    GameObject.Destroy(item.gameObject);
}
        _UnitItem.Clear();

        if (data != null)
        {
            info = (GameData.City)data;
        }
        Name.text = info.Name;
        // The base output is gold Grade+1, crystal 0 and supply 2. Example: Grade 1 with buildings
        // {0, 13, 14} gives gold 2+2=4, crystal 1 and supply 2+2+1=5, before skill bonuses.
        int gold = info.Grade+1;
        int crystal=0;
        int supply = 2;
        foreach (var building in info.Buildings)
        {
           
         // Building IDs not listed here add nothing to the output.
         switch (building)
            {
                case 0:
                    supply = supply + 2;
                    break;
                case (int)GameData.Building.library:
                    gold = gold + 2;
                    break;
                case 13:
                    crystal = crystal + 1;
                    break;
                case 14:
                    gold = gold + 2;
                    supply = supply + 1;
                    break;
                case 15:
                    supply = supply + 2;
                    break;
                case 6:
                    supply = supply + 2;
                    break;
                case 7:
                    crystal = crystal + 1;
                    break;
                default:
                    break;
            }
        }
      
        // This bonus and the next read the skill tree of the player owning the city's camp.
        if(GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(info.Camp)].SkillTree.Skil_1[0]==true)
        {
            gold = gold + 1;
        }
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(info.Camp)].SkillTree.Skil_1[5] == true&&info.Grade>=2)
        {
            gold = gold + 2;
        }
        // This bonus reads the current player's tree, not the owner's. Spright cities get +2 gold
        // on top of the +1 crystal.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[5] == true&&info.Grade>=3)
        {
            if (info.Camp != (int)Camps.Spright)
            {
                crystal = crystal + 1;
            }
            else
            {
                gold = gold + 2;
                crystal = crystal + 1;
            }
        }
        // Because of the else-if, at most one of the two Skil_2[2] bonuses applies. The +1 gold
        // branch checks the current player and GetUnitZ for this city's camp and position.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(info.Camp)].SkillTree.Skil_2[2] == true&&info.Camp== (int)Camps.mechanical)
        {
            gold = gold + 2;
        }
        else if(GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[2] == true&&MapGenerator.Instance.GridMap.GetUnitZ(info.Camp, info.vector))
        {
            gold = gold + 1;
        }



        BuildingText.text = LocalizationManager.Get("building");
        // The quad tags reserve inline spots for the coin, crystal and supply icons ahead of each
        // total.
        Info.text =LocalizationManager.Get("output") + ":\n" + "<quad name=coin_icon size=35 width=1 />" + "+" + gold.ToString() + "\n"  + "<quad name=crystal_icon size=35 width=1 />" + "+" + crystal.ToString() + "\n"+ "<quad name=supply_icon size=35 width=1 />" + "+" + supply.ToString();
      
    

        // Grade is zero-based, so Grade 0 displays as level 1.
        Grade.text =LocalizationManager.Get("level") + (info.Grade + 1).ToString();
        // The UICity list is indexed by Camp+1, and its sprites by Grade.
        Sprite.sprite = GameHelper.Instance.GameSprites.UI.UICity[info.Camp+1].Sprite[info.Grade];

        foreach (var building in info.Buildings)
        {
                // One clone is made per entry, so duplicate IDs produce duplicate icons.
                GameObject go = GameObject.Instantiate(BuildingItem, BuildingItem.transform.parent);
                _UnitItem.Add(go);
                Button Button= go.transform.GetComponent<Button>();
                // Every clone shares the same handler, so the attached ID is what tells the clicks
                // apart.
                Button.gameObject.AddComponent<BuildingInfo>();
             go.transform.GetComponent<Image>().sprite= GameHelper.Instance.GameSprites.UI.UIBuilding[building];
             Button.GetComponent<BuildingInfo>().ID = building;
                Button.onClick.AddListener(() => { OnBuilding(); });


                go.SetActive(true);

            }
    }
    public void OnBuilding()
    {
        // The clicked clone is found as the EventSystem's currently selected object.
        BuildingInfo buildingInfo = EventSystem.current.currentSelectedGameObject.GetComponent<BuildingInfo>();
        ShowPage<UIBuilding1Page>(GameHelper.Instance.Price(buildingInfo.ID));
    }
    /// <summary>
    /// Clones are destroyed before the base hide, so a later show starts from an empty row.
    /// </summary>
    public override void Hide()
    {
        foreach (var item in _UnitItem)
        {
            GameObject.Destroy(item.gameObject);
        }
        _UnitItem.Clear();
        base.Hide();
    }
}
