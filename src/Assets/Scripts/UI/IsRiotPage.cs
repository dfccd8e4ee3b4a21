/*
 * Resolves a city riot through a choice between two buttons. Refresh takes the CityInfo passed as
 * page data and labels the buttons. Each button handler pays gold according to the current
 * player's Skil_2 flags and sets the city's riot timer. If the timer is at or below zero, the city
 * is handed over at once; otherwise it is marked as rioting and the previous owner loses
 * population. Both handlers then reopen the unit page if the unit on the city tile can still move,
 * and call End. Awake must run before Refresh, because it binds the Text and Button fields that
 * Refresh writes to.
 */
using GameData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIIsRiotPage : TinyTeam.UI.TTUIPage
{
    public UIIsRiotPage() : base(TinyTeam.UI.UIType.Normal, TinyTeam.UI.UIMode.NoNeedBack, TinyTeam.UI.UICollider.None) { uiPath = "Game/UIisRiot"; }
    /// <summary>
    /// City being resolved. Refresh sets it from page data, and both handlers and End read it, so
    /// it must be non-null before any button is clicked.
    /// </summary>
    public CityInfo CityInfo;
    public Button Peace;
    public Button Violence;
    public Button Tips;
    public Text info;

    /// <summary>
    /// Labels inside the Peace and Violence buttons. They are bound at the end of Awake and filled
    /// in by Refresh.
    /// </summary>
    public Text PeaceText;
    public Text ViolenceText;

    /// <summary>
    /// Explanation panel. It is hidden at the end of Awake and shown again by the Tips button.
    /// </summary>
    public GameObject Tipspage;
    public override void Awake(GameObject go)
    {
        // These lookups depend on the prefab layout: child 0 is the panel, and its children 0, 1
        // and 2 are the title text, the Peace button and the Violence button.
        info = transform.GetChild(0).GetChild(0).GetComponent<Text>();
        Peace = transform.GetChild(0).GetChild(1).GetComponent<Button>();
        Violence = transform.GetChild(0).GetChild(2).GetComponent<Button>();

        Peace.onClick.AddListener(() =>
        {
            // Number of turns the city stays in riot before it changes hands; the peace path
            // starts at 1 and the violence path at 3.
            int riotTime = 1;
            AudioManager.Instance.PlayNewSound("occupied", false, false, null, AudioTybe.Sound);
            // Skil_2[0] grants a flat bonus of 3 gold, which becomes 6 when Skil_2[1] is also set.
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[0])
            {
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[1])
                {
                    Game.Instance.AddGold(6, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
                else
                {
                    Game.Instance.AddGold(3, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
            }
            // Skil_2[4] shortens the riot by one turn, so with it the peace path reaches 0 and the
            // city is taken over in this same click. Only the ghost camp also spawns riot ghosts
            // at the city's tile.
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[4])
            {
                riotTime--;
                if (GameManager.Instance.CurrentCamp() == (int)Camps.ghost)
                {
                    MapGenerator.Instance.GridMap.SpawnRiotGhosts(CityInfo.Tile.Position);
                }
            }
            CityInfo.info.RtotTime = riotTime;
            // Immediate takeover: first the city's Buildings are trimmed to the ids the info.Camp
            // template can hold, then the buildings handled by the switch below are dismantled.
            if (CityInfo.info.RtotTime <= 0)
            {
                // Finds the first template whose Camp matches and flattens every building id from
                // its Buildinglist groups into campBuildings; the break stops the search after
                // that template.
                foreach (var item in GameHelper.Instance.CityTybe.CityList)
                {
                    if (item.Camp == CityInfo.info.Camp)
                    {
                        List<int> campBuildings = new List<int>();
                        foreach (var buildings in item.Buildinglist)
                        {
                            foreach (var building in buildings.Building)
                            {
                                campBuildings.Add(building);
                            }
                        }
                        // Removing items inside a forward index loop needs the i-- so that the
                        // element sliding into slot i is also checked. For example, with [2, 9, 9]
                        // and only 2 allowed, both 9s are removed.
                        for (int i = 0; i < CityInfo.info.Buildings.Count; i++)
                        {
                            if (!campBuildings.Contains(CityInfo.info.Buildings[i]))
                            {
                                CityInfo.info.Buildings.RemoveAt(i);
                                i--;
                            }
                        }
                        // Ids 0, 6 and 15 cost the info.Camp player 2 population each, and id 14
                        // costs 1. Those ids and ids 1 and 3 to 13 are removed, while 2 and any
                        // other id stay in the city.
                        for (int i = 0; i < CityInfo.info.Buildings.Count; i++)
                        {
                            switch (CityInfo.info.Buildings[i])
                            {
                                case 0:
                                case 6:
                                case 15:
                                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.Camp)].Population -= 2;
                                    CityInfo.info.Buildings.RemoveAt(i);
                                    i--;
                                    break;
                                case 1:
                                case 3:
                                case 4:
                                case 5:
                                case 7:
                                case 8:
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                case 13:
                                    CityInfo.info.Buildings.RemoveAt(i);
                                    i--;
                                    break;
                                case 14:
                                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.Camp)].Population -= 1;
                                    CityInfo.info.Buildings.RemoveAt(i);
                                    i--;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    }
                }
                // The previous owner then also loses the population that CityGetPopulation reports
                // for this city.
                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.PreviousCamp)].Population -= Game.Instance.CityGetPopulation(CityInfo);
                // Unlock levels and building groups are replaced with new lists copied from the
                // CityList entry at index info.Camp, using the camp number directly as the list
                // index.
                CityInfo.info.Unlocklevel = new List<int>(GameHelper.Instance.CityTybe.CityList[CityInfo.info.Camp].Unlocklevel);
                CityInfo.info.Buildinglist = new List<Buildinglist>(GameHelper.Instance.CityTybe.CityList[CityInfo.info.Camp].Buildinglist);
                // Riot is cleared so the city is no longer treated as rioting after the handover;
                // DownGrade and Occupied run afterwards.
                CityInfo.info.use = false;
                CityInfo.info.Riot = false;
                CityInfo.DownGrade();
                CityInfo.Occupied();
            }
            else
            {
                // Delayed takeover: the population penalty is charged only while Riot is still
                // false, so resolving a city that is already rioting does not deduct a second
                // time. The previous owner loses 2 per building 0, 6 or 15, 1 per building 14,
                // plus the city's own population.
                if (!CityInfo.info.Riot)
                {
                    foreach (var item in CityInfo.info.Buildings)
                    {
                        switch (item)
                        {
                            case 15:
                            case 0:
                            case 6:
                                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.PreviousCamp)].Population -= 2;
                                break;
                            case 14:
                                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.PreviousCamp)].Population -= 1;
                                break;
                            default:
                                break;
                        }
                    }
                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.PreviousCamp)].Population -= Game.Instance.CityGetPopulation(CityInfo);
                }
                CityInfo.info.Riot = true;
            }
            // UnitZ is indexed as x * height + y. If the unit standing on the city still has
            // movement left, its unit page is reopened so it can keep acting.
            TinyTeam.UI.TTUIPage.ClosePage<UIIsRiotPage>();
            if (MapGenerator.Instance.GridMap.UnitZ[(int)CityInfo.Tile.Position.x * MapGenerator.Instance.height + (int)CityInfo.Tile.Position.y].UnitInfo.Unit.MovingForc > 0)
            {
                TinyTeam.UI.TTUIPage.ShowPage<UIGameUnitPage>(MapGenerator.Instance.GridMap.UnitZ[(int)CityInfo.Tile.Position.x * MapGenerator.Instance.height + (int)CityInfo.Tile.Position.y].UnitInfo);
            }
            // End runs after every change above, so Init(true) and the defeat check work on the
            // updated city.
            End();
        });
        Violence.onClick.AddListener(() =>
        {
            // Violence starts the riot at 3 turns, or 2 with Skil_2[4], so unlike peace the timer
            // is still above zero after this click.
            int riotTime = 3;
            AudioManager.Instance.PlayNewSound("occupied", false, false, null, AudioTybe.Sound);
            // With Skil_2[0], the plunder is 3 + 3 * (Grade + 1), with the second term doubled
            // when Skil_2[1] is set, plus the same flat 3 or 6 as peace. For a Grade 1 city that
            // gives 9 plus 3, or 15 plus 6.
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[0])
            {
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[1])
                {
                    Game.Instance.AddGold(3 + (3 * (CityInfo.info.Grade + 1)) * 2, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                    Game.Instance.AddGold(6, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
                else
                {
                    Game.Instance.AddGold(3 + (3 * (CityInfo.info.Grade + 1)), GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                    Game.Instance.AddGold(3, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
            }
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[4])
            {
                riotTime--;
                if (GameManager.Instance.CurrentCamp() == (int)Camps.ghost)
                {
                    MapGenerator.Instance.GridMap.SpawnRiotGhosts(CityInfo.Tile.Position);
                }
            }
            // Every violent resolution also pays 2 + 3 * Grade whatever the skills, for example 5
            // gold for a Grade 1 city.
            Game.Instance.AddGold(2 + (CityInfo.info.Grade * 3), GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
            CityInfo.info.RtotTime = riotTime;
            // Mirrors the peace handler's handover and riot branches, including their population
            // charges.
            if (CityInfo.info.RtotTime <= 0)
            {
                foreach (var item in GameHelper.Instance.CityTybe.CityList)
                {
                    if (item.Camp == CityInfo.info.Camp)
                    {
                        List<int> campBuildings = new List<int>();
                        foreach (var buildings in item.Buildinglist)
                        {
                            foreach (var building in buildings.Building)
                            {
                                campBuildings.Add(building);
                            }
                        }
                        for (int i = 0; i < CityInfo.info.Buildings.Count; i++)
                        {
                            if (!campBuildings.Contains(CityInfo.info.Buildings[i]))
                            {
                                CityInfo.info.Buildings.RemoveAt(i);
                                i--;
                            }
                        }
                        for (int i = 0; i < CityInfo.info.Buildings.Count; i++)
                        {
                            switch (CityInfo.info.Buildings[i])
                            {
                                case 0:
                                case 6:
                                case 15:
                                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.Camp)].Population -= 2;
                                    CityInfo.info.Buildings.RemoveAt(i);
                                    i--;
                                    break;
                                case 1:
                                case 3:
                                case 4:
                                case 5:
                                case 7:
                                case 8:
                                case 9:
                                case 10:
                                case 11:
                                case 12:
                                case 13:
                                    CityInfo.info.Buildings.RemoveAt(i);
                                    i--;
                                    break;
                                case 14:
                                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.Camp)].Population -= 1;
                                    CityInfo.info.Buildings.RemoveAt(i);
                                    i--;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    }
                }
                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.PreviousCamp)].Population -= Game.Instance.CityGetPopulation(CityInfo);
                CityInfo.info.Unlocklevel = new List<int>(GameHelper.Instance.CityTybe.CityList[CityInfo.info.Camp].Unlocklevel);
                CityInfo.info.Buildinglist = new List<Buildinglist>(GameHelper.Instance.CityTybe.CityList[CityInfo.info.Camp].Buildinglist);
                CityInfo.info.Riot = false;
                CityInfo.info.use = false;
                CityInfo.DownGrade();
                CityInfo.Occupied();
            }
            else
            {
                if (!CityInfo.info.Riot)
                {
                    foreach (var item in CityInfo.info.Buildings)
                    {
                        switch (item)
                        {
                            case 15:
                            case 0:
                            case 6:
                                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.PreviousCamp)].Population -= 2;
                                break;
                            case 14:
                                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.PreviousCamp)].Population -= 1;
                                break;
                            default:
                                break;
                        }
                    }
                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.PreviousCamp)].Population -= Game.Instance.CityGetPopulation(CityInfo);
                }
                CityInfo.info.Riot = true;
            }
            // This handler hides the page with Hide, where the peace handler calls ClosePage; the
            // follow-up unit page and the call to End are the same.
            Hide();
            if (MapGenerator.Instance.GridMap.UnitZ[(int)CityInfo.Tile.Position.x * MapGenerator.Instance.height + (int)CityInfo.Tile.Position.y].UnitInfo.Unit.MovingForc > 0)
            {
                TinyTeam.UI.TTUIPage.ShowPage<UIGameUnitPage>(MapGenerator.Instance.GridMap.UnitZ[(int)CityInfo.Tile.Position.x * MapGenerator.Instance.height + (int)CityInfo.Tile.Position.y].UnitInfo);
            }
            End();
        });

        // Tips and Tipspage are found by name under the panel rather than by child index.
        Tipspage = transform.GetChild(0).Find("Tipspage").gameObject;
        Tips = transform.GetChild(0).Find("Tips").GetComponent<Button>();

        Tips.onClick.AddListener(() =>
        {
            Tipspage.gameObject.SetActive(true);
        });
        // The panel starts hidden. Its child 0 holds children 0 to 3, the peace and violence
        // headings each followed by its explanation, and child 4, the close button.
        Tipspage.gameObject.SetActive(false);
        Tipspage.transform.GetChild(0).GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
        {
            Tipspage.gameObject.SetActive(false);
            AudioManager.Instance.PlayNewSound("cancel", false, false, null, AudioTybe.Sound);
        });

        Tipspage.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("riot_peace");
        Tipspage.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = LocalizationManager.Get("Placate_Explain");

        Tipspage.transform.GetChild(0).GetChild(2).GetComponent<Text>().text = LocalizationManager.Get("riot_violence");
        Tipspage.transform.GetChild(0).GetChild(3).GetComponent<Text>().text = LocalizationManager.Get("Ravage_Explain");

        // The button labels are bound last, and they must exist before Refresh writes to them.
        PeaceText = transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>();
        ViolenceText = transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>();
    }
    /// <summary>
    /// Reinitialises the city with Init(true), then checks whether the player of info.PreviousCamp
    /// has any cities left in Game.Instance.Players. If none remain, it records info.Havecity as
    /// DefeatedCamp, sets DefeatShown and opens the game-end page.
    /// </summary>
    public void End()
    {
        CityInfo.Init(true);
        if (Game.Instance.Players[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.PreviousCamp)].City.Count == 0)
        {
            Game.Instance.DefeatedCamp = CityInfo.info.Havecity;
            Game.Instance.DefeatShown = true;
            TinyTeam.UI.TTUIPage.ShowPage<UIGameEndPage>();
        }
    }
    /// <summary>
    /// Takes the CityInfo from page data when data is given; when data is null the previously shown
    /// city is kept, so the first show needs data. The title is the city name followed by the
    /// localized riot text.
    /// </summary>
    public override void Refresh()
    {
        if (data != null)
        {
            CityInfo = (CityInfo)data;
        }
        info.text = CityInfo.info.Name + " " + LocalizationManager.Get("isriot");
        PeaceText.text = LocalizationManager.Get("riot_peace");
        ViolenceText.text = LocalizationManager.Get("riot_violence");
    }
}
