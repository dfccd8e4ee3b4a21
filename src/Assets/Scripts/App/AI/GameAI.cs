/*
 * Runs one computer player's whole turn as a chain of Unity coroutines. GamePlayerAI resets
 * per-turn state and scores the map, then DefenseTask, AttackTask, PlanCityAction, UnitAction and
 * CityAction each start the next one. Later steps therefore read lists and scores that earlier
 * steps left in shared fields. Defense and attack tasks in AI_Task persist across turns and tie
 * units to target cities, while each unit's UnitInfoAI flags (task, GoPos, Confirm, Stationed)
 * carry planning decisions into movement. MapGenerator.AttackRange must be rerun for a unit before
 * its attack, occupied or mobile lists are read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class GameAI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. Occupied polls Instance.CanContinue after every occupation, so this must point
    /// at the live component before any unit occupies a tile.
    /// </summary>
    public static GameAI Instance;
    /// <summary>
    /// Gate that the WaitUntil in Occupied polls after each occupation. Awake sets it true, and
    /// while it is false every occupying unit's coroutine, and with it the rest of the turn chain,
    /// waits there.
    /// </summary>
    public bool CanContinue;
    /// <summary>
    /// Chebyshev radii used to rate visible enemy cities in ScoreMap. The first radius, in list
    /// order, that contains one of our cities at index i gives a score of Count - i. With the four
    /// values from Awake, a city within 6 scores 4 and one only within 12 scores 1, so the list
    /// must stay in ascending order.
    /// </summary>
    public List<int> NearbyRanges = new List<int>();
    /// <summary>
    /// Persistent task lists indexed by player number. ResetTurnState prunes them each turn and
    /// DefenseTask and AttackTask add to them. Most helpers index this list with
    /// GameManager.CurrentPlayer() rather than a parameter, so the player passed to GamePlayerAI
    /// has to be the current player.
    /// </summary>
    public List<GameData.AI_Task> AI_Task = new List<GameData.AI_Task>();
    /// <summary>
    /// Rebuilt in ResetTurnState from the goals of units whose task is Explore and that have a
    /// goal; each position is listed once.
    /// </summary>
    public List<Vector3> ExplorePos = new List<Vector3>();
    /// <summary>
    /// One entry per own city, built by ScoreMap with a defense priority; DefenseTask sorts it with
    /// the best first, walks it and then clears it.
    /// </summary>
    public List<GameData.City_AI> City_Scores = new List<GameData.City_AI>();
    /// <summary>
    /// Scratch list shared by several scorers. ScoreMap fills it with visible enemy units,
    /// DefenseTask clears it, and Attack_Or_Occupied, Explore_AttackOrOccupied and UnitStep clear
    /// and refill it for one acting unit at a time.
    /// </summary>
    public List<GameData.Unit_AI> Unit_Scores = new List<GameData.Unit_AI>();
    /// <summary>
    /// Per-tile exploration score for land tiles on the edge of fog, null everywhere else.
    /// ResetTurnState reallocates it and ScoreMap fills it. Explore nulls each tile it takes as its
    /// running best, and UnitStep reads it for reachable tiles.
    /// </summary>
    public GameData.Fog_AI[,] Fog_Scores;
    /// <summary>
    /// Position of the first own city that Defense_city_unit_3 finds with no hostile unit in its
    /// inner area this turn. EscapeAction heads toward it only when HasEscape is set.
    /// </summary>
    public Vector3 Escape = new Vector3();
    public bool HasEscape;
    /// <summary>
    /// Power sums for the city being evaluated. One unit's power is Mathf.RoundToInt(Population *
    /// HP / life); population 4 at 6 of 8 HP gives 3. enemyPower covers visible hostile units near
    /// the city, ownPower the units already on the task, and availablePower is ownPower plus the
    /// free units FreeUnitCalculate finds. DefenseTask and Attack_city_unit_4 zero them before each
    /// city; the helpers only add to them.
    /// </summary>
    public int enemyPower;
    public int ownPower;
    public int availablePower;
    /// <summary>
    /// Visible enemy cities whose proximity score is above zero, built in ScoreMap and used as
    /// attack targets by AttackTask.
    /// </summary>
    public List<GameData.City_NearbyL_AI> NearbyL_Scores = new List<GameData.City_NearbyL_AI>();
    /// <summary>
    /// One entry per confirmed attack holding the slowest attacker's estimated turns to its city;
    /// StepCount compares each attacker against the entry for its own goal.
    /// </summary>
    public List<GameData.UnitStepCount> UnitStepCounts = new List<GameData.UnitStepCount>();
    /// <summary>
    /// Scratch list of occupation candidates, refilled by UnitOccupied, Attack_Or_Occupied,
    /// Explore_AttackOrOccupied, UnitStep and OccupationBeforeMoving.
    /// </summary>
    public List<GameData.Occupied_AI> Occupied_Scores = new List<GameData.Occupied_AI>();
    /// <summary>
    /// Own units that could join the task for the city being evaluated, filled by FreeUnitCalculate
    /// with a turn estimate in score and power in FightingPower.
    /// </summary>
    public List<GameData.Unit_AI> FreeUnit = new List<GameData.Unit_AI>();
    /// <summary>
    /// Result of Game.SimulateCity for the city CityAIDetermination is deciding: parallel lists of
    /// training options and building options, each with a priority. That method adjusts the
    /// priorities and then chooses from them.
    /// </summary>
    public GameData.Ai_back_init ai_Back_Init = new GameData.Ai_back_init();
    /// <summary>
    /// Snapshot of the player's units taken at the start of UnitAction, so its loops walk a fixed
    /// array; it is set to null when UnitAction finishes.
    /// </summary>
    public UnitInfo[] ActingUnits;
    /// <summary>
    /// Set by Attack and Occupied when the unit can act again. UnitDefense, UnitAttack and
    /// UnitExplore clear it at the top of each pass and loop while it is true.
    /// </summary>
    bool repeat;
    /// <summary>
    /// Tile chosen by a scoring helper, or set directly before Attack or Occupied, which act on it.
    /// OccupyTarget records whether the last scorer chose an occupation rather than an attack.
    /// </summary>
    public Tile TargetTile;
    public bool OccupyTarget;
    /// <summary>
    /// Fog tile chosen by Explore; callers copy it into the unit's GoPos.
    /// </summary>
    public Vector3 ExploreTarget = new Vector3();
    /// <summary>
    /// Axis distance to the goal that StepCount last computed; UnitAttack reads it right after
    /// calling StepCount.
    /// </summary>
    public int Unit_City_StepCount;
    /// <summary>
    /// Registers the singleton and fills NearbyRanges with ascending radii, which ScoreMap relies
    /// on because it takes the first radius that contains an own city.
    /// </summary>
    void Awake()
    {
        Instance = this;
        CanContinue = true;
        NearbyRanges.Add(6);
        NearbyRanges.Add(8);
        NearbyRanges.Add(10);
        NearbyRanges.Add(12);
    }
    /// <summary>
    /// Entry point for one AI turn. It records the player in the save data and runs Game.AddNext,
    /// then ResetTurnState and ScoreMap in that order, because ScoreMap writes into the Fog_Scores
    /// array that ResetTurnState allocates. DefenseTask then starts the rest of the chain, so this
    /// coroutine finishes only after CityAction.
    /// </summary>
    public IEnumerator GamePlayerAI(int player)
    {
        Debug.LogWarning("AI开始");
        GameManager.Instance.Completefile.Player = player;
        // In the teaching mode the AI acts only once player 0's city at (5, 6, 0) lists building
        // 0. Otherwise the coroutine ends without AddNext or any planning, and the AI does nothing
        // that turn.
        if (GameManager.Instance.SettingsDate.NoviceTeaching)
        {
            bool built = false;
            foreach (Tile Tile in Game.Instance.Players[0].City)
            {
                if (Tile.Position == new Vector3(5, 6, 0) && Tile.CityInfo.info.Buildings.Contains(0))
                {
                    built = true;
                }
            }
            if (built)
            {
                yield return StartCoroutine(Game.Instance.AddNext(GameManager.Instance.Completefile.Player));
                ResetTurnState(player);
                ScoreMap(player);
                yield return StartCoroutine(DefenseTask(player));
            }
        }
        else
        {
            yield return StartCoroutine(Game.Instance.AddNext(GameManager.Instance.Completefile.Player));
            ResetTurnState(player);
            ScoreMap(player);
            yield return StartCoroutine(DefenseTask(player));
        }
    }
    /// <summary>
    /// Prepares persistent tasks and per-unit flags for a new turn. Task entries are compared
    /// against GameManager.CurrentCamp(), not against the player argument, so both must refer to
    /// the same side.
    /// </summary>
    public void ResetTurnState(int player)
    {
        ExplorePos.Clear();
        // The loop uses i-- after RemoveAt so the element that slides into the removed slot is
        // still checked. A target city that now belongs to our camp or has camp -1 loses its
        // attack task entirely.
        for (int i = 0; i < AI_Task[player].Attack_City_AI.Count; i++)
        {
            if (AI_Task[player].Attack_City_AI[i].City.info.Camp == GameManager.Instance.CurrentCamp() || AI_Task[player].Attack_City_AI[i].City.info.Camp == -1)
            {
                AI_Task[player].Attack_City_AI.RemoveAt(i);
                i--;
                continue;
            }
            // Attack units that no longer belong to our camp are dropped; the rest stay on the
            // task but unconfirmed until AttackTask re-evaluates the city.
            for (int j = 0; j < AI_Task[player].Attack_City_AI[i].Attack_Units.Count; j++)
            {
                if (AI_Task[player].Attack_City_AI[i].Attack_Units[j].Unit.Camp != GameManager.Instance.CurrentCamp())
                {
                    AI_Task[player].Attack_City_AI[i].Attack_Units.RemoveAt(j);
                    j--;
                }
            }
            // Cleared so CityAttackTask will reuse this entry, since it only reuses unconfirmed
            // entries, and ConfirmAttack can set it again.
            AI_Task[player].Attack_City_AI[i].Confirm = false;
            AI_Task[player].Attack_City_AI[i].Score = 0;
        }
        // Defense tasks for cities we no longer own are removed, and defenders of other camps are
        // dropped from the surviving ones.
        for (int i = 0; i < AI_Task[player].Defense_City_AI.Count; i++)
        {
            if (AI_Task[player].Defense_City_AI[i].City.info.Camp != GameManager.Instance.CurrentCamp())
            {
                AI_Task[player].Defense_City_AI.RemoveAt(i);
                i--;
                continue;
            }
            for (int j = 0; j < AI_Task[player].Defense_City_AI[i].Unit.Count; j++)
            {
                Debug.Log(AI_Task[player].Defense_City_AI[i].Unit[j].gameObject.name);
                if (AI_Task[player].Defense_City_AI[i].Unit[j].Unit.Camp != GameManager.Instance.CurrentCamp())
                {
                    AI_Task[player].Defense_City_AI[i].Unit.RemoveAt(j);
                    j--;
                }
            }
            AI_Task[player].Defense_City_AI[i].Confirm = false;
            AI_Task[player].Defense_City_AI[i].Score = 0;

        }
        // Every own unit starts the turn unconfirmed and unstationed. FreeUnitCalculate only
        // offers unconfirmed units as recruits, and Stationed sets the other flag again for one
        // unit per defended city.
        foreach (Tile Unit in Game.Instance.Players[player].Unit)
        {
            Unit.UnitInfo.UnitInfoAI.Confirm = false;
            Unit.UnitInfo.UnitInfoAI.Stationed = false;
            // Explore units that already have a goal register it, each position once.
            if (Unit.UnitInfo.UnitInfoAI.ai_Unit_Task == GameData.Ai_Unit_Task.Explore && !ExplorePos.Contains(Unit.UnitInfo.UnitInfoAI.GoPos) && Unit.UnitInfo.UnitInfoAI.HasGoPos)
            {
                ExplorePos.Add(Unit.UnitInfo.UnitInfoAI.GoPos);
            }
        }
        // StandBy is the default city decision. CityAIDetermination replaces it, and CityAction
        // only acts on PutUp, Training and CityUp.
        foreach (Tile City in Game.Instance.Players[player].City)
        {
            City.CityInfo.CityInfoAI.CityStatus = GameData.CityStatus.StandBy;
            City.CityInfo.CityInfoAI.Confirm = false;
        }

        // Scores from the previous turn are dropped here; ScoreMap rebuilds City_Scores,
        // Unit_Scores and NearbyL_Scores, and ConfirmAttack refills UnitStepCounts.
        City_Scores.Clear();
        Unit_Scores.Clear();
        // A fresh array of nulls each turn, so fog scores never carry over between turns; ScoreMap
        // must run after this.
        Fog_Scores = new GameData.Fog_AI[MapGenerator.Instance.height, MapGenerator.Instance.width];
        // Cleared so Defense_city_unit_3 can record the first quiet city of this turn as the
        // escape point.
        HasEscape = false;
        NearbyL_Scores.Clear();
        UnitStepCounts.Clear();
    }
    /// <summary>
    /// Builds this turn's scores in five passes: own cities for defense order, visible enemy units
    /// as targets, land tiles on the edge of fog for exploration, visible enemy cities for attack,
    /// and a bonus on all fog tiles while no enemy city is visible. CityZ and UnitZ are indexed as
    /// x * height + y in this method.
    /// </summary>
    public void ScoreMap(int player)
    {
        foreach (Tile city in Game.Instance.Players[player].City)
        {
            GameData.City_AI City_AI = new GameData.City_AI();
            City_AI.city = city.CityInfo;
            // Base priority is grade + 1. Other own cities within Chebyshev distance 6 add 1 when
            // there are exactly two and 2 when there are exactly three; any other count adds
            // nothing. A grade-1 city with three such neighbours scores 2 + 2 = 4.
            int score = city.CityInfo.info.Grade + 1;
            int incidence = 0;
            for (int x = (int)city.Position.x - 6; x <= (int)city.Position.x + 6; x++)
            {
                for (int y = (int)city.Position.y - 6; y <= (int)city.Position.y + 6; y++)
                {
                    if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[x * MapGenerator.Instance.height + y] != null)
                        {
                            // The city's own tile is skipped so it is not counted as its own
                            // neighbour.
                            if (x != (int)city.Position.x || y != (int)city.Position.y)
                            {
                                if (MapGenerator.Instance.GridMap.CityZ[x * MapGenerator.Instance.height + y].CityInfo.info.Camp == GameManager.Instance.CurrentCamp())
                                {
                                    incidence++;
                                }
                            }
                        }
                    }
                }
            }
            switch (incidence)
            {
                case 2: score += 1; break;
                case 3: score += 2; break;
            }
            City_AI.score = score;
            City_Scores.Add(City_AI);
        }
        // Rates every enemy unit on a tile with fog value 1 for this player as a target, higher
        // meaning more attractive. Attack_Or_Occupied, Explore_AttackOrOccupied and UnitStep
        // repeat this formula with small changes.
        foreach (Tile Unit in MapGenerator.Instance.GridMap.Unit)
        {
            if (Unit.UnitInfo.Unit.Camp != GameManager.Instance.CurrentCamp())
            {
                // Units on tiles whose fog value is not 1 for this player are never scored.
                if (GameManager.Instance.Completefile.Playeinfo[player].Fog[(int)Unit.Position.x, (int)Unit.Position.y] == 1)
                {
                    GameData.Unit_AI Unit_AI = new GameData.Unit_AI();
                    Unit_AI.unit = Unit.UnitInfo;
                    // +2 for a unit standing on a city tile, otherwise +1 if it stands on a
                    // resource point.
                    if (MapGenerator.Instance.GridMap.Map[(int)Unit.Position.x * MapGenerator.Instance.width + (int)Unit.Position.y].MapInfo.City)
                    {
                        Unit_AI.score += 2;
                    }
                    else if (MapGenerator.Instance.GridMap.Map[(int)Unit.Position.x * MapGenerator.Instance.width + (int)Unit.Position.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                    {
                        Unit_AI.score++;
                    }
                    // Own cities within 4 on both axes add each bonus at most once: +1 if some
                    // city is more than 2 away on both axes, +2 if some city is within 2 on at
                    // least one axis. This part therefore adds 0 to 3, and the loops stop once
                    // both bonuses are taken.
                    bool far1 = true;
                    bool far2 = true;
                    for (int x = (int)Unit.Position.x - 4; x <= (int)Unit.Position.x + 4; x++)
                    {
                        for (int y = (int)Unit.Position.y - 4; y <= (int)Unit.Position.y + 4; y++)
                        {
                            if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                            {

                                if (MapGenerator.Instance.GridMap.CityZ[x * MapGenerator.Instance.height + y] != null && MapGenerator.Instance.GridMap.CityZ[x * MapGenerator.Instance.height + y].CityInfo.info.Camp == GameManager.Instance.CurrentCamp())
                                {
                                    // A city counts as far only when both offsets exceed 2; a city
                                    // at offset (+3, 0) falls through to the +2 near bonus.
                                    if (Mathf.Abs(x - Unit.Position.x) > 2f)
                                    {
                                        if (Mathf.Abs(y - Unit.Position.y) > 2f)
                                        {
                                            if (far1)
                                            {
                                                Unit_AI.score++;
                                                far1 = false;
                                            }
                                            continue;
                                        }
                                    }
                                    if (far2)
                                    {
                                        Unit_AI.score += 2;
                                        far2 = false;
                                    }

                                }
                                // Both bonuses already taken, so scanning further cannot change
                                // the score.
                                if (!far1 && !far2)
                                {
                                    break;
                                }
                            }

                        }
                        if (!far1 && !far2)
                        {
                            break;
                        }
                    }
                    // Wounded targets are favoured: below 40% of life adds 3, below 80% adds 1.
                    if ((float)Unit.UnitInfo.Unit.HP / Unit.UnitInfo.Unit.life < 0.8f)
                    {
                        if ((float)Unit.UnitInfo.Unit.HP / Unit.UnitInfo.Unit.life < 0.4f)
                        {
                            Unit_AI.score += 3;
                        }
                        else
                        {
                            Unit_AI.score++;
                        }
                    }
                    // +2, once, if the unit is within 3 on both axes of any city we are attacking.
                    foreach (GameData.Attack_City_AI A in AI_Task[player].Attack_City_AI)
                    {
                        Vector2 Distance = A.City.Tile.Position - Unit.Position;
                        if (Distance.x >= -3 && Distance.x <= 3 && Distance.y >= -3 && Distance.y <= 3)
                        {
                            Unit_AI.score += 2;
                            break;
                        }
                    }
                    // Sums visible population within 3 on both axes, the target itself counting on
                    // the enemy side. The side that leads moves the score by 1, and a lead of more
                    // than 4 moves it further: enemy ahead by more than 4 gives -2 in total, we
                    // ahead by more than 4 gives +3. Own 9 against enemy 3 gives +1 and then +2.
                    int enemyPopulation = 0;
                    int ownPopulation = 0;
                    for (int x = (int)Unit.Position.x - 3; x <= (int)Unit.Position.x + 3; x++)
                    {
                        for (int y = (int)Unit.Position.y - 3; y <= (int)Unit.Position.y + 3; y++)
                        {
                            if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                            {
                                if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null)
                                {
                                    if (GameManager.Instance.Completefile.Playeinfo[player].Fog[x, y] == 1)
                                    {
                                        if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
                                        {
                                            ownPopulation += MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Population;
                                        }
                                        else
                                        {
                                            enemyPopulation += MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Population;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (enemyPopulation > ownPopulation)
                    {
                        Unit_AI.score--;
                        if (enemyPopulation - 4 > ownPopulation)
                        {
                            Unit_AI.score--;
                        }
                    }
                    if (enemyPopulation < ownPopulation)
                    {
                        Unit_AI.score++;
                        if (enemyPopulation + 4 < ownPopulation)
                        {
                            Unit_AI.score += 2;
                        }
                    }
                    Unit_Scores.Add(Unit_AI);
                }
            }

        }
        // When the current player's Population is over 10 and exceeds ActualPopulation by less
        // than 2, every enemy target gets +2.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population > 10)
        {
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population - GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].ActualPopulation < 2)
            {
                foreach (GameData.Unit_AI U in Unit_Scores)
                {
                    U.score += 2;
                }
            }
        }
        // Exploration scores. A tile with fog value 1 that has a fog value 0 tile within one step,
        // and whose MapWaterAndland entry is not 1, gets a Fog_AI; every other tile stays null.
        foreach (Tile Map in MapGenerator.Instance.GridMap.Map)
        {
            if (GameManager.Instance.Completefile.Playeinfo[player].Fog[(int)Map.Position.x, (int)Map.Position.y] == 1)
            {
                bool fogBeside = false;
                // The break leaves only the inner loop; the outer loop keeps running, but
                // fogBeside is already set.
                for (int x = (int)Map.Position.x - 1; x <= (int)Map.Position.x + 1; x++)
                {
                    for (int y = (int)Map.Position.y - 1; y <= (int)Map.Position.y + 1; y++)
                    {
                        if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                        {
                            if (GameManager.Instance.Completefile.Playeinfo[player].Fog[x, y] == 0)
                            {
                                fogBeside = true;
                                break;
                            }
                        }
                    }
                }
                if (fogBeside)
                {

                    // Tiles whose MapWaterAndland value is 1 are never scored.
                    if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[(int)Map.Position.x, (int)Map.Position.y] != 1)
                    {
                        GameData.Fog_AI Fog_AI = new GameData.Fog_AI();
                        Fog_AI.Fog = Map;
                        // -1 on the outer border of the map.
                        if (Map.Position.x == MapGenerator.Instance.width - 1 || Map.Position.x == 0 || Map.Position.y == MapGenerator.Instance.height - 1 || Map.Position.y == 0)
                        {
                            Fog_AI.score--;
                        }
                        // -1 if a visible enemy unit is within one tile and -2 if a visible own
                        // unit is. Each inner loop stops at its first unit, so a column holding
                        // both kinds reports only the first one in y order.
                        bool far1 = true;
                        bool far2 = true;
                        for (int x = (int)Map.Position.x - 1; x <= (int)Map.Position.x + 1; x++)
                        {
                            for (int y = (int)Map.Position.y - 1; y <= (int)Map.Position.y + 1; y++)
                            {
                                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null && GameManager.Instance.Completefile.Playeinfo[player].Fog[x, y] == 1)
                                    {
                                        if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp != GameManager.Instance.CurrentCamp())
                                        {
                                            far1 = false;
                                            break;
                                        }
                                        else
                                        {
                                            far2 = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (!far1)
                        {
                            Fog_AI.score--;
                        }
                        if (!far2)
                        {
                            Fog_AI.score -= 2;
                        }
                        // -1 for every tile in the 3x3 block, the centre included, whose
                        // MapWaterAndland value is 1.
                        for (int x = (int)Map.Position.x - 1; x <= (int)Map.Position.x + 1; x++)
                        {
                            for (int y = (int)Map.Position.y - 1; y <= (int)Map.Position.y + 1; y++)
                            {
                                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                                {
                                    if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[x, y] == 1)
                                    {
                                        Fog_AI.score--;
                                    }
                                }
                            }
                        }
                        // +1 if any own city is within 4 on both axes; the outer break stops the
                        // scan once one is found.
                        bool ownCityNear = false;
                        for (int x = (int)Map.Position.x - 4; x <= (int)Map.Position.x + 4; x++)
                        {
                            for (int y = (int)Map.Position.y - 4; y <= (int)Map.Position.y + 4; y++)
                            {
                                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                                {
                                    if (MapGenerator.Instance.GridMap.CityZ[x * MapGenerator.Instance.height + y] != null && MapGenerator.Instance.GridMap.CityZ[x * MapGenerator.Instance.height + y].CityInfo.info.Camp == GameManager.Instance.CurrentCamp())
                                    {
                                        ownCityNear = true;
                                    }
                                }
                            }
                            if (ownCityNear)
                            {
                                break;
                            }
                        }
                        if (ownCityNear)
                        {
                            Fog_AI.score++;
                        }
                        // +1 for two or more fog value 0 tiles in the 3x3 block, and another +1
                        // for four or more. An inner tile with no units nearby, two neighbours
                        // with MapWaterAndland 1, an own city in range and four fog neighbours
                        // scores -2 + 1 + 1 + 1 = 1.
                        int nearby = 0;
                        for (int x = (int)Map.Position.x - 1; x <= (int)Map.Position.x + 1; x++)
                        {
                            for (int y = (int)Map.Position.y - 1; y <= (int)Map.Position.y + 1; y++)
                            {
                                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                                {
                                    if (GameManager.Instance.Completefile.Playeinfo[player].Fog[x, y] == 0)
                                    {
                                        nearby++;
                                    }
                                }
                            }
                        }
                        if (nearby >= 2)
                        {
                            Fog_AI.score++;
                        }
                        if (nearby >= 4)
                        {
                            Fog_AI.score++;
                        }
                        // +1 for MapMountainsAndWoodlands value 2 and +1 for any non-zero
                        // MapResourcePoint.
                        if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[(int)Map.Position.x, (int)Map.Position.y] == 2)
                        {
                            Fog_AI.score++;
                        }
                        if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[(int)Map.Position.x, (int)Map.Position.y] != 0)
                        {
                            Fog_AI.score++;
                        }
                        Fog_Scores[(int)Map.Position.x, (int)Map.Position.y] = Fog_AI;
                    }
                }
            }
        }
        //附近敌方城市评分（距己方城市越近分数越高）
        foreach (Tile City in MapGenerator.Instance.GridMap.City)
        {
            // Only visible cities of another camp that is not -1. The score is the best, over all
            // own cities, of NearbyRanges.Count - i for the first range i that contains both
            // offsets; an own city 7 and 3 tiles away misses 6, fits 8 at index 1 and scores 3.
            // Cities farther than 12 from every own city keep 0 and are dropped.
            if (City.CityInfo.info.Camp != GameManager.Instance.CurrentCamp() && City.CityInfo.info.Camp != -1 && GameManager.Instance.Completefile.Playeinfo[player].Fog[(int)City.Position.x, (int)City.Position.y] == 1)
            {
                GameData.City_NearbyL_AI NearbyL_AI = new GameData.City_NearbyL_AI();
                NearbyL_AI.pos = City.Position;
                foreach (Tile Tile in Game.Instance.Players[player].City)
                {
                    for (int i = 0; i < NearbyRanges.Count; i++)
                    {
                        if (Mathf.Abs(City.Position.x - Tile.Position.x) <= NearbyRanges[i] && Mathf.Abs(City.Position.y - Tile.Position.y) <= NearbyRanges[i])
                        {
                            // Keeps the highest score over all own cities; the break stops at the
                            // smallest range that fits this own city.
                            if (NearbyL_AI.score < NearbyRanges.Count - i)
                            {
                                NearbyL_AI.score = NearbyRanges.Count - i;
                            }
                            break;
                        }
                    }
                }
                if (NearbyL_AI.score > 0)
                {
                    NearbyL_Scores.Add(NearbyL_AI);
                }
            }
        }
        //城市开局优先级
        bool enemyCity = false;
        // Looks for any visible city tile held by a camp other than ours and other than -1.
        foreach (Tile Map in MapGenerator.Instance.GridMap.Map)
        {
            if (Map.MapInfo.City)
            {
                if (GameManager.Instance.Completefile.Playeinfo[player].Fog[(int)Map.Position.x, (int)Map.Position.y] == 1)
                {
                    if (MapGenerator.Instance.GridMap.CityZ[(int)Map.Position.x * MapGenerator.Instance.height + (int)Map.Position.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[(int)Map.Position.x * MapGenerator.Instance.height + (int)Map.Position.y].CityInfo.info.Camp != -1)
                        {
                            enemyCity = true;
                            break;
                        }
                    }
                }
            }
        }
        // With no such city in sight, every non-null fog score gets +2, which makes exploring more
        // attractive in UnitStep and Explore.
        if (!enemyCity)
        {
            for (int y = 0; y < MapGenerator.Instance.height; y++)
            {
                for (int x = 0; x < MapGenerator.Instance.width; x++)
                {
                    if (Fog_Scores[y, x] != null)
                    {
                        Fog_Scores[y, x].score += 2;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 防御任务
    /// </summary>
    /// <returns></returns>
    public IEnumerator DefenseTask(int player)
    {
        Debug.Log("防御任务开始");
        City_Scores.Sort((GameData.City_AI a, GameData.City_AI b) =>
        {
            return a.score > b.score ? -1 : 1;
        });
        foreach (GameData.City_AI City_AI in City_Scores)
        {
            // The power fields and FreeUnit are scratch state for one city, so they are reset for
            // every city.
            enemyPower = 0;
            ownPower = 0;
            availablePower = 0;
            FreeUnit.Clear();
            // Threatened means a visible hostile unit within 3 on both axes; meanwhile enemyPower
            // sums every visible hostile unit within 4. AddDefenderPower must precede
            // FreeUnitCalculate: it creates the task FreeUnitCalculate looks up, and the ownPower
            // it adds is copied into availablePower.
            if (Defense_city_unit_3(City_AI))
            {
                Debug.Log(enemyPower + " " + ownPower + " " + availablePower);
                AddDefenderPower(City_AI);
                Debug.Log(enemyPower + " " + ownPower + " " + availablePower);
                FreeUnitCalculate(City_AI);
                Debug.Log(ownPower);
                Debug.Log(enemyPower + " " + ownPower + " " + availablePower + " " + FreeUnit.Count);

                // Highest score first, so recruits with the largest turn estimate are tried first.
                FreeUnit.Sort((GameData.Unit_AI a, GameData.Unit_AI b) =>
                {
                    return a.score > b.score ? -1 : 1;
                });


                // Abandons the city when the enemy outweighs everything we could gather by more
                // than 9 and we hold at least two cities; enemy 14 against available 4 gives 10.
                // With a single city this branch is never taken, so the last city is always
                // defended.
                if (enemyPower - availablePower > 9 && Game.Instance.Players[player].City.Count >= 2)
                {
                    // Its defenders return to exploring, and the loop moves on to the next city.
                    Defense_Task_delete(City_AI);
                    continue;
                }
                else if (enemyPower - ownPower < -1)
                {
                    ConfirmDefense(City_AI);
                    break;
                }
                else if (FreeUnit.Count > 0)
                {
                    for (int i = 0; i < FreeUnit.Count; i++)
                    {
                        if (FreeUnit[i].unit.UnitInfoAI.ai_Unit_Task == GameData.Ai_Unit_Task.Explore)
                        {
                            foreach (GameData.Defense_City_AI Defense_City_AI in AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI)
                            {
                                if (Defense_City_AI.City.info.id == City_AI.city.info.id)
                                {
                                    // RemoveAt with i-- keeps the index on the unit that slid
                                    // down; the inner break stops after the one matching task.
                                    ownPower += FreeUnit[i].FightingPower;
                                    Defense_City_AI.Unit.Add(FreeUnit[i].unit);
                                    FreeUnit.RemoveAt(i);
                                    i--;
                                    break;
                                }
                            }
                            if (enemyPower - ownPower < -1)
                            {
                                break;
                            }
                        }
                    }
                    if (enemyPower - ownPower < -1)
                    {
                        ConfirmDefense(City_AI);
                        break;
                    }
                    else
                    {
                        for (int i = 0; i < FreeUnit.Count; i++)
                        {
                            foreach (GameData.Defense_City_AI Defense_City_AI in AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI)
                            {
                                if (Defense_City_AI.City.info.id == City_AI.city.info.id)
                                {
                                    ownPower += FreeUnit[i].FightingPower;
                                    Defense_City_AI.Unit.Add(FreeUnit[i].unit);
                                    FreeUnit.RemoveAt(i);
                                    i--;
                                    break;
                                }
                            }
                            if (enemyPower - ownPower < -1)
                            {
                                break;
                            }
                        }
                        // Confirmed whatever the final balance, and the break ends the city loop.
                        ConfirmDefense(City_AI);
                        break;
                    }
                }
                else
                {
                    ConfirmDefense(City_AI);
                    break;
                }
            }
            else
            {
                // Quiet city: its defense task, if any, is deleted and its defenders go back to
                // exploring.
                Defense_Task_delete(City_AI);
            }
        }
        // Cleared so these lists do not leak into AttackTask, which reuses FreeUnit and the power
        // fields.
        City_Scores.Clear();
        FreeUnit.Clear();
        Unit_Scores.Clear();
        yield return StartCoroutine(AttackTask(player));
    }
    /// <summary>
    /// Adds the power of every visible unit of another camp within 4 of the city (a 9x9 block) to
    /// enemyPower and counts those not on the outer ring, that is within 3 on both axes. Returns
    /// true when that count is positive. Otherwise the city is quiet and, if no escape point has
    /// been recorded this turn, becomes the Escape point.
    /// </summary>
    public bool Defense_city_unit_3(GameData.City_AI City_AI)
    {
        int i = 0;
        for (int x = (int)City_AI.city.Tile.Position.x - 4; x <= (int)City_AI.city.Tile.Position.x + 4; x++)
        {
            for (int y = (int)City_AI.city.Tile.Position.y - 4; y <= (int)City_AI.city.Tile.Position.y + 4; y++)
            {
                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                {
                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                    {
                        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 1)
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp != City_AI.city.info.Camp)
                            {
                                enemyPower += Mathf.RoundToInt(MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Population * (float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.HP / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.life);
                                // Units on the ring at distance 4 add power but do not make the
                                // city count as threatened.
                                if (x != (int)City_AI.city.Tile.Position.x - 4 && x != (int)City_AI.city.Tile.Position.x + 4)
                                {
                                    if (y != (int)City_AI.city.Tile.Position.y - 4 && y != (int)City_AI.city.Tile.Position.y + 4)
                                    {
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        if (i > 0)
        {
            return true;
        }
        else
        {
            // Only the first quiet city in DefenseTask's order is recorded; HasEscape is cleared
            // again in ResetTurnState.
            if (!HasEscape)
            {
                Escape = City_AI.city.Tile.Position;
                HasEscape = true;
            }
            return false;
        }
    }
    /// <summary>
    /// Releases the city's defenders back to Explore with no goal and removes the task. The break
    /// is required: removing from the list inside its own foreach would make the next iteration
    /// throw.
    /// </summary>
    public void Defense_Task_delete(GameData.City_AI City_AI)
    {
        foreach (GameData.Defense_City_AI Defense_City_AI in AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI)
        {
            if (Defense_City_AI.City.info.id == City_AI.city.info.id)
            {
                foreach (UnitInfo Unit in Defense_City_AI.Unit)
                {
                    Unit.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
                    Unit.UnitInfoAI.HasGoPos = false;
                }
                AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI.Remove(Defense_City_AI);
                break;
            }
        }
    }
    /// <summary>
    /// Adds the current power of every unit already on this city's defense task to ownPower, or
    /// creates an empty, unconfirmed task when the city has none.
    /// </summary>
    public void AddDefenderPower(GameData.City_AI City_AI)
    {
        bool havecity = false;
        foreach (GameData.Defense_City_AI Defense_City_AI in AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI)
        {
            if (Defense_City_AI.City.info.id == City_AI.city.info.id)
            {
                havecity = true;
                foreach (UnitInfo Unit in Defense_City_AI.Unit)
                {

                    ownPower += Mathf.RoundToInt((Unit.Unit.Population * (float)Unit.Unit.HP / Unit.Unit.life));
                }
            }
        }
        if (!havecity)
        {
            Debug.Log("加入" + GameManager.Instance.CurrentPlayer());
            GameData.Defense_City_AI Defense_City_AI = new GameData.Defense_City_AI();
            Defense_City_AI.City = City_AI.city;
            Defense_City_AI.Confirm = false;
            AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI.Add(Defense_City_AI);
        }
    }
    /// <summary>
    /// Adds ownPower to availablePower (zeroed by the caller) and then adds the power of each
    /// candidate recruit, which it also puts in FreeUnit. Candidates are units of the city's camp
    /// within 8 on both axes, with Mobile of at least 2, not confirmed this turn and not already on
    /// the task. Nothing is added unless the task exists, which AddDefenderPower ensures.
    /// </summary>
    public void FreeUnitCalculate(GameData.City_AI City_AI)
    {
        availablePower += ownPower;
        foreach (GameData.Defense_City_AI Defense_City_AI in AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI)
        {
            if (Defense_City_AI.City.info.id == City_AI.city.info.id)
            {
                for (int x = (int)City_AI.city.Tile.Position.x - 8; x <= (int)City_AI.city.Tile.Position.x + 8; x++)
                {
                    for (int y = (int)City_AI.city.Tile.Position.y - 8; y <= (int)City_AI.city.Tile.Position.y + 8; y++)
                    {
                        if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                            {
                                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp == City_AI.city.info.Camp)
                                {
                                    // Mobile of at least 2 also keeps the later division by Mobile
                                    // away from zero.
                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Mobile >= 2)
                                    {
                                        // Units already committed this turn, by ConfirmDefense or
                                        // ConfirmAttack, are not offered again.
                                        if (!MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.UnitInfoAI.Confirm)
                                        {
                                            bool Have = false;
                                            foreach (UnitInfo Unit in Defense_City_AI.Unit)
                                            {
                                                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo == Unit)
                                                {
                                                    Have = true;
                                                    break;
                                                }
                                            }
                                            if (!Have)
                                            {
                                                GameData.Unit_AI Unit_AI = new GameData.Unit_AI();
                                                Unit_AI.unit = MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo;
                                                // Score is an integer turn estimate: the shorter
                                                // axis distance divided by Mobile. Offsets 6 and 2
                                                // with Mobile 2 give 2 / 2 = 1.
                                                if (Mathf.Abs(x - City_AI.city.Tile.Position.x) < Mathf.Abs(y - City_AI.city.Tile.Position.y))
                                                {
                                                    Unit_AI.score = (int)Mathf.Abs(x - City_AI.city.Tile.Position.x) / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Mobile;
                                                }
                                                else
                                                {
                                                    Unit_AI.score = (int)Mathf.Abs(y - City_AI.city.Tile.Position.y) / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Mobile;
                                                }
                                                Unit_AI.FightingPower = Mathf.RoundToInt((MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Population * (float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.HP / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.life));
                                                availablePower += Unit_AI.FightingPower;
                                                FreeUnit.Add(Unit_AI);

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Commits every unit on the city's task to defend it: task Defense, the city as GoPos, Confirm
    /// set. The task stores the city score, which PlanCityAction sorts by, and PoorCombatPower =
    /// enemyPower - availablePower, which CityAIDetermination treats as a shortfall when it is
    /// above -1.
    /// </summary>
    public void ConfirmDefense(GameData.City_AI City_AI)
    {
        foreach (GameData.Defense_City_AI Defense_City_AI in AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI)
        {
            if (Defense_City_AI.City.info.id == City_AI.city.info.id)
            {
                foreach (UnitInfo Unit in Defense_City_AI.Unit)
                {
                    Unit.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Defense;
                    Unit.UnitInfoAI.GoPos = City_AI.city.Tile.Position;
                    Debug.Log(Unit.gameObject.name + " " + City_AI.city.Tile.Position);
                    Unit.UnitInfoAI.Confirm = true;
                }
                Defense_City_AI.Confirm = true;
                Defense_City_AI.Score = City_AI.score;
                Defense_City_AI.PoorCombatPower = enemyPower - availablePower;
            }
        }
    }
    /// <summary>
    /// 攻击任务
    /// </summary>
    /// <returns></returns>
    public IEnumerator AttackTask(int player)
    {
        NearbyL_Scores.Sort((GameData.City_NearbyL_AI a, GameData.City_NearbyL_AI b) =>
        {
            return a.score > b.score ? -1 : 1;
        }
       );
        foreach (Tile Map in MapGenerator.Instance.GridMap.Map)
        {
            if (Map.MapInfo.City)
            {
                if (GameManager.Instance.Completefile.Playeinfo[player].Fog[(int)Map.Position.x, (int)Map.Position.y] == 1)
                {
                    // Get(Position) gives this tile's index into CityZ; the camp tests repeat the
                    // targeting rule from ScoreMap.
                    if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Map.Position)].CityInfo.info.Camp != GameManager.Instance.CurrentCamp() && MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Map.Position)].CityInfo.info.Camp != -1)
                    {
                        foreach (GameData.City_NearbyL_AI NearbyL_AI in NearbyL_Scores)
                        {
                            // Only cities that also made it into NearbyL_Scores, that is within 12
                            // of an own city, are attacked.
                            if (Map.Position == NearbyL_AI.pos)
                            {
                                yield return StartCoroutine(CityAttackTask(MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(Map.Position)], player));
                                break;
                            }
                        }
                    }
                }
            }
        }
        // A city already holding an attack task, confirmed or not, is skipped here.
        foreach (GameData.City_NearbyL_AI NearbyL_AI in NearbyL_Scores)
        {
            bool have = false;
            foreach (GameData.Attack_City_AI Attack_City_AI in AI_Task[player].Attack_City_AI)
            {
                if (NearbyL_AI.pos == Attack_City_AI.City.Tile.Position)
                {
                    have = true;
                    break;
                }
            }
            if (!have)
            {
                yield return StartCoroutine(CityAttackTask(MapGenerator.Instance.GridMap.CityZ[(int)NearbyL_AI.pos.x * MapGenerator.Instance.height + (int)NearbyL_AI.pos.y], player));
            }
        }
        yield return StartCoroutine(PlanCityAction(player));
    }
    /// <summary>
    /// Reuses an unconfirmed task for this city if one exists; otherwise, including when the
    /// matching task is already confirmed, it appends a new task and evaluates that.
    /// </summary>
    public IEnumerator CityAttackTask(Tile tile, int player)
    {
        bool have = false;
        foreach (GameData.Attack_City_AI Attack_City_AI in AI_Task[player].Attack_City_AI)
        {
            if (tile.Position == Attack_City_AI.City.Tile.Position)
            {
                if (!Attack_City_AI.Confirm)
                {
                    have = true;
                    yield return StartCoroutine(CityAttack(Attack_City_AI));
                    break;
                }
            }
        }
        if (!have)
        {
            GameData.Attack_City_AI Attack_City_AI = new GameData.Attack_City_AI();
            Attack_City_AI.City = tile.CityInfo;
            Attack_City_AI.Confirm = false;
            AI_Task[player].Attack_City_AI.Add(Attack_City_AI);
            yield return StartCoroutine(CityAttack(AI_Task[player].Attack_City_AI[AI_Task[player].Attack_City_AI.Count - 1]));
        }
    }
    /// <summary>
    /// Decides whether this city can be attacked now. Attack_city_unit_4 sets enemyPower and
    /// ownPower. If ownPower already leads by 9 or more the attack is confirmed as it is; otherwise
    /// free units are gathered, and if availablePower does not exceed enemyPower the task is
    /// deleted. With enemy 5, own 3 and available 8: 5 - 3 = 2 is above -9 and 5 - 8 = -3 is not
    /// above -1, so units are recruited.
    /// </summary>
    public IEnumerator CityAttack(GameData.Attack_City_AI Attack_City_AI)
    {
        Debug.Log(Attack_City_AI.City.name);
        Attack_city_unit_4(Attack_City_AI);
        if (enemyPower - ownPower > -9)
        {
            FreeUnit.Clear();
            FreeUnitCalculate(Attack_City_AI);
            Debug.Log(enemyPower + " " + availablePower);
            // Even every free unit nearby would not outweigh the enemy, so the task is dropped and
            // its units go back to exploring.
            if (enemyPower - availablePower > -1)
            {
                Attack_Task_delete(Attack_City_AI);
            }
            else
            {
                // Same two-pass recruitment as DefenseTask: Explore units first, then the rest,
                // each pass stopping once ownPower leads by 2.
                FreeUnit.Sort((GameData.Unit_AI a, GameData.Unit_AI b) =>
                {
                    return a.score > b.score ? -1 : 1;
                });
                if (FreeUnit.Count > 0)
                {
                    for (int i = 0; i < FreeUnit.Count; i++)
                    {
                        if (FreeUnit[i].unit.UnitInfoAI.ai_Unit_Task == GameData.Ai_Unit_Task.Explore)
                        {
                            foreach (GameData.Attack_City_AI Attack_City_AI_2 in AI_Task[GameManager.Instance.CurrentPlayer()].Attack_City_AI)
                            {
                                // Reference comparison: only the task object passed in receives
                                // recruits.
                                if (Attack_City_AI_2 == Attack_City_AI)
                                {
                                    ownPower += FreeUnit[i].FightingPower;
                                    Attack_City_AI_2.Attack_Units.Add(FreeUnit[i].unit);
                                    FreeUnit.RemoveAt(i);
                                    i--;
                                    break;
                                }
                            }
                            if (enemyPower - ownPower < -1)
                            {
                                break;
                            }
                        }
                    }
                    // Confirmed whether or not the second pass reaches the lead.
                    if (enemyPower - ownPower < -1)
                    {
                        ConfirmAttack(Attack_City_AI);
                    }
                    else
                    {
                        for (int i = 0; i < FreeUnit.Count; i++)
                        {
                            foreach (GameData.Attack_City_AI Attack_City_AI_2 in AI_Task[GameManager.Instance.CurrentPlayer()].Attack_City_AI)
                            {
                                if (Attack_City_AI_2 == Attack_City_AI)
                                {
                                    ownPower += FreeUnit[i].FightingPower;
                                    Attack_City_AI_2.Attack_Units.Add(FreeUnit[i].unit);
                                    FreeUnit.RemoveAt(i);
                                    i--;
                                    break;
                                }
                            }
                            if (enemyPower - ownPower < -1)
                            {
                                break;
                            }
                        }
                        ConfirmAttack(Attack_City_AI);
                    }
                }
                else
                {
                    ConfirmAttack(Attack_City_AI);
                }
            }
        }
        else
        {
            // ownPower already leads by at least 9, so the current attackers are confirmed without
            // recruiting.
            ConfirmAttack(Attack_City_AI);
        }
        // Yields once so the caller's yield return resumes on the next frame.
        yield return null;
    }
    /// <summary>
    /// Zeroes the three power fields, sums the power of visible units not of our camp within 4 of
    /// the target city, and adds the power of task units not yet confirmed this turn.
    /// </summary>
    public void Attack_city_unit_4(GameData.Attack_City_AI Attack_City_AI)
    {
        enemyPower = 0;
        ownPower = 0;
        availablePower = 0;
        for (int x = (int)Attack_City_AI.City.Tile.Position.x - 4; x <= (int)Attack_City_AI.City.Tile.Position.x + 4; x++)
        {
            for (int y = (int)Attack_City_AI.City.Tile.Position.y - 4; y <= (int)Attack_City_AI.City.Tile.Position.y + 4; y++)
            {
                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                {
                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                    {
                        if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp != GameManager.Instance.CurrentCamp())
                        {
                            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 1)
                            {
                                enemyPower += Mathf.RoundToInt((MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Population * (float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.HP / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.life));
                            }
                        }
                    }
                }
            }
        }
        for (int i = 0; i < Attack_City_AI.Attack_Units.Count; i++)
        {
            if (!Attack_City_AI.Attack_Units[i].UnitInfoAI.Confirm)
            {
                ownPower += Mathf.RoundToInt(Attack_City_AI.Attack_Units[i].Unit.Population * (float)Attack_City_AI.Attack_Units[i].Unit.HP / Attack_City_AI.Attack_Units[i].Unit.life);
            }
            else
            {
                // Units already confirmed this turn, for example by a defense task, leave the
                // attack task.
                Attack_City_AI.Attack_Units.RemoveAt(i);
                i--;
            }
        }
    }
    /// <summary>
    /// Confirms every task for this city: each unit gets the Attack task, the city as GoPos and
    /// Confirm, and one UnitStepCount records the largest per-unit estimate of the shorter axis
    /// distance divided by Mobile. A unit 5 and 8 tiles away with Mobile 2 contributes 5 / 2 = 2.
    /// </summary>
    public void ConfirmAttack(GameData.Attack_City_AI Attack_City_AI)
    {
        foreach (GameData.Attack_City_AI Attack_City_AI_2 in AI_Task[GameManager.Instance.CurrentPlayer()].Attack_City_AI)
        {
            if (Attack_City_AI_2.City.info.id == Attack_City_AI.City.info.id)
            {
                GameData.UnitStepCount UnitStepCount = new GameData.UnitStepCount();
                UnitStepCount.pos = Attack_City_AI_2.City.Tile.Position;
                foreach (UnitInfo Attack_Unit in Attack_City_AI_2.Attack_Units)
                {
                    if (Mathf.Abs(Attack_City_AI_2.City.Tile.Position.x - Attack_Unit.Tile.Position.x) < Mathf.Abs(Attack_City_AI_2.City.Tile.Position.y - Attack_Unit.Tile.Position.y))
                    {
                        if (UnitStepCount.StepCount < (int)Mathf.Abs(Attack_City_AI_2.City.Tile.Position.x - Attack_Unit.Tile.Position.x) / Attack_Unit.Unit.Mobile)
                        {
                            UnitStepCount.StepCount = (int)Mathf.Abs(Attack_City_AI_2.City.Tile.Position.x - Attack_Unit.Tile.Position.x) / Attack_Unit.Unit.Mobile;
                        }
                    }
                    else
                    {
                        if (UnitStepCount.StepCount < (int)Mathf.Abs(Attack_City_AI_2.City.Tile.Position.y - Attack_Unit.Tile.Position.y) / Attack_Unit.Unit.Mobile)
                        {
                            UnitStepCount.StepCount = (int)Mathf.Abs(Attack_City_AI_2.City.Tile.Position.y - Attack_Unit.Tile.Position.y) / Attack_Unit.Unit.Mobile;
                        }
                    }
                    Attack_Unit.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Attack;
                    Attack_Unit.UnitInfoAI.GoPos = Attack_City_AI.City.Tile.Position;
                    Attack_Unit.UnitInfoAI.Confirm = true;
                }
                // StepCount reads the last entry whose position matches a unit's goal.
                UnitStepCounts.Add(UnitStepCount);
                Attack_City_AI_2.Confirm = true;
            }
        }
    }
    /// <summary>
    /// Attack counterpart of the city overload. It applies the same candidate rules within 8 of the
    /// target but compares units with the current camp instead of the city's camp, and credits
    /// availablePower with the same power value it stores in FightingPower.
    /// </summary>
    public void FreeUnitCalculate(GameData.Attack_City_AI Attack_City_AI)
    {
        availablePower += ownPower;
        foreach (GameData.Attack_City_AI Attack_City_AI_2 in AI_Task[GameManager.Instance.CurrentPlayer()].Attack_City_AI)
        {
            if (Attack_City_AI_2.City.info.id == Attack_City_AI.City.info.id)
            {
                for (int x = (int)Attack_City_AI.City.Tile.Position.x - 8; x <= (int)Attack_City_AI.City.Tile.Position.x + 8; x++)
                {
                    for (int y = (int)Attack_City_AI.City.Tile.Position.y - 8; y <= (int)Attack_City_AI.City.Tile.Position.y + 8; y++)
                    {
                        if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                            {
                                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Mobile >= 2)
                                    {
                                        if (!MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.UnitInfoAI.Confirm)
                                        {
                                            bool Have = false;
                                            foreach (UnitInfo Unit in Attack_City_AI_2.Attack_Units)
                                            {
                                                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo == Unit)
                                                {
                                                    Have = true;
                                                    break;
                                                }
                                            }
                                            if (!Have)
                                            {
                                                GameData.Unit_AI Unit_AI = new GameData.Unit_AI();
                                                Unit_AI.unit = MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo;
                                                if (Mathf.Abs(x - Attack_City_AI.City.Tile.Position.x) < Mathf.Abs(y - Attack_City_AI.City.Tile.Position.y))
                                                {
                                                    Unit_AI.score = (int)Mathf.Abs(x - Attack_City_AI.City.Tile.Position.x) / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Mobile;
                                                }
                                                else
                                                {
                                                    Unit_AI.score = (int)Mathf.Abs(y - Attack_City_AI.City.Tile.Position.y) / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Mobile;
                                                }
                                                Unit_AI.FightingPower = Mathf.RoundToInt((MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Population * (float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.HP / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.life));
                                                availablePower += Mathf.RoundToInt((MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Population * (float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.HP /
                                                                     MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.life));
                                                FreeUnit.Add(Unit_AI);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sends the task's units back to Explore without a goal and removes the first task whose City
    /// is the same object; the break avoids continuing a foreach over the list just changed.
    /// </summary>
    public void Attack_Task_delete(GameData.Attack_City_AI Attack_City_AI)
    {
        foreach (GameData.Attack_City_AI Attack_City_AI_2 in AI_Task[GameManager.Instance.CurrentPlayer()].Attack_City_AI)
        {
            if (Attack_City_AI_2.City == Attack_City_AI.City)
            {
                foreach (UnitInfo Unit in Attack_City_AI_2.Attack_Units)
                {
                    Unit.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
                    Unit.UnitInfoAI.HasGoPos = false;
                }
                AI_Task[GameManager.Instance.CurrentPlayer()].Attack_City_AI.Remove(Attack_City_AI_2);
                break;
            }
        }
    }
    /// <summary>
    /// 城市行为
    /// </summary>
    /// <returns></returns>
    public IEnumerator PlanCityAction(int player)
    {
        Debug.Log("城市行为预测");
        Game.Instance.InitVirtualResources();
        AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI.Sort((GameData.Defense_City_AI a, GameData.Defense_City_AI b) =>
        {
            return a.Score > b.Score ? -1 : 1;
        }
        );
        // CityAIDetermination sets CityInfoAI.Confirm, which ResetTurnState cleared, so the third
        // loop skips the cities decided here.
        for (int i = 0; i < AI_Task[player].Defense_City_AI.Count; i++)
        {
            CityAIDetermination(AI_Task[player].Defense_City_AI[i].City);
        }
        // Stationing runs after every defended city has its decision, because Stationed skips a
        // city whose status is Training.
        for (int i = 0; i < AI_Task[player].Defense_City_AI.Count; i++)
        {
            yield return StartCoroutine(Stationed(AI_Task[player].Defense_City_AI[i]));
        }
        foreach (Tile Tile in Game.Instance.Players[player].City)
        {
            if (!Tile.CityInfo.CityInfoAI.Confirm)
            {
                CityAIDetermination(Tile.CityInfo);
            }
        }
        Debug.Log("城市行为预测2");
        yield return StartCoroutine(UnitAction(player));
    }
    /// <summary>
    /// Chooses between upgrading the city and its best training or building option. cityUpPriority
    /// starts at 4 and is moved by threat, expansion and population checks, while the option lists
    /// from SimulateCity get their own adjustments. The city upgrades when it can afford it and no
    /// option beats cityUpPriority; otherwise a random option among those tied for the top is taken
    /// and its cost deducted from the virtual budget.
    /// </summary>
    public void CityAIDetermination(CityInfo CityInfo)
    {
        // A city in riot is left undecided: Confirm stays false and its status stays as
        // ResetTurnState set it.
        if (CityInfo.info.Riot)
        {
            return;
        }
        Debug.Log(CityInfo.info.Name);
        int cityUpPriority = 4;
        // Set before any decision so PlanCityAction's last loop does not decide this city again.
        CityInfo.CityInfoAI.Confirm = true;
        ai_Back_Init = Game.Instance.SimulateCity(CityInfo);
        // In Dominate mode with five or fewer rounds left before Roundlimit, every building option
        // loses 3 priority.
        if (GameManager.Instance.Completefile.GameSettings.GameMode == GameData.GameMode.Dominate && Game.Instance.Roundlimit - GameManager.Instance.Completefile.GameSettings.Round <= 5)
        {
            for (int i = 0; i < ai_Back_Init.PutUpPriority.Count; i++)
            {
                ai_Back_Init.PutUpPriority[i] -= 3;
            }
        }
        bool have = false;
        bool InEnemy = false;
        foreach (GameData.Defense_City_AI Defense_City_AI in AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI)
        {
            if (Defense_City_AI.City == CityInfo)
            {
                // A defended city whose shortfall is above -1, meaning the enemy matched or
                // outweighed what could be gathered, lowers its upgrade priority by 3.
                if (Defense_City_AI.PoorCombatPower > -1)
                {
                    cityUpPriority -= 3;
                }
                // Every defended city raises all training options by 2.
                for (int i = 0; i < ai_Back_Init.TrainingPriority.Count; i++)
                {
                    ai_Back_Init.TrainingPriority[i] += 2;
                }
                bool enemyOffAxis = false;
                bool enemyNear = false;
                // Scans the 5x5 block around the city for units of other camps. Once a unit is
                // found off both of the city's axes, enemyOffAxis skips the remaining columns, so
                // enemyNear reflects only the columns scanned up to then; enemyNear adds 3 to
                // training.
                for (int x = (int)CityInfo.Tile.Position.x - 2; x <= (int)CityInfo.Tile.Position.x + 2; x++)
                {
                    if (!enemyOffAxis)
                    {
                        for (int y = (int)CityInfo.Tile.Position.y - 2; y <= (int)CityInfo.Tile.Position.y + 2; y++)
                        {
                            if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                            {
                                if (x == (int)CityInfo.Tile.Position.x - 1 || x != (int)CityInfo.Tile.Position.x + 1 || y != (int)CityInfo.Tile.Position.y - 1 || y != (int)CityInfo.Tile.Position.y + 1)
                                {
                                    if (x != (int)CityInfo.Tile.Position.x)
                                    {
                                        if ((int)CityInfo.Tile.Position.y != y)
                                        {
                                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                                            {
                                                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp != CityInfo.info.Camp)
                                                {
                                                    enemyOffAxis = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                // enemyNear counts any unit of another camp in a scanned column,
                                // the city tile included.
                                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp != CityInfo.info.Camp)
                                    {
                                        enemyNear = true;
                                    }
                                }
                            }
                        }
                    }
                }
                if (enemyNear)
                {
                    for (int i = 0; i < ai_Back_Init.TrainingPriority.Count; i++)
                    {
                        ai_Back_Init.TrainingPriority[i] += 3;
                    }
                }
                // A unit of another camp on the city tile sets the status to StandBy; an own unit
                // there raises building options 1 and 3 by 3.
                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(CityInfo.Tile.Position)] != null)
                {
                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(CityInfo.Tile.Position)].UnitInfo.Unit.Camp != CityInfo.info.Camp)
                    {
                        CityInfo.CityInfoAI.CityStatus = GameData.CityStatus.StandBy;
                    }
                    else
                    {
                        for (int i = 0; i < ai_Back_Init.PutUp.Count; i++)
                        {
                            if (ai_Back_Init.PutUp[i] == 1 || ai_Back_Init.PutUp[i] == 3)
                            {
                                ai_Back_Init.PutUpPriority[i] += 3;
                            }
                        }
                    }
                }
                have = true;
                break;
            }
        }
        // Cities without a defense task get +1 upgrade priority when a city of any other camp,
        // camp -1 included, is within 4 on both axes. The break leaves only the inner loop, but
        // InEnemy is already set.
        if (!have)
        {
            for (int x = (int)CityInfo.Tile.Position.x - 4; x <= (int)CityInfo.Tile.Position.x + 4; x++)
            {
                for (int y = (int)CityInfo.Tile.Position.y - 4; y <= (int)CityInfo.Tile.Position.y + 4; y++)
                {
                    if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.height * x + y] != null)
                        {
                            if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.height * x + y].CityInfo.info.Camp != CityInfo.info.Camp)
                            {
                                InEnemy = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        if (InEnemy)
        {
            cityUpPriority++;
        }
        //人口优先级
        if (Game.Instance.VirtualGold > 25)
        {
            if (Game.Instance.Players[GameManager.Instance.CurrentPlayer()].Unit.Count > Game.Instance.Players[GameManager.Instance.CurrentPlayer()].City.Count)
            {
                cityUpPriority += 2;
            }
        }
        //是否危险
        if (Game.Instance.Players[GameManager.Instance.CurrentPlayer()].City.Count > 6)
        {
            have = false;
            for (int x = (int)CityInfo.Tile.Position.x - 5; x <= (int)CityInfo.Tile.Position.x + 5; x++)
            {
                for (int y = (int)CityInfo.Tile.Position.y - 5; y <= (int)CityInfo.Tile.Position.y + 5; y++)
                {
                    if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                    {
                        if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp != CityInfo.info.Camp)
                            {
                                have = true;
                                break;
                            }
                        }
                    }
                }
            }
            if (have)
            {
                cityUpPriority -= 2;
            }
        }
        //扩张城市人口限制优先级           
        if (Game.Instance.PopulationDifference - Game.Instance.ActualPopulation < 3)
        {
            for (int u = 0; u < ai_Back_Init.PutUp.Count; u++)
            {
                if (ai_Back_Init.PutUp[u] == 14 || ai_Back_Init.PutUp[u] == 0 || ai_Back_Init.PutUp[u] == 15)
                    ai_Back_Init.PutUpPriority[u] += 2;
            }
        }
        //训练限制人口优先级  
        int TrainingLimit = 0;
        // TrainingLimit is the ActualPopulation above which training is discouraged. It depends on
        // PopulationDifference and difficulty: difficulty 1 with 8 gives round(1 + 4) = 5, and
        // difficulty 2 with 30 gives round(5 + 21) = 26. A difficulty outside 0 to 4 leaves the
        // limit at 0.
        if (Game.Instance.PopulationDifference <= 10)
        {
            switch (GameManager.Instance.Completefile.GameSettings.GameDifficulty)
            {
                case 0:
                    TrainingLimit = Mathf.RoundToInt(0.4f * Game.Instance.PopulationDifference);
                    break;
                case 1:
                    TrainingLimit = Mathf.RoundToInt(1 + 0.5f * Game.Instance.PopulationDifference);
                    break;
                case 2:
                    TrainingLimit = Mathf.RoundToInt(1 + 0.6f * Game.Instance.PopulationDifference);
                    break;
                case 3:
                    TrainingLimit = Mathf.RoundToInt(1 + 0.7f * Game.Instance.PopulationDifference);
                    break;
                case 4:
                    TrainingLimit = 9;
                    break;
            }
        }
        else if (Game.Instance.PopulationDifference > 10 && Game.Instance.PopulationDifference <= 50)
        {
            switch (GameManager.Instance.Completefile.GameSettings.GameDifficulty)
            {
                case 0:
                    TrainingLimit = Mathf.RoundToInt(5 + 0.4f * Game.Instance.PopulationDifference);
                    break;
                case 1:
                    TrainingLimit = Mathf.RoundToInt(5 + 0.5f * Game.Instance.PopulationDifference);
                    break;
                case 2:
                    TrainingLimit = Mathf.RoundToInt(5 + 0.7f * Game.Instance.PopulationDifference);
                    break;
                case 3:
                    TrainingLimit = Mathf.RoundToInt(5 + 0.8f * Game.Instance.PopulationDifference);
                    break;
                case 4:
                    // Difficulty 4 uses PopulationDifference less 2 in this band, so 30 gives 28.
                    TrainingLimit = Game.Instance.PopulationDifference - 2;
                    break;
            }
        }
        else if (Game.Instance.PopulationDifference > 50)
        {
            switch (GameManager.Instance.Completefile.GameSettings.GameDifficulty)
            {
                case 0:
                    TrainingLimit = Mathf.RoundToInt(0.5f * Game.Instance.PopulationDifference);
                    break;
                case 1:
                    TrainingLimit = Mathf.RoundToInt(0.6f * Game.Instance.PopulationDifference);
                    break;
                case 2:
                    TrainingLimit = Mathf.RoundToInt(0.8f * Game.Instance.PopulationDifference);
                    break;
                case 3:
                    TrainingLimit = Mathf.RoundToInt(0.9f * Game.Instance.PopulationDifference);
                    break;
                case 4:
                    // Above 50, difficulty 4 uses PopulationDifference less 4, so 60 gives 56.
                    TrainingLimit = Game.Instance.PopulationDifference - 4;
                    break;
            }
        }
        // Above the limit every training option loses 4.
        if (Game.Instance.ActualPopulation > TrainingLimit)
        {
            for (int u = 0; u < ai_Back_Init.TrainingPriority.Count; u++)
            {
                ai_Back_Init.TrainingPriority[u] -= 4;
            }
        }
        // Counts own units by Unit.ID, so IDs must lie in 0 to 3. The training option at position
        // u then gains 1 when fewer than three own units have ID u; more than four options would
        // index past the array.
        int[] unitCount = new int[4];
        foreach (Tile Unit in Game.Instance.Players[GameManager.Instance.CurrentPlayer()].Unit)
        {
            unitCount[Unit.UnitInfo.Unit.ID]++;
        }
        for (int u = 0; u < ai_Back_Init.Training.Count; u++)
        {
            if (unitCount[u] < 3)
            {
                ai_Back_Init.TrainingPriority[u]++;
            }
        }
        //驻扎军队
        foreach (GameData.Defense_City_AI Defense_City_AI in AI_Task[GameManager.Instance.CurrentPlayer()].Defense_City_AI)
        {
            // A defended city adds another 3 to training, +5 in total with the earlier bonus, or
            // +8 when enemyNear was set.
            if (Defense_City_AI.City == CityInfo)
            {
                for (int i = 0; i < ai_Back_Init.TrainingPriority.Count; i++)
                {
                    ai_Back_Init.TrainingPriority[i] += 3;
                }
                break;
            }
        }
        // have means the next grade exists (grade + 1 at most 3) and virtual crystal and gold
        // cover its cost; the Skil_2[3] flag of the city owner's skill tree cuts the gold needed
        // to 70% of cityupgold.
        have = false;
        if (CityInfo.info.Grade + 1 <= 3 && Game.Instance.VirtualCrystal >= CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupcrystal)
        {
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.Camp)].SkillTree.Skil_2[3])
            {
                if (Game.Instance.VirtualGold >= CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold * 0.7f)
                {
                    have = true;
                }
            }
            else
            {
                if (Game.Instance.VirtualGold >= CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold)
                {
                    have = true;
                }
            }
        }
        //获取优先级最大的
        int id = -1;
        // maxPriority starts at 1, so options scoring 1 or less never raise it; when none exceeds
        // 1 the tie search below looks for options at exactly 1.
        int maxPriority = 1;
        if (ai_Back_Init.Training.Count > 0)
        {
            for (int t = 0; t < ai_Back_Init.Training.Count; t++)
            {
                if (ai_Back_Init.TrainingPriority[t] > maxPriority)
                {
                    maxPriority = ai_Back_Init.TrainingPriority[t];
                }
            }
        }
        if (ai_Back_Init.PutUp.Count > 0)
        {
            for (int u = 0; u < ai_Back_Init.PutUp.Count; u++)
            {
                if (ai_Back_Init.PutUpPriority[u] > maxPriority)
                {
                    maxPriority = ai_Back_Init.PutUpPriority[u];
                }
            }
        }
        // Upgrading wins a tie with the best option. Its virtual cost is deducted so cities
        // decided later see less gold; with the skill the gold deducted is 70% truncated to an
        // integer.
        if (have && maxPriority <= cityUpPriority)
        {
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(CityInfo.info.Camp)].SkillTree.Skil_2[3])
            {
                if (Game.Instance.VirtualGold >= CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold * 0.7f)
                {
                    CityInfo.CityInfoAI.CityStatus = GameData.CityStatus.CityUp;
                    Game.Instance.VirtualCrystal -= CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupcrystal;
                    Game.Instance.VirtualGold -= (int)(CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold * 0.7f);
                }
            }
            else
            {
                if (Game.Instance.VirtualGold >= CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold)
                {
                    CityInfo.CityInfoAI.CityStatus = GameData.CityStatus.CityUp;
                    Game.Instance.VirtualCrystal -= CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupcrystal;
                    Game.Instance.VirtualGold -= CityInfo.info.Buildinglist[CityInfo.info.Grade + 1].CityUpResources.cityupgold;
                }
            }
        }
        else if (maxPriority > cityUpPriority || !have)
        {
            int TrainingCount = 0;
            int PutUpCount = 0;
            for (int t = 0; t < ai_Back_Init.Training.Count; t++)
            {
                if (ai_Back_Init.TrainingPriority[t] == maxPriority)
                {
                    TrainingCount++;
                }
            }
            for (int t = 0; t < ai_Back_Init.PutUp.Count; t++)
            {
                if (ai_Back_Init.PutUpPriority[t] == maxPriority)
                {
                    PutUpCount++;
                }
            }
            Debug.Log(TrainingCount + " " + PutUpCount);
            int choice = UnityEngine.Random.Range(0, PutUpCount + TrainingCount);
            Debug.Log(choice + " " + maxPriority);
            for (int s = 0; s < ai_Back_Init.TrainingPriority.Count; s++)
            {
                Debug.Log(ai_Back_Init.TrainingPriority[s]);
            }
            if (choice < TrainingCount)
            {
                TrainingCount = 0;
                for (int i = 0; i < ai_Back_Init.Training.Count; i++)
                {
                    if (ai_Back_Init.TrainingPriority[i] == maxPriority)
                    {
                        if (TrainingCount == choice)
                        {
                            id = ai_Back_Init.Training[i];
                            CityInfo.CityInfoAI.CityStatus = GameData.CityStatus.Training;
                            // The stored id has Camp * 4 subtracted; CityAction passes it straight
                            // to Training, which hands it to Price.
                            CityInfo.CityInfoAI.id = id - (CityInfo.info.Camp * 4);
                            GameData.InitUnit InitUnit = GameHelper.Instance.Price(false, id - (CityInfo.info.Camp * 4), id - (CityInfo.info.Camp * 4), CityInfo);
                            Game.Instance.VirtualGold -= InitUnit.Gold;
                            Game.Instance.VirtualCrystal -= InitUnit.Crystal;
                            // Raising ActualPopulation here lets the TrainingLimit check in cities
                            // decided later count units already planned this turn.
                            Game.Instance.ActualPopulation += InitUnit.Population;
                        }
                        TrainingCount++;
                    }
                }
            }
            else
            {
                // The building counter continues from the number of tied training options, so
                // choice indexes one combined list.
                PutUpCount = TrainingCount;
                for (int i = 0; i < ai_Back_Init.PutUp.Count; i++)
                {
                    if (ai_Back_Init.PutUpPriority[i] == maxPriority)
                    {
                        if (PutUpCount == choice)
                        {
                            id = ai_Back_Init.PutUp[i];
                            CityInfo.CityInfoAI.CityStatus = GameData.CityStatus.PutUp;
                            GameData.IniuBuilding InitBuilding = GameHelper.Instance.Price(id, CityInfo);
                            CityInfo.CityInfoAI.id = id;
                            Game.Instance.VirtualGold -= InitBuilding.Gold;
                            Game.Instance.VirtualCrystal -= InitBuilding.Crystal;
                        }
                        PutUpCount++;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Puts one unit on the tile of a defended city that is not training. It first takes the task's
    /// nearest defender within straight-line distance 4, later entries winning ties, and stations
    /// it when both axis offsets are below its MovingForc. Failing that it takes the nearest unit
    /// of the city's camp within 4 on both axes under the same reach test. A unit already on the
    /// tile is only marked Stationed.
    /// </summary>
    public IEnumerator Stationed(GameData.Defense_City_AI Defense_City_AI)
    {
        // A city set to Training is skipped so its tile stays free; Training refuses to spawn on
        // an occupied tile.
        if (Defense_City_AI.City.CityInfoAI.CityStatus != GameData.CityStatus.Training)
        {
            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(Defense_City_AI.City.Tile.Position)] == null)
            {
                //边防
                Debug.LogError("进行");
                float distance = 4;
                Tile tile = null;
                int i = -1;
                for (int x2 = 0; x2 < Defense_City_AI.Unit.Count; x2++)
                {
                    if (Vector3.Distance(Defense_City_AI.City.Tile.Position, Defense_City_AI.Unit[x2].Tile.Position) <= distance)
                    {
                        distance = Vector3.Distance(Defense_City_AI.City.Tile.Position, Defense_City_AI.Unit[x2].Tile.Position);
                        i = x2;
                    }
                }
                Debug.Log(i);
                bool Stationed = false;
                if (i != -1)
                {
                    Debug.Log(distance + " " + Vector3.Distance(Defense_City_AI.Unit[i].Tile.Position, Defense_City_AI.City.Tile.Position));
                    if (distance == Vector3.Distance(Defense_City_AI.Unit[i].Tile.Position, Defense_City_AI.City.Tile.Position))
                    {
                        // Reach test: both axis offsets must be below the unit's MovingForc, e.g.
                        // a unit 2 and 1 away with MovingForc 3 qualifies.
                        if (Mathf.Abs(Defense_City_AI.Unit[i].Tile.Position.x - Defense_City_AI.City.Tile.Position.x) < Defense_City_AI.Unit[i].Unit.MovingForc)
                        {
                            if (Mathf.Abs(Defense_City_AI.Unit[i].Tile.Position.y - Defense_City_AI.City.Tile.Position.y) < Defense_City_AI.Unit[i].Unit.MovingForc)
                            {
                                Stationed = true;
                                if (Defense_City_AI.Unit[i].UnitInfoAI.GoPos != Defense_City_AI.City.Tile.Position)
                                {
                                    Debug.LogError("出问题");
                                }
                                Defense_City_AI.Unit[i].UnitInfoAI.GoPos = Defense_City_AI.City.Tile.Position;
                                Defense_City_AI.Unit[i].UnitInfoAI.Stationed = true;
                                // GoCityUnit moves the unit toward its GoPos, which was just set
                                // to the city.
                                yield return StartCoroutine(GoCityUnit(Defense_City_AI.Unit[i]));
                            }
                        }
                    }
                }
                if (!Stationed)
                {
                    // Fallback search over the 9x9 block for any unit of the city's camp, whatever
                    // its task.
                    for (int x = (int)Defense_City_AI.City.Tile.Position.x - 4; x <= (int)Defense_City_AI.City.Tile.Position.x + 4; x++)
                    {
                        for (int y = (int)Defense_City_AI.City.Tile.Position.y - 4; y <= (int)Defense_City_AI.City.Tile.Position.y + 4; y++)
                        {
                            if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                            {
                                Debug.Log(MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(x, y)]);
                                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(x, y)] != null)
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(x, y)].UnitInfo.Unit.Camp == Defense_City_AI.City.info.Camp)
                                    {
                                        // distance still holds the best from the first search, or
                                        // 4, so this search only takes units at least that close.
                                        if (Vector3.Distance(Defense_City_AI.City.Tile.Position, MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(x, y)].Position) <= distance)
                                        {
                                            distance = Vector3.Distance(Defense_City_AI.City.Tile.Position, MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(x, y)].Position);
                                            Debug.Log(x + " " + y);
                                            tile = MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(x, y)];
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (tile != null)
                    {
                        if (distance == Vector3.Distance(tile.Position, Defense_City_AI.City.Tile.Position))
                        {
                            if (Mathf.Abs(tile.Position.x - Defense_City_AI.City.Tile.Position.x) < tile.UnitInfo.Unit.MovingForc)
                            {
                                if (Mathf.Abs(tile.Position.y - Defense_City_AI.City.Tile.Position.y) < tile.UnitInfo.Unit.MovingForc)
                                {
                                    tile.UnitInfo.UnitInfoAI.GoPos = Defense_City_AI.City.Tile.Position;
                                    tile.UnitInfo.UnitInfoAI.Stationed = true;
                                    yield return StartCoroutine(GoCityUnit(tile.UnitInfo));
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // The occupant is marked only if it belongs to the city's camp; UnitAttack and
                // UnitExplore skip stationed units.
                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(Defense_City_AI.City.Tile.Position)] != null)
                {
                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(Defense_City_AI.City.Tile.Position)].UnitInfo.Unit.Camp == Defense_City_AI.City.info.Camp)
                    {
                        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(Defense_City_AI.City.Tile.Position)].UnitInfo.UnitInfoAI.Stationed = true;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 兵种任务
    /// </summary>
    /// <returns></returns>
    public IEnumerator UnitAction(int player)
    {

        int camp = GameManager.Instance.Completefile.Playeinfo[player].Camp;
        List<UnitInfo> units = new List<UnitInfo>();
        foreach (Tile unitTile in Game.Instance.Players[player].Unit)
        {
            // All units start confirmed here; SupplementaryMovement clears the flag during the
            // passes below, and the last pass looks for exactly those units.
            unitTile.UnitInfo.UnitInfoAI.Confirm = true;
            units.Add(unitTile.UnitInfo);
            if (unitTile.UnitInfo.Unit.Camp != camp)
            {
                Debug.LogError("sssssss");
            }
            Debug.Log(unitTile.gameObject.name + " " + unitTile.UnitInfo.Unit.Camp);
        }
        ActingUnits = units.ToArray();
        for (int i = 0; i < ActingUnits.Length; i++)
        {
            // Unity's == null is also true for destroyed objects, so units killed earlier in the
            // turn are skipped.
            if (ActingUnits[i] != null)
            {
                // Defenders act even when stationed; UnitDefense has its own branch for stationed
                // units.
                if (ActingUnits[i].UnitInfoAI.ai_Unit_Task == GameData.Ai_Unit_Task.Defense)
                {
                    if (ActingUnits[i].UnitInfoAI.Confirm)
                    {
                        yield return StartCoroutine(UnitDefense(ActingUnits[i]));
                    }
                }
            }
        }
        for (int i = 0; i < ActingUnits.Length; i++)
        {
            if (ActingUnits[i] != null)
            {
                if (ActingUnits[i].UnitInfoAI.ai_Unit_Task == GameData.Ai_Unit_Task.Attack)
                {
                    if (ActingUnits[i].UnitInfoAI.Confirm)
                    {
                        // Stationed units hold their city and are skipped here and in the explore
                        // pass.
                        if (!ActingUnits[i].UnitInfoAI.Stationed)
                        {
                            yield return StartCoroutine(UnitAttack(ActingUnits[i]));
                        }
                    }
                }
            }
        }
        for (int i = 0; i < ActingUnits.Length; i++)
        {
            if (ActingUnits[i] != null)
            {
                if (ActingUnits[i].UnitInfoAI.ai_Unit_Task == GameData.Ai_Unit_Task.Explore)
                {
                    if (ActingUnits[i].UnitInfoAI.Confirm)
                    {
                        if (!ActingUnits[i].UnitInfoAI.Stationed)
                        {
                            Debug.Log(ActingUnits[i]);
                            yield return StartCoroutine(UnitExplore(ActingUnits[i]));
                        }
                    }
                }
            }
        }
        for (int i = 0; i < ActingUnits.Length; i++)
        {
            if (ActingUnits[i] != null)
            {
                if (!ActingUnits[i].UnitInfoAI.Confirm)
                {
                    // Only units with movement left are moved or healed.
                    if (ActingUnits[i].Unit.MovingForc >= 1)
                    {
                        yield return StartCoroutine(MoveOrRecover(ActingUnits[i]));
                    }
                }
            }
        }
        // Cleared so nothing holds the array between turns; UnitExplore's log reads
        // ActingUnits.Length and so must run inside UnitAction.
        ActingUnits = null;
        yield return StartCoroutine(CityAction(GameManager.Instance.GetPlayerOfCamp(camp)));
    }
    /// <summary>
    /// Carries out the planned city decisions with real resources. Defended cities go first, then
    /// every own city whose info.use is still false, which a successful PutUp or Training sets, so
    /// each city spends through them at most once. Upgrades run last, only for cities still unused.
    /// </summary>
    public IEnumerator CityAction(int player)
    {
        // Only logs an error; the turn continues.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population < Game.Instance.PopulationDifference)
        {
            Debug.LogError("ssssssssssss");
        }
        Debug.Log("城市行为" + player);
        // Defended cities spend real gold and crystal before the general pass.
        for (int i = 0; i < AI_Task[player].Defense_City_AI.Count; i++)
        {
            if (!AI_Task[player].Defense_City_AI[i].City.Riot)
            {
                if (AI_Task[player].Defense_City_AI[i].City.CityInfoAI.CityStatus == GameData.CityStatus.PutUp)
                {
                    PutUp(AI_Task[player].Defense_City_AI[i].City.CityInfoAI.id, AI_Task[player].Defense_City_AI[i].City);

                }
                if (MapGenerator.Instance.GridMap.CityZ[(int)AI_Task[player].Defense_City_AI[i].City.Tile.Position.x * MapGenerator.Instance.height + (int)AI_Task[player].Defense_City_AI[i].City.Tile.Position.y] == null)
                {
                    if (AI_Task[player].Defense_City_AI[i].City.CityInfoAI.CityStatus == GameData.CityStatus.Training)
                    {
                        Training(AI_Task[player].Defense_City_AI[i].City.CityInfoAI.id, AI_Task[player].Defense_City_AI[i].City);
                    }
                }
            }
        }
        Debug.Log("城市行为2" + player);
        foreach (Tile Tile in Game.Instance.Players[player].City)
        {
            // Cities that built or trained above have info.use set and are skipped; one whose
            // spend failed is tried again here.
            if (!Tile.CityInfo.info.use)
            {
                if (!Tile.CityInfo.info.Riot)
                {
                    Debug.Log(Tile.CityInfo.info.Name + " " + Tile.CityInfo.CityInfoAI.CityStatus);
                    if (Tile.CityInfo.CityInfoAI.CityStatus == GameData.CityStatus.PutUp)
                    {
                        PutUp(Tile.CityInfo.CityInfoAI.id, Tile.CityInfo);
                    }
                    if (Tile.CityInfo.CityInfoAI.CityStatus == GameData.CityStatus.Training)
                    {
                        Debug.Log(MapGenerator.Instance.GridMap.UnitZ[(int)Tile.CityInfo.Tile.Position.x * MapGenerator.Instance.height + (int)Tile.CityInfo.Tile.Position.y]);
                        if (MapGenerator.Instance.GridMap.UnitZ[(int)Tile.CityInfo.Tile.Position.x * MapGenerator.Instance.height + (int)Tile.CityInfo.Tile.Position.y] == null)
                        {
                            Training(Tile.CityInfo.CityInfoAI.id, Tile.CityInfo);
                        }
                    }
                }
            }
        }
        Debug.Log("城市行为3" + player);
        // Upgrades come after all building and training, and only for cities that did neither.
        foreach (Tile Tile in Game.Instance.Players[player].City)
        {
            if (!Tile.CityInfo.info.use)
            {
                if (!Tile.CityInfo.info.Riot)
                {
                    Debug.Log(Tile.CityInfo.info.Name + " " + Tile.CityInfo.CityInfoAI.CityStatus);
                    if (Tile.CityInfo.CityInfoAI.CityStatus == GameData.CityStatus.CityUp)
                    {
                        Tile.CityInfo.UpGrade();
                    }
                }
            }
        }

        yield return null;
    }
    /// <summary>
    /// Builds building ID in the city if real gold and crystal both cover Price; otherwise nothing
    /// happens, even though CityAIDetermination planned it against the virtual budget.
    /// </summary>
    public void PutUp(int ID, CityInfo CityInfo)
    {
        GameData.IniuBuilding IniuBuilding = GameHelper.Instance.Price(ID, CityInfo);
        if (Game.Instance.GetGold() - IniuBuilding.Gold >= 0)
        {
            if (Game.Instance.GetCrystal() - IniuBuilding.Crystal >= 0)
            {
                Game.Instance.SpendGold(IniuBuilding.Gold, IniuBuilding.CityInfo.info.Camp);
                Game.Instance.SpendCrystal(IniuBuilding.Crystal, IniuBuilding.CityInfo.info.Camp);
                // Marks the city as having acted this turn, which CityAction checks before the
                // later passes.
                IniuBuilding.CityInfo.info.use = true;
                // Id 14 adds 1 population and ids 0, 6 and 15 add 2; other ids add none.
                switch (IniuBuilding.ID)
                {
                    case 14:
                        Game.Instance.AddPopulation(1, IniuBuilding.CityInfo.info.Camp); break;
                    case 0:
                    case 6:
                    case 15:
                        Game.Instance.AddPopulation(2, IniuBuilding.CityInfo.info.Camp); break;
                }
                IniuBuilding.CityInfo.info.Buildings.Add(IniuBuilding.ID);
            }
        }
    }
    /// <summary>
    /// Spawns unit ID on the city tile when the tile is empty and real gold and crystal cover the
    /// price, marking the city used and, for a hero, useHero. A gold shortfall logs an error; a
    /// crystal shortfall returns silently.
    /// </summary>
    public void Training(int ID, CityInfo CityInfo)
    {
        if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(CityInfo.Tile.Position)] != null)
        {
            Debug.Log("ss");
            return;
        }
        GameData.InitUnit InitUnit = GameHelper.Instance.Price(false, ID, ID, CityInfo);
        if (Game.Instance.GetGold() - InitUnit.Gold >= 0)
        {
            if (Game.Instance.GetCrystal() - InitUnit.Crystal >= 0)
            {
                Game.Instance.SpendGold(InitUnit.Gold, InitUnit.CityInfo.info.Camp);
                Game.Instance.SpendCrystal(InitUnit.Crystal, InitUnit.CityInfo.info.Camp);
                InitUnit.CityInfo.info.use = true;
                if (InitUnit.Hero)
                {
                    InitUnit.CityInfo.info.useHero = true;
                }
                Debug.Log("CCC");
                // initTestUnit places the new unit on the city's own tile with the city's grade
                // and buildings; Activation(true) is called when the city tile's Activation flag
                // is set.
                UnitInfo UnitInfo = MapGenerator.Instance.GridMap.initTestUnit(InitUnit.Hero, InitUnit.CityInfo.GetComponent<Tile>().Position, InitUnit.CityInfo.info.Camp, InitUnit.ID, InitUnit.CityInfo.info.Grade, InitUnit.CityInfo.info.Buildings, false);
                Debug.Log(UnitInfo.gameObject.name);
                if (CityInfo.Tile.Activation)
                {
                    UnitInfo.Activation(true);
                }
            }
        }
        else
        {
            Debug.LogError("ssssssssss");
        }
    }
    /// <summary>
    /// Acts for one defender, repeating while an Attack or Occupied step sets repeat. A stationed
    /// unit on its city with enemies near only heals or strikes from its tile. A unit within 3 of
    /// its city occupies, attacks or closes in when enemies are near, and otherwise heals, flees or
    /// turns explorer. A unit farther away goes to UnitDefense2.
    /// </summary>
    public IEnumerator UnitDefense(UnitInfo unitInfo)
    {
        // Opportunistic occupation runs first and may use up some or all of the unit's movement.
        yield return StartCoroutine(OccupationBeforeMoving(unitInfo));
        do
        {
            Debug.Log(unitInfo.gameObject.name);
            repeat = false;
            if (unitInfo.Unit.Camp == GameManager.Instance.CurrentCamp() && unitInfo.Unit.MovingForc > 0)
            {
                // nearGoal is a Chebyshev test, e.g. offsets 3 and 2 count as near.
                bool nearGoal = Within(unitInfo.UnitInfoAI.GoPos, unitInfo.Tile.Position, 3);
                // HpAbove is strict, so a unit at exactly 80% of life counts as wounded here.
                bool life0_8F = !HpAbove(unitInfo, 0.8f);
                // GoPos is the defended city, so CityZ at GoPos is expected to hold it.
                bool enemyNearCity = EnemyNearCity(MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(unitInfo.UnitInfoAI.GoPos)].CityInfo);
                bool targetInRange = HasTargetInRange(unitInfo);
                if (enemyNearCity && unitInfo.UnitInfoAI.Stationed)
                {
                        if (unitInfo.Tile.Position == unitInfo.UnitInfoAI.GoPos)
                        {
                            // The stationed branch acts only when the unit is on the city tile and
                            // its ISAttack flag is false; a wounded unit spends the move healing
                            // instead.
                            if (!unitInfo.Unit.ISAttack)
                            {
                                if (unitInfo.UnitInfoAI.Stationed)
                                {
                                    Debug.LogError("测试点");
                                    if (unitInfo.Unit.HP != unitInfo.Unit.life)
                                    {
                                        yield return StartCoroutine(Recover(unitInfo));
                                    }
                                    else
                                    {
                                        List<GameData.AI_Highlights> targets = new List<GameData.AI_Highlights>();
                                        // Melee: only attacks launched from the current tile are
                                        // considered, first against targets whose ISAttack is set,
                                        // then against targets whose Attack is below half this
                                        // unit's HP, using integer division. A list of more than
                                        // two candidates is ignored; with one or two, a random one
                                        // is attacked.
                                        MapGenerator.Instance.AttackRange(unitInfo);
                                        if (unitInfo.Unit.AttackMode == GameData.AttackMode.Melee)
                                        {
                                            for (int i = 0; i < MapGenerator.Instance.attack.Count; i++)
                                            {
                                                if (MapGenerator.Instance.attack[i].attack == unitInfo.Tile.Position)
                                                {
                                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(MapGenerator.Instance.attack[i].player_pos)].UnitInfo.Unit.ISAttack)
                                                    {
                                                        targets.Add(MapGenerator.Instance.attack[i]);
                                                    }
                                                }
                                            }
                                            // Random.Range(0, 0) returns 0, so T is only used
                                            // after the count check.
                                            int T = UnityEngine.Random.Range(0, targets.Count);
                                            if (targets.Count > 0)
                                            {
                                                if (targets.Count <= 2)
                                                {
                                                    TargetTile = targets[T].Tile;
                                                    yield return StartCoroutine(Attack(unitInfo));
                                                    // continue in a do-while jumps to the while test, so
                                                    // the loop repeats only if Attack set repeat.
                                                    continue;
                                                }
                                            }
                                            targets.Clear();
                                            for (int i = 0; i < MapGenerator.Instance.attack.Count; i++)
                                            {
                                                if (MapGenerator.Instance.attack[i].attack == unitInfo.Tile.Position)
                                                {
                                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(MapGenerator.Instance.attack[i].player_pos)].UnitInfo.Unit.Attack < unitInfo.Unit.HP / 2)
                                                    {
                                                        targets.Add(MapGenerator.Instance.attack[i]);
                                                    }
                                                }
                                            }
                                            T = UnityEngine.Random.Range(0, targets.Count);
                                            if (targets.Count > 0)
                                            {
                                                if (targets.Count <= 2)
                                                {
                                                    TargetTile = targets[T].Tile;
                                                    yield return StartCoroutine(Attack(unitInfo));
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Ranged: only entries whose attack position equals
                                            // both GoPos and the current tile, which coincide for
                                            // a unit on its city, and, in this first list, whose
                                            // target is at least 2 away on both axes.
                                            for (int i = 0; i < MapGenerator.Instance.attack.Count; i++)
                                            {
                                                if (MapGenerator.Instance.attack[i].attack == unitInfo.UnitInfoAI.GoPos)
                                                {
                                                    if (Mathf.Abs(MapGenerator.Instance.attack[i].player_pos.x - unitInfo.Tile.Position.x) >= 2)
                                                    {
                                                        if (Mathf.Abs(MapGenerator.Instance.attack[i].player_pos.y - unitInfo.Tile.Position.y) >= 2)
                                                        {
                                                            if (MapGenerator.Instance.attack[i].attack == unitInfo.Tile.Position)
                                                            {
                                                                targets.Add(MapGenerator.Instance.attack[i]);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            if (targets.Count != 0)
                                            {
                                                if (targets.Count <= 2)
                                                {
                                                    int T1 = UnityEngine.Random.Range(0, targets.Count);
                                                    TargetTile = targets[T1].Tile;
                                                    yield return StartCoroutine(Attack(unitInfo));
                                                    continue;
                                                }
                                            }
                                            // Second ranged list: targets whose ISAttack is set;
                                            // the third list takes targets whose Attack is below
                                            // half this unit's HP.
                                            for (int i = 0; i < MapGenerator.Instance.attack.Count; i++)
                                            {
                                                if (MapGenerator.Instance.attack[i].attack == unitInfo.UnitInfoAI.GoPos)
                                                {
                                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(MapGenerator.Instance.attack[i].player_pos)].UnitInfo.Unit.ISAttack)
                                                    {
                                                        if (MapGenerator.Instance.attack[i].attack == unitInfo.Tile.Position)
                                                        {
                                                            targets.Add(MapGenerator.Instance.attack[i]);
                                                        }
                                                    }
                                                }
                                            }
                                            int T = UnityEngine.Random.Range(0, targets.Count);
                                            if (targets.Count > 0)
                                            {
                                                if (targets.Count <= 2)
                                                {
                                                    TargetTile = targets[T].Tile;
                                                    yield return StartCoroutine(Attack(unitInfo));
                                                    continue;
                                                }
                                            }
                                            targets.Clear();
                                            for (int i = 0; i < MapGenerator.Instance.attack.Count; i++)
                                            {
                                                if (MapGenerator.Instance.attack[i].attack == unitInfo.UnitInfoAI.GoPos)
                                                {
                                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(MapGenerator.Instance.attack[i].player_pos)].UnitInfo.Unit.Attack < unitInfo.Unit.HP / 2)
                                                    {
                                                        if (MapGenerator.Instance.attack[i].attack == unitInfo.Tile.Position)
                                                        {
                                                            targets.Add(MapGenerator.Instance.attack[i]);
                                                        }
                                                    }
                                                }
                                            }
                                            T = UnityEngine.Random.Range(0, targets.Count);
                                            if (targets.Count > 0)
                                            {
                                                if (targets.Count <= 2)
                                                {
                                                    TargetTile = targets[T].Tile;
                                                    yield return StartCoroutine(Attack(unitInfo));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                }
                else if (nearGoal)
                {
                    // Within 3 of the city with enemies near: occupy if something can be taken,
                    // otherwise attack what is in range, otherwise close in through UnitDefense2.
                    if (enemyNearCity)
                    {
                        if (UnitOccupied(unitInfo))
                        {
                            yield return StartCoroutine(Occupied(unitInfo));
                        }
                        else if (targetInRange)
                        {
                            yield return StartCoroutine(UnitDefense4(unitInfo));
                        }
                        else
                        {
                            yield return StartCoroutine(UnitDefense2(unitInfo));
                        }
                    }
                    else if (life0_8F)
                    {
                        // No enemy near the city and at 80% HP or less: heal if safe, otherwise
                        // flee.
                        yield return StartCoroutine(RecoverOrEscape(unitInfo));
                    }
                    else
                    {
                        Debug.Log("转换为探索");
                        // Switching to Explore only changes the task and goal; the unit moves
                        // later in UnitAction's explore pass.
                        if (Explore(unitInfo))
                        {
                            unitInfo.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
                            unitInfo.UnitInfoAI.GoPos = ExploreTarget;
                            unitInfo.UnitInfoAI.HasGoPos = true;
                        }
                        else if (unitInfo.Unit.HP != unitInfo.Unit.life)
                        {
                            yield return StartCoroutine(MoveOrRecover(unitInfo));
                        }
                        else
                        {
                            // SupplementaryMovement clears Confirm so UnitAction's last pass calls
                            // MoveOrRecover for this unit.
                            yield return StartCoroutine(SupplementaryMovement(unitInfo));
                        }
                    }
                }
                else
                {
                    // Farther than 3 from the city on some axis.
                    yield return StartCoroutine(UnitDefense2(unitInfo));
                }
            }
        } while (repeat);


        yield return null;
    }
    /// <summary>
    /// Defender fallback. At 40% HP or less it rests, or steps off a training city. Otherwise it
    /// moves toward the enemy nearest its city, attacks what is in range, or heals, flees or turns
    /// explorer as UnitDefense does.
    /// </summary>
    public IEnumerator UnitDefense2(UnitInfo unitInfo)
    {
        if (!HpAbove(unitInfo, 0.4f))
        {
            yield return StartCoroutine(MoveOrRecover(unitInfo));
        }
        else
        {
            bool enemyNearCity = EnemyNearCity(MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(unitInfo.UnitInfoAI.GoPos)].CityInfo);
            bool targetInRange = HasTargetInRange(unitInfo);
            if (enemyNearCity)
            {
                yield return StartCoroutine(GoCityNearbyUnit(unitInfo));
            }
            else if (targetInRange)
            {
                yield return StartCoroutine(UnitDefense4(unitInfo));
            }
            else
            {
                if (!HpAbove(unitInfo, 0.8f))
                {
                    yield return StartCoroutine(RecoverOrEscape(unitInfo));
                }
                else
                {
                    Debug.Log("转换为探索");
                    if (Explore(unitInfo))
                    {
                        unitInfo.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
                        unitInfo.UnitInfoAI.GoPos = ExploreTarget;
                        unitInfo.UnitInfoAI.HasGoPos = true;
                    }
                    else if (unitInfo.Unit.HP != unitInfo.Unit.life)
                    {
                        yield return StartCoroutine(MoveOrRecover(unitInfo));
                    }
                    else
                    {
                        yield return StartCoroutine(SupplementaryMovement(unitInfo));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Heals when no nearby unit of another camp can attack from this tile, otherwise runs toward
    /// the Escape city.
    /// </summary>
    public IEnumerator RecoverOrEscape(UnitInfo unitInfo)
    {
        if (Safety(unitInfo))
        {
            yield return StartCoroutine(MoveOrRecover(unitInfo));
        }
        else
        {
            yield return StartCoroutine(EscapeAction(unitInfo));
        }
    }
    /// <summary>
    /// Acts on the best target that Attack_Or_Occupied leaves in TargetTile and OccupyTarget; with
    /// no candidate it falls back as UnitDefense does.
    /// </summary>
    public IEnumerator UnitDefense4(UnitInfo unitInfo)
    {
        if (Attack_Or_Occupied(unitInfo))
        {
            if (OccupyTarget)
            {
                yield return StartCoroutine(Occupied(unitInfo));
            }
            else
            {
                yield return StartCoroutine(Attack(unitInfo));
            }
        }
        else
        {
            if (!HpAbove(unitInfo, 0.8f))
            {
                yield return StartCoroutine(RecoverOrEscape(unitInfo));
            }
            else
            {
                Debug.Log("转换为探索");
                if (Explore(unitInfo))
                {
                    unitInfo.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
                    unitInfo.UnitInfoAI.GoPos = ExploreTarget;
                    unitInfo.UnitInfoAI.HasGoPos = true;
                }
                else if (unitInfo.Unit.HP != unitInfo.Unit.life)
                {
                    yield return StartCoroutine(MoveOrRecover(unitInfo));
                }
                else
                {
                    yield return StartCoroutine(SupplementaryMovement(unitInfo));
                }
            }
        }
        yield return null;
    }
    /// <summary>
    /// Acts for one attacker, repeating while repeat is set. If its step estimate is within 2 of
    /// its group's, or it is out of step but within 3 on the shorter axis, it takes the best target
    /// in range. An out-of-step unit farther away only acts on targets scoring above 4. Otherwise
    /// UnitAttack2 moves it.
    /// </summary>
    public IEnumerator UnitAttack(UnitInfo unitInfo)
    {
        yield return StartCoroutine(OccupationBeforeMoving(unitInfo));
        do
        {
            Debug.Log(unitInfo.gameObject.name);
            repeat = false;
            if (unitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
            {

                Debug.Log("攻击" + unitInfo.name);
                repeat = false;
                // StepCount returns true when this unit is 3 or more turns out of step with its
                // group and sets Unit_City_StepCount.
                if (!StepCount(unitInfo))
                {
                    if (Attack_Or_Occupied(unitInfo))
                    {
                        if (OccupyTarget)
                        {
                            yield return StartCoroutine(Occupied(unitInfo));
                        }
                        else
                        {
                            yield return StartCoroutine(Attack(unitInfo));
                        }
                    }
                    else
                    {
                        yield return StartCoroutine(UnitAttack2(unitInfo));
                    }
                }
                else
                {
                    if (Unit_City_StepCount > 3)
                    {
                        MapGenerator.Instance.AttackRange(unitInfo);
                        if (Explore_AttackOrOccupied(unitInfo, 4))
                        {
                            if (OccupyTarget)
                            {
                                yield return StartCoroutine(Occupied(unitInfo));
                            }
                            else
                            {
                                yield return StartCoroutine(Attack(unitInfo));
                            }
                        }
                        else
                        {
                            yield return StartCoroutine(UnitAttack2(unitInfo));
                        }
                    }
                    else
                    {
                        if (Attack_Or_Occupied(unitInfo))
                        {
                            if (OccupyTarget)
                            {
                                yield return StartCoroutine(Occupied(unitInfo));
                            }
                            else
                            {
                                yield return StartCoroutine(Attack(unitInfo));
                            }
                        }
                        else
                        {
                            yield return StartCoroutine(UnitAttack2(unitInfo));
                        }
                    }
                }
            }
        } while (repeat);
    }
    /// <summary>
    /// Moves an attacker when nothing worth hitting is in reach. At 40% HP or less it heals or
    /// flees. Otherwise it heads for the enemy nearest its goal city, or for the city itself while
    /// it is not ours, and once the city is ours it heals or turns explorer.
    /// </summary>
    public IEnumerator UnitAttack2(UnitInfo unitInfo)
    {
        if (!HpAbove(unitInfo, 0.4f))
        {
            if (Safety(unitInfo))
            {
                yield return StartCoroutine(MoveOrRecover(unitInfo));
            }
            else
            {
                yield return StartCoroutine(EscapeAction(unitInfo));
            }
        }
        else
        {
            // GoPos is the target city, so CityZ there is expected to hold it.
            if (EnemyNearCity(MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(unitInfo.UnitInfoAI.GoPos)].CityInfo))
            {
                yield return StartCoroutine(GoCity_4_Unit(unitInfo));
            }
            else
            {
                // The goal city still belongs to another camp, so the unit keeps moving toward it.
                if (GoalCityNotOwn(unitInfo))
                {
                    yield return StartCoroutine(GoCityUnit(unitInfo));
                }
                else
                {
                    if (!HpAbove(unitInfo, 1))
                    {
                        yield return StartCoroutine(MoveOrRecover(unitInfo));
                    }
                    else
                    {
                        if (Explore(unitInfo))
                        {
                            unitInfo.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
                            unitInfo.UnitInfoAI.GoPos = ExploreTarget;
                            unitInfo.UnitInfoAI.HasGoPos = true;
                        }
                        else
                        {
                            yield return StartCoroutine(SupplementaryMovement(unitInfo));
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Acts for one explorer, repeating while repeat is set. UnitStep picks an attack, an
    /// occupation, a reachable fog tile or nothing. Afterwards a unit with HP and movement left
    /// tries a second action, demanding a target score above 4 while fog remains next to its goal
    /// and above 1 otherwise; failing that it heals, flees, picks a new exploration goal or steps
    /// off a training city.
    /// </summary>
    public IEnumerator UnitExplore(UnitInfo unitInfo)
    {
        yield return StartCoroutine(OccupationBeforeMoving(unitInfo));
        // Cleared so a target left by a previous unit cannot leak into this one's decisions.
        OccupyTarget = false;
        TargetTile = null;
        do
        {
            repeat = false;
            if (unitInfo != null)
            {
                if (unitInfo.Unit.HP > 0)
                {
                    // UnitStep leaves the chosen tile in TargetTile; action 4, returned when
                    // nothing is found and the unit cannot move, matches no case.
                    int action = UnitStep(unitInfo);
                    Debug.Log(action);
                    // Computed before acting, so the later checks use the HP from before any fight
                    // in this pass.
                    bool life0_8F = !HpAbove(unitInfo, 0.8f);
                    switch (action)
                    {
                        //0攻击1占领2探索3回复
                        case 0:
                            yield return StartCoroutine(Attack(unitInfo));
                            break;
                        case 1:
                            yield return StartCoroutine(Occupied(unitInfo));
                            break;
                        case 2:
                            // Action 2 targets a fog tile that becomes the explore goal; GoExplore
                            // recomputes the reach lists before moving.
                            unitInfo.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
                            unitInfo.UnitInfoAI.HasGoPos = true;
                            unitInfo.UnitInfoAI.GoPos = TargetTile.Position;
                            yield return StartCoroutine(GoExplore(unitInfo));
                            break;
                        case 3:
                            if (life0_8F)
                            {
                                Debug.Log("环境安全判断");
                                if (Safety(unitInfo))
                                {
                                    yield return StartCoroutine(MoveOrRecover(unitInfo));
                                }
                                else
                                {
                                    yield return StartCoroutine(EscapeAction(unitInfo));
                                }
                            }
                            else
                            {
                                Debug.Log("探索任务判断");
                                // Explore may null entries in Fog_Scores, so each call narrows
                                // what later units can choose.
                                bool explore = Explore(unitInfo);
                                Debug.Log(explore);
                                if (explore)
                                {
                                    unitInfo.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
                                    unitInfo.UnitInfoAI.HasGoPos = true;
                                    unitInfo.UnitInfoAI.GoPos = ExploreTarget;
                                    yield return StartCoroutine(GoExplore(unitInfo));
                                }
                                Debug.Log("完成");
                            }
                            break;
                    }
                    Debug.Log(unitInfo.Unit.HP > 0);
                    // A unit killed or out of movement after the first action stops here.
                    if (unitInfo.Unit.HP > 0 && unitInfo.Unit.MovingForc > 0)
                    {
                        // Fog still next to the goal: only targets scoring above 4 interrupt the
                        // exploration.
                        if (FogNearGoal(unitInfo))
                        {
                            if (Explore_AttackOrOccupied(unitInfo, 4))
                            {
                                if (OccupyTarget)
                                {
                                    yield return StartCoroutine(Occupied(unitInfo));
                                }
                                else
                                {
                                    yield return StartCoroutine(Attack(unitInfo));
                                }
                            }
                            else
                            {
                                if (life0_8F)
                                {
                                    Debug.Log("环境安全判断");
                                    if (Safety(unitInfo))
                                    {
                                        yield return StartCoroutine(MoveOrRecover(unitInfo));
                                    }
                                    else
                                    {
                                        yield return StartCoroutine(EscapeAction(unitInfo));
                                    }
                                }
                                else
                                {
                                    Debug.Log("探索任务判断");
                                    if (Explore(unitInfo))
                                    {
                                        unitInfo.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
                                        unitInfo.UnitInfoAI.HasGoPos = true;
                                        unitInfo.UnitInfoAI.GoPos = ExploreTarget;
                                        yield return StartCoroutine(GoExplore(unitInfo));
                                    }
                                    else if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(unitInfo.Tile.Position)] != null)
                                    {
                                        // The unit stands on a city set to train, whose tile
                                        // Training needs empty. The loops skip the centre row and
                                        // column, so only the four diagonal neighbours are tried,
                                        // keeping those in bounds, empty and with MapWaterAndland
                                        // other than 1.
                                        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(unitInfo.Tile.Position)].CityInfo.CityInfoAI.CityStatus == GameData.CityStatus.Training)
                                        {
                                            List<Vector3> freeTiles = new List<Vector3>();
                                            for (int x = (int)unitInfo.Tile.Position.x - 1; x <= (int)unitInfo.Tile.Position.x + 1; x++)
                                            {
                                                for (int y = (int)unitInfo.Tile.Position.y - 1; y <= (int)unitInfo.Tile.Position.y + 1; y++)
                                                {
                                                    if (x != unitInfo.Tile.Position.x)
                                                    {
                                                        if (y != unitInfo.Tile.Position.y)
                                                        {
                                                            if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                                                            {
                                                                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(new Vector3(x, y, unitInfo.Tile.Position.z))] == null)
                                                                {
                                                                    if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[x, y] != 1)
                                                                    {
                                                                        freeTiles.Add(new Vector3(x, y, unitInfo.Tile.Position.z));
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            int pick = UnityEngine.Random.Range(0, freeTiles.Count);
                                            if (freeTiles.Count > 0)
                                            {
                                                int mobile = 0;
                                                // The movement passed is MovingForc - 2 onto
                                                // MapMountainsAndWoodlands value 2 and MovingForc -
                                                // 1 otherwise.
                                                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[(int)freeTiles[pick].x, (int)freeTiles[pick].y] == 2)
                                                {
                                                    mobile = unitInfo.Unit.MovingForc - 2;
                                                }
                                                else
                                                {
                                                    mobile = unitInfo.Unit.MovingForc - 1;
                                                }
                                                yield return StartCoroutine(MobileAttack.instance.GoPos(freeTiles[pick], unitInfo.Tile, mobile));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No fog next to the goal: any target scoring above 1 is taken.
                            if (Explore_AttackOrOccupied(unitInfo, 1))
                            {
                                if (OccupyTarget)
                                {
                                    yield return StartCoroutine(Occupied(unitInfo));
                                }
                                else
                                {
                                    Debug.Log("SSSSSSSSSSSSSSSSSSSSSSSSSSS" + ActingUnits.Length);
                                    yield return StartCoroutine(Attack(unitInfo));
                                }
                            }
                            else
                            {
                                Debug.Log("探索任务判断");
                                if (life0_8F)
                                {
                                    Debug.Log("环境安全判断");
                                    if (Safety(unitInfo))
                                    {
                                        yield return StartCoroutine(MoveOrRecover(unitInfo));
                                    }
                                    else
                                    {
                                        yield return StartCoroutine(EscapeAction(unitInfo));
                                    }
                                }
                                else
                                {
                                    Debug.Log("探索任务判断");
                                    bool explore = Explore(unitInfo);
                                    Debug.Log(explore);
                                    if (explore)
                                    {
                                        unitInfo.UnitInfoAI.ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
                                        unitInfo.UnitInfoAI.HasGoPos = true;
                                        unitInfo.UnitInfoAI.GoPos = ExploreTarget;
                                        yield return StartCoroutine(GoExplore(unitInfo));
                                    }
                                    else if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(unitInfo.Tile.Position)] != null)
                                    {
                                        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(unitInfo.Tile.Position)].CityInfo.CityInfoAI.CityStatus == GameData.CityStatus.Training)
                                        {
                                            List<Vector3> freeTiles = new List<Vector3>();
                                            for (int x = (int)unitInfo.Tile.Position.x - 1; x <= (int)unitInfo.Tile.Position.x + 1; x++)
                                            {
                                                for (int y = (int)unitInfo.Tile.Position.y - 1; y <= (int)unitInfo.Tile.Position.y + 1; y++)
                                                {
                                                    if (x != unitInfo.Tile.Position.x)
                                                    {
                                                        if (y != unitInfo.Tile.Position.y)
                                                        {
                                                            if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                                                            {
                                                                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(new Vector3(x, y, unitInfo.Tile.Position.z))] == null)
                                                                {
                                                                    if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[x, y] != 1)
                                                                    {
                                                                        Debug.Log(MapGenerator.Instance.GridMap.Get(new Vector3(x, y, unitInfo.Tile.Position.z)));
                                                                        Debug.Log(new Vector3(x, y, unitInfo.Tile.Position.z));
                                                                        freeTiles.Add(new Vector3(x, y, unitInfo.Tile.Position.z));
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            int pick = UnityEngine.Random.Range(0, freeTiles.Count);
                                            if (freeTiles.Count > 0)
                                            {
                                                int mobile = 0;
                                                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[(int)freeTiles[pick].x, (int)freeTiles[pick].y] == 2)
                                                {
                                                    mobile = unitInfo.Unit.MovingForc - 2;
                                                }
                                                else
                                                {
                                                    mobile = unitInfo.Unit.MovingForc - 1;
                                                }
                                                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(freeTiles[pick])] != null)
                                                {
                                                    Debug.LogError(freeTiles[pick]);
                                                }
                                                Debug.Log(freeTiles[pick]);
                                                yield return StartCoroutine(MobileAttack.instance.GoPos(freeTiles[pick], unitInfo.Tile, mobile));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        } while (repeat);
    }
    /// <summary>
    /// Scores the tiles in this unit's occupied list and puts the best in TargetTile, returning
    /// false when none qualifies. A city not of our camp gets 3 + grade + 1, and the tile the unit
    /// stands on gets 3 more, so an enemy grade-2 city underfoot scores 3 + 2 + 1 + 3 = 9. Own
    /// cities in the list score 0 unless the unit stands on them.
    /// </summary>
    public bool UnitOccupied(UnitInfo unitInfo)
    {
        MapGenerator.Instance.AttackRange(unitInfo);
        Occupied_Scores.Clear();
        if (MapGenerator.Instance.occupied.Count != 0)
        {
            foreach (GameData.AI_Highlights AI_Highlights in MapGenerator.Instance.occupied)
            {
                GameData.Occupied_AI Occupied_AI = new GameData.Occupied_AI();
                Occupied_AI.Tile = MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y];
                // In round 4 or earlier above difficulty 1 only cities are candidates; otherwise
                // resource points count too, with 3 for MagicalRelics or Tribe and 0 for other
                // kinds.
                if (GameManager.Instance.Completefile.GameSettings.Round <= 4 && GameManager.Instance.Completefile.GameSettings.GameDifficulty > 1)
                {
                    if (Occupied_AI.Tile.MapInfo.City)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[(int)AI_Highlights.player_pos.x * MapGenerator.Instance.height + (int)AI_Highlights.player_pos.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                        {
                            Occupied_AI.score += 3 + MapGenerator.Instance.GridMap.CityZ[(int)AI_Highlights.player_pos.x * MapGenerator.Instance.height + (int)AI_Highlights.player_pos.y].CityInfo.info.Grade + 1;
                        }
                        if (AI_Highlights.player_pos == unitInfo.Tile.Position)
                        {
                            Occupied_AI.score += 3;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                }
                else
                {
                    if (Occupied_AI.Tile.MapInfo.City)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[(int)AI_Highlights.player_pos.x * MapGenerator.Instance.height + (int)AI_Highlights.player_pos.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                        {
                            Occupied_AI.score += 3 + MapGenerator.Instance.GridMap.CityZ[(int)AI_Highlights.player_pos.x * MapGenerator.Instance.height + (int)AI_Highlights.player_pos.y].CityInfo.info.Grade + 1;
                        }
                        if (AI_Highlights.player_pos == unitInfo.Tile.Position)
                        {
                            Occupied_AI.score += 3;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                    else if (Occupied_AI.Tile.MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                    {
                        switch (Occupied_AI.Tile.MapInfo.ResourcePoint)
                        {
                            case GameData.ResourcePoint.MagicalRelics:
                            case GameData.ResourcePoint.Tribe:
                                Occupied_AI.score += 3; break;
                            default: break;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                }
            }
            Occupied_Scores.Sort(
                (GameData.Occupied_AI a, GameData.Occupied_AI b) =>
                {
                    return a.score > b.score ? -1 : 1;
                }
                );
            if (Occupied_Scores.Count > 0)
            {
                TargetTile = Occupied_Scores[0].Tile;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True when any in-bounds tile in the 3x3 block around GoPos has fog value 0 for the current
    /// player.
    /// </summary>
    public bool FogNearGoal(UnitInfo unitInfo)
    {
        for (int x = (int)unitInfo.UnitInfoAI.GoPos.x - 1; x <= (int)unitInfo.UnitInfoAI.GoPos.x + 1; x++)
        {
            for (int y = (int)unitInfo.UnitInfoAI.GoPos.y - 1; y <= (int)unitInfo.UnitInfoAI.GoPos.y + 1; y++)
            {
                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                {
                    if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Chebyshev test: both axis offsets at most distance, so (3, 3) and (6, 5) are within 3.
    /// </summary>
    public bool Within(Vector3 go, Vector3 pos, int distance)
    {
        bool within = false;
        if (Mathf.Abs(go.x - pos.x) <= distance && Mathf.Abs(go.y - pos.y) <= distance)
        {
            within = true;
        }
        return within;
    }
    /// <summary>
    /// Strict ratio test: 8 of 10 HP with ratio 0.8 gives false.
    /// </summary>
    public bool HpAbove(UnitInfo UnitInfo, float ratio)
    {
        if ((float)UnitInfo.Unit.HP / UnitInfo.Unit.life > ratio)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// True when a unit of a camp other than the current one stands on a tile with fog value 1
    /// within 4 of the city on both axes.
    /// </summary>
    public bool EnemyNearCity(CityInfo cityInfo)
    {
        for (int x = (int)cityInfo.Tile.Position.x - 4; x <= (int)cityInfo.Tile.Position.x + 4; x++)
        {
            for (int y = (int)cityInfo.Tile.Position.y - 4; y <= (int)cityInfo.Tile.Position.y + 4; y++)
            {
                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                {
                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                    {
                        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 1)
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp != GameManager.Instance.CurrentCamp())
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Also leaves this unit's attack, occupied and mobile lists in MapGenerator, which Attack and
    /// Occupied later read.
    /// </summary>
    public bool HasTargetInRange(UnitInfo unitInfo)
    {
        MapGenerator.Instance.AttackRange(unitInfo);
        if (MapGenerator.Instance.attack.Count > 0 || MapGenerator.Instance.occupied.Count > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Looks for the best fog tile scoring at least 1 within radius 1, then 2, 3 and 4 of the unit,
    /// and returns true with ExploreTarget set at the first radius that has one. Every tile that
    /// becomes the running best is nulled in Fog_Scores, including ones a later tile beats, so
    /// later calls will not pick them. After radius 4 it returns false.
    /// </summary>
    public bool Explore(UnitInfo unitInfo)
    {
        bool searching = true;
        // Each pass scans the whole square of the current radius, inner tiles included.
        int[] move = { 1, 2, 3, 4 };
        int T = 0;
        do
        {
            int maxScore = 0;
            for (int x = (int)unitInfo.Tile.Position.x - move[T]; x <= (int)unitInfo.Tile.Position.x + move[T]; x++)
            {
                for (int y = (int)unitInfo.Tile.Position.y - move[T]; y <= (int)unitInfo.Tile.Position.y + move[T]; y++)
                {
                    if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                    {
                        if (Fog_Scores[x, y] != null)
                        {
                            if (Fog_Scores[x, y].score >= 1)
                            {
                                if (Fog_Scores[x, y].score > maxScore)
                                {
                                    searching = false;
                                    maxScore = Fog_Scores[x, y].score;
                                    Fog_Scores[x, y] = null;
                                    ExploreTarget = new Vector3(x, y, 0);
                                }
                            }
                        }
                    }
                }
            }
            if (!searching)
            {
                return true;
            }
            else
            {
                if (T <= 2)
                {
                    T++;
                }
                else
                {
                    searching = false;
                    return false;
                }
            }
        } while (searching);
        return false;
    }
    /// <summary>
    /// Returns false as soon as a unit of another camp within 4 on both axes has, in its own attack
    /// list, an entry whose attack position is this unit's tile. AttackRange runs for those other
    /// units, so MapGenerator's lists describe them afterwards; EscapeAction and MoveOrRecover run
    /// AttackRange for this unit again before reading the lists.
    /// </summary>
    public bool Safety(UnitInfo unitInfo)
    {
        Debug.Log(unitInfo);
        for (int x = (int)unitInfo.Tile.Position.x - 4; x <= (int)unitInfo.Tile.Position.x + 4; x++)
        {
            for (int y = (int)unitInfo.Tile.Position.y - 4; y <= (int)unitInfo.Tile.Position.y + 4; y++)
            {
                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                {
                    if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)unitInfo.Tile.Position.x, (int)unitInfo.Tile.Position.y] == 1)
                    {
                        if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null)
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp != unitInfo.Unit.Camp)
                            {
                                MapGenerator.Instance.AttackRange(MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo);
                                foreach (GameData.AI_Highlights attack in MapGenerator.Instance.attack)
                                {
                                    if (attack.attack == unitInfo.Tile.Position)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Scores every attack target and occupation tile within this unit's reach and leaves the
    /// winner in TargetTile and OccupyTarget, returning whether any candidate existed. A negative
    /// best score is still taken.
    /// </summary>
    public bool Attack_Or_Occupied(UnitInfo unitInfo)
    {
        MapGenerator.Instance.AttackRange(unitInfo);
        Unit_Scores.Clear();
        Occupied_Scores.Clear();
        if (MapGenerator.Instance.attack.Count != 0)
        {
            foreach (GameData.AI_Highlights AI_Highlights in MapGenerator.Instance.attack)
            {
                GameData.Unit_AI Unit_AI = new GameData.Unit_AI();
                Unit_AI.unit = MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo;
                // Consistency check between the highlight and the unit found at that grid index;
                // on a mismatch it only logs and calls LitUp.
                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Tile.Position != AI_Highlights.player_pos)
                {
                    Debug.Log(MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Tile.Position);
                    Debug.LogError("坐标不一直" + AI_Highlights.player_pos + MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.name);
                    Debug.Log(MapGenerator.Instance.attack.Count);
                    foreach (GameData.AI_Highlights A in MapGenerator.Instance.attack)
                    {
                        Debug.Log(A.player_pos);
                    }
                    MapGenerator.Instance.LitUp();
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                }
                if (MapGenerator.Instance.GridMap.Map[(int)AI_Highlights.player_pos.x * MapGenerator.Instance.width + (int)AI_Highlights.player_pos.y].MapInfo.City)
                {
                    Unit_AI.score += 2;
                }
                else if (MapGenerator.Instance.GridMap.Map[(int)AI_Highlights.player_pos.x * MapGenerator.Instance.width + (int)AI_Highlights.player_pos.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                {
                    Unit_AI.score++;
                }
                // Unlike ScoreMap, every own city within 4 adds: +1 if it is more than 2 away on
                // both axes, +2 otherwise.
                for (int x1 = (int)AI_Highlights.player_pos.x - 4; x1 <= (int)AI_Highlights.player_pos.x + 4; x1++)
                {
                    for (int y1 = (int)AI_Highlights.player_pos.y - 4; y1 <= (int)AI_Highlights.player_pos.y + 4; y1++)
                    {
                        if (x1 >= 0 && x1 < MapGenerator.Instance.width && y1 >= 0 && y1 < MapGenerator.Instance.height)
                        {
                            if (MapGenerator.Instance.GridMap.CityZ[x1 * MapGenerator.Instance.height + y1] != null)
                            {
                                if (MapGenerator.Instance.GridMap.CityZ[x1 * MapGenerator.Instance.height + y1].CityInfo.info.Camp == GameManager.Instance.CurrentCamp())
                                {
                                    if (Mathf.Abs(x1 - AI_Highlights.player_pos.x) > 2f)
                                    {
                                        if (Mathf.Abs(y1 - AI_Highlights.player_pos.y) > 2f)
                                        {
                                            Unit_AI.score++;
                                            continue;
                                        }
                                    }
                                    Unit_AI.score += 2;

                                }
                            }
                        }
                    }
                }
                // Target HP at or below 40% of life adds 3, below 80% adds 1.
                if ((float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.HP / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.life < 0.8f)
                {
                    if ((float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.HP / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.life <= 0.4f)
                    {
                        Unit_AI.score += 3;
                    }
                    else
                    {
                        Unit_AI.score++;
                    }
                }
                foreach (GameData.Attack_City_AI A in AI_Task[GameManager.Instance.CurrentPlayer()].Attack_City_AI)
                {
                    Vector2 Distance = A.City.Tile.Position - AI_Highlights.player_pos;
                    if (Distance.x >= -3 && Distance.x <= 3 && Distance.y >= -3 && Distance.y <= 3)
                    {
                        Unit_AI.score += 2;
                        break;
                    }
                }
                int enemyPopulation = 0;
                int ownPopulation = 0;
                for (int x = (int)AI_Highlights.player_pos.x - 3; x <= (int)AI_Highlights.player_pos.x + 3; x++)
                {
                    for (int y = (int)AI_Highlights.player_pos.y - 3; y <= (int)AI_Highlights.player_pos.y + 3; y++)
                    {
                        if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null)
                            {
                                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 1)
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
                                    {
                                        ownPopulation += MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Population;
                                    }
                                    else
                                    {
                                        enemyPopulation += MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Population;
                                    }
                                }
                            }
                        }
                    }
                }
                if (enemyPopulation > ownPopulation)
                {
                    Unit_AI.score--;
                    if (enemyPopulation - 4 > ownPopulation)
                    {
                        Unit_AI.score--;
                    }
                }
                if (enemyPopulation < ownPopulation)
                {
                    Unit_AI.score++;
                    if (enemyPopulation + 4 < ownPopulation)
                    {
                        Unit_AI.score += 2;
                    }
                }
                // A target whose HP is below this unit's Attack gains its Population, favouring
                // kills.
                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.HP < unitInfo.Unit.Attack)
                {
                    Unit_AI.score += Unit_AI.unit.Unit.Population;
                }
                // -1 if no unit of this unit's camp is within 2 of the target; the attacker itself
                // counts when it is that close.
                bool far = true;
                for (int x = (int)AI_Highlights.player_pos.x - 2; x <= (int)AI_Highlights.player_pos.x + 2; x++)
                {
                    if (far)
                    {
                        for (int y = (int)AI_Highlights.player_pos.y - 2; y <= (int)AI_Highlights.player_pos.y + 2; y++)
                        {
                            if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                            {
                                if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null)
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp == unitInfo.Unit.Camp)
                                    {
                                        far = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (far)
                {
                    Unit_AI.score += -1;
                }
                // -3 on every target when the attacker is at 40% HP or less.
                if ((float)unitInfo.Unit.HP / unitInfo.Unit.life <= 0.4f)
                {
                    Unit_AI.score += -3;
                }

                Unit_Scores.Add(Unit_AI);
            }
            Unit_Scores.Sort(
               (GameData.Unit_AI a, GameData.Unit_AI b) =>
               {
                   return a.score > b.score ? -1 : 1;
               }
               );
        }
        // Defenders get +2 on every attack target, as do all units when Population exceeds
        // ActualPopulation by less than 2.
        if (unitInfo.UnitInfoAI.ai_Unit_Task == GameData.Ai_Unit_Task.Defense)
        {
            for (int i = 0; i < Unit_Scores.Count; i++)
            {
                Unit_Scores[i].score += 2;
            }
        }
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population - GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].ActualPopulation < 2)
        {
            for (int i = 0; i < Unit_Scores.Count; i++)
            {
                Unit_Scores[i].score += 2;
            }
        }
        if (MapGenerator.Instance.occupied.Count != 0)
        {
            foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
            {
                GameData.Occupied_AI Occupied_AI = new GameData.Occupied_AI();
                Occupied_AI.Tile = MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.height * (int)occupied.player_pos.x + (int)occupied.player_pos.y];
                // In round 4 or earlier above difficulty 1 only cities are candidates. Cities also
                // gain 2 when no visible unit of a camp other than the city's owner is within 2 of
                // them.
                if (GameManager.Instance.Completefile.GameSettings.Round <= 4 && GameManager.Instance.Completefile.GameSettings.GameDifficulty > 1)
                {
                    if (Occupied_AI.Tile.MapInfo.City)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                        {
                            Occupied_AI.score += 3 + MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Grade + 1;
                        }
                        if (occupied.player_pos == unitInfo.Tile.Position)
                        {
                            Occupied_AI.score += 3;
                        }
                        bool far = true;
                        for (int x = (int)occupied.player_pos.x - 2; x <= (int)occupied.player_pos.x + 2; x++)
                        {
                            for (int y = (int)occupied.player_pos.y - 2; y <= (int)occupied.player_pos.y + 2; y++)
                            {
                                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                                {

                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                                    {
                                        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 1)
                                        {
                                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp != MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp)
                                            {
                                                far = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (far)
                        {
                            Occupied_AI.score += 2;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                }
                else
                {
                    if (Occupied_AI.Tile.MapInfo.City)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                        {
                            Occupied_AI.score += 3 + MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Grade + 1;
                        }
                        if (occupied.player_pos == unitInfo.Tile.Position)
                        {
                            Occupied_AI.score += 3;
                        }
                        bool far = true;
                        for (int x = (int)occupied.player_pos.x - 2; x <= (int)occupied.player_pos.x + 2; x++)
                        {
                            for (int y = (int)occupied.player_pos.y - 2; y <= (int)occupied.player_pos.y + 2; y++)
                            {
                                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                                {

                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                                    {
                                        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 1)
                                        {
                                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp != MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp)
                                            {
                                                far = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (far)
                        {
                            Occupied_AI.score += 2;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                    else if (Occupied_AI.Tile.MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                    {
                        switch (Occupied_AI.Tile.MapInfo.ResourcePoint)
                        {
                            case GameData.ResourcePoint.MagicalRelics:
                            case GameData.ResourcePoint.Tribe:
                                Occupied_AI.score += 3; break;
                            default: break;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                }

            }
            Occupied_Scores.Sort(
                           (GameData.Occupied_AI a, GameData.Occupied_AI b) =>
                           {
                               return a.score > b.score ? -1 : 1;
                           }
                           );
        }
        // Starts from the top of the sorted unit list, or of the occupation list if there are no
        // unit targets, and lets strictly higher scores replace it, so occupation wins only with a
        // higher score.
        int score = 0;
        bool found = false;
        if (Unit_Scores.Count > 0)
        {
            score = Unit_Scores[0].score;
            OccupyTarget = false;
            found = true;
            TargetTile = Unit_Scores[0].unit.Tile;
        }
        else if (Occupied_Scores.Count > 0)
        {
            score = Occupied_Scores[0].score;
            OccupyTarget = true;
            found = true;
            TargetTile = Occupied_Scores[0].Tile;
        }
        for (int s = 0; s < Unit_Scores.Count; s++)
        {
            if (Unit_Scores[s].score > score)
            {
                OccupyTarget = false;
                score = Unit_Scores[s].score;
                TargetTile = Unit_Scores[s].unit.Tile;
            }
        }
        for (int s = 0; s < Occupied_Scores.Count; s++)
        {
            if (Occupied_Scores[s].score > score)
            {
                OccupyTarget = true;
                score = Occupied_Scores[s].score;
                TargetTile = Occupied_Scores[s].Tile;
            }
        }
        if (!found)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Same scoring as Attack_Or_Occupied, plus 3 for standing on a resource point, but returns
    /// true only when a candidate exists and the best score exceeds threshold: 5 passes threshold
    /// 4, 4 does not. TargetTile and OccupyTarget are set even when it returns false.
    /// </summary>
    public bool Explore_AttackOrOccupied(UnitInfo unitInfo, int threshold)
    {
        Debug.Log(TargetTile);
        Unit_Scores.Clear();
        Occupied_Scores.Clear();
        Debug.Log(unitInfo.Unit.MovingForc);
        foreach (GameData.AI_Highlights AI_Highlights in MapGenerator.Instance.occupied)
        {
            Debug.Log(AI_Highlights.player_pos);
        }
        // Recomputes the reach lists for this unit before scoring, whatever a caller ran before.
        MapGenerator.Instance.AttackRange(unitInfo);
        if (MapGenerator.Instance.attack.Count != 0)
        {
            Unit_Scores.Clear();
            foreach (GameData.AI_Highlights AI_Highlights in MapGenerator.Instance.attack)
            {
                GameData.Unit_AI Unit_AI = new GameData.Unit_AI();
                Unit_AI.unit = MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo;
                Debug.Log(MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y]);
                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Tile.Position != AI_Highlights.player_pos)
                {
                    Debug.LogError("坐标不一直");
                    Debug.Log(MapGenerator.Instance.attack.Count);
                    foreach (GameData.AI_Highlights A in MapGenerator.Instance.attack)
                    {
                        Debug.Log(A.player_pos);
                    }
                    MapGenerator.Instance.LitUp();
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                }
                if (MapGenerator.Instance.GridMap.Map[(int)AI_Highlights.player_pos.x * MapGenerator.Instance.width + (int)AI_Highlights.player_pos.y].MapInfo.City)
                {
                    Unit_AI.score += 2;
                }
                else if (MapGenerator.Instance.GridMap.Map[(int)AI_Highlights.player_pos.x * MapGenerator.Instance.width + (int)AI_Highlights.player_pos.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                {
                    Unit_AI.score++;
                }
                for (int x1 = (int)AI_Highlights.player_pos.x - 4; x1 <= (int)AI_Highlights.player_pos.x + 4; x1++)
                {
                    for (int y1 = (int)AI_Highlights.player_pos.y - 4; y1 <= (int)AI_Highlights.player_pos.y + 4; y1++)
                    {
                        if (x1 >= 0 && x1 < MapGenerator.Instance.width && y1 >= 0 && y1 < MapGenerator.Instance.height)
                        {
                            if (MapGenerator.Instance.GridMap.CityZ[x1 * MapGenerator.Instance.height + y1] != null)
                            {
                                if (MapGenerator.Instance.GridMap.CityZ[x1 * MapGenerator.Instance.height + y1].CityInfo.info.Camp == GameManager.Instance.CurrentCamp())
                                {
                                    if (Mathf.Abs(x1 - AI_Highlights.player_pos.x) > 2f)
                                    {
                                        if (Mathf.Abs(y1 - AI_Highlights.player_pos.y) > 2f)
                                        {
                                            Unit_AI.score++;
                                            continue;
                                        }
                                    }
                                    Unit_AI.score += 2;

                                }
                            }
                        }
                    }
                }
                if ((float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.HP / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.life < 0.8f)
                {
                    if ((float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.HP / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.life <= 0.4f)
                    {
                        Unit_AI.score += 3;
                    }
                    else
                    {
                        Unit_AI.score++;
                    }
                }
                foreach (GameData.Attack_City_AI A in AI_Task[GameManager.Instance.CurrentPlayer()].Attack_City_AI)
                {
                    Vector2 Distance = A.City.Tile.Position - AI_Highlights.player_pos;
                    if (Distance.x >= -3 && Distance.x <= 3 && Distance.y >= -3 && Distance.y <= 3)
                    {
                        Unit_AI.score += 2;
                        break;
                    }
                }
                int enemyPopulation = 0;
                int ownPopulation = 0;
                for (int x = (int)AI_Highlights.player_pos.x - 3; x <= (int)AI_Highlights.player_pos.x + 3; x++)
                {
                    for (int y = (int)AI_Highlights.player_pos.y - 3; y <= (int)AI_Highlights.player_pos.y + 3; y++)
                    {
                        if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null)
                            {
                                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 1)
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
                                    {
                                        ownPopulation += MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Population;
                                    }
                                    else
                                    {
                                        enemyPopulation += MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Population;
                                    }
                                }
                            }
                        }
                    }
                }
                if (enemyPopulation > ownPopulation)
                {
                    Unit_AI.score--;
                    if (enemyPopulation - 4 > ownPopulation)
                    {
                        Unit_AI.score--;
                    }
                }
                if (enemyPopulation < ownPopulation)
                {
                    Unit_AI.score++;
                    if (enemyPopulation + 4 < ownPopulation)
                    {
                        Unit_AI.score += 2;
                    }
                }
                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.HP < unitInfo.Unit.Attack)
                {
                    Unit_AI.score += Unit_AI.unit.Unit.Population;
                }
                bool far = true;
                for (int x = (int)AI_Highlights.player_pos.x - 2; x <= (int)AI_Highlights.player_pos.x + 2; x++)
                {
                    if (far)
                    {
                        for (int y = (int)AI_Highlights.player_pos.y - 2; y <= (int)AI_Highlights.player_pos.y + 2; y++)
                        {
                            if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                            {
                                if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null)
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp == unitInfo.Unit.Camp)
                                    {
                                        far = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (far)
                {
                    Unit_AI.score += -1;
                }
                if ((float)unitInfo.Unit.HP / unitInfo.Unit.life <= 0.4f)
                {
                    Unit_AI.score += -3;
                }
                Unit_Scores.Add(Unit_AI);
            }
            Unit_Scores.Sort(
               (GameData.Unit_AI a, GameData.Unit_AI b) =>
               {
                   return a.score > b.score ? -1 : 1;
               }
               );
        }
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Population - GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].ActualPopulation < 2)
        {
            for (int s = 0; s < Unit_Scores.Count; s++)
            {
                Unit_Scores[s].score += 2;
            }
        }
        if (unitInfo.UnitInfoAI.ai_Unit_Task == GameData.Ai_Unit_Task.Defense)
        {
            for (int i = 0; i < Unit_Scores.Count; i++)
            {
                Unit_Scores[i].score += 2;
            }
        }
        if (MapGenerator.Instance.occupied.Count != 0)
        {
            Occupied_Scores.Clear();
            foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
            {
                Debug.Log(occupied.player_pos);
                GameData.Occupied_AI Occupied_AI = new GameData.Occupied_AI();
                Occupied_AI.Tile = MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.height * (int)occupied.player_pos.x + (int)occupied.player_pos.y];
                if (GameManager.Instance.Completefile.GameSettings.Round <= 4 && GameManager.Instance.Completefile.GameSettings.GameDifficulty > 1)
                {
                    if (Occupied_AI.Tile.MapInfo.City)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                        {
                            Occupied_AI.score += 3 + MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Grade + 1;
                        }
                        if (occupied.player_pos == unitInfo.Tile.Position)
                        {
                            Occupied_AI.score += 3;
                        }
                        bool far = true;
                        for (int x = (int)occupied.player_pos.x - 2; x <= (int)occupied.player_pos.x + 2; x++)
                        {
                            for (int y = (int)occupied.player_pos.y - 2; y <= (int)occupied.player_pos.y + 2; y++)
                            {
                                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                                {

                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                                    {
                                        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 1)
                                        {
                                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp != MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp)
                                            {
                                                far = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (far)
                        {
                            Occupied_AI.score += 2;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                }
                else
                {
                    if (Occupied_AI.Tile.MapInfo.City)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                        {
                            Occupied_AI.score += 3 + MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Grade + 1;
                        }
                        if (occupied.player_pos == unitInfo.Tile.Position)
                        {
                            Occupied_AI.score += 3;
                        }
                        bool far = true;
                        for (int x = (int)occupied.player_pos.x - 2; x <= (int)occupied.player_pos.x + 2; x++)
                        {
                            for (int y = (int)occupied.player_pos.y - 2; y <= (int)occupied.player_pos.y + 2; y++)
                            {
                                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                                {

                                    if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y] != null)
                                    {
                                        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 1)
                                        {
                                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * x + y].UnitInfo.Unit.Camp != MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp)
                                            {
                                                far = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (far)
                        {
                            Occupied_AI.score += 2;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                    else if (Occupied_AI.Tile.MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                    {
                        switch (Occupied_AI.Tile.MapInfo.ResourcePoint)
                        {
                            case GameData.ResourcePoint.MagicalRelics:
                            case GameData.ResourcePoint.Tribe:
                                Occupied_AI.score += 3; break;
                            default: break;
                        }
                        if (occupied.player_pos == unitInfo.Tile.Position)
                        {
                            Occupied_AI.score += 3;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                }
            }
            Occupied_Scores.Sort(
           (GameData.Occupied_AI a, GameData.Occupied_AI b) =>
           {
               return a.score > b.score ? -1 : 1;
           }
           );
        }
        int score = 0;
        bool found = false;
        if (Unit_Scores.Count > 0)
        {
            score = Unit_Scores[0].score;
            OccupyTarget = false;
            found = true;
            TargetTile = Unit_Scores[0].unit.Tile;
        }
        else if (Occupied_Scores.Count > 0)
        {
            score = Occupied_Scores[0].score;
            OccupyTarget = true;
            found = true;
            TargetTile = Occupied_Scores[0].Tile;
        }
        for (int s = 0; s < Unit_Scores.Count; s++)
        {
            if (Unit_Scores[s].score > score)
            {
                OccupyTarget = false;
                score = Unit_Scores[s].score;
                TargetTile = Unit_Scores[s].unit.Tile;
            }
        }
        Debug.Log(TargetTile);
        for (int s = 0; s < Occupied_Scores.Count; s++)
        {
            if (Occupied_Scores[s].score > score)
            {
                OccupyTarget = true;
                TargetTile = Occupied_Scores[s].Tile;
                score = Occupied_Scores[s].score;
            }
        }
        Debug.Log(TargetTile);
        // A failed check leaves TargetTile on the best candidate, so callers must not act on it
        // after a false result.
        if (!found || score <= threshold)
        {
            return false;
        }
        Debug.Log(TargetTile);
        return true;
    }
    /// <summary>
    /// Compares this unit's turn estimate with the one ConfirmAttack stored for its goal; the group
    /// figure divides by Mobile, while this unit's divides the shorter axis distance by a fixed 2.
    /// It also stores that distance in Unit_City_StepCount. Returns true when the two differ by 3
    /// or more: group 1 and distance 9 give 9 / 2 = 4, a gap of 3.
    /// </summary>
    public bool StepCount(UnitInfo unitInfo)
    {
        int groupSteps = 0;
        int unitSteps = 0;
        foreach (GameData.UnitStepCount UnitStepCount in UnitStepCounts)
        {
            // The last matching entry wins; with none, groupSteps stays 0.
            if (UnitStepCount.pos == unitInfo.UnitInfoAI.GoPos)
            {
                groupSteps = UnitStepCount.StepCount;
            }
        }
        if (Mathf.Abs(unitInfo.UnitInfoAI.GoPos.x - unitInfo.Tile.Position.x) < Mathf.Abs(unitInfo.UnitInfoAI.GoPos.y - unitInfo.Tile.Position.y))
        {
            Unit_City_StepCount = (int)Mathf.Abs(unitInfo.UnitInfoAI.GoPos.x - unitInfo.Tile.Position.x);
            unitSteps = (int)Mathf.Abs(unitInfo.UnitInfoAI.GoPos.x - unitInfo.Tile.Position.x) / 2;
        }
        else
        {
            Unit_City_StepCount = (int)Mathf.Abs(unitInfo.UnitInfoAI.GoPos.y - unitInfo.Tile.Position.y);
            unitSteps = (int)Mathf.Abs(unitInfo.UnitInfoAI.GoPos.y - unitInfo.Tile.Position.y) / 2;
        }
        if (Mathf.Abs(groupSteps - unitSteps) >= 3)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Reads the city at GoPos, so GoPos has to hold a city; true while that city is not of the
    /// unit's camp.
    /// </summary>
    public bool GoalCityNotOwn(UnitInfo unitInfo)
    {
        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.height * (int)unitInfo.UnitInfoAI.GoPos.x + (int)unitInfo.UnitInfoAI.GoPos.y].CityInfo.info.Camp == unitInfo.Unit.Camp)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Picks an explorer's action: 0 attack or 1 occupy with the target in TargetTile, 2 for a
    /// reachable fog tile, 3 when nothing is found, and 4 when nothing is found and the unit has no
    /// movement. Scoring follows Attack_Or_Occupied, except that attacker damage costs 1 below 80%
    /// and 4 at 40% or less, there are no defense or population bonuses, and occupied cities get no
    /// distance bonus.
    /// </summary>
    public int UnitStep(UnitInfo unitInfo)
    {
        Unit_Scores.Clear();
        Occupied_Scores.Clear();
        MapGenerator.Instance.AttackRange(unitInfo);
        if (MapGenerator.Instance.attack.Count != 0)
        {
            Unit_Scores.Clear();
            foreach (GameData.AI_Highlights AI_Highlights in MapGenerator.Instance.attack)
            {
                GameData.Unit_AI Unit_AI = new GameData.Unit_AI();
                Debug.Log(MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y);
                Unit_AI.unit = MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo;
                Debug.Log(MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y]);
                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Tile.Position != AI_Highlights.player_pos)
                {
                    Debug.LogError("坐标不一直");
                    Debug.Log(MapGenerator.Instance.attack.Count);
                    foreach (GameData.AI_Highlights A in MapGenerator.Instance.attack)
                    {
                        Debug.Log(A.player_pos);
                    }
                    MapGenerator.Instance.LitUp();
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                    Debug.LogError("坐标不一直");
                }
                if (MapGenerator.Instance.GridMap.Map[(int)AI_Highlights.player_pos.x * MapGenerator.Instance.width + (int)AI_Highlights.player_pos.y].MapInfo.City)
                {
                    Unit_AI.score += 2;
                }
                else if (MapGenerator.Instance.GridMap.Map[(int)AI_Highlights.player_pos.x * MapGenerator.Instance.width + (int)AI_Highlights.player_pos.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                {
                    Unit_AI.score++;
                }
                for (int x1 = (int)AI_Highlights.player_pos.x - 4; x1 <= (int)AI_Highlights.player_pos.x + 4; x1++)
                {
                    for (int y1 = (int)AI_Highlights.player_pos.y - 4; y1 <= (int)AI_Highlights.player_pos.y + 4; y1++)
                    {
                        if (x1 >= 0 && x1 < MapGenerator.Instance.width && y1 >= 0 && y1 < MapGenerator.Instance.height)
                        {
                            if (MapGenerator.Instance.GridMap.CityZ[x1 * MapGenerator.Instance.height + y1] != null)
                            {
                                if (MapGenerator.Instance.GridMap.CityZ[x1 * MapGenerator.Instance.height + y1].CityInfo.info.Camp == GameManager.Instance.CurrentCamp())
                                {
                                    if (Mathf.Abs(x1 - AI_Highlights.player_pos.x) > 2f)
                                    {
                                        if (Mathf.Abs(y1 - AI_Highlights.player_pos.y) > 2f)
                                        {
                                            Unit_AI.score++;
                                            continue;
                                        }
                                    }
                                    Unit_AI.score += 2;
                                }
                            }
                        }
                    }
                }
                if ((float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.HP / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.life < 0.8f)
                {
                    if ((float)MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.HP / MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.life <= 0.4f)
                    {
                        Unit_AI.score += 3;
                    }
                    else
                    {
                        Unit_AI.score++;
                    }
                }
                foreach (GameData.Attack_City_AI A in AI_Task[GameManager.Instance.CurrentPlayer()].Attack_City_AI)
                {
                    Vector2 Distance = A.City.Tile.Position - AI_Highlights.player_pos;
                    if (Distance.x >= -3 && Distance.x <= 3 && Distance.y >= -3 && Distance.y <= 3)
                    {
                        Unit_AI.score += 2;
                        break;
                    }
                }
                int enemyPopulation = 0;
                int ownPopulation = 0;
                for (int x = (int)AI_Highlights.player_pos.x - 3; x <= (int)AI_Highlights.player_pos.x + 3; x++)
                {
                    for (int y = (int)AI_Highlights.player_pos.y - 3; y <= (int)AI_Highlights.player_pos.y + 3; y++)
                    {
                        if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null)
                            {
                                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[x, y] == 1)
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
                                    {
                                        ownPopulation += MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Population;
                                    }
                                    else
                                    {
                                        enemyPopulation += MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Population;
                                    }
                                }
                            }
                        }
                    }
                }

                if (enemyPopulation > ownPopulation)
                {
                    Unit_AI.score--;
                    if (enemyPopulation - 4 > ownPopulation)
                    {
                        Unit_AI.score--;
                    }
                }
                if (enemyPopulation < ownPopulation)
                {
                    Unit_AI.score++;
                    if (enemyPopulation + 4 < ownPopulation)
                    {
                        Unit_AI.score += 2;
                    }
                }
                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.height * (int)AI_Highlights.player_pos.x + (int)AI_Highlights.player_pos.y].UnitInfo.Unit.HP < unitInfo.Unit.Attack)
                {
                    Unit_AI.score += Unit_AI.unit.Unit.Population;
                }
                bool far = true;
                for (int x = (int)AI_Highlights.player_pos.x - 2; x <= (int)AI_Highlights.player_pos.x + 2; x++)
                {
                    if (far)
                    {
                        for (int y = (int)AI_Highlights.player_pos.y - 2; y <= (int)AI_Highlights.player_pos.y + 2; y++)
                        {
                            if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                            {
                                if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null)
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp == unitInfo.Unit.Camp)
                                    {
                                        far = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (far)
                {
                    Unit_AI.score += -1;
                }
                if ((float)unitInfo.Unit.HP / unitInfo.Unit.life < 0.8f)
                {
                    if ((float)unitInfo.Unit.HP / unitInfo.Unit.life <= 0.4f)
                    {
                        Unit_AI.score += -4;
                    }
                    else
                    {
                        Unit_AI.score += -1;
                    }
                }
                Unit_Scores.Add(Unit_AI);
            }
            Unit_Scores.Sort(
              (GameData.Unit_AI a, GameData.Unit_AI b) =>
              {
                  return a.score > b.score ? -1 : 1;
              }
              );
        }
        if (MapGenerator.Instance.occupied.Count != 0)
        {
            Occupied_Scores.Clear();
            foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
            {
                GameData.Occupied_AI Occupied_AI = new GameData.Occupied_AI();
                Occupied_AI.Tile = MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.height * (int)occupied.player_pos.x + (int)occupied.player_pos.y];
                if (GameManager.Instance.Completefile.GameSettings.Round <= 4 && GameManager.Instance.Completefile.GameSettings.GameDifficulty > 1)
                {
                    if (Occupied_AI.Tile.MapInfo.City)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                        {
                            Occupied_AI.score += 3 + MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Grade + 1;
                        }
                        if (occupied.player_pos == unitInfo.Tile.Position)
                        {
                            Occupied_AI.score += 3;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                }
                else
                {
                    if (Occupied_AI.Tile.MapInfo.City)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                        {
                            Occupied_AI.score += 3 + MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Grade + 1;
                        }
                        if (occupied.player_pos == unitInfo.Tile.Position)
                        {
                            Occupied_AI.score += 3;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                    else if (Occupied_AI.Tile.MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                    {
                        switch (Occupied_AI.Tile.MapInfo.ResourcePoint)
                        {
                            case GameData.ResourcePoint.MagicalRelics:
                            case GameData.ResourcePoint.Tribe:
                                Occupied_AI.score += 3; break;
                            default: break;
                        }
                        Occupied_Scores.Add(Occupied_AI);
                    }
                }
            }
            Occupied_Scores.Sort(
           (GameData.Occupied_AI a, GameData.Occupied_AI b) =>
           {
               return a.score > b.score ? -1 : 1;
           }
           );
        }
        // After round 8 every candidate loses 3, which lets fog tiles compete only when no
        // candidate exists, since the fog search below runs only then.
        if (GameManager.Instance.Completefile.GameSettings.Round > 8)
        {
            foreach (GameData.Occupied_AI O in Occupied_Scores)
            {
                O.score -= 3;
            }
            foreach (GameData.Unit_AI U in Unit_Scores)
            {
                U.score -= 3;
            }
        }
        int score = 0;
        bool found = false;
        int action = 0;
        if (Unit_Scores.Count > 0)
        {
            score = Unit_Scores[0].score;
            action = 0;
            found = true;
            TargetTile = Unit_Scores[0].unit.Tile;
        }
        else if (Occupied_Scores.Count > 0)
        {
            score = Occupied_Scores[0].score;
            action = 1;
            found = true;
            TargetTile = Occupied_Scores[0].Tile;
        }
        for (int s = 0; s < Unit_Scores.Count; s++)
        {
            if (Unit_Scores[s].score > score)
            {
                action = 0;
                score = Unit_Scores[s].score;
                TargetTile = Unit_Scores[s].unit.Tile;
            }
        }
        for (int s = 0; s < Occupied_Scores.Count; s++)
        {
            if (Occupied_Scores[s].score > score)
            {
                action = 1;
                TargetTile = Occupied_Scores[s].Tile;
                score = Occupied_Scores[s].score;
            }
        }
        // Fog search, run only when no target was found. It checks fog tiles in the occupied and
        // mobile lists for the real movement, then with MovingForc set to 1 through 7, and returns
        // 2 at the first setting that reaches a fog tile scoring above 0. MovingForc is restored
        // before each return, but MapGenerator's lists stay computed for the trial value;
        // GoExplore runs AttackRange again before moving.
        int moving = unitInfo.Unit.MovingForc;
        if (!found && moving > 0)
        {
            for (int i = 0; i <= 7; i++)
            {
                // Trial 0 reuses the lists from the real movement computed at the top of the
                // method.
                if (i != 0)
                {
                    unitInfo.Unit.MovingForc = i;
                    MapGenerator.Instance.AttackRange(unitInfo);
                }
                foreach (GameData.AI_Highlights mobile in MapGenerator.Instance.mobile)
                {
                    if (Fog_Scores[(int)mobile.player_pos.x, (int)mobile.player_pos.y] != null)
                    {
                        if (Fog_Scores[(int)mobile.player_pos.x, (int)mobile.player_pos.y].score > score)
                        {
                            found = true;
                            action = 2;
                            TargetTile = Fog_Scores[(int)mobile.player_pos.x, (int)mobile.player_pos.y].Fog;
                            score = Fog_Scores[(int)mobile.player_pos.x, (int)mobile.player_pos.y].score;
                        }
                    }
                }
                foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
                {
                    if (Fog_Scores[(int)occupied.player_pos.x, (int)occupied.player_pos.y] != null)
                    {
                        if (Fog_Scores[(int)occupied.player_pos.x, (int)occupied.player_pos.y].score > score)
                        {
                            found = true;
                            action = 2;
                            TargetTile = Fog_Scores[(int)occupied.player_pos.x, (int)occupied.player_pos.y].Fog;
                            score = Fog_Scores[(int)occupied.player_pos.x, (int)occupied.player_pos.y].score;
                        }
                    }
                }

                if (found)
                {
                    Debug.Log(moving);
                    unitInfo.Unit.MovingForc = moving;
                    return 2;
                }
            }
            if (!found)
            {
                unitInfo.Unit.MovingForc = moving;
                return 3;
            }

        }
        // Reached when a target was found, or when nothing was found and the unit has no movement,
        // giving 4.
        return found ? action : 4;
    }

    /// <summary>
    /// Spends all remaining movement to heal by a share of current HP, not of life: 40% on an own
    /// city tile and 20% elsewhere, capped at life. A unit at 5 of 10 HP heals to 7 in a city and
    /// to 6 outside. Nothing happens without at least 1 movement.
    /// </summary>
    public IEnumerator Recover(UnitInfo UnitInfo)
    {
        if (UnitInfo.Unit.MovingForc >= 1)
        {
            Debug.Log("回复");
            UnitInfo.SetMovingForc(0);
            bool inOwnCity = false;
            foreach (Tile City in Game.Instance.Players[GameManager.Instance.CurrentPlayer()].City)
            {
                // Checks the current player's cities for one on this tile that is of the unit's
                // camp.
                if (City.CityInfo.Tile.Position == UnitInfo.Tile.Position)
                {
                    if (City.CityInfo.info.Camp == UnitInfo.Unit.Camp)
                    {
                        inOwnCity = true;
                        // The cap branch tops the unit up to exactly life when the 40% heal would
                        // exceed it.
                        if (UnitInfo.Unit.life >= Mathf.RoundToInt(1.4f * UnitInfo.Unit.HP))
                        {
                            UnitInfo.AddHp(Mathf.RoundToInt(0.4f * UnitInfo.Unit.HP));
                        }
                        else
                        {
                            UnitInfo.AddHp(UnitInfo.Unit.life - UnitInfo.Unit.HP);
                        }
                        break;
                    }
                }
            }
            if (!inOwnCity)
            {
                if (UnitInfo.Unit.life >= Mathf.RoundToInt(1.2f * UnitInfo.Unit.HP))
                {
                    UnitInfo.AddHp(Mathf.RoundToInt(0.2f * UnitInfo.Unit.HP));
                }
                else
                {
                    UnitInfo.AddHp(UnitInfo.Unit.life - UnitInfo.Unit.HP);
                }
            }
        }

        yield return null;
    }
    /// <summary>
    /// Moves a defender toward the hostile unit nearest its city. It searches square rings of
    /// radius 0 to 4 around GoPos, keeps the first ring with a hostile unit, takes the one in it
    /// closest to this unit, and moves to the reachable tile closest to that enemy. A unit exactly
    /// 1 off its goal on either axis skips all this and only heals when damaged.
    /// </summary>
    public IEnumerator GoCityNearbyUnit(UnitInfo UnitInfo)
    {
        Debug.Log("向一个距离城市最近的敌人单位移动" + UnitInfo.gameObject.name + string.Empty + UnitInfo.UnitInfoAI.GoPos + " " + UnitInfo.Tile.Position);
        Debug.Log(Mathf.Abs(UnitInfo.Tile.Position.x - UnitInfo.UnitInfoAI.GoPos.x) != 1 && Mathf.Abs(UnitInfo.Tile.Position.y - UnitInfo.UnitInfoAI.GoPos.y) != 1);
        if (Mathf.Abs(UnitInfo.Tile.Position.x - UnitInfo.UnitInfoAI.GoPos.x) != 1)
        {
            if (Mathf.Abs(UnitInfo.Tile.Position.y - UnitInfo.UnitInfoAI.GoPos.y) != 1)
            {
                bool searching = true;
                int ring = 0;
                List<Tile> enemies = new List<Tile>();
                do
                {
                    for (int x = (int)UnitInfo.UnitInfoAI.GoPos.x - ring; x <= (int)UnitInfo.UnitInfoAI.GoPos.x + ring; x++)
                    {
                        for (int y = (int)UnitInfo.UnitInfoAI.GoPos.y - ring; y <= (int)UnitInfo.UnitInfoAI.GoPos.y + ring; y++)
                        {
                            if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                            {
                                // Only tiles on the ring's border are checked, since inner rings
                                // were already searched.
                                if (x == (int)UnitInfo.UnitInfoAI.GoPos.x - ring || x == (int)UnitInfo.UnitInfoAI.GoPos.x + ring || y == (int)UnitInfo.UnitInfoAI.GoPos.y - ring || y == (int)UnitInfo.UnitInfoAI.GoPos.y + ring)
                                {
                                    if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null)
                                    {
                                        if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp != UnitInfo.Unit.Camp)
                                        {
                                            enemies.Add(MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (enemies.Count == 0)
                    {
                        if (ring >= 4)
                        {
                            searching = false;
                        }
                        else
                        {
                            ring++;
                        }
                    }
                    else
                    {
                        searching = false;
                    }

                } while (searching);
                Debug.Log(enemies.Count);
                if (enemies.Count != 0)
                {
                    Tile nearest = enemies[0];
                    float Distance = 100;
                    foreach (Tile enemy in enemies)
                    {
                        if (Mathf.Abs(Vector3.Distance(enemy.Position, UnitInfo.Tile.Position)) < Distance)
                        {
                            nearest = enemy;
                            Distance = Mathf.Abs(Vector3.Distance(nearest.Position, UnitInfo.Tile.Position));
                        }
                    }

                    // Occupation tiles are considered first; a mobile tile replaces the choice
                    // only when strictly closer to the enemy.
                    MapGenerator.Instance.AttackRange(UnitInfo);
                    Debug.Log(MapGenerator.Instance.occupied.Count + string.Empty + MapGenerator.Instance.attack.Count + " " + MapGenerator.Instance.mobile.Count);
                    bool isMove = false;
                    GameData.AI_Highlights AI_Highlights = null;
                    Distance = 100;
                    foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
                    {
                        if (Mathf.Abs(Vector3.Distance(occupied.player_pos, nearest.Position)) < Distance)
                        {
                            AI_Highlights = occupied;
                            isMove = false;
                            Distance = Mathf.Abs(Vector3.Distance(occupied.player_pos, nearest.Position));
                        }
                    }
                    foreach (GameData.AI_Highlights mobile in MapGenerator.Instance.mobile)
                    {
                        if (Mathf.Abs(Vector3.Distance(mobile.player_pos, nearest.Position)) < Distance)
                        {
                            AI_Highlights = mobile;
                            isMove = true;
                            Distance = Mathf.Abs(Vector3.Distance(mobile.player_pos, nearest.Position));
                        }
                    }
                    if (AI_Highlights != null)
                    {
                        Debug.Log(isMove);
                        if (isMove)
                        {
                            Debug.Log(AI_Highlights.player_pos + " " + UnitInfo.Tile.Position);
                            yield return StartCoroutine(MobileAttack.instance.GoPos(AI_Highlights.player_pos, UnitInfo.Tile, AI_Highlights.mobile));
                        }
                        else
                        {
                            yield return StartCoroutine(MobileAttack.instance.GoOccupation(AI_Highlights.player_pos, UnitInfo.Tile, AI_Highlights.mobile));
                        }
                    }
                }
                // Ends the coroutine whether or not a move was made, so the heal below is skipped.
                yield break;
            }
        }
        if (UnitInfo.Unit.HP != UnitInfo.Unit.life)
        {
            // Started without yield: Recover does its work before its first yield, so the heal
            // happens at once, but this coroutine does not wait for it.
            StartCoroutine(Recover(UnitInfo));
        }
    }
    /// <summary>
    /// Does not move the unit; clearing Confirm hands it to UnitAction's final MoveOrRecover pass.
    /// </summary>
    public IEnumerator SupplementaryMovement(UnitInfo UnitInfo)
    {
        Debug.Log("补充移动");
        UnitInfo.UnitInfoAI.Confirm = false;
        yield return null;
    }
    /// <summary>
    /// With an Escape city recorded, moves to the reachable tile closest to it, keeping an
    /// occupation tile when a mobile tile is only equally close; with no reachable tile nothing
    /// happens. Without an escape point the unit rests or steps off a training city.
    /// </summary>
    public IEnumerator EscapeAction(UnitInfo UnitInfo)
    {
        Debug.Log("逃跑");
        if (HasEscape)
        {
            MapGenerator.Instance.AttackRange(UnitInfo);
            float Distance = 100;
            bool isMove = false;
            GameData.AI_Highlights AI_Highlights = null;
            foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
            {
                if (Mathf.Abs(Vector3.Distance(occupied.player_pos, Escape)) < Distance)
                {
                    AI_Highlights = occupied;
                    isMove = false;
                    Distance = Mathf.Abs(Vector3.Distance(occupied.player_pos, Escape));
                }
            }
            foreach (GameData.AI_Highlights mobile in MapGenerator.Instance.mobile)
            {
                if (Mathf.Abs(Vector3.Distance(mobile.player_pos, Escape)) < Distance)
                {
                    AI_Highlights = mobile;
                    isMove = true;
                    Distance = Mathf.Abs(Vector3.Distance(mobile.player_pos, Escape));
                }
            }
            if (isMove)
            {
                yield return StartCoroutine(MobileAttack.instance.GoPos(AI_Highlights.player_pos, UnitInfo.Tile, AI_Highlights.mobile));
            }
            else if (MapGenerator.Instance.occupied.Count > 0)
            {
                yield return StartCoroutine(MobileAttack.instance.GoOccupation(AI_Highlights.player_pos, UnitInfo.Tile, AI_Highlights.mobile));
            }
        }
        else
        {
            yield return StartCoroutine(MoveOrRecover(UnitInfo));
        }
        Debug.Log("如果不能逃跑 就进行回复");
    }
    /// <summary>
    /// On an own city set to Training, a unit with movement steps to a random reachable tile so the
    /// city can spawn. Everywhere else, or with no movement, Recover is called, which heals only if
    /// movement remains.
    /// </summary>
    public IEnumerator MoveOrRecover(UnitInfo UnitInfo)
    {
        if (MapGenerator.Instance.GridMap.CityZ[(int)UnitInfo.Tile.Position.x * MapGenerator.Instance.height + (int)UnitInfo.Tile.Position.y] != null)
        {
            if (MapGenerator.Instance.GridMap.CityZ[(int)UnitInfo.Tile.Position.x * MapGenerator.Instance.height + (int)UnitInfo.Tile.Position.y].CityInfo.info.Camp == UnitInfo.Unit.Camp)
            {
                if (MapGenerator.Instance.GridMap.CityZ[(int)UnitInfo.Tile.Position.x * MapGenerator.Instance.height + (int)UnitInfo.Tile.Position.y].CityInfo.CityInfoAI.CityStatus == GameData.CityStatus.Training)
                {
                    if (UnitInfo.Unit.MovingForc >= 1)
                    {
                        MapGenerator.Instance.AttackRange(UnitInfo);
                        // Random.Range(0, 0) returns 0, so pick is only used after the count
                        // check.
                        int pick = UnityEngine.Random.Range(0, MapGenerator.Instance.mobile.Count);
                        if (MapGenerator.Instance.mobile.Count > 0)
                        {
                            yield return StartCoroutine(MobileAttack.instance.GoPos(MapGenerator.Instance.mobile[pick].player_pos, UnitInfo.Tile, MapGenerator.Instance.mobile[pick].mobile));
                        }
                    }
                    else
                    {
                        yield return StartCoroutine(Recover(UnitInfo));
                    }
                }
                else
                {
                    yield return StartCoroutine(Recover(UnitInfo));
                }
                yield break;
            }
        }
        yield return StartCoroutine(Recover(UnitInfo));
    }
    /// <summary>
    /// Attacks TargetTile with the attack position and movement cost from the last matching entry
    /// in MapGenerator.attack, so AttackRange must have run for this unit since TargetTile was
    /// chosen. With no match the attack position is Vector3.zero and the cost 0. Afterwards repeat
    /// is set when the unit survives with movement, HP and ISAttack set, and nothing stands on the
    /// attack position.
    /// </summary>
    public IEnumerator Attack(UnitInfo unitInfo)
    {
        Debug.Log("攻击" + unitInfo.Unit.MovingForc);
        if (TargetTile != null)
        {
            int mobile = 0;
            Vector3 attackFrom = new Vector3();
            foreach (GameData.AI_Highlights AI_Highlights in MapGenerator.Instance.attack)
            {
                if (AI_Highlights.player_pos == TargetTile.Position)
                {
                    mobile = AI_Highlights.Attack_pos_Mobile;
                    attackFrom = AI_Highlights.attack;
                }
            }
            Debug.Log(MapGenerator.Instance.GridMap.UnitZ[(int)TargetTile.Position.x * MapGenerator.Instance.height + (int)TargetTile.Position.y].name);
            yield return StartCoroutine(MobileAttack.instance.GoAttack(TargetTile.Position, unitInfo.Tile, attackFrom, mobile));
            // Unity's null test also catches a unit destroyed during the attack.
            if (unitInfo != null)
            {
                if (unitInfo.Unit.MovingForc >= 1)
                {
                    if (unitInfo.Unit.HP > 0)
                    {
                        if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(attackFrom)] == null)
                        {
                            if (unitInfo.Unit.ISAttack)
                            {
                                repeat = true;
                            }
                        }
                    }
                }
            }
        }
        yield return null;
    }
    /// <summary>
    /// Moves to TargetTile when needed, using the cost from MapGenerator.occupied, then spends 1
    /// movement to occupy through UiOccupied. If the game is ending, StopAllCoroutines stops every
    /// coroutine on this component, the whole turn chain included; otherwise it waits for
    /// CanContinue. repeat is set when movement remains and Counterattack is set.
    /// </summary>
    public IEnumerator Occupied(UnitInfo unitInfo)
    {
        Debug.Log("去占领坐标" + unitInfo + "当前坐标" + unitInfo.Tile.Position + " 去的坐标" + TargetTile.Position);
        if (unitInfo.Tile.Position != TargetTile.Position)
        {
            int mobile = 0;
            foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
            {
                if (occupied.player_pos == TargetTile.Position)
                {
                    mobile = occupied.mobile;
                }
            }
            yield return StartCoroutine(MobileAttack.instance.GoOccupation(TargetTile.Position, unitInfo.Tile, mobile));
        }
        else
        {
            Debug.Log("当前位置占领");
        }
        Debug.Log(unitInfo.Unit.MovingForc >= 1);
        // With no movement left after the walk, the occupation itself is skipped.
        if (unitInfo.Unit.MovingForc >= 1)
        {
            unitInfo.SubMovingForc(1);
            Debug.Log("占领");
            yield return StartCoroutine(MobileAttack.instance.UiOccupied(unitInfo.Tile.Position));
            if (Game.Instance.Ending) { StopAllCoroutines(); yield return 0; }
            Debug.Log("占领S");
            yield return new WaitUntil(() =>
            {
                return Instance.CanContinue;
            });
        }
        Debug.Log(unitInfo.Unit.MovingForc >= 1);
        if (unitInfo.Unit.MovingForc >= 1)
        {
            if (unitInfo.Unit.Counterattack)
            {
                repeat = true;
            }
        }

    }
    /// <summary>
    /// Attacker version of GoCityNearbyUnit: ring search around GoPos up to radius 4, the enemy
    /// nearest this unit, then the reachable tile closest to it. It needs a hostile unit within 4
    /// of GoPos, which UnitAttack2 checks through EnemyNearCity first. The move is made only if
    /// that tile is closer to the unit than GoPos is; otherwise a damaged unit heals.
    /// </summary>
    public IEnumerator GoCity_4_Unit(UnitInfo UnitInfo)
    {
        Debug.Log("向目标敌人单位移动（城市距离4以内分数最高的敌人单位）");
        bool searching = true;
        int ring = 0;
        List<Tile> enemies = new List<Tile>();
        do
        {
            for (int x = (int)UnitInfo.UnitInfoAI.GoPos.x - ring; x <= (int)UnitInfo.UnitInfoAI.GoPos.x + ring; x++)
            {
                for (int y = (int)UnitInfo.UnitInfoAI.GoPos.y - ring; y <= (int)UnitInfo.UnitInfoAI.GoPos.y + ring; y++)
                {
                    if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.height)
                    {
                        if (x == (int)UnitInfo.UnitInfoAI.GoPos.x - ring || x == (int)UnitInfo.UnitInfoAI.GoPos.x + ring || y == (int)UnitInfo.UnitInfoAI.GoPos.y - ring || y == (int)UnitInfo.UnitInfoAI.GoPos.y + ring)
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y] != null)
                            {
                                if (MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y].UnitInfo.Unit.Camp != UnitInfo.Unit.Camp)
                                {
                                    enemies.Add(MapGenerator.Instance.GridMap.UnitZ[x * MapGenerator.Instance.height + y]);
                                }
                            }
                        }
                    }
                }
            }
            if (enemies.Count == 0)
            {
                if (ring >= 4)
                {
                    searching = false;
                }
                else
                {
                    ring++;
                }
            }
            else
            {
                searching = false;
            }

        } while (searching);
        Tile nearest = null;
        float Distance = 100;
        foreach (Tile enemy in enemies)
        {
            if (Mathf.Abs(Vector3.Distance(enemy.Position, UnitInfo.Tile.Position)) < Distance)
            {
                nearest = enemy;
                Distance = Mathf.Abs(Vector3.Distance(nearest.Position, UnitInfo.Tile.Position));
            }
        }
        MapGenerator.Instance.AttackRange(UnitInfo);
        bool isMove = false;
        GameData.AI_Highlights AI_Highlights = null;
        Distance = 100;
        foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
        {
            if (Mathf.Abs(Vector3.Distance(occupied.player_pos, nearest.Position)) < Distance)
            {
                AI_Highlights = occupied;
                isMove = false;
                Distance = Mathf.Abs(Vector3.Distance(occupied.player_pos, nearest.Position));
            }
        }
        foreach (GameData.AI_Highlights mobile in MapGenerator.Instance.mobile)
        {
            if (Mathf.Abs(Vector3.Distance(mobile.player_pos, nearest.Position)) < Distance)
            {
                AI_Highlights = mobile;
                isMove = true;
                Distance = Mathf.Abs(Vector3.Distance(mobile.player_pos, nearest.Position));
            }
        }
        if (AI_Highlights != null && Mathf.Abs(Vector3.Distance(UnitInfo.Tile.Position, AI_Highlights.player_pos)) < Mathf.Abs(Vector3.Distance(UnitInfo.Tile.Position, UnitInfo.UnitInfoAI.GoPos)))
        {
            if (isMove)
            {
                yield return StartCoroutine(MobileAttack.instance.GoPos(AI_Highlights.player_pos, UnitInfo.Tile, AI_Highlights.mobile));
            }
            else
            {
                yield return StartCoroutine(MobileAttack.instance.GoOccupation(AI_Highlights.player_pos, UnitInfo.Tile, AI_Highlights.mobile));
            }
        }
        else
        {
            if (UnitInfo.Unit.HP != UnitInfo.Unit.life)
            {
                StartCoroutine(MoveOrRecover(UnitInfo));
            }
        }
        yield return null;
    }
    /// <summary>
    /// Moves toward GoPos: picks the reachable tile closest to it and goes there unless that tile
    /// is the unit's own or farther from the unit than GoPos is, in which case a damaged unit
    /// heals.
    /// </summary>
    public IEnumerator GoCityUnit(UnitInfo UnitInfo)
    {
        Debug.Log("向目标城市移动");
        MapGenerator.Instance.AttackRange(UnitInfo);
        bool isMove = false;
        GameData.AI_Highlights AI_Highlights = null;
        float Distance = 100;
        foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
        {
            if (Mathf.Abs(Vector3.Distance(occupied.player_pos, UnitInfo.UnitInfoAI.GoPos)) < Distance)
            {
                AI_Highlights = occupied;
                isMove = false;
                Distance = Mathf.Abs(Vector3.Distance(occupied.player_pos, UnitInfo.UnitInfoAI.GoPos));
            }
        }
        foreach (GameData.AI_Highlights mobile in MapGenerator.Instance.mobile)
        {
            if (Mathf.Abs(Vector3.Distance(mobile.player_pos, UnitInfo.UnitInfoAI.GoPos)) < Distance)
            {
                AI_Highlights = mobile;
                isMove = true;
                Distance = Mathf.Abs(Vector3.Distance(mobile.player_pos, UnitInfo.UnitInfoAI.GoPos));
            }
        }
        if (AI_Highlights != null && Mathf.Abs(Vector3.Distance(UnitInfo.Tile.Position, AI_Highlights.player_pos)) <= Mathf.Abs(Vector3.Distance(UnitInfo.Tile.Position, UnitInfo.UnitInfoAI.GoPos)) && Mathf.Abs(Vector3.Distance(UnitInfo.Tile.Position, AI_Highlights.player_pos)) != 0)
        {
            if (isMove)
            {
                yield return StartCoroutine(MobileAttack.instance.GoPos(AI_Highlights.player_pos, UnitInfo.Tile, AI_Highlights.mobile));
            }
            else if (AI_Highlights != null)
            {
                yield return StartCoroutine(MobileAttack.instance.GoOccupation(AI_Highlights.player_pos, UnitInfo.Tile, AI_Highlights.mobile));
            }
        }
        else
        {
            if (UnitInfo.Unit.HP != UnitInfo.Unit.life)
            {
                StartCoroutine(MoveOrRecover(UnitInfo));
            }
        }
        yield return null;
    }
    /// <summary>
    /// Moves an explorer that has a goal: straight onto GoPos when it is in the occupied or mobile
    /// list, otherwise to the reachable tile closest to GoPos. A unit without HasGoPos does
    /// nothing.
    /// </summary>
    public IEnumerator GoExplore(UnitInfo UnitInfo)
    {
        if (UnitInfo.UnitInfoAI.HasGoPos)
        {
            bool continued = true;
            // Fresh lists for this unit, since UnitStep may have left lists computed for a trial
            // movement value.
            MapGenerator.Instance.AttackRange(UnitInfo);
            foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
            {
                if (occupied.player_pos == UnitInfo.UnitInfoAI.GoPos)
                {
                    Debug.Log("占领");
                    yield return StartCoroutine(MobileAttack.instance.GoOccupation(UnitInfo.UnitInfoAI.GoPos, UnitInfo.Tile, occupied.mobile));
                    continued = false;
                    break;
                }
            }
            foreach (GameData.AI_Highlights mobile in MapGenerator.Instance.mobile)
            {
                if (mobile.player_pos == UnitInfo.UnitInfoAI.GoPos)
                {
                    yield return StartCoroutine(MobileAttack.instance.GoPos(UnitInfo.UnitInfoAI.GoPos, UnitInfo.Tile, mobile.mobile));
                    continued = false;
                    break;
                }
            }
            // Neither list contained GoPos itself, so the unit gets as close as it can this turn.
            if (continued)
            {
                bool isMove = false;
                GameData.AI_Highlights AI_Highlights = null;
                float Distance = 100;
                foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
                {
                    if (Mathf.Abs(Vector3.Distance(occupied.player_pos, UnitInfo.UnitInfoAI.GoPos)) < Distance)
                    {
                        AI_Highlights = occupied;
                        isMove = false;
                        Distance = Mathf.Abs(Vector3.Distance(occupied.player_pos, UnitInfo.UnitInfoAI.GoPos));
                    }
                }
                foreach (GameData.AI_Highlights mobile in MapGenerator.Instance.mobile)
                {
                    if (Mathf.Abs(Vector3.Distance(mobile.player_pos, UnitInfo.UnitInfoAI.GoPos)) < Distance)
                    {
                        AI_Highlights = mobile;
                        isMove = true;
                        Distance = Mathf.Abs(Vector3.Distance(mobile.player_pos, UnitInfo.UnitInfoAI.GoPos));
                    }
                }
                if (AI_Highlights != null)
                {
                    if (isMove)
                    {
                        yield return StartCoroutine(MobileAttack.instance.GoPos(AI_Highlights.player_pos, UnitInfo.Tile, AI_Highlights.mobile));
                    }
                    else
                    {
                        yield return StartCoroutine(MobileAttack.instance.GoOccupation(AI_Highlights.player_pos, UnitInfo.Tile, AI_Highlights.mobile));
                    }
                }
            }
        }
    }
    /// <summary>
    /// Before normal orders, a unit of the current camp that is not stationed and has movement
    /// takes what it can: standing on a city of another camp it occupies it at once, and with 2 or
    /// more movement it scores its occupied list like UnitOccupied and occupies the top tile when
    /// no unit stands there.
    /// </summary>
    public IEnumerator OccupationBeforeMoving(UnitInfo UnitInfo)
    {
        if (UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
        {
            if (!UnitInfo.UnitInfoAI.Stationed)
            {
                if (UnitInfo.Unit.MovingForc > 0)
                {
                    if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(UnitInfo.Tile.Position)] != null)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(UnitInfo.Tile.Position)].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                        {
                            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(UnitInfo.Tile.Position)] != UnitInfo)
                            {
                                TargetTile = MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(UnitInfo.Tile.Position)];
                                yield return StartCoroutine(Occupied(UnitInfo));
                                yield break;
                            }
                        }
                    }
                    if (UnitInfo.Unit.MovingForc >= 2)
                    {
                        MapGenerator.Instance.AttackRange(UnitInfo);

                        Occupied_Scores.Clear();
                        foreach (GameData.AI_Highlights occupied in MapGenerator.Instance.occupied)
                        {
                            GameData.Occupied_AI Occupied_AI = new GameData.Occupied_AI();
                            Occupied_AI.Tile = MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.height * (int)occupied.player_pos.x + (int)occupied.player_pos.y];
                            Debug.Log(Occupied_AI.Tile.Position);
                            // Same early-game rule as UnitOccupied: in round 4 or earlier above
                            // difficulty 1 only cities are candidates.
                            if (GameManager.Instance.Completefile.GameSettings.Round <= 4 && GameManager.Instance.Completefile.GameSettings.GameDifficulty > 1)
                            {
                                if (Occupied_AI.Tile.MapInfo.City)
                                {
                                    if (MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                                    {
                                        Occupied_AI.score += 3 + MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Grade + 1;
                                    }
                                    if (occupied.player_pos == UnitInfo.Tile.Position)
                                    {
                                        Occupied_AI.score += 3;
                                    }
                                    Occupied_Scores.Add(Occupied_AI);
                                }
                            }
                            else
                            {
                                if (Occupied_AI.Tile.MapInfo.City)
                                {
                                    if (MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Camp != GameManager.Instance.CurrentCamp())
                                    {
                                        Occupied_AI.score += 3 + MapGenerator.Instance.GridMap.CityZ[(int)occupied.player_pos.x * MapGenerator.Instance.height + (int)occupied.player_pos.y].CityInfo.info.Grade + 1;
                                    }
                                    if (occupied.player_pos == UnitInfo.Tile.Position)
                                    {
                                        Occupied_AI.score += 3;
                                    }
                                    Occupied_Scores.Add(Occupied_AI);
                                }
                                else if (Occupied_AI.Tile.MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                                {
                                    switch (Occupied_AI.Tile.MapInfo.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.MagicalRelics:
                                        case GameData.ResourcePoint.Tribe:
                                            Occupied_AI.score += 3; break;
                                        default: break;
                                    }
                                    Occupied_Scores.Add(Occupied_AI);
                                }
                            }
                        }
                        Occupied_Scores.Sort(
                       (GameData.Occupied_AI a, GameData.Occupied_AI b) =>
                       {
                           return a.score > b.score ? -1 : 1;
                       }
                       );
                    }
                    if (Occupied_Scores.Count > 0)
                    {
                        // The best tile is taken only if no unit stands on it; the unit's own tile
                        // holds the unit, so staying put is never chosen here.
                        if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(Occupied_Scores[0].Tile.Position)] == null)
                        {
                            Debug.Log(Occupied_Scores[0].Tile);
                            TargetTile = Occupied_Scores[0].Tile;
                            Occupied_Scores.Clear();
                            yield return StartCoroutine(Occupied(UnitInfo));
                        }
                    }
                }
            }
        }
    }
}
