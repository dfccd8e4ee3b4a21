/*
 * Shows a selected unit's stats and, for the current player's own units, actions to rest, restore
 * health or occupy the tile. Awake trims the Game/UI_2_3 layout, clones the Rest entry twice to
 * make the Restore and Occupy entries, and wires the buttons. Refresh takes a UnitInfo as page
 * data, fills the text and portrait, decides which actions appear and whether they can be pressed,
 * and draws the unit's range on the map. Restore and Occupy change the unit, then either refresh
 * this page or return to UIGameMenuPage. Hide clears the map highlight.
 */
using System.Collections.Generic;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIGameUnitPage : TTUIPage
{
    public UnitInfo UnitInfo;
    public GameObject Rest;
    public GameObject Restore;
    public Button Restorebutton;
    public GameObject Occupied;
    public Button Occupation;
    public GameObject[] addskills = new GameObject[4];
    public Button[] addSKILL = new Button[4];
    public GameObject AddSKill;
    public Button addskill;
    public GameObject list;
    public Text Info;
    public Button UnitinfoSprite;
    public Button Back;
    public GameObject[] SK = new GameObject[5];
    public Button[] SKButton = new Button[5];
    /// <summary>
    /// Set true when Refresh shows the occupy entry, and reset to false at the start of every
    /// Refresh.
    /// </summary>
    public bool boolRestorebutton = false;
    /// <summary>
    /// Moving force as displayed; Refresh clamps negative values to 0.
    /// </summary>
    private int movingForce;
    public UIGameUnitPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.None) {uiPath="Game/UI_2_3";}

    public override void Awake(GameObject go)
    {
        list =transform.Find("List").gameObject;


        // After the loop only child 0 (the Text label) and child 1 (the icon Button) remain.
        // Restore and Occupied are cloned from this trimmed entry.
        Rest = transform.Find("List").GetChild(0).GetChild(0).Find("Unit").gameObject;
        // Counts down from 7 to 2 so each DestroyImmediate removes the highest index first and the
        // lower indices stay valid.
        for (int i = 7; i>1; i--)
        {
            DestroyImmediate(Rest.transform.GetChild(i).gameObject);
        }
        // Destroy, unlike DestroyImmediate, removes the object at the end of the frame.
        Destroy(transform.Find("Info").Find("Riot").gameObject);

        


        UnitinfoSprite = transform.Find("Info").Find("City").GetComponent<Button>();
        UnitinfoSprite.GetComponent<RectTransform>().localPosition = new Vector3(UnitinfoSprite.GetComponent<RectTransform>().localPosition.x, UnitinfoSprite.GetComponent<RectTransform>().localPosition.y+20, UnitinfoSprite.GetComponent<RectTransform>().localPosition.z);
        UnitinfoSprite.GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
        UnitinfoSprite.onClick.AddListener(() => { ShowPage<UIUnitStatusPage>(UnitInfo); });

        Back = transform.Find("Info").Find("Back").GetComponent<Button>();
        Back.onClick.AddListener(() => {AudioManager.Instance.PlayNewSound("cancel", false, false, null, GameData.AudioTybe.Sound); ClosePage<UIGameUnitPage>(); ShowPage<UIGameMenuPage>(); });
        Info = transform.Find("Info").Find("Info").GetComponent<Text>();

        // The clone copies the trimmed Rest entry under the same parent, and SetAsFirstSibling
        // places it before Rest.
        Restore = Instantiate(Rest.gameObject, Rest.transform.parent);
        Restorebutton = Restore.transform.GetChild(1).GetComponent<Button>();
        Restore.transform.SetAsFirstSibling();
        Restore.transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Rest[1];
        Restore.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.Get("restore");
        // Restore spends all of the unit's remaining moving force to heal it. It does nothing
        // unless at least 1 moving force is left.
        Restorebutton.onClick.AddListener(() => { AudioManager.Instance.PlayNewSound("determine", false, false, null, GameData.AudioTybe.Sound);
            if (UnitInfo.Unit.MovingForc >= 1)
            {
                UnitInfo.SetMovingForc(0);
                Restorebutton.interactable = false;
                //恢复  HP
                bool city = false;
                // A unit standing on one of the current player's cities whose camp matches its own
                // heals 40 percent of its life; anywhere else it heals 20 percent.
                foreach (Tile tile in Game.Instance.Players[GameManager.Instance.CurrentPlayer()].City)
                {
                    if (tile.Position == UnitInfo.Tile.Position)
                    {
                        if (tile.CityInfo.info.Camp == UnitInfo.Unit.Camp)
                        {
                            city = true;
                            // Heals 40 percent of life, but only up to life when that would
                            // overshoot. With life 10 and HP 5, round(5+4)=9 fits, so AddHp(4)
                            // gives 9. With HP 8, 12 > 10, so AddHp(2) gives 10.
                            if (UnitInfo.Unit.life >= Mathf.RoundToInt(UnitInfo.Unit.HP +  0.4f * UnitInfo.Unit.life))
                            {
                                UnitInfo.AddHp(Mathf.RoundToInt(0.4f * UnitInfo.Unit.life));
                            }
                            else
                            {
                                UnitInfo.AddHp(UnitInfo.Unit.life - UnitInfo.Unit.HP);
                            }

                            break;
                        }
                    }
                }
                if (!city)
                {
                    // Same cap with 20 percent: with life 10 and HP 9, round(9+2)=11 > 10, so
                    // AddHp(1).
                    if (UnitInfo.Unit.life >= Mathf.RoundToInt(UnitInfo.Unit.HP + 0.2f * UnitInfo.Unit.life))
                    {
                        UnitInfo.AddHp(Mathf.RoundToInt(0.2f * UnitInfo.Unit.life));
                    }
                    else
                    {
                        UnitInfo.AddHp(UnitInfo.Unit.life - UnitInfo.Unit.HP);
                    }
                }
                
                MobileAttack.instance.Speed(GameData.UnitSpeed.Normal);
                // Rebuilds the status text in the same format that Refresh uses.
                Info.text = LocalizationManager.Get("mobile") + ":" + movingForce + "/" + UnitInfo.Unit.Mobile + "\n" +
    LocalizationManager.Get("hp") + ":" + UnitInfo.Unit.HP + "/" + UnitInfo.Unit.life + "\n" +
    LocalizationManager.Get("exp") + ":" + UnitInfo.Unit.Exp + "/" + UnitInfo.Unit.UpExp + "(" + LocalizationManager.Get("level") + (UnitInfo.Unit.Grade + 1) + ")";
                // After restoring, the page closes, the menu returns and the bubble on the unit's
                // tile is hidden.
                Hide();
                ShowPage<UIGameMenuPage>();
                MobileAttack.instance.HideBubble(UnitInfo.Tile);
            }
        });
        
        // Second clone of Rest, used for the occupy action. It stays hidden until Refresh finds
        // something on the tile to capture.
        Occupied = Instantiate(Rest.gameObject, Rest.transform.parent);
        Occupation = Occupied.transform.GetChild(1).GetComponent<Button>();
        Occupied.transform.SetAsFirstSibling();
        Occupation.onClick.AddListener(()=> {
            //占领代码
            MobileAttack.instance.UIOccupied(UnitInfo.GetComponent<Tile>().Position);
            // A unit with moving force left stays on this page, which refreshes to show its new
            // options; otherwise control returns to the menu.
            if (UnitInfo.Unit.MovingForc>0)
            {
                Refresh();
            }
            else
            {
                Debug.Log("ccs");
                Hide();
                Debug.Log("ccs");
                ShowPage<UIGameMenuPage>();
            }
        });
        Occupied.SetActive(false);
        //休息
        Rest.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => {
            //休息
            AudioManager.Instance.PlayNewSound("determine", false, false, null, GameData.AudioTybe.Sound);
            // Toggles the unit's rest flag. The icon and label show what the next click does:
            // Rest[3] with "rest" while active, Rest[4] with "activation" while resting.
            if (UnitInfo.Unit.rest)
            {
                UnitInfo.Unit.rest = false;
                Rest.transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Rest[3];
                Rest.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.Get("rest");
            }
            else
            {
                UnitInfo.Unit.rest = true;
                Rest.transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Rest[4];
                Rest.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.Get("activation");
            }
        });
        if(GameManager.Instance.iPhone == GameData.IPhone.Default)
        {
            //如果是Pc版，需要关闭组件
            gameObject.GetComponent<GridLayoutGroup>().enabled = false;
            // The grid layout group has just been disabled, because a layout group positions its
            // children itself and would override these anchored positions and sizes.
            transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(375, 135);
            transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 270);
            transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(375, 355);
            transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 170);
        }
    }



    public override void Refresh()
    {
        // With null data the UnitInfo from the previous call is reused.
        if (data != null)
        {
            UnitInfo = (UnitInfo)(data);
        }
        // The occupy entry and its flag are reset each time, so only the checks below can show
        // them again.
        Occupied.SetActive(false);
        boolRestorebutton = false;
        // A negative MovingForc is shown as 0; for example, -1 displays as 0/Mobile.
        if (UnitInfo.Unit.MovingForc < 0)
        {
            movingForce = 0;
        }
        else
        {
            movingForce = UnitInfo.Unit.MovingForc;
        }
        // Heroes keep the portrait the image already has. Other units get the sprite indexed by
        // camp and unit ID.
        if (UnitInfo.Unit.UnitType != GameData.UnitType.Hero)
        {
            UnitinfoSprite.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Unit[UnitInfo.Unit.Camp].Sprite[UnitInfo.Unit.ID];
        }
        // Grade is shown plus one, so Grade 0 reads as level 1.
        Info.text = LocalizationManager.Get("mobile") + ":" + movingForce + "/" + UnitInfo.Unit.Mobile + "\n"+
            LocalizationManager.Get("hp") + ":" + UnitInfo.Unit.HP + "/" + UnitInfo.Unit.life + "\n"+
            LocalizationManager.Get("exp") + ":" + UnitInfo.Unit.Exp + "/" + UnitInfo.Unit.UpExp + "(" + LocalizationManager.Get("level") + (UnitInfo.Unit.Grade + 1) +")";

        // Actions are offered only for units of the current player's camp. Other units go to the
        // else branch below.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp == UnitInfo.Unit.Camp)
        {
           //如果是Pc版，需要重新计算坐标
            if (GameManager.Instance.iPhone == GameData.IPhone.Default)
            {
                transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(375, 115);
                transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 230);
                transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(375, 315);
                transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 170);
                transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(95, 84.3f);
                transform.GetChild(1).GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(355, 77);
                Debug.Log(transform.GetChild(1).GetChild(3).GetComponent<RectTransform>().gameObject.name);
                transform.GetChild(1).GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(673, 85);
            }
            // The range highlight is skipped when the camera's UseMode is on.
            if (!CameraController.Instance.UseMode)
            {
                MapGenerator.Instance.AttackRange(UnitInfo);
                MapGenerator.Instance.LitUp();
            }
            Rest.SetActive(true);
            if (!UnitInfo.Unit.rest)
            {
                Rest.transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Rest[3];
                Rest.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.Get("rest");
            }
            else
            {
                Rest.transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Rest[4];
                Rest.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.Get("activation");
            }
            Restore.gameObject.SetActive(true);
            // Restore is enabled only when the unit is below full HP and has at least 1 moving
            // force.
            if (UnitInfo.Unit.HP == UnitInfo.Unit.life)
            {
                Restorebutton.interactable = false;
            }else if(UnitInfo.Unit.MovingForc < 1)
            {
                Restorebutton.interactable = false;
            }
            else
            {
                Restorebutton.interactable = true;
            }
            // Map is a flat array indexed x * width + y; with width 10, position (3,4) reads
            // element 34. Occupying is considered only when the tile's camp differs from the
            // current player's camp.
            if ( GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp != MapGenerator.Instance.GridMap.Map[(int)UnitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)UnitInfo.Tile.Position.y].MapInfo.Camp)
            {
                // A tile with a resource point shows the occupy entry with an icon by type:
                // MagicalRelics uses Rest[5], Tribe uses Rest[6], and any other type uses Rest[7].
                if (MapGenerator.Instance.GridMap.Map[(int)UnitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)UnitInfo.Tile.Position.y].GetComponent<MapInfo>().ResourcePoint!=GameData.ResourcePoint.DoesNotExist)
                {
                    Occupied.transform.SetAsFirstSibling();
                    Occupied.SetActive(true);
                    boolRestorebutton = true;
                    Occupied.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("occupied");
                    switch (MapGenerator.Instance.GridMap.Map[(int)UnitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)UnitInfo.Tile.Position.y].GetComponent<MapInfo>().ResourcePoint)
                    {
                        case GameData.ResourcePoint.MagicalRelics:
                            Occupied.transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Rest[5];
                            break;
                        case GameData.ResourcePoint.Tribe:
                            Occupied.transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Rest[6];
                            break;
                        default:
                            Occupied.transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Rest[7];
                            break;
                    }
                   
                }
                else
                {
                    // Without a resource point, only a city tile owned by a camp other than
                    // CurrentCamp() can be occupied, and it uses icon Rest[7].
                    if (MapGenerator.Instance.GridMap.Map[(int)UnitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)UnitInfo.Tile.Position.y].GetComponent<MapInfo>().City)
                    {
                        if (GameManager.Instance.CurrentCamp() != MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(UnitInfo.Tile.Position)].CityInfo.info.Camp)
                        {
                            Occupied.transform.SetAsFirstSibling();
                            Occupied.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("occupied");
                            Occupied.transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Rest[7];
                            Occupied.SetActive(true);
                            boolRestorebutton = true;
                        }
                    }
                }
                
                // Occupying needs at least 1 moving force, just like Restore.
                if (Occupied.activeSelf)
                {
                    if (UnitInfo.Unit.MovingForc >= 1)
                    {
                        Occupation.interactable = true;
                    }
                    else
                    {
                        Occupation.interactable = false;
                    }
                }
            }

            list.SetActive(true);
            
        }
        else
        {
            if(GameManager.Instance.iPhone == GameData.IPhone.Default)
            {
                transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(375, 127.55f);
                transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 255.09f);
                transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(95, 142);
                transform.GetChild(1).GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(355, 137);
                transform.GetChild(1).GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(673, 150);
            }
            // Units of other camps get no actions: their surroundings are drawn as Enemies and the
            // action list is hidden.
            MapGenerator.Instance.resetVision();
            MapGenerator.Instance.GridMap.initTestAttack(UnitInfo.Tile.Position, GameData.MapCamp.Enemies);
            list.SetActive(false);
        }
        // Refresh activates the page object itself rather than relying on a separate activation
        // call.
        gameObject.SetActive(true) ;
        isActived = true;
    }

    public override void Hide()
    {
        base.Hide();
        // Clears the range highlight drawn by Refresh.
        MapGenerator.Instance.resetVision();
    }
}
