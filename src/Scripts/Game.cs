/*
 * Runs the match for one scene: sets up the map and per-player state, keeps each player's gold,
 * crystal, population, research and victory points, and moves turns forward. Start sizes the
 * camera and map from the camp count and builds one PlayerUnit and one AI_Task per camp. The index
 * of Players, AI_Task, GameSettings.Camps and Completefile.Playeinfo must name the same player.
 * OnNext starts Next, which saves, heals units, runs AI players, then pays income and research
 * through AddNext. Occupy, DestroyUnit, Conversion and DestroyPlayer move tiles between those
 * lists and adjust population and victory points.
 */
using GameData;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton MonoBehaviour that the rest of the game reaches through Game.Instance. Most of its
/// state is not kept here: resources, population and skill trees live in
/// GameManager.Instance.Completefile.Playeinfo, and the lists in Players hold the tiles each player
/// owns. Almost every method turns a camp id into a player index, either by scanning
/// GameSettings.Camps or by calling GetPlayerOfCamp, and then writes through that index.
/// </summary>
public class Game : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it is only valid once this component has woken; the last Game to wake
    /// replaces any earlier one.
    /// </summary>
    public static Game Instance;
    /// <summary>
    /// Cached from the same GameObject in Awake; Start clears and refills its AI_Task list so there
    /// is one entry per camp.
    /// </summary>
    public GameAI GameAI;
    /// <summary>
    /// Set in Start from the map size. AddNext ends a Dominate game when Round reaches Roundlimit +
    /// 1, so with Roundlimit 15 the end page appears as round 16 begins.
    /// </summary>
    public int Roundlimit;
    /// <summary>
    /// 打开菜单标志
    /// </summary>
    public bool MenuOpen = false;
    /// <summary>
    /// 选择的单位
    /// </summary>
    private int selectedUnit = -1;
    /// <summary>
    /// 结束
    /// </summary>
    public bool Ending = false;
    /// <summary>
    /// 成就
    /// </summary>
    public GameObject Achievement;
    /// <summary>
    /// 成就弹窗
    /// </summary>
    public AchievementDisplay achievementDisplay = null;
    /// <summary>
    /// 选择的单位
    /// </summary>
    public UnitDisplay UnitDisplay = UnitDisplay.NoAction;
    /// <summary>
    /// 按钮信息传递
    /// </summary>
    public UiMenu UiMenu = new UiMenu(true, true, false);
    /// <summary>
    /// 打败
    /// </summary>
    public int DefeatedCamp;
    /// <summary>
    /// 字符展示待机
    /// </summary>
    public bool DefeatShown;
    /// <summary>
    /// 成就队列
    /// </summary>
    public List<int> achievements = new List<int>();
    /// <summary>
    /// Blocks a second end-turn request. OnNext sets it to true before it starts Next, and Open
    /// clears it again when a human player's menu comes up, so only one Next coroutine runs per
    /// hand-off.
    /// </summary>
    public bool PerformAi = false;
    /// <summary>
    /// 用户
    /// </summary>
    public List<PlayerUnit> Players = new List<PlayerUnit>();
    /// <summary>
    /// 资源记录
    /// </summary>
    public int VirtualGold, VirtualCrystal;
    /// <summary>
    /// Despite its name, InitVirtualResources fills this with the current player's Population (the
    /// cap). SimulateCity subtracts ActualPopulation from it to get the free population room.
    /// </summary>
    public int PopulationDifference;
    /// <summary>
    /// Copy of the current player's used population, taken by InitVirtualResources for
    /// SimulateCity.
    /// </summary>
    public int ActualPopulation;
    /// <summary>
    /// Polled each frame by Update, which clears it and shows the achievement popup if it is not
    /// already showing. achievementDisplay must exist before this is set, and AddAchievement is
    /// what creates it.
    /// </summary>
    public bool DisplayAchievementPending;
    /// <summary>
    /// Deletes the saved "ronds" PlayerPrefs entry, publishes the singleton and caches GameAI.
    /// Start depends on GameAI being set here.
    /// </summary>
    private void Awake()
    {
        if (PlayerPrefs.HasKey("ronds"))
        {
            PlayerPrefs.DeleteKey("ronds");
        }
        Instance = this;
        GameAI = GetComponent<GameAI>();
    }
    private void Start()
    {
        // Novice teaching uses a fixed 10x10 map with 15 rounds and calls
        // MapGenerator.NoviceTeaching in place of the camp-count table. Neither this branch nor
        // case 0 sets maxx, so the camera keeps whatever maxx it already had.
        if (GameManager.Instance.SettingsDate.NoviceTeaching)
        {
            Roundlimit = 15;
            CameraController.Instance.minx = -12f;
            CameraController.Instance.miny = 0f;
            CameraController.Instance.maxy = 12f;
            MapGenerator.Instance.width = 10;
            MapGenerator.Instance.height = 10;
            MapGenerator.Instance.NoviceTeaching();
        }
        else
        {
            // The camp-count setting picks a square map and its round limit. For example, 2 gives
            // an 18x18 map, Roundlimit 30 and camera bounds x in -18..18, y in 0..18. A value
            // outside 0–4 matches no case and leaves the size and Roundlimit unchanged.
            switch (GameManager.Instance.Completefile.GameSettings.NumberOfCamps)
            {
                case 0:
                    Roundlimit = 15;
                    CameraController.Instance.minx = -12f;
                    CameraController.Instance.miny = 0f;
                    CameraController.Instance.maxy = 12f;
                    MapGenerator.Instance.width = 12;
                    MapGenerator.Instance.height = 12;
                    break;
                case 1:
                    Roundlimit = 22;
                    CameraController.Instance.minx = -15f;
                    CameraController.Instance.maxx = 15f;
                    CameraController.Instance.miny = 0f;
                    CameraController.Instance.maxy = 14f;
                    MapGenerator.Instance.width = 15;
                    MapGenerator.Instance.height = 15;
                    break;
                case 2:
                    Roundlimit = 30;
                    CameraController.Instance.minx = -18f;
                    CameraController.Instance.maxx = 18f;
                    CameraController.Instance.miny = 0f;
                    CameraController.Instance.maxy = 18f;
                    MapGenerator.Instance.width = 18;
                    MapGenerator.Instance.height = 18;
                    break;
                case 3:
                    Roundlimit = 40;
                    CameraController.Instance.minx = -21f;
                    CameraController.Instance.maxx = 21f;
                    CameraController.Instance.miny = 0f;
                    CameraController.Instance.maxy = 20f;
                    MapGenerator.Instance.width = 21;
                    MapGenerator.Instance.height = 21;
                    break;
                case 4:
                    Roundlimit = 50;
                    CameraController.Instance.minx = -25f;
                    CameraController.Instance.maxx = 25f;
                    CameraController.Instance.miny = 0f;
                    CameraController.Instance.maxy = 25f;
                    MapGenerator.Instance.width = 25;
                    MapGenerator.Instance.height = 25;
                    break;
            }

        }
        // Clears the TTUIPage page registry and nodes before any page is shown, so pages kept from
        // an earlier scene are not reused.
        TTUIPage.allPages.Clear();
        TTUIPage.ClearNodes();
        // Players and AI_Task are emptied and refilled with one fresh entry per camp in
        // GameSettings.Camps. This keeps their indexes in line with Camps and Playeinfo, which the
        // whole class relies on.
        Players.Clear();
        GameAI.AI_Task.Clear();
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            Players.Add(new PlayerUnit());
            GameAI.AI_Task.Add(new AI_Task());
        }
        // Camera and map are generated only after the bounds and size above are set, and after
        // Players exists, because DifficultySetting later reads Players[i].City.
        CameraController.Instance.Generate();
        MapGenerator.Instance.Generate();
        TTUIPage.ShowPage<UIGameMenuInfoPage>();
        TTUIPage.ShowPage<UIGameoverPage>();
        // Marks the UI as being in-game and refreshes the music for that state.
        GameManager.Instance.UItybe = UItybe.Game;
        GameManager.Instance.UpMusic();
        // The difficulty bonus and the first save happen only for a new game. A game loaded from
        // an archive already holds those bonuses in its saved state, so applying them again would
        // stack them.
        if (!GameManager.Instance.Completefile.GameSettings.Archive)
        {
            DifficultySetting();
            GameManager.Instance.SaveCompletefile();
        }
    }
    /// <summary>
    /// 难度设置
    /// </summary>
    public void DifficultySetting()
    {
        // Difficulties 3 and 4 give every AI player that owns a city a head start in its first
        // city: building 0, +2 Population and grade 1 or 2. Every other difficulty does nothing
        // here. Players is indexed with the same i as Playeinfo.
        switch (GameManager.Instance.Completefile.GameSettings.GameDifficulty)
        {
            case 3:
                for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
                {
                    if (GameManager.Instance.Completefile.Playeinfo[i].AI && Players[i].City.Count >= 1)
                    {
                        // Building 0 is added to the list directly, and its +2 Population is
                        // credited by hand because GetCampAt has already counted this city. The +2
                        // matches what GetCampAt gives for building 0.
                        Players[i].City[0].CityInfo.info.Buildings.Add(0);
                        GameManager.Instance.Completefile.Playeinfo[i].Population += 2;
                        Players[i].City[0].CityInfo.setGrade(1);
                    }
                }
                break;
            case 4:
                for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
                {
                    if (GameManager.Instance.Completefile.Playeinfo[i].AI && Players[i].City.Count >= 1)
                    {
                        Players[i].City[0].CityInfo.info.Buildings.Add(0);
                        GameManager.Instance.Completefile.Playeinfo[i].Population += 2;
                        Players[i].City[0].CityInfo.setGrade(2);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// 获取金币
    /// </summary>
    /// <returns></returns>
    public int GetGold()
    {
        // Reads the player at Completefile.Player, meaning the active seat, not a camp.
        // InitVirtualResources uses this as the AI's gold budget.
        return GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Gold;
    }
    /// <summary>
    /// 获取水晶
    /// </summary>
    /// <returns></returns>
    public int GetCrystal()
    {
        // Like GetGold, this reads the crystal of the player at Completefile.Player.
        return GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Crystal;
    }
    /// <summary>
    /// 获取资源点
    /// </summary>
    /// <param name="cityInfo"></param>
    public void GetCampAt(CityInfo cityInfo)
    {
        // Registers a city tile with its owner's City list. Population credit applies only when
        // the city is not in riot. For example, a human-owned city with buildings 0 and 14 adds 2
        // + 1 + 2 (from CityGetPopulation) = 5 Population.
        var player = GameManager.Instance.GetPlayerOfCamp(cityInfo.info.Camp);
        Players[player].City.Add(cityInfo.Tile);
        if (!cityInfo.info.Riot)
        {
            foreach (var i in cityInfo.info.Buildings)
            {
                switch (i)
                {
                    // Building population table: id 14 gives 1, and ids 15, 0 and 6 give 2. The
                    // same table is credited again when a riot ends in AddNext and taken away in
                    // the city Occupy.
                    case 14:
                        GameManager.Instance.Completefile.Playeinfo[player].Population += 1;
                        break;
                    case 15:
                    case 0:
                    case 6:
                        GameManager.Instance.Completefile.Playeinfo[player].Population += 2;
                        break;
                }
            }
            GameManager.Instance.Completefile.Playeinfo[player].Population += CityGetPopulation(cityInfo);
            // The info bar is refreshed only when the city belongs to the current camp, that camp
            // is human, and the tile is activated.
            if (cityInfo.info.Camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
            {
                if (cityInfo.Tile.Activation)
                {
                    TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
                }
            }
        }
    }
    /// <summary>
    /// 城市获取人口
    /// </summary>
    /// <param name="cityInfo"></param>
    /// <returns></returns>
    public int CityGetPopulation(CityInfo cityInfo)
    {
        // Population a city grants to its owner. A human owner always gets 2. An AI owner gets 2
        // on difficulty 0 or 1, 3 on difficulty 2, 4 on difficulty 3 or 4, and 0 on any other
        // value. Occupy subtracts this same figure, so the subtraction matches the earlier credit
        // only while the owner's AI flag and the difficulty stay the same.
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(cityInfo.info.Camp)].AI)
        {
            return 2;
        }
        else
        {
            switch (GameManager.Instance.Completefile.GameSettings.GameDifficulty)
            {
                case 0:
                case 1:
                    return 2;
                case 2:
                    return 3;
                case 3:
                case 4:
                    return 4;
                default:
                    return 0;
            }
        }
    }
    /// <summary>
    /// 获取单位拥有的方格
    /// </summary>
    /// <param name="UnitInfo"></param>
    public void GetCampAt(UnitInfo UnitInfo)
    {
        // Registers a unit tile with its owner and adds the unit's Population to ActualPopulation.
        // Recycling and both DestroyUnit overloads subtract it again.
        var player = GameManager.Instance.GetPlayerOfCamp(UnitInfo.Unit.Camp);
        Players[player].Unit.Add(UnitInfo.Tile);
        GameManager.Instance.Completefile.Playeinfo[player].ActualPopulation += UnitInfo.Unit.Population;
        if (UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
    }
    /// <summary>
    /// 花费金币
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="camp"></param>
    public void SpendGold(int amount, int camp)
    {
        // Finds the player by a linear scan of Camps. If the camp is absent, player stays -1 and
        // indexing Playeinfo throws ArgumentOutOfRangeException. Gold is not checked, so callers
        // must make sure the amount is affordable.
        int player = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == camp)
            {
                player = i;
                break;
            }
        }
        GameManager.Instance.Completefile.Playeinfo[player].Gold -= amount;
        if (camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
        }
    }
    /// <summary>
    /// 花费晶体
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="camp"></param>
    public void SpendCrystal(int amount, int camp)
    {
        // Same lookup and rules as SpendGold, applied to crystal.
        int player = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == camp)
            {
                player = i;
                break;
            }
        }
        GameManager.Instance.Completefile.Playeinfo[player].Crystal -= amount;
        if (camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
        }
    }
    /// <summary>
    /// 增加金币
    /// </summary>
    /// <param name="amount"></param>
    public void AddGold(int amount, int camp)
    {
        // The amount is added through GetPlayerOfCamp; the Camps scan below only finds the index
        // needed for the refresh check. A negative amount, such as the Skil_1[6] bonus when
        // population is over the cap, lowers Gold.
        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].Gold += amount;
        int player = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == camp)
            {
                player = i;
                break;
            }
        }
        // Refreshes the info bar only when the camp is the current camp and that player is human,
        // so AI income does not redraw the human's HUD.
        if (camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
        }
    }
    /// <summary>
    /// 增加水晶
    /// </summary>
    /// <param name="amount"></param>
    public void AddCrystal(int amount, int camp)
    {
        // Crystal version of AddGold, with the same lookup and refresh rule.
        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].Crystal += amount;
        int player = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == camp)
            {
                player = i;
                break;
            }
        }
        if (camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
        }
    }
    /// <summary>
    /// 增加人口
    /// </summary>
    /// <param name="amount"></param>
    public void AddPopulation(int amount, int camp)
    {
        // Raises Population, which DeleteUnit compares with ActualPopulation as the cap; it does
        // not raise ActualPopulation.
        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].Population += amount;
        int player = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == camp)
            {
                player = i;
                break;
            }
        }
        if (camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
        }
    }
    /// <summary>
    /// 加入研究值
    /// </summary>
    /// <param name="Number"></param>
    /// <param name="camp"></param>
    public void SetAddResearchNumber(int Number, int camp)
    {
        // Research points are added to the skill tree of GameManager.Instance.CurrentPlayer(). The
        // camp argument is used only by the notification check at the end.
        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.ResearchNumber += Number;
        bool repeat;
        // Turns research into policy points. The threshold Ratio depends on the level Number: 0→5,
        // 1→7, 2→9, 3→15, 4 and above→20. For example, at Number 0 with 3 stored, adding 10 gives
        // 13; 13−5 = 8 at Number 1 (Ratio 7); 8−7 = 1 at Number 2 (Ratio 9); then it stops. That
        // grants 2 NotAssigned points.
        do
        {
            repeat = false;
            switch (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Number)
            {
                case 0:
                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio = 5;
                    break;
                case 1:
                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio = 7;
                    break;
                case 2:
                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio = 9;
                    break;
                case 3:
                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio = 15;
                    break;
                default:
                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio = 20;
                    break;
            }
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.ResearchNumber >= GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio)
            {
                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.ResearchNumber -= GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio;
                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.NotAssigned++;
                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Number++;
                // Ratio is recomputed for the new level so the stored value always matches Number,
                // both for the repeat test just below and for anything that displays it.
                switch (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Number)
                {
                    case 0:
                        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio = 5;
                        break;
                    case 1:
                        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio = 7;
                        break;
                    case 2:
                        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio = 9;
                        break;
                    case 3:
                        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio = 15;
                        break;
                    default:
                        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio = 20;
                        break;
                }
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.ResearchNumber >= GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Ratio)
                {
                    repeat = true;
                }
            }
        } while (repeat);
        // The Camps scan only finds the index needed to test whether this camp is human.
        int player = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == camp)
            {
                player = i;
                break;
            }
        }
        // A human current camp with unspent points gets the red marker on the policy button; the
        // menu page is redrawn only if it is already open.
        if (camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI && GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.NotAssigned >= 1)
        {
            Instance.UiMenu.PolicyRed = true;
            if (Instance.MenuOpen)
            {
                TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuPage>();
            }
        }
    }
    /// <summary>
    /// Called when a seat's turn starts; it does nothing for AI seats. In hot seat after round 1 it
    /// first shows the prompt page, then resets the menu flags, clears PerformAi so OnNext works
    /// again, sets PolicyRed from NotAssigned and hands the camera back from UseMode.
    /// </summary>
    public void Open(int player)
    {
        Debug.Log("打开首页");
        if (!GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameTybe.HotSeat && GameManager.Instance.Completefile.GameSettings.Round != 1)
            {
                TinyTeam.UI.TTUIPage.ShowPage<UIDominatePromptPage>();
            }
            UiMenu.open = true;
            UiMenu.NextRed = false;
            Instance.PerformAi = false;
            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned >= 1)
            {
                UiMenu.PolicyRed = true;
            }
            else
            {
                UiMenu.PolicyRed = false;
            }
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuPage>();
            CameraController.Instance.UseMode = false;
        }
    }
    /// <summary>
    /// 查看拥有的单位
    /// </summary>
    public void OnUnit()
    {
        // Returns early on an empty unit list, which also prevents a modulo by zero below.
        if (Players[GameManager.Instance.CurrentPlayer()].Unit.Count == 0)
        {
            return;
        }
        bool repeat = false;
        // Cycles the selection through the current player's units in three passes held in
        // UnitDisplay. NoAction looks for units that are not resting and have the Initial outline.
        // InAction looks for units that are not resting with MovingForc > 0. EndOfAction looks for
        // units that are not resting with MovingForc <= 0. When a pass finds no unit, the next
        // pass is used. Next resets UnitDisplay to NoAction.
        do
        {
            selectedUnit++;
            // selectedUnit only ever goes up, and the modulo wraps it. For example, with 3 units
            // and selectedUnit 4 the index is 1. Each repeat advances by one, and a pass only
            // repeats after determine proved a match exists, so the loop reaches it within one
            // lap.
            var index = selectedUnit % Players[GameManager.Instance.CurrentPlayer()].Unit.Count;
            var determine = false;
            switch (UnitDisplay)
            {
                // The first pass checks every unit before it tests the unit at index, so a pass
                // with no candidates moves to the next stage instead of spinning forever.
                case UnitDisplay.NoAction:
                    foreach (var i in Players[GameManager.Instance.CurrentPlayer()].Unit)
                    {
                        if (!i.UnitInfo.Unit.rest && i.UnitInfo.Unit.Outline == Outline.Initial)
                        {
                            determine = true;
                        }
                    }
                    if (determine)
                    {
                        if (!Players[GameManager.Instance.CurrentPlayer()].Unit[index].UnitInfo.Unit.rest && Players[GameManager.Instance.CurrentPlayer()].Unit[index].UnitInfo.Unit.Outline == Outline.Initial)
                        {
                            // On a match: plays the selection sound, swaps the menu page for the
                            // unit page, marks the unit as the camera's selected object and moves
                            // the camera to it.
                            AudioManager.Instance.PlayNewSound("checked");
                            TTUIPage.ClosePage<UIGameMenuPage>();
                            TTUIPage.ShowPage<UIGameUnitPage>(Players[GameManager.Instance.CurrentPlayer()].Unit[index].UnitInfo);
                            CameraController.Instance.Selected = Players[GameManager.Instance.CurrentPlayer()].Unit[index].gameObject;
                            CameraController.Instance.stratification = Stratification.Unit;
                            CameraController.Instance.setPOS(Players[GameManager.Instance.CurrentPlayer()].Unit[index].GetComponent<Transform>().position);
                            repeat = false;
                        }
                        else
                        {
                            repeat = true;
                        }

                    }
                    else
                    {
                        // Switches stage and repeats. selectedUnit keeps advancing, so the next
                        // stage starts from the following unit instead of index 0.
                        UnitDisplay = UnitDisplay.InAction;
                        repeat = true;
                    }
                    break;
                case UnitDisplay.InAction:
                    foreach (var i in Players[GameManager.Instance.CurrentPlayer()].Unit)
                    {
                        if (!i.UnitInfo.Unit.rest && i.UnitInfo.Unit.MovingForc > 0)
                        {
                            determine = true;
                        }
                    }
                    if (determine)
                    {
                        if (!Players[GameManager.Instance.CurrentPlayer()].Unit[index].UnitInfo.Unit.rest && Players[GameManager.Instance.CurrentPlayer()].Unit[index].UnitInfo.Unit.MovingForc > 0)
                        {
                            Debug.Log(Players[GameManager.Instance.CurrentPlayer()].Unit[index]);
                            AudioManager.Instance.PlayNewSound("checked");
                            TTUIPage.ClosePage<UIGameMenuPage>();
                            TTUIPage.ShowPage<UIGameUnitPage>(Players[GameManager.Instance.CurrentPlayer()].Unit[index].UnitInfo);
                            CameraController.Instance.Selected = Players[GameManager.Instance.CurrentPlayer()].Unit[index].gameObject;
                            CameraController.Instance.stratification = Stratification.Unit;
                            CameraController.Instance.setPOS(Players[GameManager.Instance.CurrentPlayer()].Unit[index].GetComponent<Transform>().position);
                            repeat = false;
                        }
                        else
                        {
                            repeat = true;
                        }
                    }
                    else
                    {
                        UnitDisplay = UnitDisplay.EndOfAction;
                        repeat = true;
                    }
                    break;
                case UnitDisplay.EndOfAction:
                    foreach (var i in Players[GameManager.Instance.CurrentPlayer()].Unit)
                    {
                        if (!i.UnitInfo.Unit.rest && i.UnitInfo.Unit.MovingForc <= 0)
                        {
                            determine = true;
                        }
                    }
                    if (determine)
                    {
                        if (!Players[GameManager.Instance.CurrentPlayer()].Unit[index].UnitInfo.Unit.rest && Players[GameManager.Instance.CurrentPlayer()].Unit[index].UnitInfo.Unit.MovingForc <= 0)
                        {
                            AudioManager.Instance.PlayNewSound("checked");
                            TTUIPage.ClosePage<UIGameMenuPage>();
                            TTUIPage.ShowPage<UIGameUnitPage>(Players[GameManager.Instance.CurrentPlayer()].Unit[index].UnitInfo);
                            CameraController.Instance.Selected = Players[GameManager.Instance.CurrentPlayer()].Unit[index].gameObject;
                            CameraController.Instance.stratification = Stratification.Unit;
                            CameraController.Instance.setPOS(Players[GameManager.Instance.CurrentPlayer()].Unit[index].GetComponent<Transform>().position);
                            repeat = false;
                        }
                        else
                        {
                            repeat = true;
                        }
                    }
                    else
                    {
                        // No unit fits any stage, so nothing is selected; UnitDisplay stays
                        // EndOfAction until Next resets it.
                        return;
                    }
                    break;
                default:
                    break;
            }
        } while (repeat);
    }
    /// <summary>
    /// 下个回合
    /// </summary>
    public void OnNext()
    {
        Debug.Log("CS");
        // Only the first request starts Next; later clicks are ignored until Open clears
        // PerformAi.
        if (!PerformAi)
        {
            PerformAi = true;
            StartCoroutine(Next());
        }
    }
    /// <summary>
    /// 下个回合
    /// </summary>
    public IEnumerator Next()
    {
        // Saves the camera position and the whole game before any turn processing, then locks the
        // camera into UseMode and resets the unit cycling order.
        CameraController.Instance.SaveCameraPos();
        //存档
        GameManager.Instance.SaveCompletefile();
        //取消选中
        CameraController.Instance.UseMode = true;
        UnitDisplay = UnitDisplay.NoAction;

        // The outgoing player's units heal before control moves on. yield return on StartCoroutine
        // waits until the heal, including its optional pause, has finished.
        yield return StartCoroutine(DealBeforeTurn(GameManager.Instance.Completefile.Player));
        MapGenerator.Instance.AI.Clear();
        // Hot seat: seats are stepped through with a modulo over Playeinfo.Count. Each AI seat
        // plays in place (GamePlayerAI, then healing, then over-population upkeep) until a human
        // seat is reached. For example, with 4 seats, current seat 1 and seats 2 and 3 AI, it
        // plays 2 and 3 and stops at 0.
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameTybe.HotSeat)
        {
            UiMenu.open = false;
            TTUIPage.ShowPage<UIGameMenuPage>(UiMenu);
            int Player = GameManager.Instance.Completefile.Player;
            do
            {
                Player = (Player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (GameManager.Instance.Completefile.Playeinfo[Player].AI)
                {
                    yield return StartCoroutine(GameAI.GamePlayerAI(Player));
                    yield return StartCoroutine(DealBeforeTurn(Player));
                    DeleteUnit(Player);
                }
            } while (GameManager.Instance.Completefile.Playeinfo[Player].AI);
            //交给下一位玩家
            GameManager.Instance.Completefile.Player = Player;
            // The hand-off is stored in Completefile.Player before AddNext pays income and
            // research for the incoming seat. Reaching seat 0 is also what advances Round.
            yield return StartCoroutine(AddNext(Player));
            // Upkeep deletion is skipped in round 1, so a human never loses units before their
            // first full round.
            if (GameManager.Instance.Completefile.GameSettings.Round > 1)
            {
                DeleteUnit(Player);
            }
            // Redraws the map for the incoming human seat.
            MapGenerator.Instance.PlayerMap(Player);
        }
        else
        {
            // Not hot seat: seats are stepped forward, and PlayerMap is called for each AI seat
            // until the first human seat. There RunAITurns is started without waiting, and
            // Completefile.Player is not changed in this branch.
            UiMenu.open = false;
            TTUIPage.ShowPage<UIGameMenuPage>(UiMenu);
            int Player = GameManager.Instance.Completefile.Player;
            bool Next = false;
            do
            {
                Player = (Player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (GameManager.Instance.Completefile.Playeinfo[Player].AI)
                {
                    MapGenerator.Instance.PlayerMap(Player);
                    Next = true;
                }
                else
                {
                    StartCoroutine(MapGenerator.Instance.RunAITurns());
                    Next = false;
                }
            } while (Next);
        }
    }
    /// <summary>
    /// 回合前处理
    /// </summary>
    /// <param name="player"></param>
    public IEnumerator DealBeforeTurn(int player)
    {
        // Each unit holding skill 7 regains up to 10 HP, capped at its life. For example, HP 25 of
        // 30 gains 5, and HP 10 of 30 gains 10. A unit already at full HP is skipped.
        bool healing = false;
        List<int> populations = new List<int>();
        foreach (var i in Players[player].Unit)
        {
            populations.Add(i.UnitInfo.Unit.Population);
            foreach (var j in i.UnitInfo.Unit.SKill)
            {
                if (j == 7)
                {
                    healing = true;
                    if (i.UnitInfo.Unit.HP != i.UnitInfo.Unit.life)
                    {
                        if (i.UnitInfo.Unit.HP + 10 >= i.UnitInfo.Unit.life)
                        {
                            i.UnitInfo.AddHp(i.UnitInfo.Unit.life - i.UnitInfo.Unit.HP);
                        }
                        else
                        {
                            i.UnitInfo.AddHp(10);
                        }
                    }
                }
            }
        }
        // Pauses 2 seconds only when some unit had skill 7 and the current player is human, so the
        // heal can be seen before the turn moves on.
        if (healing && !GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
        {
            yield return new WaitForSeconds(2);
        }
    }
    /// <summary>
    /// 删除单位
    /// </summary>
    /// <param name="player"></param>
    public void DeleteUnit(int player)
    {
        // Upkeep for using more population than the cap. The excess ActualPopulation − Population
        // sets the rate per point: 1–5→3, 6–10→4, 11–15→5, above 15→6. For example, an excess of 7
        // costs 7×4 = 28 gold. If gold covers it, the player pays once. If not, the unit with the
        // largest population is destroyed and the check runs again.
        bool Delete = false;
        List<int> populations = new List<int>();
        // Deleted units are counted by Unit.ID in four slots, so this relies on unit IDs being 0
        // to 3; the array is what UIUnitDeletePage receives.
        int[] unitNumber = new int[4] { 0, 0, 0, 0 };
        foreach (var i in Players[player].Unit)
        {
            populations.Add(i.UnitInfo.Unit.Population);
        }
        do
        {
            Delete = false;
            int overPopulation = GameManager.Instance.Completefile.Playeinfo[player].ActualPopulation - GameManager.Instance.Completefile.Playeinfo[player].Population;
            if (overPopulation > 0)
            {
                int upkeep = 0;
                if (overPopulation >= 1 && overPopulation <= 5)
                {
                    upkeep = 3;
                }
                else if (overPopulation >= 6 && overPopulation <= 10)
                {
                    upkeep = 4;
                }
                else if (overPopulation >= 11 && overPopulation <= 15)
                {
                    upkeep = 5;
                }
                else if (overPopulation > 15)
                {
                    upkeep = 6;
                }
                if (GameManager.Instance.Completefile.Playeinfo[player].Gold - overPopulation * upkeep >= 0)
                {
                    GameManager.Instance.Completefile.Playeinfo[player].Gold -= overPopulation * upkeep;
                    if (!GameManager.Instance.Completefile.Playeinfo[player].AI)
                    {
                        TTUIPage.ShowPage<UIGameMenuInfoPage>();
                    }
                }
                else
                {
                    // populations runs parallel to Players[player].Unit. DestroyUnit removes the
                    // unit from that list and RemoveAt below removes its entry, which keeps both
                    // aligned. The strict < picks the first unit when several tie for largest.
                    int largest = 0;
                    int largestPopulation = 0;
                    for (int i = 0; i < populations.Count; i++)
                    {
                        if (largestPopulation < populations[i])
                        {
                            largest = i;
                            largestPopulation = populations[i];
                        }
                    }
                    Debug.Log(Players[player].Unit[largest].UnitInfo.Unit.ID);
                    unitNumber[Players[player].Unit[largest].UnitInfo.Unit.ID]++;
                    // DestroyUnit lowers ActualPopulation by the unit's population, so each
                    // deletion shrinks the excess before the next pass. Upkeep is never charged
                    // after a unit has been deleted in the same call.
                    DestroyUnit(Players[player].Unit[largest].UnitInfo);
                    populations.RemoveAt(largest);
                    Delete = true;
                }

            }

        } while (Delete);
        // The deletion summary page is shown only to a human player, and only when at least one
        // slot counted a deletion.
        if (!GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            foreach (var j in unitNumber)
            {
                if (j != 0)
                {
                    TTUIPage.ShowPage<UIUnitDeletePage>(unitNumber);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 下一位置
    /// </summary>
    /// <param name="player"></param>
    public IEnumerator AddNext(int player)
    {
        // Waits one frame before paying out. An AI seat spends one policy point first, if it has
        // any.
        Debug.Log("前");
        yield return null;
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
        {
            AddPolicy(player);
        }
        // A round is counted each time play wraps back to seat 0. Passing round 70 grants
        // achievement 8. In Dominate mode, reaching Roundlimit + 1 shows the end page and
        // StopAllCoroutines halts every coroutine on this component, including the Next that
        // started this one.
        if (player == 0)
        {
            GameManager.Instance.Completefile.GameSettings.Round++;
            if (GameManager.Instance.Completefile.GameSettings.Round > 70)
            {
                Instance.AddAchievement(8);
            }
            if (GameManager.Instance.Completefile.GameSettings.Round == Roundlimit + 1 && GameManager.Instance.Completefile.GameSettings.GameMode == GameMode.Dominate)
            {
                TinyTeam.UI.TTUIPage.ShowPage<UIGameEndPage>();
                StopAllCoroutines();
                yield return 0;
            }
        }

        // Skill tree income: Skil_1[1] gives a flat 3 gold. Skil_1[6] gives half of the free
        // population, rounded by Mathf.RoundToInt, which rounds .5 to the even number. For
        // example, 7 free gives 3.5→4 and 5 free gives 2.5→2.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_1[1])
        {
            AddGold(3, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
        }
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_1[6])
        {
            AddGold(Mathf.RoundToInt((GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population - GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].ActualPopulation) * 0.5f), GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
        }
        // Every seat earns 1 research point at the start of its turn, on top of what its buildings
        // add below.
        SetAddResearchNumber(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
        // Per city: an AI seat gets difficulty gold (1, 2 or 3 for difficulties 2, 3, 4) even for
        // a city in riot, then the riot countdown runs, then income is paid if the city is not in
        // riot.
        foreach (var i in Players[player].City)
        {
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
            {
                switch (GameManager.Instance.Completefile.GameSettings.GameDifficulty)
                {
                    case 2:
                        AddGold(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                        break;
                    case 3:
                        AddGold(2, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                        break;
                    case 4:
                        AddGold(3, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                        break;
                }
            }
            // Each turn of riot lowers RtotTime by one. Only an exact hit on zero ends the riot,
            // which resets the city to the template of its current Camp.
            if (i.CityInfo.info.Riot)
            {
                i.CityInfo.info.RtotTime--;
                if (i.CityInfo.info.RtotTime == 0)
                {
                    i.CityInfo.info.Riot = false;
                    i.CityInfo.info.PreviousCamp = -1;
                    i.CityInfo.info.Havecity = -1;
                    //恢复原始建筑和等级
                    i.CityInfo.info.Unlocklevel = new List<int>(GameHelper.Instance.CityTybe.CityList[i.CityInfo.info.Camp].Unlocklevel);
                    i.CityInfo.info.Buildinglist = new List<GameData.Buildinglist>(GameHelper.Instance.CityTybe.CityList[i.CityInfo.info.Camp].Buildinglist);
                    foreach (var j in GameHelper.Instance.CityTybe.CityList)
                    {
                        if (j.Camp == i.CityInfo.info.Camp)
                        {
                            List<int> NewBuildings = new List<int>();
                            foreach (var q in j.Buildinglist)
                            {
                                foreach (var k in q.Building)
                                {
                                    NewBuildings.Add(k);
                                }
                            }
                            // First removes every building not present in the camp template; k--
                            // after RemoveAt keeps the index on the element that shifted into
                            // place.
                            for (int k = 0; k < i.CityInfo.info.Buildings.Count; k++)
                            {
                                if (!NewBuildings.Contains(i.CityInfo.info.Buildings[k]))
                                {
                                    i.CityInfo.info.Buildings.RemoveAt(k);
                                    k--;
                                }
                            }
                            // Then removes every building whose id is one of the listed ones. Ids
                            // not listed here, such as 2, survive and are credited below.
                            for (int k = 0; k < i.CityInfo.info.Buildings.Count; k++)
                            {
                                switch (i.CityInfo.info.Buildings[k])
                                {
                                    case 0:
                                    case 6:
                                    case 15:
                                        i.CityInfo.info.Buildings.RemoveAt(k);
                                        k--;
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
                                        i.CityInfo.info.Buildings.RemoveAt(k);
                                        k--;
                                        break;
                                    case 14:
                                        i.CityInfo.info.Buildings.RemoveAt(k);
                                        k--;
                                        break;
                                }
                            }
                            break;
                        }
                    }
                    // The city loses a grade, then population is re-credited for the surviving
                    // buildings using the GetCampAt table, and CityGetPopulation is added through
                    // AddPopulation for the current seat's camp before the tile is re-activated.
                    i.CityInfo.DownGrade();
                    foreach (var k in i.CityInfo.info.Buildings)
                    {
                        switch (k)
                        {
                            case 15:
                            case 0:
                            case 6:
                                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(i.CityInfo.info.Camp)].Population += 2;
                                break;
                            case 14:
                                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(i.CityInfo.info.Camp)].Population += 1;
                                break;
                        }
                    }
                    AddPopulation(Instance.CityGetPopulation(i.CityInfo), GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                    i.CityInfo.Activation(i.CityInfo.Tile.Activation);
                }
            }
            // Base income for a city not in riot is gold = Grade + 1. The building flags below add
            // more. For example, a grade 2 city with library and building 7, whose owner holds
            // Skil_1[0], gets 3 + 2 + 1 = 6 gold and 1 crystal.
            if (!i.CityInfo.info.Riot)
            {
                bool royal_Palace = false;
                bool Library = false;
                bool School = false;
                bool International_Stock_Exchange = false;
                bool Imperial_News_Station = false;
                bool Universal_Theater = false;
                bool Hall_of_Sciences = false;

                foreach (var j in i.CityInfo.info.Buildings)
                {
                    switch (j)
                    {
                        case 0:
                            royal_Palace = true;
                            break;
                        case (int)GameData.Building.library:
                            Library = true;
                            break;
                        case (int)GameData.Building.school:
                            School = true;
                            break;
                        case 7:
                            International_Stock_Exchange = true;
                            break;
                        case 13:
                            Imperial_News_Station = true;
                            break;
                        case 14:
                            Universal_Theater = true;
                            break;
                        case 15:
                            Hall_of_Sciences = true;
                            break;
                    }
                }
                int gold = i.CityInfo.info.Grade + 1;
                int crystal = 0;
                if (Library)
                {
                    gold += 2;
                }
                if (International_Stock_Exchange)
                {
                    crystal += 1;
                }
                // Building 13 adds 2 research and 1 crystal. School and building 15 each add 1
                // research through SetAddResearchNumber, which can also grant policy points in the
                // same turn.
                if (Imperial_News_Station)
                {
                    SetAddResearchNumber(2, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                    crystal += 1;
                }
                if (Universal_Theater)
                {
                    gold += 2;
                }
                if (School)
                {
                    SetAddResearchNumber(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);

                }
                if (Hall_of_Sciences)
                {
                    SetAddResearchNumber(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_1[0])
                {
                    gold += 1;
                }
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_1[5] && i.CityInfo.info.Grade >= 2)
                {
                    gold += 3;
                }
                // Skil_2[5] on a city of grade 3 or more gives 1 crystal, or 2 gold plus 1 crystal
                // when the city's camp is Spright.
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[5] && i.CityInfo.info.Grade >= 3)
                {
                    if (i.CityInfo.info.Camp != (int)Camps.Spright)
                    {
                        crystal += 1;
                    }
                    else
                    {
                        gold += 2;
                        crystal += 1;
                    }
                }
                // Skil_2[2] gives 2 gold for a mechanical-camp city; otherwise it gives 1 gold
                // when GridMap.GetUnitZ returns true for this city's camp and tile position.
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[2] && i.CityInfo.info.Camp == (int)Camps.mechanical)
                {
                    gold += 2;
                }
                else if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[2] && MapGenerator.Instance.GridMap.GetUnitZ(i.CityInfo.info.Camp, i.GetComponent<Tile>().Position))
                {
                    gold += 1;
                }

                AddGold(gold, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                AddCrystal(crystal, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                // After paying out, the city is marked unused and shows the first round sprite. A
                // city in riot is marked used, and its owner sees the second sprite only if that
                // owner is human.
                i.CityInfo.info.use = false;
                i.CityInfo.Round.sprite = GameHelper.Instance.GameSprites.Map.CityRound[0];
            }
            else
            {
                i.CityInfo.info.use = true;
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(i.CityInfo.info.Camp)].AI)
                {
                    i.CityInfo.Round.sprite = GameHelper.Instance.GameSprites.Map.CityRound[1];
                }
            }
        }
        // Every unit on the map regains counterattack unless it holds skill 4, so an enemy's
        // counters are restored at each turn change, not only the incoming seat's.
        foreach (var i in MapGenerator.Instance.GridMap.Unit)
        {
            if (!i.UnitInfo.Unit.SKill.Contains(4))
            {
                i.UnitInfo.Unit.Counterattack = true;
            }
        }
        foreach (var i in Players[player].Unit)
        {
            if (!i.UnitInfo.Unit.SKill.Contains(4))
            {
                i.UnitInfo.Unit.Counterattack = true;
            }
            // Per-turn reset for the incoming seat's units: not yet attacked, mobile, and
            // MovingForc refilled from Mobile. Status effects below may override this.
            i.UnitInfo.Unit.ISAttack = false;
            i.UnitInfo.Unit.IsMobile = true;
            i.UnitInfo.Unit.MovingForc = i.UnitInfo.Unit.Mobile;
            // Status timers count down and are removed on reaching exactly zero; j-- keeps the
            // loop on the element that shifted down after removal.
            for (int j = 0; j < i.UnitInfo.Unit.Status.Count; j++)
            {
                i.UnitInfo.Unit.Status[j].Time--;
                if (i.UnitInfo.Unit.Status[j].Time == 0)
                {
                    i.UnitInfo.Unit.Status.RemoveAt(j);
                    j--;
                }
            }
            // Remaining statuses are applied after the reset, in list order. Type 1 sets
            // MovingForc to 1. Type 2 zeroes it, blocks counter and movement, and marks the unit
            // frozen. Type 3 zeroes it and blocks movement. Type 11 only blocks counter. A later
            // entry can override an earlier one, so [2, 1] ends with MovingForc 1.
            var frozen = false;
            foreach (var j in i.UnitInfo.Unit.Status)
            {
                switch (j.Tybe)
                {
                    case 1:
                        i.UnitInfo.Unit.MovingForc = 1;
                        break;
                    case 2:
                        i.UnitInfo.Unit.MovingForc = 0;
                        i.UnitInfo.Unit.Counterattack = false;
                        i.UnitInfo.Unit.IsMobile = false;
                        frozen = true;
                        break;
                    case 3:
                        i.UnitInfo.Unit.MovingForc = 0;
                        i.UnitInfo.Unit.IsMobile = false;
                        break;
                    case 11:
                        i.UnitInfo.Unit.Counterattack = false;
                        break;
                    default:
                        break;
                }
            }
            // Outline follows the result. MovingForc > 0 with the frozen mark gives Frozen.
            // Otherwise a human's unit gets Initial, or NoMoving when it cannot move. AI units'
            // outlines are only changed in the frozen case.
            if (i.UnitInfo.Unit.MovingForc > 0)
            {
                if (frozen)
                {
                    if (i.UnitInfo.Unit.Outline != Outline.Frozen)
                    {
                        i.UnitInfo.Outline(Outline.Frozen);
                    }
                }
                else
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(i.UnitInfo.Unit.Camp)].AI)
                {
                    i.UnitInfo.Outline(Outline.Initial);
                }

            }
            else
            if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(i.UnitInfo.Unit.Camp)].AI)
            {
                i.UnitInfo.Outline(Outline.NoMoving);

            }
        }
        // Farmland pays 1 gold per tile only when this seat's camp is 0 and Skil_1[4] is held. The
        // loop variable is only used as a counter.
        int camp = GameManager.Instance.Completefile.Playeinfo[player].Camp;
        foreach (var i in Players[player].Farmland)
        {
            if (camp == 0)
            {
                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[4])
                {
                    AddGold(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
            }
        }
        // Each gold mine pays 2 gold, or 3 with Skil_1[2]; each crystal mine pays 1 crystal, or 2
        // with Skil_1[3]. The money goes to the current seat's camp through AddGold and
        // AddCrystal.
        foreach (var i in Players[player].GoldMine)
        {
            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[2])
            {
                AddGold(3, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
            }
            else
            {
                AddGold(2, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
            }
        }
        foreach (var i in Players[player].CrystalMine)
        {
            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[3])
            {
                AddCrystal(2, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
            }
            else
            {
                AddCrystal(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
            }
        }
    }
    /// <summary>
    /// 添加政策
    /// </summary>
    public void AddPolicy(int player)
    {
        // Spends exactly one unassigned policy point at random for a seat, even when several are
        // unspent. Candidates are every node not yet owned whose prerequisite holds in each of the
        // three trees: nodes 0 and 1 are always open, 2 and 3 need node 0, 4 needs node 0 or 1,
        // and 5 and 6 need node 1.
        if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned > 0)
        {
            List<PolicyChoice> choices = new List<PolicyChoice>();
            //Skil_1
            for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1.Length; i++)
            {
                if (!GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[i])
                {
                    switch (i)
                    {
                        case 0:
                        case 1:
                            choices.Add(new PolicyChoice(1, i));
                            break;
                        case 2:
                        case 3:
                            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[0] == true)
                            {
                                choices.Add(new PolicyChoice(1, i));
                            }
                            break;
                        case 4:
                            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[0] == true || GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[1] == true)
                            {
                                choices.Add(new PolicyChoice(1, i));
                            }
                            break;
                        case 5:
                        case 6:
                            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[1] == true)
                            {
                                choices.Add(new PolicyChoice(1, i));
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            //Skil_2
            for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2.Length; i++)
            {
                if (!GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[i])
                {

                    switch (i)
                    {
                        case 0:
                        case 1:
                            choices.Add(new PolicyChoice(2, i));
                            break;
                        case 2:
                        case 3:
                            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[0] == true)
                            {
                                choices.Add(new PolicyChoice(2, i));
                            }
                            break;
                        case 4:
                            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[0] == true || GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[1] == true)
                            {
                                choices.Add(new PolicyChoice(2, i));
                            }
                            break;
                        case 5:
                        case 6:
                            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[1] == true)
                            {
                                choices.Add(new PolicyChoice(2, i));
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            //Skil_3
            for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3.Length; i++)
            {
                if (!GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[i])
                {

                    switch (i)
                    {
                        case 0:
                        case 1:
                            choices.Add(new PolicyChoice(3, i));
                            break;
                        case 2:
                        case 3:
                            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[0] == true)
                            {
                                choices.Add(new PolicyChoice(3, i));
                            }
                            break;
                        case 4:
                            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[0] == true || GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[1] == true)
                            {
                                choices.Add(new PolicyChoice(3, i));
                            }
                            break;
                        case 5:
                        case 6:
                            if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[1] == true)
                            {
                                choices.Add(new PolicyChoice(3, i));
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            // With every open node already taken the point stays unspent; Random.Range(int, int)
            // excludes the upper bound, so the pick is 0..Count−1.
            if (choices.Count == 0)
            {
                return;
            }
            int randomIndex = UnityEngine.Random.Range(0, choices.Count);
            switch (choices[randomIndex].tree)
            {
                case 1:
                    // The prerequisite is tested again before the node is set, so a candidate that
                    // fails it leaves NotAssigned unchanged.
                    if (!GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[choices[randomIndex].id])
                    {
                        switch (choices[randomIndex].id)
                        {
                            case 0:
                            case 1:
                                GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[choices[randomIndex].id] = true;
                                GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                break;
                            case 2:
                            case 3:
                                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[0] == true)
                                {
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[choices[randomIndex].id] = true;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                }
                                break;
                            // Taking Skil_1[4] also credits one Population per farmland already
                            // held. This pairs with the city-independent farm rule in Occupy,
                            // which takes 2 Population instead of 1 from an owner holding this
                            // node.
                            case 4:
                                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[0] == true || GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[1] == true)
                                {
                                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population += Instance.Players[GameManager.Instance.CurrentPlayer()].Farmland.Count;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[choices[randomIndex].id] = true;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                }
                                break;
                            case 5:
                            case 6:
                                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[1] == true)
                                {
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_1[choices[randomIndex].id] = true;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case 2:
                    if (!GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[choices[randomIndex].id])
                    {
                        switch (choices[randomIndex].id)
                        {
                            case 0:
                            case 1:
                                GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[choices[randomIndex].id] = true;
                                GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                break;
                            case 2:
                            case 3:
                                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[0] == true)
                                {
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[choices[randomIndex].id] = true;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                }
                                break;
                            case 4:
                                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[0] == true || GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[1] == true)
                                {
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[choices[randomIndex].id] = true;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                }
                                break;
                            case 5:
                            case 6:
                                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[1] == true)
                                {
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_2[choices[randomIndex].id] = true;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case 3:
                    if (!GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[choices[randomIndex].id])
                    {
                        switch (choices[randomIndex].id)
                        {
                            // Skil_3[0] adds a flat 3 Population to the current seat when taken.
                            case 0:
                                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population += 3;
                                GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[choices[randomIndex].id] = true;
                                GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;

                                break;
                            case 1:
                                GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[choices[randomIndex].id] = true;
                                GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                break;
                            case 2:
                            case 3:
                                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[0] == true)
                                {
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[choices[randomIndex].id] = true;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                }
                                break;
                            case 4:
                                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[0] == true || GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[1] == true)
                                {
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[choices[randomIndex].id] = true;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                }
                                break;
                            case 5:
                                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[1] == true)
                                {
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[choices[randomIndex].id] = true;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                }
                                break;
                            // Skil_3[6] gives skill 15 to every unit of the current seat that
                            // lacks it; units gained later do not receive it here.
                            case 6:
                                if (GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[1] == true)
                                {
                                    foreach (var i in Instance.Players[GameManager.Instance.CurrentPlayer()].Unit)
                                    {
                                        bool have = false;
                                        foreach (var j in i.UnitInfo.Unit.SKill)
                                        {
                                            if (j == 15)
                                            {
                                                have = true;
                                            }
                                        }
                                        if (!have)
                                        {
                                            i.UnitInfo.Unit.SKill.Add(15);
                                        }
                                    }
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.Skil_3[choices[randomIndex].id] = true;
                                    GameManager.Instance.Completefile.Playeinfo[player].SkillTree.NotAssigned -= 1;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// 获得胜利点数
    /// </summary>
    /// <param name="camp"></param>
    /// <param name="points"></param>
    public void VictoryPoints(int camp, int points)
    {
        // Adds the points to whichever seat owns the camp; pass a negative value to take points
        // away.
        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].VictoryPoints += points;
    }
    /// <summary>
    /// 获得胜利点数
    /// </summary>
    /// <param name="Grade"></param>
    public int GetVictoryPoints(int Grade)
    {
        // A city's victory-point value equals its grade, so taking a grade 3 city moves 3 points.
        return Grade;
    }
    /// <summary>
    /// 占领判定
    /// </summary>
    /// <param name="camp"></param>
    /// <param name="tile"></param>
    /// <param name="resourcePoint"></param>
    public void Occupy(int camp, Tile tile, ResourcePoint resourcePoint)
    {
        // Resource tile capture. The owner is found from tile.MapInfo.Camp and the occupier from
        // camp; without a break the last matching index wins. MapInfo.Camp is only read here, not
        // changed.
        int owner = -1;
        int occupier = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == tile.MapInfo.Camp)
            {
                owner = i;
            }
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == camp)
            {
                occupier = i;
            }
        }
        // An unowned tile is added to the occupier's list for its resource kind and gives 1
        // victory point to the current camp. An unknown kind adds no tile but still gives the
        // point.
        if (owner == -1)
        {
            switch (resourcePoint)
            {
                case ResourcePoint.CrystalMine:
                    Players[occupier].CrystalMine.Add(tile);
                    break;
                case ResourcePoint.Farm:
                    Players[occupier].Farmland.Add(tile);
                    break;
                case ResourcePoint.GoldMine:
                    Players[occupier].GoldMine.Add(tile);
                    break;
                default:
                    break;
            }
            VictoryPoints(GameManager.Instance.CurrentCamp(), 1);
        }
        else
        {
            //删除胜利点数
            if (GameManager.Instance.Completefile.Playeinfo[owner].VictoryPoints > 1)
            {
                // The owner loses a point only while holding more than 1, so this capture never
                // lowers the owner below 1; the occupier always gains 1.
                GameManager.Instance.Completefile.Playeinfo[owner].VictoryPoints -= 1;
            }
            VictoryPoints(camp, 1);
            if (!GameManager.Instance.Completefile.Playeinfo[occupier].AI)
            {
                AudioManager.Instance.PlayNewSound("resource");
            }
            // Each kind moves the tile from the owner's list to the occupier's, matched by
            // Position; a tile not found in the owner's list is not added to the occupier either.
            switch (resourcePoint)
            {
                case ResourcePoint.CrystalMine:
                    if (Players[owner].CrystalMine.Count != 0)
                    {
                        for (int i = 0; i < Instance.Players[owner].CrystalMine.Count; i++)
                        {
                            if (tile.Position == Instance.Players[owner].CrystalMine[i].Position)
                            {
                                Instance.Players[owner].CrystalMine.RemoveAt(i);
                                Instance.Players[occupier].CrystalMine.Add(tile);

                                break;
                            }
                        }
                    }
                    break;
                case ResourcePoint.Farm:
                    if (Players[owner].Farmland.Count != 0)
                    {
                        for (int i = 0; i < Instance.Players[owner].Farmland.Count; i++)
                        {
                            if (tile.Position == Instance.Players[owner].Farmland[i].Position)
                            {
                                // Losing a farm costs the owner 1 Population, or 2 when the owner
                                // holds Skil_1[4]. The occupier's Population is not raised here.
                                if (GameManager.Instance.Completefile.Playeinfo[owner].SkillTree.Skil_1[4])
                                {
                                    GameManager.Instance.Completefile.Playeinfo[owner].Population -= 2;
                                }
                                else
                                {
                                    GameManager.Instance.Completefile.Playeinfo[owner].Population -= 1;
                                }
                                Instance.Players[owner].Farmland.RemoveAt(i);
                                Instance.Players[occupier].Farmland.Add(tile);

                                break;
                            }
                        }
                    }
                    break;
                case ResourcePoint.GoldMine:
                    if (Players[owner].GoldMine.Count != 0)
                    {
                        for (int i = 0; i < Instance.Players[owner].GoldMine.Count; i++)
                        {
                            if (tile.Position == Instance.Players[owner].GoldMine[i].Position)
                            {
                                Instance.Players[owner].GoldMine.RemoveAt(i);
                                Instance.Players[occupier].GoldMine.Add(tile);
                                break;
                            }
                        }
                    }

                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// 城市占领判定
    /// </summary>
    /// <param name="camp"></param>
    /// <param name="cityInfo"></param>
    public void Occupy(int camp, CityInfo cityInfo)
    {
        // City capture. The owner is the first seat whose camp matches the city's current Camp,
        // and -1 means the city is neutral.
        int owner = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == cityInfo.info.Camp)
            {
                owner = i;
                break;
            }
        }
        if (owner == -1)
        {
            // Neutral city: it takes the template lists of the capturing camp (CityList is indexed
            // by the camp id), switches Camp and re-initialises. The current seat gets 1 victory
            // point, plus 1 gold with Skil_2[0]. A human also gets the unit page, the capture
            // sound and the Occupied buff on the tile.
            cityInfo.info.Unlocklevel = new List<int>(GameHelper.Instance.CityTybe.CityList[camp].Unlocklevel);
            cityInfo.info.Buildinglist = new List<Buildinglist>(GameHelper.Instance.CityTybe.CityList[camp].Buildinglist);
            cityInfo.info.Buildings = new List<int>(GameHelper.Instance.CityTybe.CityList[camp].Buildings);
            cityInfo.info.Camp = camp;
            cityInfo.Init(true);
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[0])
            {
                Instance.AddGold(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
            }
            GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].VictoryPoints++;
            if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
            {
                TinyTeam.UI.TTUIPage.ShowPage<UIGameUnitPage>();
                AudioManager.Instance.PlayNewSound("cityoccupied");
                MapGenerator.Instance.GridMap.initBuff(0, cityInfo.Tile.Position, Buff.Occupied);
            }
        }
        else
        {
            if (Instance.Players[owner].City.Count != 0)
            {
                for (int i = 0; i < Instance.Players[owner].City.Count; i++)
                {
                    // The city is found in the owner's list by info.id and removed. Then
                    // grade-valued victory points move: the owner loses them only if holding
                    // strictly more, and the occupier always gains them. For example, an owner
                    // with 3 points losing a grade 3 city keeps 3.
                    if (cityInfo.info.id == Instance.Players[owner].City[i].CityInfo.info.id)
                    {
                        Instance.Players[owner].City.RemoveAt(i);
                        if (GameManager.Instance.Completefile.Playeinfo[owner].VictoryPoints > GetVictoryPoints(cityInfo.info.Grade))
                        {
                            GameManager.Instance.Completefile.Playeinfo[owner].VictoryPoints -= GetVictoryPoints(cityInfo.info.Grade);
                        }
                        VictoryPoints(camp, GetVictoryPoints(cityInfo.info.Grade));
                        // Retaking a city in riot by the camp recorded in Havecity returns it
                        // without riot handling. Camp switches, riot clears, the tile is
                        // refreshed, and a human gets UIRecoveryPage to restore it.
                        if (camp == cityInfo.info.Havecity && cityInfo.info.Riot)
                        {
                            cityInfo.info.PreviousCamp = cityInfo.info.Camp;
                            cityInfo.info.Camp = camp;
                            cityInfo.info.Riot = false;
                            cityInfo.Init(true);
                            cityInfo.Activation(cityInfo.Tile.Activation);
                            //恢复原先的社会管理和原有的建筑
                            if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].AI)
                            {
                                TinyTeam.UI.TTUIPage.ShowPage<UIRecoveryPage>(cityInfo);
                            }
                        }
                        else
                        {
                            // Human active seat: the old camp is stored in PreviousCamp, Havecity
                            // keeps the first owner across chained riots, Camp switches, and
                            // UIIsRiotPage takes over. The break leaves the city loop at once,
                            // skipping the activation, defeat check and Init below.
                            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI != true)
                            {
                                int oldCamp = cityInfo.info.Camp;
                                cityInfo.info.PreviousCamp = oldCamp;
                                if (cityInfo.info.Riot == false)
                                {
                                    cityInfo.info.Havecity = oldCamp;
                                }
                                cityInfo.info.Camp = camp;
                                TinyTeam.UI.TTUIPage.ShowPage<UIIsRiotPage>(cityInfo);
                                break;
                            }
                            else
                            {
                                // AI capture: a riot of 1 turn by default. Skil_2[0] pays 3 gold,
                                // or 6 with Skil_2[1]. Skil_2[4] removes the riot turn, and for
                                // the ghost camp also spawns riot ghosts on the tile.
                                int oldCamp = cityInfo.info.Camp;
                                cityInfo.info.PreviousCamp = oldCamp;
                                if (cityInfo.info.Riot == false)
                                {
                                    cityInfo.info.Havecity = oldCamp;
                                }
                                bool wasRiot = cityInfo.info.Riot;
                                int riotTime = 1;

                                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[0])
                                {
                                    if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[1])
                                    {
                                        Instance.AddGold(6, camp);
                                    }
                                    else
                                    {
                                        Instance.AddGold(3, camp);
                                    }
                                }
                                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[4])
                                {
                                    riotTime -= 1;
                                    if (GameManager.Instance.CurrentCamp() == (int)Camps.ghost)
                                    {
                                        MapGenerator.Instance.GridMap.SpawnRiotGhosts(cityInfo.Tile.Position);
                                    }
                                }
                                // With no riot turns left, the city is absorbed at once: template
                                // lists for the new camp, buildings stripped as at riot end,
                                // DownGrade. Buildings and base population are deducted only if
                                // the city was not already in riot, because a riot already took
                                // them away.
                                cityInfo.info.RtotTime = riotTime;
                                //恢复原始建筑和等级
                                if (cityInfo.info.RtotTime <= 0)
                                {
                                    cityInfo.info.Riot = false;
                                    //原始属性的重组
                                    cityInfo.info.Unlocklevel = new List<int>(GameHelper.Instance.CityTybe.CityList[camp].Unlocklevel);
                                    cityInfo.info.Buildinglist = new List<Buildinglist>(GameHelper.Instance.CityTybe.CityList[camp].Buildinglist);
                                    if (!wasRiot)
                                    {
                                        foreach (var i2 in GameHelper.Instance.CityTybe.CityList)
                                        {
                                            if (i2.Camp == camp)
                                            {
                                                List<int> NewBuildings = new List<int>();
                                                foreach (var j in i2.Buildinglist)
                                                {
                                                    foreach (var k in j.Building)
                                                    {
                                                        NewBuildings.Add(k);
                                                    }
                                                }
                                                for (int k = 0; k < cityInfo.info.Buildings.Count; k++)
                                                {
                                                    if (!NewBuildings.Contains(cityInfo.info.Buildings[k]))
                                                    {
                                                        cityInfo.info.Buildings.RemoveAt(k);
                                                        k--;
                                                    }
                                                }
                                                for (int k = 0; k < cityInfo.info.Buildings.Count; k++)
                                                {
                                                    switch (cityInfo.info.Buildings[k])
                                                    {
                                                        case 0:
                                                        case 6:
                                                        case 15:
                                                            // cityInfo.info.Camp still holds the old camp here,
                                                            // since the new camp is only assigned after this
                                                            // block, so these deductions fall on the losing
                                                            // seat.
                                                            GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(cityInfo.info.Camp)].Population -= 2;
                                                            cityInfo.info.Buildings.RemoveAt(k);
                                                            k--;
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
                                                            cityInfo.info.Buildings.RemoveAt(k);
                                                            k--;
                                                            break;
                                                        case 14:
                                                            GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(cityInfo.info.Camp)].Population -= 1;
                                                            cityInfo.info.Buildings.RemoveAt(k);
                                                            k--;
                                                            break;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                        //人口的减去
                                        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(cityInfo.info.Camp)].Population -= Instance.CityGetPopulation(cityInfo);
                                    }
                                    cityInfo.DownGrade();
                                }
                                else
                                {
                                    // Otherwise the city enters riot. On the first riot the old
                                    // owner loses the population its buildings and the city itself
                                    // gave, using the GetCampAt table and CityGetPopulation.
                                    cityInfo.info.Riot = true;
                                    if (!wasRiot)
                                    {
                                        foreach (var i2 in cityInfo.info.Buildings)
                                        {
                                            switch (i2)
                                            {
                                                case 15:
                                                case 0:
                                                case 6:
                                                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(cityInfo.info.Camp)].Population -= 2;
                                                    break;
                                                case 14:
                                                    GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(cityInfo.info.Camp)].Population -= 1;
                                                    break;
                                            }
                                        }
                                        //人口的减去
                                        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(cityInfo.info.Camp)].Population -= Instance.CityGetPopulation(cityInfo);
                                    }
                                }
                                // Camp changes only after all deductions above, which depend on it
                                // still naming the previous owner.
                                cityInfo.info.Camp = camp;
                            }
                            // After an AI capture the tile is re-activated. If the owner has no
                            // cities left, its camp is recorded as defeated and the end page opens
                            // before the city is re-initialised.
                            cityInfo.Activation(cityInfo.Tile.Activation);
                            if (Instance.Players[owner].City.Count == 0)
                            {
                                Instance.DefeatedCamp = GameManager.Instance.Completefile.Playeinfo[owner].Camp;
                                TinyTeam.UI.TTUIPage.ShowPage<UIGameEndPage>();
                            }

                            cityInfo.Init(true);
                        }
                        break;
                    }
                }
            }
        }

    }
    /// <summary>
    /// 虚拟资源
    /// </summary>
    public void InitVirtualResources()
    {
        // Snapshot of the current seat's resources for SimulateCity. Call this first, since the
        // simulation reads only these copies and never the live Playeinfo.
        VirtualGold = GetGold();
        VirtualCrystal = GetCrystal();
        PopulationDifference = GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population;
        ActualPopulation = GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].ActualPopulation;
    }
    /// <summary>
    /// 模拟城市
    /// </summary>
    /// <param name="CityInfo"></param>
    /// <returns></returns>
    public Ai_back_init SimulateCity(CityInfo CityInfo)
    {
        // Lists what a city could build and train with the virtual budget. Buildings come from
        // every unlocked grade tier j < Grade, which needs at least Grade entries in Buildinglist.
        // A building is offered if it is not built and its gold price is strictly below
        // VirtualGold; crystal is not checked for buildings.
        Ai_back_init result = new Ai_back_init();
        //按照城市等级遍历建筑
        bool built = false;
        for (int j = 0; j < CityInfo.info.Grade; j++)
        {
            for (int i = 0; i < CityInfo.info.Buildinglist[j].Building.Count; i++)
            {
                built = false;
                bool isLibrary = false;
                bool isSchool = false;
                bool haveLibrary = false;
                bool haveSchool = false;
                //判断是否已经建造
                foreach (var k in CityInfo.info.Buildings)
                {
                    if (k == CityInfo.info.Buildinglist[j].Building[i])
                    {
                        built = true;
                    }
                    // isLibrary and isSchool are set inside the loop over built buildings, so with
                    // an empty Buildings list they stay false and the pairing rule below is not
                    // applied.
                    if (CityInfo.info.Buildinglist[j].Building[i] == (int)GameData.Building.library)
                    {
                        isLibrary = true;
                    }
                    if (CityInfo.info.Buildinglist[j].Building[i] == (int)GameData.Building.school)

                    {
                        isSchool = true;
                    }

                }
                if (!built)
                {
                    if (isLibrary || isSchool)
                    {
                        foreach (var k in CityInfo.info.Buildings)
                        {
                            if (k == (int)GameData.Building.school)

                            {
                                haveLibrary = true;

                            }
                            if (k == (int)GameData.Building.library)
                            {
                                haveSchool = true;

                            }
                        }
                        // The test is an exclusive or, so a library or school candidate is skipped
                        // whenever exactly one of the two is already built. Neither or both built
                        // lets it through.
                        if (haveSchool && !haveLibrary || !haveSchool && haveLibrary)
                        {
                            continue;
                        }
                    }

                    if (GameHelper.Instance.Price(CityInfo.info.Buildinglist[j].Building[i], CityInfo).Gold < VirtualGold)
                    {
                        result.PutUp.Add(CityInfo.info.Buildinglist[j].Building[i]);
                        result.PutUpPriority.Add(GameHelper.Instance.CityTybe.CityPriority[CityInfo.info.Buildinglist[j].Building[i]]);
                    }
                }

            }

        }
        //等级可训练的兵种列表
        int unitID = 0;
        // Units: each Unlocklevel entry the grade reaches is priced with a running unitID, which
        // counts only unlocked entries. A unit is offered if gold, crystal and free population
        // (PopulationDifference − ActualPopulation) all cover it. Its key is Camp × 4 + ID; for
        // example, camp 2 and ID 1 give 9.
        for (int i = 0; i < CityInfo.info.Unlocklevel.Count; i++)
        {
            if (CityInfo.info.Grade >= CityInfo.info.Unlocklevel[i])
            {
                InitUnit initUnit = GameHelper.Instance.Price(false, unitID, i, CityInfo);
                unitID++;
                if (VirtualGold >= initUnit.Gold && VirtualCrystal >= initUnit.Crystal && PopulationDifference - ActualPopulation >= initUnit.Population)
                {
                    result.Training.Add(CityInfo.info.Camp * 4 + initUnit.ID);
                    result.TrainingPriority.Add(GameHelper.Instance.CityTybe.UnitPriority[CityInfo.info.Camp * 4 + initUnit.ID]);
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 获得杀害点数
    /// </summary>
    /// <param name="camp"></param>
    /// <param name="count"></param>
    public void unitVictoryPoints(int camp, int count)
    {
        // Adds to the camp's count of annihilated units; Conversion credits 1 here for each unit
        // it converts.
        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].AnnihilatedUnit += count;
    }
    /// <summary>
    /// 回收
    /// </summary>
    /// <param name="unitInfo"></param>
    public void Recycling(UnitInfo unitInfo)
    {
        // Removes a unit without counting it as lost: population is returned, and the tile is
        // dropped from the owner's list, GridMap.Unit and the UnitZ slot at its position. A melee
        // unit's fifth child is destroyed, then the object goes back through PoolDestroyObject.
        int player = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == unitInfo.Unit.Camp)
            {
                player = i;
            }
        }
        GameManager.Instance.Completefile.Playeinfo[player].ActualPopulation -= unitInfo.Unit.Population;
        Players[player].Unit.Remove(unitInfo.Tile);
        MapGenerator.Instance.GridMap.Unit.Remove(unitInfo.Tile);
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(unitInfo.Tile.Position)] = null;
        if (unitInfo.Unit.Camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
        }
        if (unitInfo.Unit.AttackMode == GameData.AttackMode.Melee && unitInfo.transform.GetChild(4) != null)
        {
            Destroy(unitInfo.transform.GetChild(4).gameObject);
        }
        unitInfo.GetComponent<PoolDestroyObject>().DestroyObject(false, 0f);
    }
    /// <summary>
    /// 销毁单位
    /// </summary>
    /// <param name="unitInfo"></param>
    internal void DestroyUnit(UnitInfo unitInfo)
    {
        // Removes a unit as a loss. Like Recycling it returns population and clears the unit from
        // the board, but it also raises lossUnit, purges the unit from AI bookkeeping and
        // re-enables the collider under it so that tile can be clicked again.
        int player = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == unitInfo.Unit.Camp)
            {
                player = i;
            }
        }
        GameManager.Instance.Completefile.Playeinfo[player].ActualPopulation -= unitInfo.Unit.Population;
        GameManager.Instance.Completefile.Playeinfo[player].lossUnit++;
        Players[player].Unit.Remove(unitInfo.Tile);
        if (unitInfo.Unit.Camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
        }
        // Only a human-owned unit can sit in another seat's AI_Task attack or defense lists, so
        // the purge runs only then. It scans every seat's tasks.
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(unitInfo.Unit.Camp)].AI)
        {
            //删除数值模拟存储的单位的信息
            foreach (var j in GameAI.Instance.AI_Task)
            {
                for (int k = 0; k < j.Attack_City_AI.Count; k++)
                {
                    for (int i = 0; i < j.Attack_City_AI[k].Attack_Units.Count; i++)
                    {
                        if (j.Attack_City_AI[k].Attack_Units[i] == unitInfo)
                        {
                            j.Attack_City_AI[k].Attack_Units.RemoveAt(i);
                        }
                    }
                }
                for (int k = 0; k < j.Defense_City_AI.Count; k++)
                {
                    for (int i = 0; i < j.Defense_City_AI[k].Unit.Count; i++)
                    {
                        if (j.Defense_City_AI[k].Unit[i] == unitInfo)
                        {
                            j.Defense_City_AI[k].Unit.RemoveAt(i);
                        }
                    }
                }

            }
        }
        // The matching ActingUnits slot is set to null instead of removed, so the array keeps its
        // length and the AI's indexes into it stay valid.
        if (GameAI.Instance.ActingUnits != null)
        {
            for (int i = 0; i < GameAI.Instance.ActingUnits.Length; i++)
            {
                if (GameAI.Instance.ActingUnits[i] == unitInfo)
                {
                    GameAI.Instance.ActingUnits[i] = null;
                }
            }
        }

        MapGenerator.Instance.GridMap.Unit.Remove(unitInfo.Tile);
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(unitInfo.Tile.Position)] = null;
        // The collider re-enabled is the city's when a city stands on that position, otherwise the
        // map tile's.
        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(unitInfo.Tile.Position)] != null)
        {
            MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(unitInfo.Tile.Position)].GetComponent<PolygonCollider2D>().enabled = true;
        }
        else
        {
            MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(unitInfo.Tile.Position)].GetComponent<PolygonCollider2D>().enabled = true;
        }
        if (unitInfo.Unit.Camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
        }
        if (unitInfo.Unit.AttackMode == GameData.AttackMode.Melee && unitInfo.transform.GetChild(4) != null)
        {
            Destroy(unitInfo.transform.GetChild(4).gameObject);
        }
        unitInfo.GetComponent<PoolDestroyObject>().DestroyObject(false, 0f);
    }
    /// <summary>
    /// 销毁单位
    /// </summary>
    /// <param name="unitInfo"></param>
    internal void DestroyUnit(int camp, UnitInfo unitInfo)
    {
        // Unlike the other overload, the unit stays on the board: it leaves its owner's list and
        // is then turned by Conversion into a camp-4 unit on the same tile. The camp argument is
        // not read.
        int player = -1;
        for (var i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.Camps[i] == unitInfo.Unit.Camp)
            {
                player = i;
            }
        }
        GameManager.Instance.Completefile.Playeinfo[player].ActualPopulation -= unitInfo.Unit.Population;
        GameManager.Instance.Completefile.Playeinfo[player].lossUnit++;
        Players[player].Unit.Remove(unitInfo.Tile);
        if (unitInfo.Unit.Camp == GameManager.Instance.CurrentCamp() && !GameManager.Instance.Completefile.Playeinfo[player].AI)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
        }
        if (unitInfo.Unit.AttackMode == GameData.AttackMode.Melee)
        {
            Destroy(unitInfo.transform.GetChild(4).gameObject);
        }
        Conversion(4, 0, unitInfo);
    }
    public void DestroyPlayer(int camp)
    {
        // Removes a seat from the match. Its cities are reset, any bubble tied to its units is
        // destroyed, each unit is destroyed, and its resource tiles are released to camp -1 with
        // their banners. Then its index is removed from every parallel list.
        int player = GameManager.Instance.GetPlayerOfCamp(camp);
        for (int i = 0; i < Players[player].City.Count; i++)
        {
            Players[player].City[i].CityInfo.OnReset();
        }
        var unitlist = new List<UnitInfo>();
        foreach (var i in Game.Instance.Players[player].Unit)
        {
            unitlist.Add(i.UnitInfo);
        }
        // The units are copied to an array first because DestroyUnit removes them from
        // Players[player].Unit, which could not be changed while a foreach walks it.
        var arr = unitlist.ToArray();
        for (int i = 0; i < arr.Length; i++)
        {
            for (int j = 0; j < MapGenerator.Instance.GridMap.Bubble.Count; j++)
            {
                Debug.Log(j);
                Debug.Log(MapGenerator.Instance.GridMap.Bubble[j].BubbleInfo.Unit.UnitInfo + " " + arr[i]);
                if (MapGenerator.Instance.GridMap.Bubble[j].BubbleInfo.Unit.UnitInfo == arr[i])
                {
                    MapGenerator.Instance.GridMap.Bubble[j].GetComponent<PoolDestroyObject>().DestroyObject(false, 0f);
                    MapGenerator.Instance.GridMap.Bubble.RemoveAt(j);
                }
            }
            Instance.DestroyUnit(arr[i]);
        }
        for (int j = 0; j < Instance.Players[player].GoldMine.Count; j++)
        {
            Instance.Players[player].GoldMine[j].MapInfo.Camp = -1;
            for (int k = 0; k < MapGenerator.Instance.GridMap.Banner.Count; k++)
            {
                if (MapGenerator.Instance.GridMap.Banner[k].Position == Instance.Players[player].GoldMine[j].Position)
                    MapGenerator.Instance.GridMap.Banner[k].BannerInfo.Init(-1);
            }
        }
        for (int j = 0; j < Instance.Players[player].CrystalMine.Count; j++)
        {
            Instance.Players[player].CrystalMine[j].MapInfo.Camp = -1;
            for (int k = 0; k < MapGenerator.Instance.GridMap.Banner.Count; k++)
            {
                if (MapGenerator.Instance.GridMap.Banner[k].Position == Instance.Players[player].CrystalMine[j].Position)
                    MapGenerator.Instance.GridMap.Banner[k].BannerInfo.Init(-1);
            }
        }
        for (int j = 0; j < Instance.Players[player].Farmland.Count; j++)
        {
            Instance.Players[player].Farmland[j].MapInfo.Camp = -1;
            for (int k = 0; k < MapGenerator.Instance.GridMap.Banner.Count; k++)
            {
                if (MapGenerator.Instance.GridMap.Banner[k].Position == Instance.Players[player].Farmland[j].Position)
                    MapGenerator.Instance.GridMap.Banner[k].GetComponent<BannerInfo>().Init(-1);
            }
        }
        Players.RemoveAt(player);
        // The current camp is captured before removal because removing an index shifts every later
        // seat. For example, with camps [0, 2, 3] and seat 2 (camp 3) current, removing seat 1
        // gives [0, 3] and Player becomes 1.
        int currentCamp = GameManager.Instance.CurrentCamp();
        GameManager.Instance.Completefile.Playeinfo.RemoveAt(player);
        GameAI.Instance.AI_Task.RemoveAt(player);
        // Camps is rebuilt from the remaining Playeinfo entries, so Camps, Players, AI_Task and
        // Playeinfo keep one shared index again.
        GameManager.Instance.Completefile.GameSettings.Camps = new int[GameManager.Instance.Completefile.Playeinfo.Count];
        for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
        {
            GameManager.Instance.Completefile.GameSettings.Camps[i] = GameManager.Instance.Completefile.Playeinfo[i].Camp;
            if (currentCamp == GameManager.Instance.Completefile.Playeinfo[i].Camp)
            {
                GameManager.Instance.Completefile.Player = i;
            }
        }
    }
    /// <summary>
    /// Turns an existing unit into a new unit in place. It is purged from AI bookkeeping the same
    /// way DestroyUnit does, credited to camp as a kill, and its Unit replaced by the
    /// GameHelper.Price result for type 4 with the same inteID.
    /// </summary>
    public void Conversion(int camp, int id, UnitInfo unitInfo)
    {
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(unitInfo.Unit.Camp)].AI)
        {
            //删除数值模拟存储的单位的信息
            foreach (var j in GameAI.Instance.AI_Task)
            {
                for (int k = 0; k < j.Attack_City_AI.Count; k++)
                {
                    for (int i = 0; i < j.Attack_City_AI[k].Attack_Units.Count; i++)
                    {
                        if (j.Attack_City_AI[k].Attack_Units[i] == unitInfo)
                        {
                            j.Attack_City_AI[k].Attack_Units.RemoveAt(i);
                        }
                    }
                }
                for (int k = 0; k < j.Defense_City_AI.Count; k++)
                {
                    for (int i = 0; i < j.Defense_City_AI[k].Unit.Count; i++)
                    {
                        if (j.Defense_City_AI[k].Unit[i] == unitInfo)
                        {
                            j.Defense_City_AI[k].Unit.RemoveAt(i);
                        }
                    }
                }

            }
        }
        if (GameAI.Instance.ActingUnits != null)
        {
            for (int i = 0; i < GameAI.Instance.ActingUnits.Length; i++)
            {
                if (GameAI.Instance.ActingUnits[i] == unitInfo)
                {
                    GameAI.Instance.ActingUnits[i] = null;
                }
            }
        }
        // The camp's animation prefab (every fourth entry of UnitAINM) is attached under the unit
        // as an inactive child named "Anim".
        GameObject Anim = Instantiate(GameHelper.Instance.GameSprites.Map.UnitAINM[4 * camp], unitInfo.transform);
        Anim.name = "Anim";
        Anim.gameObject.SetActive(false);
        // A unit above grade 2 keeps some rank: the replacement gets 3 experience after the swap.
        // The new unit starts with 2 movement, activated, with the Initial outline.
        int grade = 0;
        if (unitInfo.Unit.Grade > 2)
        {
            grade = 1;
        }
        unitVictoryPoints(camp, 1);
        unitInfo.Unit = GameHelper.Instance.Price(false, 4, 0, unitInfo.Unit.inteID, 0, new System.Collections.Generic.List<int>());
        if (grade == 1)
        {
            unitInfo.AddExp(3, false);
        }
        unitInfo.Init(true);
        unitInfo.GetName();
        unitInfo.Unit.MovingForc = 2;
        unitInfo.Activation(true);
        unitInfo.Outline(Outline.Initial);
        //判断是否为被占领区
        if (MapGenerator.Instance.GridMap.Map[(int)unitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)unitInfo.Tile.Position.y].MapInfo.Camp != unitInfo.Unit.Camp)
        {
            //获取资源点
            switch (MapGenerator.Instance.GridMap.Map[(int)unitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)unitInfo.Tile.Position.y].MapInfo.ResourcePoint)
            {
                // When the map tile's camp differs from the new unit's camp, a capture bubble is
                // offered. The tile is found at index x × width + y. Relics and tribes get their
                // own bubble, an empty tile only if a city stands there, and any other resource
                // the generic bubble.
                case ResourcePoint.MagicalRelics:
                    MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.Remains, unitInfo.Tile, false);
                    break;
                case ResourcePoint.Tribe:
                    MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.Tribe, unitInfo.Tile, false);
                    break;
                case ResourcePoint.DoesNotExist:
                    if (MapGenerator.Instance.GridMap.Map[(int)unitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)unitInfo.Tile.Position.y].MapInfo.City)
                    {
                        foreach (var i in MapGenerator.Instance.GridMap.City)
                        {
                            if (i.Position == unitInfo.Tile.Position)
                            {
                                MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.other, unitInfo.Tile, false);
                            }
                        }
                    }
                    break;
                default:
                    MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.other, unitInfo.Tile, false);
                    break;
            }
        }
    }
    /// <summary>
    /// 添加成就
    /// </summary>
    /// <param name="id"></param>
    public void AddAchievement(int id)
    {
        // Unlocks an achievement once; ids already set return at once. The popup is created on
        // first use under UIRoot as its last sibling so it draws on top. The flag is saved
        // immediately, and the id is queued in achievements for the popup to show.
        if (GameManager.Instance.GameAchievements.achievementlist[id])
        {
            return;
        }
        if (achievementDisplay == null)
        {
            GameObject go = GameObject.Instantiate(Achievement, GameObject.Find("UIRoot").GetComponent<RectTransform>());
            go.GetComponent<RectTransform>().SetAsLastSibling();
            achievementDisplay = go.GetComponent<AchievementDisplay>();
            achievementDisplay.Init();
        }
        GameManager.Instance.GameAchievements.achievementlist[id] = true;
        GameManager.Instance.SaveAchievements();
        achievements.Add(id);
        if (!achievementDisplay.showing)
        {
            achievementDisplay.Display();
        }
    }
    private void Update()
    {
        // Deferred display request: clears the flag first, then starts the popup only if it is
        // idle, so the request is handled once.
        if (DisplayAchievementPending)
        {
            DisplayAchievementPending = false;
            if (!achievementDisplay.showing)
            {
                achievementDisplay.Display();
            }
        }
    }
}
