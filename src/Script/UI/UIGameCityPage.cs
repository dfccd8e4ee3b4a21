/*
 * Builds and runs the bottom panel for a selected city, the one that Refresh receives as page
 * data. Awake finds the child widgets by path and index, adjusts the layout and wires the City,
 * Riot and Back buttons. Each Refresh first destroys the rows it made before. It then resets map
 * vision, marks the city's tile by camp and shows the city's sprite and status text. For the
 * player's own city it clones a hidden template row into a scroll list: one row per unlocked unit,
 * an upgrade row, rows for unbuilt buildings and a recycle row. Each row's button opens a detail
 * page. The page lists in _UnitItem every row it creates, so that Refresh, Hide and recycling can
 * clear them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class UIGameCityPage : TinyTeam.UI.TTUIPage
{
    /// <summary>
    /// City being shown. Refresh sets it from the page data and Hide sets it back to null. Every
    /// button handler reads it, so the handlers need a Refresh with data to have run first.
    /// </summary>
    public CityInfo CityInfo;
    public GameObject List;
    /// <summary>
    /// Template row. Awake hides it, and every list entry is a copy of it placed under the same
    /// parent. Code below reaches the copies' parts by child index, so the order of the template's
    /// children matters.
    /// </summary>
    public GameObject Unit;
    public Button City;
    public Button Riot;
    public Button Back;
    public Text Info;
    /// <summary>
    /// Every row cloned from the template in one Refresh. OnDestroy destroys these rows and empties
    /// the list, so a rebuild never leaves old rows behind.
    /// </summary>
    public List<GameObject> _UnitItem = new List<GameObject>();
    public UIGameCityPage() : base(TinyTeam.UI.UIType.Normal, TinyTeam.UI.UIMode.DoNothing, TinyTeam.UI.UICollider.Normal)
    {
        uiPath = "Game/UI_2_3";
    }
    public override void Awake(GameObject go)
    {
        // Widgets are found by fixed paths and child indices. Under child 1, index 0 is the city
        // button, 1 the info text, 2 the riot button and 3 the back button. Changing the prefab's
        // child order breaks these lookups.
        List = transform.Find("List").gameObject;
        Unit = transform.Find("List/Viewport/Content/Unit").gameObject;
        Unit.SetActive(false);
        City = transform.GetChild(1).GetChild(0).GetComponent<Button>();
        // Moves the city button up 20 units while keeping its x and z, then makes it 130 by 130.
        City.GetComponent<RectTransform>().localPosition = new Vector3(City.GetComponent<RectTransform>().localPosition.x, City.GetComponent<RectTransform>().localPosition.y + 20, City.GetComponent<RectTransform>().localPosition.z);
        City.GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
        Info = transform.GetChild(1).GetChild(1).GetComponent<Text>();
        transform.GetChild(1).GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(355, 77);
        Riot = transform.GetChild(1).GetChild(2).GetComponent<Button>();
        Back = transform.GetChild(1).GetChild(3).GetComponent<Button>();

        // Riot first closes the other city side pages, so only the riot page shows, and passes it
        // the city's RtotTime. It reads CityInfo when clicked, so it works only after a Refresh.
        Riot.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked");
            ClosePage<UISkillDescriptionPage>();
            ClosePage<UIBuildingPage>();
            ClosePage<UICityPage>();
            ClosePage<UIUnitPage>();
            ClosePage<UIBuilding1Page>();
            ShowPage<UIRiotPage>(CityInfo.info.RtotTime);
        });
        // Opens the city detail page with the city's info record after closing the other side
        // pages. It leaves the riot page open.
        City.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked");
            ClosePage<UISkillDescriptionPage>();
            ClosePage<UIBuildingPage>();
            ClosePage<UIUnitPage>();
            ClosePage<UIBuilding1Page>();
            ShowPage<UICityPage>(CityInfo.info);
        });
        // Back closes every side page, including the riot page. Hide then clears the rows, the
        // current city and the map vision before the game menu page shows.
        Back.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("cancel");
            ClosePage<UIRiotPage>();
            ClosePage<UISkillDescriptionPage>();
            ClosePage<UIBuildingPage>();
            ClosePage<UICityPage>();
            ClosePage<UIUnitPage>();
            ClosePage<UIBuilding1Page>();
            Hide();
            ShowPage<UIGameMenuPage>();
        });
        // In the Default layout the GridLayoutGroup is turned off so that the hand-set positions
        // and sizes below are not overridden by the grid. Child 0 becomes a 750 by 270 strip and
        // child 1 a 750 by 170 strip above it.
        if (GameManager.Instance.iPhone == GameData.IPhone.Default)
        {
            gameObject.GetComponent<GridLayoutGroup>().enabled = false;
            transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(375, 135);
            transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 270);
            transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(375, 355);
            transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 170);
        }
    }
    public override void Refresh()
    {
        // Does nothing when the page has no data, so the page keeps whatever it showed before.
        if (data != null)
        {
            CityInfo = (CityInfo)data;
            // Vision is reset before initTestAttack runs for the city tile. A camp of -1 means a
            // neutral city, which uses the neutral mark.
            MapGenerator.Instance.resetVision();
            if (CityInfo.info.Camp == -1)
            {
                MapGenerator.Instance.GridMap.initTestAttack(CityInfo.Tile.Position, GameData.MapCamp.Neutral);
                // Neutral cities take sprite set 0, indexed by grade.
                City.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.UICity[0].Sprite[CityInfo.info.Grade];
            }
            else
            {
                // Camped cities take sprite set Camp + 1, because set 0 is for neutral cities. For
                // example, camp 0 at grade 2 uses UICity[1].Sprite[2]. The mark is Own when the
                // camp matches the current player's camp and Enemies otherwise.
                City.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.UICity[CityInfo.info.Camp + 1].Sprite[CityInfo.info.Grade];
                if (CityInfo.info.Camp == GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp)
                {
                    MapGenerator.Instance.GridMap.initTestAttack(CityInfo.Tile.Position, GameData.MapCamp.Own);

                }
                else
                {
                    MapGenerator.Instance.GridMap.initTestAttack(CityInfo.Tile.Position, GameData.MapCamp.Enemies);
                }
            }
            // Removes the rows from the last Refresh before new ones are built. Without this,
            // refreshing after a recycle would duplicate every entry.
            OnDestroy();
            // The level is shown one-based, so Grade 0 reads as level 1. The city shows as already
            // acted when it was used this turn or is in riot.
            Info.text = LocalizationManager.Get("name") + ":" + CityInfo.info.Name + "\n" + LocalizationManager.Get("level") + (CityInfo.info.Grade + 1) + "\n" + (CityInfo.info.use || CityInfo.info.Riot ? LocalizationManager.Get("city_acted") : LocalizationManager.Get("city_actionable"));
            // The riot button is visible only while the city is in riot.
            if (CityInfo.info.Riot)
            {
                Riot.gameObject.SetActive(true);
            }
            else
            {
                Riot.gameObject.SetActive(false);
            }
            // Only the player's own cities get the action list. For every other city the else
            // branch hides the list and makes the info panel taller.
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp == CityInfo.info.Camp)
            {

                // Puts the panel back at its compact size and positions, because viewing a foreign
                // city moves these widgets in the else branch.
                if (GameManager.Instance.iPhone == GameData.IPhone.Default)
                {
                    transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(375, 355);
                    transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 170);
                    transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(95, 84.3f);
                    transform.GetChild(1).GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(355, 77);
                    transform.GetChild(1).GetChild(3).GetComponent<RectTransform>().anchoredPosition = new Vector2(673, 100);


                }
                int count = 0;
                bool dimmed = false;
                // Unit rows are dimmed when the city acted, is in riot, or already has a unit on
                // its tile.
                if (CityInfo.info.use || CityInfo.info.Riot || MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(CityInfo.Tile.Position)] != null)
                {
                    dimmed = true;
                }
                // A unit is offered when the city grade reaches its unlock level. For example,
                // with Unlocklevel [0, 1, 2] and Grade 1, units 0 and 1 are listed.
                for (int i = 0; i < CityInfo.info.Unlocklevel.Count; i++)
                {
                    if (CityInfo.info.Grade >= CityInfo.info.Unlocklevel[i])
                    {
                        GameObject unit = UnityEngine.Object.Instantiate(Unit, Unit.transform.parent);
                        _UnitItem.Add(unit);
                        Button Confirm = unit.transform.GetChild(1).GetComponent<Button>();
                        Confirm.gameObject.AddComponent<UIUnitInfo>();
                        // Price gets both the running count of rows offered so far and the unit's
                        // index i. The returned unit data stays on the button, and OnUnitTraining
                        // later reads it from there.
                        Confirm.GetComponent<UIUnitInfo>().show(GameHelper.Instance.Price(false, count, i, CityInfo));
                        if (dimmed)
                        {
                            // GetComponentsInChildren also returns the row's own Image, so every
                            // image gets alpha 0.6. The next line then makes the row's own
                            // background fully transparent.
                            foreach (var item in unit.GetComponentsInChildren<Image>())
                            {
                                item.color = new Color(1, 1, 1, 0.6f);
                            }
                            unit.GetComponent<Image>().color = new Color(1, 1, 1, 0f);
                        }
                        // On unit rows the text at child 3 turns red when the population is full,
                        // the gold text at child 5 when the gold is too low, and the crystal text
                        // at child 7 when the crystal is too low.
                        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Population <= GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].ActualPopulation)
                        {
                            unit.transform.GetChild(3).GetComponent<Text>().color = new Color(1f, 0.075f, 0.075f, 1);
                        }
                        if (Confirm.GetComponent<UIUnitInfo>().InitUnit.Gold > Game.Instance.GetGold())
                        {
                            unit.transform.GetChild(5).GetComponent<Text>().color = new Color(1f, 0.075f, 0.075f, 1);
                        }
                        if (Confirm.GetComponent<UIUnitInfo>().InitUnit.Crystal > Game.Instance.GetCrystal())
                        {
                            unit.transform.GetChild(7).GetComponent<Text>().color = new Color(1f, 0.075f, 0.075f, 1);
                        }
                        // The count goes up only for rows that were offered, so it stays a dense
                        // index even when locked units are skipped.
                        count++;
                        Confirm.onClick.AddListener(OnUnitTraining);
                        unit.SetActive(true);
                    }

                }

                // The upgrade row appears only below grade 3. It reads the costs from
                // Buildinglist[Grade + 1], the entry for the level being reached.
                if (CityInfo.info.Grade < 3)
                {
                    GameObject cityUp = UnityEngine.Object.Instantiate(Unit, Unit.transform.parent);
                    _UnitItem.Add(cityUp);
                    Button Confirm = cityUp.transform.GetChild(1).GetComponent<Button>();
                    // Child 7 is removed first and DestroyImmediate is used, so children 6 and 7
                    // are gone at once. The GetChild calls below then see the row without them,
                    // which a deferred Destroy would not give.
                    UnityEngine.Object.DestroyImmediate(cityUp.transform.GetChild(7).gameObject);
                    UnityEngine.Object.DestroyImmediate(cityUp.transform.GetChild(6).gameObject);
                    cityUp.transform.GetChild(2).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[1];
                    int Cost = 0;
                    // When the skill flag is set, the upgrade gold is 70 percent of the listed
                    // cost, rounded. For example, a cost of 50 becomes 35. The city's camp selects
                    // the player that owns the skill tree.
                    if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.Camp)].SkillTree.Skil_2[3] == true)
                    {
                        Cost = Mathf.RoundToInt(0.7f * CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold);
                        cityUp.transform.GetChild(3).GetComponent<Text>().text = Mathf.RoundToInt(0.7f * CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold) + "";
                    }
                    else
                    {
                        Cost = CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold;
                        cityUp.transform.GetChild(3).GetComponent<Text>().text = CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold + "";
                    }


                    // The crystal icon and amount show only when the upgrade needs crystals. When
                    // the cost is zero both are hidden.
                    if (CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupcrystal != 0)
                    {
                        cityUp.transform.GetChild(4).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[2];
                        cityUp.transform.GetChild(5).GetComponent<Text>().text = CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupcrystal + "";
                        cityUp.transform.GetChild(4).gameObject.SetActive(true);
                        cityUp.transform.GetChild(5).gameObject.SetActive(true);
                    }
                    else
                    {
                        cityUp.transform.GetChild(4).gameObject.SetActive(false);
                        cityUp.transform.GetChild(5).gameObject.SetActive(false);
                    }

                    // The button sprite is chosen by the city's camp and the grade being reached.
                    Confirm.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUP[CityInfo.info.Camp].Sprite[CityInfo.info.Grade + 1];
                    Confirm.onClick.AddListener(OnCityUp);
                    cityUp.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("upgrade");
                    cityUp.SetActive(true);
                    // An acted or rioting city gets a dimmed upgrade row, but its click handler is
                    // still attached.
                    if (CityInfo.info.Riot || CityInfo.info.use)
                    {
                        foreach (var item in cityUp.GetComponentsInChildren<Image>())
                        {
                            item.color = new Color(1, 1, 1, 0.6f);
                        }
                        cityUp.GetComponent<Image>().color = new Color(1, 1, 1, 0f);
                    }
                    // The gold check uses Cost, so a discounted price is compared with the
                    // player's gold, not the listed one.
                    if (Cost > Game.Instance.GetGold())
                    {
                        cityUp.transform.GetChild(3).GetComponent<Text>().color = new Color(1f, 0.075f, 0.075f, 1);
                    }
                    if (CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupcrystal > Game.Instance.GetCrystal())
                    {
                        cityUp.transform.GetChild(5).GetComponent<Text>().color = new Color(1f, 0.075f, 0.075f, 1);
                    }


                }


                // Army is true when building 11 stands in the city. It controls whether the
                // recycle row can appear.
                bool army = CityInfo.info.Buildings.Contains(11); bool farmland = false;
                bool playergold = false; bool reproductionclinic = false;
                bool sawMill = false; bool stoneworks = false;
                bool acted = false;
                acted = false;
                // The acted flag drives the dimming of building rows, in the same way as for the
                // upgrade row.
                if (CityInfo.info.use || CityInfo.info.Riot )
                {
                    acted = true;
                }
                // Building rows are listed only while the city has fewer than 10 buildings.
                if (CityInfo.info.Buildings.Count < 10)
                {
                    // Walks the building lists of every level from 0 to the current grade, so
                    // buildings unlocked at earlier levels are still offered.
                    for (int i = 0; i < CityInfo.info.Grade + 1; i++)
                    {
                        for (int j = 0; j < CityInfo.info.Buildinglist[i].Building.Count; j++)
                        {
                            // Building id 2 is never offered as a row.
                            if (CityInfo.info.Buildinglist[i].Building[j] != 2)
                            {
                                sawMill = false;
                                stoneworks = false;
                                reproductionclinic = false;
                                farmland = false;
                                bool isbuilding = false;
                                // The flags are reset for each candidate, and this scan checks
                                // whether the candidate already stands in the city. It also notes
                                // whether building 3 or building 4 is present.
                                foreach (var item in CityInfo.info.Buildings)
                                {
                                    if (item == 2)
                                    {
                                        playergold = true;
                                    }
                                    if (item == 11)
                                    {
                                        army = true;
                                    }
                                    if (item == CityInfo.info.Buildinglist[i].Building[j])
                                    {
                                        isbuilding = true;
                                    }
                                    if (item == 3)
                                    {
                                        sawMill = true;
                                    }
                                    if (item == 4)
                                    {
                                        farmland = true;
                                    }
                                }
                                if (!isbuilding)
                                {

                                    // Buildings 3 and 4 act as an either-or pair. If exactly one
                                    // of them is built, the other one is skipped. For example,
                                    // with only 3 built, candidate 4 finds stoneworks true and
                                    // reproductionclinic false and is skipped. With neither built,
                                    // both are offered.
                                    if (CityInfo.info.Buildinglist[i].Building[j] == 3 || CityInfo.info.Buildinglist[i].Building[j] == 4)
                                    {
                                        if (farmland || sawMill)
                                        {
                                            foreach (var item in CityInfo.info.Buildings)
                                            {
                                                if (item == 4)
                                                {
                                                    reproductionclinic = true;
                                                }
                                                if (item == 3)
                                                {
                                                    stoneworks = true;
                                                }
                                            }
                                        }
                                        if (stoneworks == false && reproductionclinic == true || stoneworks == true && reproductionclinic == false)
                                        {
                                            continue;
                                        }
                                    }
                                    GameObject building = UnityEngine.Object.Instantiate(Unit, Unit.transform.parent);
                                    _UnitItem.Add(building);
                                    Button Confirm = building.transform.GetChild(1).GetComponent<Button>();
                                    Confirm.gameObject.AddComponent<BuildingInfo>();
                                    // Price returns the building data for this id and city. It
                                    // stays on the button, and OnBuilding later reads it from
                                    // there.
                                    Confirm.GetComponent<BuildingInfo>().show(GameHelper.Instance.Price(CityInfo.info.Buildinglist[i].Building[j], CityInfo));
                                    // Gold and crystal shortfalls are shown in red whether or not
                                    // the city acted. An acted city also gets its building rows
                                    // dimmed, as the unit rows are.
                                    if (acted == false)
                                    {
                                        if (Confirm.GetComponent<BuildingInfo>().IniuBuilding.Gold > Game.Instance.GetGold())
                                        {
                                            building.transform.GetChild(3).GetComponent<Text>().color = new Color(1f, 0.075f, 0.075f);
                                        }
                                        if (Confirm.GetComponent<BuildingInfo>().IniuBuilding.Crystal > Game.Instance.GetCrystal())
                                        {
                                            building.transform.GetChild(5).GetComponent<Text>().color = new Color(1f, 0.075f, 0.075f);
                                        }
                                    }

                                    if (acted == true)
                                    {
                                        foreach (var item in building.GetComponentsInChildren<Image>())
                                        {
                                            item.color = new Color(1, 1, 1, 0.6f);
                                        }
                                        building.GetComponent<Image>().color = new Color(1, 1, 1, 0f);
                                        if (Confirm.GetComponent<BuildingInfo>().IniuBuilding.Gold > Game.Instance.GetGold())
                                        {
                                            building.transform.GetChild(3).GetComponent<Text>().color = new Color(1f, 0.075f, 0.075f);
                                        }
                                        if (Confirm.GetComponent<BuildingInfo>().IniuBuilding.Crystal > Game.Instance.GetCrystal())
                                        {
                                            building.transform.GetChild(5).GetComponent<Text>().color = new Color(1f, 0.075f, 0.075f);
                                        }

                                    }
                                    // The localized building name is written to the label object's
                                    // name.
                                    Confirm.onClick.AddListener(OnBuilding);
                                    building.transform.GetChild(0).GetComponent<Text>().name = LocalizationManager.Get("building_" + CityInfo.info.Buildinglist[i].Building[j]);
                                    building.SetActive(true);
                                }
                            }
                        }
                    }
                }

                playergold = false;
                // The recycle row is offered only when the city has building 11 and a unit of the
                // city's own camp stands on the city tile.
                if (army)
                {
                    // The unit grid is read at the flat index x * width + y of the city tile.
                    if (MapGenerator.Instance.GridMap.UnitZ[(int)CityInfo.Tile.Position.x * MapGenerator.Instance.width + (int)CityInfo.Tile.Position.y] != null)
                    {
                        if (MapGenerator.Instance.GridMap.UnitZ[(int)CityInfo.Tile.Position.x * MapGenerator.Instance.width + (int)CityInfo.Tile.Position.y].UnitInfo.Unit.Camp == CityInfo.info.Camp)
                        {
                            GameObject unit = UnityEngine.Object.Instantiate(Unit, Unit.transform.parent);
                            _UnitItem.Add(unit);
                            Button Confirm = unit.transform.GetChild(1).GetComponent<Button>();
                            if (acted == true)
                            {
                                // An acted city gets a recycle row that cannot be clicked.
                                Confirm.interactable = false;
                            }
                            // Removes children 7 down to 2, highest first, leaving only the label
                            // at 0 and the button at 1.
                            for (int k = 7; k > 1; k--)
                            {
                                UnityEngine.Object.DestroyImmediate(unit.transform.GetChild(k).gameObject);
                            }
                            Confirm.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[4];
                            Confirm.onClick.AddListener(OnRecycling);
                            unit.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("recycling");
                            unit.SetActive(true);
                        }
                    }
                }
                // Puts the scroll content back at the origin so that each rebuilt list starts from
                // its top.
                List.gameObject.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
                List.SetActive(true);
            }
            else
            {
                // Foreign and neutral cities get no action list. In the Default layout the info
                // panel grows to about 255 units tall and its widgets move up to fill it.
                if (GameManager.Instance.iPhone == GameData.IPhone.Default)
                {
                    transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(375, 127.55f);
                    transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 255.09f);
                    transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(95, 142);
                    transform.GetChild(1).GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(355, 137);
                    transform.GetChild(1).GetChild(3).GetComponent<RectTransform>().anchoredPosition = new Vector2(673, 149);

                }
                List.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Recycles the unit on the city tile, marks the city as used, swaps its map round sprite and
    /// gives the city's camp one crystal. Refresh then rebuilds the list, so every row now shows
    /// the acted state.
    /// </summary>
    public void OnRecycling()
    {
        Game.Instance.Recycling(MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(CityInfo.Tile.Position)].UnitInfo);
        CityInfo.info.use = true;
        CityInfo.Round.sprite = GameHelper.Instance.GameSprites.Map.CityRound[1];
        Game.Instance.AddCrystal(1, CityInfo.info.Camp);
        Refresh();
    }
    /// <summary>
    /// The clicked button is the currently selected object. It carries the UIUnitInfo added during
    /// Refresh, which supplies the unit data for the unit page.
    /// </summary>
    public void OnUnitTraining()
    {
        AudioManager.Instance.PlayNewSound("cancel");
        GameData.InitUnit data = EventSystem.current.currentSelectedGameObject.GetComponent<UIUnitInfo>().InitUnit;
        ClosePage<UIRiotPage>();
        ClosePage<UISkillDescriptionPage>();
        ClosePage<UIBuildingPage>();
        ClosePage<UICityPage>();
        ClosePage<UIBuilding1Page>();
        ClosePage<UIcityUpPage>();
        ShowPage<UIUnitPage>(data);
    }
    /// <summary>
    /// Hands the whole city record to the upgrade page after closing the other side pages.
    /// </summary>
    public void OnCityUp()
    {
        AudioManager.Instance.PlayNewSound("cancel");
        ClosePage<UIRiotPage>();
        ClosePage<UISkillDescriptionPage>();
        ClosePage<UICityPage>();
        ClosePage<UIUnitPage>();
        ClosePage<UIBuilding1Page>();
        ClosePage<UIBuildingPage>();
        ShowPage<UIcityUpPage>(CityInfo);
    }
    /// <summary>
    /// The building data comes from the BuildingInfo on the clicked button, in the same way as for
    /// unit training.
    /// </summary>
    public void OnBuilding()
    {
        AudioManager.Instance.PlayNewSound("cancel");
        GameData.IniuBuilding data = EventSystem.current.currentSelectedGameObject.GetComponent<BuildingInfo>().IniuBuilding;
        ClosePage<UIRiotPage>();
        ClosePage<UISkillDescriptionPage>();
        ClosePage<UICityPage>();
        ClosePage<UIUnitPage>();
        ClosePage<UIBuilding1Page>();
        ClosePage<UIcityUpPage>();
        ShowPage<UIBuildingPage>(data);
    }

    /// <summary>
    /// CityInfo is cleared first and the rows are destroyed before the base page hides. The map
    /// vision reset afterwards removes the marks made in Refresh.
    /// </summary>
    public override void Hide()
    {
        CityInfo = null;
        OnDestroy();
        base.Hide();
        MapGenerator.Instance.resetVision();
    }
    /// <summary>
    /// Destroy is deferred in Unity, so the rows vanish at the end of the frame. The list is
    /// emptied at once, so the next Refresh starts with no rows.
    /// </summary>
    public void OnDestroy()
    {
        foreach (GameObject item in _UnitItem)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
        _UnitItem.Clear();
    }

}
