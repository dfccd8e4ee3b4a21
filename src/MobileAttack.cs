/*
 * Moves, captures and fights units on the tile map. GoPos, GoSend, GoOccupation and GoAttack keep
 * the UnitZ occupancy grid, colliders, fog, history lists and UI pages up to date, but the visible
 * motion comes from Update. UnitGoto, UnitAttackGoto and UnitAttackParticles each build a
 * straight-line cell path with Slope, store a tile and a target, raise a flag, and wait until
 * Update has moved the tile onto the target and cleared that flag. While a tile crosses path
 * cells, Update shows or hides it by the watching player's fog and picks a slower speed for moves
 * the player can see. Beattacked and GoCounterattack write the shared fields Unit_Pos_Go,
 * Unit_Attack_Pos and Distance before they call AttackDamage, which reads them for terrain, city
 * and diagonal modifiers. Captures go through bubbles: AddResource places one, and Occupied,
 * UIOccupied or UiOccupied spend a moving-force point and call OccupiedAchieve, which grants the
 * reward and then repaints ownership in OccupiedUiUp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TinyTeam.UI;
using UnityEngine;

/// <summary>
/// A MonoBehaviour reached through a static instance. path, movingTile, movingTarget and viewerFog
/// are single fields, so starting a second motion before the first one arrives replaces the first
/// one's path and target.
/// </summary>
public class MobileAttack : MonoBehaviour
{
    /// <summary>
    /// Four reward rows used when an AI unit captures a tribe. OccupiedAchieve indexes them with
    /// Random.Range(0, 4), which returns 0 to 3, so the array needs at least four filled elements.
    /// </summary>
    public GameData.OccupationResourcePoint[] OccupationResourcePoints = new GameData.OccupationResourcePoint[4];
    /// <summary>
    /// Set in Awake. The coroutines in this class call instance.PreAction through it.
    /// </summary>
    public static MobileAttack instance;
    /// <summary>
    /// Movement rate in world units per second, used as the MoveTowards step in Update. Speed()
    /// overwrites it with 8, 16 or 500, so an inspector value only lasts until the first Speed
    /// call. The melee animation also plays at speed / 10, which gives 0.8 at Normal.
    /// </summary>
    public float speed = 10;
    /// <summary>
    /// The melee lunge in Update's UpAttack branch moves at speed divided by this value. With the
    /// default 3 and Normal speed 8 that is about 2.67 units per second.
    /// </summary>
    public float attackSpeedDivisor = 3;
    /// <summary>
    /// Divides speed for attack projectiles. The default of 1 leaves the speed unchanged.
    /// </summary>
    public float attackParticlesSpeedDivisor = 1;
    /// <summary>
    /// UnitGoto raises this flag and Update clears it when the moving tile reaches movingTarget.
    /// UnitGoto's WaitUntil resumes on that change.
    /// </summary>
    private bool UpMobile = false;
    private bool Reverse = false;
    /// <summary>
    /// Scratch flag for the human-view branch of Update. It is true when the unit's current cell is
    /// in path and the current player sees that cell.
    /// </summary>
    private bool inSight = false;
    /// <summary>
    /// Line endpoints written by Slope. go always has the smaller x. When the two x values are
    /// equal, the second argument goes into go.
    /// </summary>
    private Vector2 go = new Vector2();
    private Vector2 to = new Vector2();
    /// <summary>
    /// Cells the moving object still has to reach. Update removes a cell once it matches it, so
    /// each cell toggles visibility at most once per motion.
    /// </summary>
    private List<Vector2> path = new List<Vector2>();
    /// <summary>
    /// The tile being animated. Update writes its Position every frame while one of the motion
    /// flags is raised.
    /// </summary>
    private Tile movingTile;
    private Vector3 movingTarget = new Vector3();
    /// <summary>
    /// Fog grid of the player watching the animation, indexed [x, y]; a value of 1 marks a visible
    /// cell. When this is a freshly allocated array every entry is 0, so no cell counts as visible
    /// and the moving object is hidden on each path cell it reaches.
    /// </summary>
    private int[,] viewerFog;
    /// <summary>
    /// Chooses the branch Update uses for walks. true uses viewerFog with rounded positions. false
    /// uses the current player's fog with truncated positions, together with currentCampUnit.
    /// </summary>
    private bool aiAction = false;
    /// <summary>
    /// Set by UnitGoto for human-owned movers. When true, Update keeps the unit at Normal speed for
    /// the whole walk.
    /// </summary>
    private bool currentCampUnit = false;
    /// <summary>
    /// Raised by UnitAttackGoto and cleared by Update once the lunging tile reaches movingTarget.
    /// </summary>
    public bool UpAttack = false;
    /// <summary>
    /// Raised by UnitAttackParticles and cleared by Update once the projectile tile reaches
    /// movingTarget.
    /// </summary>
    public bool UpAttackParticles = false;
    /// <summary>
    /// The mode most recently passed to Speed.
    /// </summary>
    public GameData.UnitSpeed unitSpeed;
    /// <summary>
    /// True only when the attacker and target cells are exact diagonal neighbours (|dx| = 1 and
    /// |dy| = 1). Beattacked and GoCounterattack set it, and AttackDamage reads it for skill 5.
    /// </summary>
    private bool Distance;
    /// <summary>
    /// Attacker cell of the current exchange. AttackDamage reads it for the attacker's city and
    /// terrain bonuses, and a melee attacker is pinned back here after the lunge.
    /// </summary>
    public Vector3 Unit_Pos_Go = new Vector3();
    /// <summary>
    /// Target cell of the current exchange. AttackDamage reads it for the defender's terrain,
    /// buildings and resource point, and Beattacked moves a killing attacker into it.
    /// </summary>
    public Vector3 Unit_Attack_Pos = new Vector3();
    /// <summary>
    /// Lunge point, half a cell from the target on the attacker's side. Beattacked and
    /// GoCounterattack compute it.
    /// </summary>
    public Vector3 Unit_New_Attack_Pos = new Vector3();
    /// <summary>
    /// Result of the latest AttackDamage call. Its Vampire and skull values decide the heal and
    /// which DestroyUnit overload runs.
    /// </summary>
    public GameData.AttackBcke AttackBcke;
    /// <summary>
    /// Registers this component as the static instance. An instance that runs Awake later replaces
    /// an earlier one.
    /// </summary>
    public void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Builds path from both endpoints plus, for each whole column strictly between them, the cell
    /// the straight line passes through, then sorts the list by x. Example: (2,3) to (5,9) gives
    /// slope (3-9)/(2-5) = 2, so columns 3 and 4 add (3,5) and (4,7), and the result is (2,3),
    /// (3,5), (4,7), (5,9). The endpoints keep their float coordinates, while the inner cells are
    /// whole numbers.
    /// </summary>
    public void Slope(Vector3 gopos, Vector3 topos)
    {
        if (gopos.x < topos.x)
        {
            go = new Vector2(gopos.x, gopos.y);
            to = new Vector2(topos.x, topos.y);
        }
        else
        {
            to = new Vector2(gopos.x, gopos.y);
            go = new Vector2(topos.x, topos.y);
        }
        // Cleared first so that cells left from an earlier motion cannot trigger visibility
        // changes in this one.
        path.Clear();
        path.Add(go);
        path.Add(to);
        // Both coordinates are cast to int before the division, so fractional parts are dropped.
        // When both x values are equal the quotient is never used, because the loop below runs
        // zero times and path keeps only the two endpoints.
        double y = (((int)go.y) - ((int)to.y)) / (double)(((int)go.x) - ((int)to.x));
        // Only whole columns strictly between the endpoints are sampled. A move to the next
        // column, such as x 3 to 4, therefore adds no inner cells.
        for (int i = ((int)go.x) + 1; i < ((int)to.x); i++)
        {
            // Height of the line at column i. It is truncated when stored, so 6.8 becomes row 6.
            double x = (y * (i - ((int)go.x)) + ((int)go.y));
            // An inner cell is skipped when its column or truncated row is 0 or not below
            // MapGenerator.Instance.width. A skipped cell never toggles visibility.
            if (i > 0 && i < MapGenerator.Instance.width)
            {
                if (((int)x) > 0 && ((int)x) < MapGenerator.Instance.width)
                {
                    path.Add(new Vector2(i, (int)x));
                }
            }
        }
        // Orders the cells along the line. Update scans the whole list for the current cell
        // anyway, so the order only decides which entry is found first.
        path.Sort(delegate (Vector2 a, Vector2 b)
        {
            return a.x < b.x ? -1 : 1;
        });
    }
    /// <summary>
    /// Records the mode and maps it to units per second: Normal 8, Ccelerate 16, ExtremelyFast 500.
    /// Any other enum value keeps the previous speed. At 60 frames per second, Normal covers about
    /// 0.13 units per frame, so a three-cell walk takes about 22 frames.
    /// </summary>
    public void Speed(GameData.UnitSpeed unitSpeed)
    {
        this.unitSpeed = unitSpeed;
        switch (unitSpeed)
        {
            case GameData.UnitSpeed.Normal:
                speed = 8;
                break;
            case GameData.UnitSpeed.ExtremelyFast:
                speed = 500;
                break;
            case GameData.UnitSpeed.Ccelerate:
                speed = 16;
                break;
        }
    }
    /// <summary>
    /// Starts a walk of tile to pos and suspends until Update clears UpMobile. For an AI-owned unit
    /// it sets aiAction and chooses whose fog decides visibility. For a human-owned unit it only
    /// records whether the unit belongs to the current camp. The caller should not write
    /// tile.Position during the wait, because Update is moving it.
    /// </summary>
    public IEnumerator UnitGoto(Tile tile, Vector3 pos)
    {
        // The path starts from the tile's current position, so it has to be built before Update
        // begins moving the tile.
        Slope(tile.Position, pos);
        this.movingTile = tile;
        this.movingTarget = pos;
        this.aiAction = false;
        // Starting seat for the search for a human viewer below.
        int player = GameManager.Instance.Completefile.Player;
        // The owner is found from the unit's camp, not from the current seat. An AI unit moved
        // during a human turn therefore still takes this branch.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(tile.UnitInfo.Unit.Camp)].AI)
        {
            this.aiAction = true;
            bool ai = false;
            // Single-device game: steps through the seats after the current one, wrapping around,
            // until it finds a non-AI seat, and watches through that seat's fog. The current seat
            // itself is checked last. Example: four seats, Player 1, seats 2 and 3 AI, seat 0
            // human: the loop visits 2, then 3, then picks 0.
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
            {
                do
                {
                    player = (player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                    if (GameManager.Instance.Completefile.Playeinfo[player].AI)
                    {
                        ai = true;
                    }
                    else
                    {
                        ai = false;
                        this.viewerFog = GameManager.Instance.Completefile.Playeinfo[player].Fog;
                    }
                } while (ai);
            }
            else if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
            {
                this.viewerFog = new int[MapGenerator.Instance.width, MapGenerator.Instance.height];
            }
            else
            {
                // Otherwise the current human seat's fog decides what is shown.
                this.viewerFog = GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog;
            }
        }
        else
        {
            // Human-owned movers use Update's non-AI branch, which reads the current player's fog
            // directly instead of viewerFog.
            if (tile.UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
            {
                this.currentCampUnit = true;
            }
            else
            {
                this.currentCampUnit = false;
            }
        }
        // The flag is raised last, so Update only starts moving once path, target and fog are all
        // in place.
        this.UpMobile = true;
        yield return new WaitUntil(() => this.UpMobile == false);
    }
    /// <summary>
    /// Melee lunge step. It moves the attacking tile to vector3 through Update's UpAttack branch at
    /// speed / attackSpeedDivisor and waits for arrival. The rate comes from the speed field that
    /// Beattacked or GoCounterattack chose before the lunge.
    /// </summary>
    public IEnumerator UnitAttackGoto(Tile AttackUnit, Vector3 vector3, float speed)
    {
        this.Slope(AttackUnit.Position, vector3);
        this.movingTile = AttackUnit;
        this.movingTarget = vector3;
        // The viewer fog is chosen the same way as in UnitGoto. aiAction is set here as well, but
        // only the UpMobile branch of Update reads it.
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            int player = GameManager.Instance.Completefile.Player;
            this.aiAction = true;
            bool ai = false;
            do
            {
                player = (player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (GameManager.Instance.Completefile.Playeinfo[player].AI)
                {
                    ai = true;
                }
                else
                {
                    ai = false;
                    this.viewerFog = GameManager.Instance.Completefile.Playeinfo[player].Fog;
                }
            } while (ai);
        }
        else
        {
            // Multiplayer always uses an all-hidden grid for lunges, so the lunging unit is hidden
            // on every path cell it reaches.
            this.viewerFog = new int[MapGenerator.Instance.width, MapGenerator.Instance.height];
        }
        this.UpAttack = true;

        yield return new WaitUntil(() => this.UpAttack == false);
    }
    /// <summary>
    /// Flies a projectile tile to vector3 through Update's UpAttackParticles branch. That branch
    /// shows or hides only the projectile's SpriteRenderer by fog; it does not call Activation.
    /// </summary>
    public IEnumerator UnitAttackParticles(Tile AttackUnit, Vector3 vector3)
    {
        this.Slope(AttackUnit.Position, vector3);
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            int player = GameManager.Instance.Completefile.Player;
            this.aiAction = true;
            bool ai = false;
            do
            {
                player = (player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (GameManager.Instance.Completefile.Playeinfo[player].AI)
                {
                    ai = true;
                }
                else
                {
                    ai = false;
                    this.viewerFog = GameManager.Instance.Completefile.Playeinfo[player].Fog;
                }
            } while (ai);
        }
        else
        {
            this.viewerFog = new int[MapGenerator.Instance.width, MapGenerator.Instance.height];
        }
        // Logs each path cell of the flight.
        foreach (var item in path)
        {
            Debug.Log(item);
        }
        // The tile and target are stored before the flag is raised, so the first Update that sees
        // the flag has complete state.
        this.movingTile = AttackUnit;
        this.movingTarget = vector3;
        this.UpAttackParticles = true;

        yield return new WaitUntil(() => this.UpAttackParticles == false);
        Debug.Log(UpAttackParticles);
    }
    /// <summary>
    /// Runs once per frame and advances each motion whose flag is raised. Each branch looks for the
    /// path cell equal to the object's current cell, shows or hides the object by fog, removes that
    /// cell and stops searching. It then steps toward movingTarget and clears its flag on arrival.
    /// MoveTowards never overshoots and returns the target exactly on the last step, so the
    /// equality test does succeed.
    /// </summary>
    private void Update()
    {
        if (UpMobile)
        {
            if (aiAction)
            {
                // AI branch: positions are rounded, so the matching cell changes halfway between
                // cells. A visible cell shows the unit and slows it to 16; a hidden cell hides it
                // and sets 500.
                for (int i = 0; i < path.Count; i++)
                {
                    // The endpoints in path keep any fractional coordinates passed in, so an
                    // endpoint only matches here when it is a whole-number position.
                    if (new Vector2(Mathf.Round(this.movingTile.Position.x), Mathf.Round(this.movingTile.Position.y)) == path[i])
                    {
                        if (this.viewerFog[(int)path[i].x, (int)path[i].y] == 1)
                        {
                            Speed(GameData.UnitSpeed.Ccelerate);
                            if (!this.movingTile.Activation)
                            {
                                this.movingTile.UnitInfo.Activation(true);
                            }
                            // Removing the matched cell stops the same cell from toggling again on
                            // later frames while the unit still overlaps it.
                            path.RemoveAt(i);
                        }
                        else
                        {
                            Speed(GameData.UnitSpeed.ExtremelyFast);
                            if (this.movingTile.Activation)
                            {
                                this.movingTile.UnitInfo.Activation(false);
                            }
                            path.RemoveAt(i);
                        }
                        // Only the first matching cell is handled in a frame.
                        break;
                    }
                }
                // The step is Time.deltaTime * speed, so the distance covered per second does not
                // depend on frame rate. The speed set for the last matched cell stays in force
                // until another cell matches.
                this.movingTile.Position = Vector3.MoveTowards(this.movingTile.Position, this.movingTarget, Time.deltaTime * speed);
            }
            else
            {
                // Human-view branch: the current camp's own units always move at Normal. Other
                // units are re-evaluated every frame: 16 when their truncated current cell is
                // still in path and visible to the current player, otherwise 500, including frames
                // whose cell has already been removed from path.
                if (this.currentCampUnit)
                {
                    Speed(GameData.UnitSpeed.Normal);
                }
                else
                {
                    inSight = false;
                    for (int i = 0; i < path.Count; i++)
                    {
                        // Positions are truncated, not rounded, so a unit at x 3.9 still counts as
                        // column 3.
                        if (new Vector2((int)this.movingTile.Position.x, (int)this.movingTile.Position.y) == path[i])
                        {
                            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)path[i].x, (int)path[i].y] == 1)
                            {
                                inSight = true;
                                break;
                            }
                        }
                    }
                    if (inSight)
                    {
                        Speed(GameData.UnitSpeed.Ccelerate);
                    }
                    else
                    {
                        Speed(GameData.UnitSpeed.ExtremelyFast);
                    }
                }
                // Shows or hides the unit by the current player's fog at each path cell it
                // reaches, then removes that cell so the toggle happens once.
                for (int i = 0; i < path.Count; i++)
                {
                    if (new Vector2((int)this.movingTile.Position.x, (int)this.movingTile.Position.y) == path[i])
                    {
                        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)path[i].x, (int)path[i].y] == 1)
                        {
                            if (!this.movingTile.Activation)
                            {
                                this.movingTile.UnitInfo.Activation(true);
                            }
                            path.RemoveAt(i);
                        }
                        else
                        {
                            if (this.movingTile.Activation)
                            {
                                this.movingTile.UnitInfo.Activation(false);
                            }
                            path.RemoveAt(i);
                        }
                        break;
                    }
                }
                this.movingTile.Position = Vector3.MoveTowards(this.movingTile.Position, this.movingTarget, Time.deltaTime * speed);
            }
            // Arrival check shared by both UpMobile branches.
            if (this.movingTile.Position == this.movingTarget)
            {
                UpMobile = false;
            }
        }
        // Melee lunge: only visibility is updated here. The speed chosen before the lunge stays,
        // divided by attackSpeedDivisor.
        if (UpAttack)
        {
            for (int i = 0; i < path.Count; i++)
            {
                // Lunge points such as 3.5 truncate to 3, so depending on direction the lunge
                // point falls in either the attacker's column or the target's column.
                if (new Vector2((int)this.movingTile.Position.x, (int)this.movingTile.Position.y) == path[i])
                {
                    if (this.viewerFog[(int)path[i].x, (int)path[i].y] == 1)
                    {
                        if (!this.movingTile.Activation)
                        {
                            this.movingTile.UnitInfo.Activation(true);
                        }
                        path.RemoveAt(i);
                    }
                    else
                    {
                        if (this.movingTile.Activation)
                        {
                            this.movingTile.UnitInfo.Activation(false);
                        }
                        path.RemoveAt(i);
                    }
                    break;
                }
            }
            this.movingTile.Position = Vector3.MoveTowards(this.movingTile.Position, this.movingTarget, Time.deltaTime * speed / attackSpeedDivisor);
            if (this.movingTile.Position == this.movingTarget)
            {
                UpAttack = false;
            }
        }
        // Projectile flight: only the projectile's SpriteRenderer is toggled, so it is drawn only
        // over cells the viewer can see.
        if (UpAttackParticles)
        {
            for (int i = 0; i < path.Count; i++)
            {
                if (new Vector2((int)this.movingTile.Position.x, (int)this.movingTile.Position.y) == path[i])
                {
                    if (this.viewerFog[(int)path[i].x, (int)path[i].y] == 1)
                    {
                        if (!this.movingTile.AttackParticlesInfo.SpriteRenderer.enabled)
                        {
                            this.movingTile.AttackParticlesInfo.SpriteRenderer.enabled = true;
                        }
                        path.RemoveAt(i);
                    }
                    else
                    {
                        if (this.movingTile.AttackParticlesInfo.SpriteRenderer.enabled)
                        {
                            this.movingTile.AttackParticlesInfo.SpriteRenderer.enabled = false;
                        }
                        path.RemoveAt(i);
                    }
                    break;
                }
            }
            this.movingTile.Position = Vector3.MoveTowards(this.movingTile.Position, this.movingTarget, Time.deltaTime * speed / attackParticlesSpeedDivisor);
            if (this.movingTile.Position == this.movingTarget)
            {
                UpAttackParticles = false;
            }
        }
    }
    /// <summary>
    /// Deactivates the first bubble whose unit stands exactly on Tile's position. The bubble stays
    /// in GridMap.Bubble, unlike in PreAction.
    /// </summary>
    public void HideBubble(Tile Tile)
    {
        for (int i = 0; i < MapGenerator.Instance.GridMap.Bubble.Count; i++)
        {
            if (MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit.Position == Tile.Position)
            {
                MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Activation(false);
                break;
            }
        }
    }
    /// <summary>
    /// Removes the first bubble whose unit stands on Tile's position. It clears the Tile and Unit
    /// links, renames the object, hands it to its PoolDestroyObject and drops it from
    /// GridMap.Bubble. Each action calls it first so that no capture offer stays under a unit that
    /// acts. Nothing happens when no bubble matches.
    /// </summary>
    public void PreAction(Tile Tile)
    {
        for (int i = 0; i < MapGenerator.Instance.GridMap.Bubble.Count; i++)
        {
            if (MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit.Position == Tile.Position)
            {
                MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Tile = null;
                MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit = null;
                MapGenerator.Instance.GridMap.Bubble[i].name = "null";
                MapGenerator.Instance.GridMap.Bubble[i].GetComponent<PoolDestroyObject>().DestroyObject(false, 0);
                // The break straight after RemoveAt keeps the loop from reading indexes that
                // shifted down.
                MapGenerator.Instance.GridMap.Bubble.RemoveAt(i);
                break;
            }
        }
    }
    /// <summary>
    /// Returns the signed angle in degrees from straight up to the direction from startingPoint to
    /// endPoint, ignoring z; targets to the left give positive values. Example: a target to the
    /// left gives 90, to the right −90, straight up 0, straight down −180. Callers flip the sprite
    /// when the result is ≥ 0, so targets to the left and straight up get FlipX(true).
    /// </summary>
    public float Angle(Vector3 startingPoint, Vector3 endPoint)
    {
        Vector2 departure = new Vector2(startingPoint.x, startingPoint.y);
        Vector2 end = new Vector2(endPoint.x, endPoint.y);
        // Equivalent to end − departure.
        Vector2 attackDir = end + (new Vector2(0.0f, 0.0f) - departure);
        return VectorAngle(new Vector2(0f, 1), attackDir) * -1;
    }
    /// <summary>
    /// Vector2.Angle is unsigned (0 to 180). The z of the 3D cross product gives the turn
    /// direction: it is positive when to lies counterclockwise from from, and then the angle is
    /// negated.
    /// </summary>
    float VectorAngle(Vector2 from, Vector2 to)
    {
        float angle;
        Vector3 cross = Vector3.Cross(from, to);
        angle = Vector2.Angle(from, to);
        return cross.z > 0 ? -angle : angle;
    }
    
    /// <summary>
    /// Enables the collider of the cell at vector3: the city object's when CityZ holds one there,
    /// otherwise the map cell's. Called for the cell a unit leaves.
    /// </summary>
    public void RestoreCollision(Vector3 vector3)
    {
        // GridMap.Get(vector3) supplies the index used for both CityZ and Map.
        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)] != null)
        {
            MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)].CityInfo.PolygonCollider2D.enabled = true;
        }
        else
        {
            MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(vector3)].MapInfo.PolygonCollider2D.enabled = true;
        }
    }
    /// <summary>
    /// Counterpart of RestoreCollision: disables the collider of the cell a unit now stands on,
    /// using the city object first and the map cell otherwise.
    /// </summary>
    public void CloseCollision(Vector3 vector3)
    {
        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)] != null)
        {
            MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)].CityInfo.PolygonCollider2D.enabled = false;
        }
        else
        {
            MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(vector3)].MapInfo.PolygonCollider2D.enabled = false;
        }
    }
    /// <summary>
    /// Walks tile to position and then finishes the move: grid bookkeeping, animation, colliders,
    /// history, moving force, fog and UI, in that order. mobile is passed to SetMovingForc;
    /// Beattacked passes the unit's current MovingForc so that advancing after a kill keeps it
    /// unchanged.
    /// </summary>
    internal IEnumerator GoPos(Vector3 position, Tile tile, int mobile)
    {
        // Any bubble under the unit's starting cell is removed before the unit leaves.
        instance.PreAction(tile);
        // Camera and vision work happens only when the seat in Completefile.Player is human; AI
        // turns skip all UI work here and at the end.
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            MapGenerator.Instance.resetVision();
            // UseMode stays set for the whole walk and is cleared at the end for human turns.
            CameraController.Instance.UseMode = true;
            if (tile.UnitInfo.Unit.Outline == GameData.Outline.Close)
            {
                tile.UnitInfo.Outline(GameData.Outline.Close);
            }
        }
        // Face the destination before walking; see Angle for the sign.
        if (Angle(tile.Position, position) >= 0)
        {
            tile.UnitInfo.FlipX(true);
        }
        else
        {
            tile.UnitInfo.FlipX(false);
        }
        // UnitZ is updated before the animation, so the destination already reads as occupied, and
        // the origin as free, while the unit walks.
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] = null;
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(position)] = tile;
        // The old cell's collider is re-enabled now. The new cell's collider is disabled only
        // after arrival.
        RestoreCollision(tile.Position);
        yield return StartCoroutine(UnitGoto(tile, position));
        // Update has already moved Position onto the target; this line sets the exact requested
        // vector again.
        tile.Position = position;
        // The footstep sound plays only for human-owned units.
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(tile.UnitInfo.Unit.Camp)].AI)
        {
            AudioManager.Instance.PlayNewSound("gopos", false, false);
        }
        // Three parallel history lists on the pooled object each get one entry per action. Every
        // method in this class appends to all three together, so entry i of each list describes
        // the same action.
        tile.GetComponent<PoolDestroyObject>().GoPos.Add(tile.Position);
        tile.GetComponent<PoolDestroyObject>().Action.Add("移动");
        tile.GetComponent<PoolDestroyObject>().PosId.Add(MapGenerator.Instance.GridMap.Get(tile.Position));
        CloseCollision(position);
        // The new moving force is applied before the UI check below reads it.
        tile.UnitInfo.SetMovingForc(mobile);
        // Fog for the unit's camp is recomputed from its new cell.
        MapGenerator.Instance.ResetFog(position, tile.UnitInfo.Unit.Camp);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = false;
            // With moving force left the unit panel stays open for further orders. At zero the
            // panel closes and the game menu returns.
            if (tile.UnitInfo.Unit.MovingForc > 0)
            {
                TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
            }
            else
            {
                TTUIPage.ClosePage<UIGameUnitPage>();
                TTUIPage.ShowPage<UIGameMenuPage>();
            }
        }
    }
    /// <summary>
    /// Moves tile instantly. It updates UnitZ, sets Position and the moving force, and refreshes
    /// the UI. There is no animation, collider change, fog reset, sound, history entry or bubble.
    /// The final yield costs one frame and lets callers run it with StartCoroutine.
    /// </summary>
    internal IEnumerator GoSend(Vector3 position, Tile tile, int mobile)
    {
        instance.PreAction(tile);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = true;
            if (tile.UnitInfo.Unit.Outline == GameData.Outline.Close)
            {
                tile.UnitInfo.Outline(GameData.Outline.Close);
            }
        }
        // Occupancy switches at once, with no in-between state.
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] = null;
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(position)] = tile;
        tile.Position = position;
        tile.UnitInfo.SetMovingForc(mobile);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = false;
            if (tile.UnitInfo.Unit.MovingForc > 0)
            {
                TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
            }
            else
            {
                TTUIPage.ClosePage<UIGameUnitPage>();
                TTUIPage.ShowPage<UIGameMenuPage>();
            }
        }
        yield return 0;
    }
    /// <summary>
    /// Works like GoPos, but after arrival calls AddResource, which may place a bubble offering to
    /// capture the cell. It also records the action under its own label, after the UI step.
    /// </summary>
    internal IEnumerator GoOccupation(Vector3 position, Tile tile, int mobile)
    {
        instance.PreAction(tile);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = true;
            MapGenerator.Instance.resetVision();
        }
        if (Angle(tile.Position, position) >= 0)
        {
            tile.UnitInfo.FlipX(true);
        }
        else
        {
            tile.UnitInfo.FlipX(false);
        }
        // UnitZ is updated before the walk, as in GoPos.
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] = null;
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(position)] = tile;
        RestoreCollision(tile.Position);
        yield return StartCoroutine(UnitGoto(tile, position));
        tile.Position = position;
        tile.UnitInfo.SetMovingForc(mobile);
        CloseCollision(position);
        MapGenerator.Instance.ResetFog(position, tile.UnitInfo.Unit.Camp);
        // Runs after SetMovingForc because AddResource reads MovingForc to decide whether the new
        // bubble is shown.
        AddResource(position, tile);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = false;
        }
        tile.GetComponent<PoolDestroyObject>().GoPos.Add(position);
        tile.GetComponent<PoolDestroyObject>().Action.Add("占领位置");
        tile.GetComponent<PoolDestroyObject>().PosId.Add(MapGenerator.Instance.GridMap.Get(position));
    }
    /// <summary>
    /// Places a capture bubble at vector3 when the cell's camp differs from the current seat's
    /// camp, then refreshes the unit panel on human turns. The cell is read from GridMap.Map at x *
    /// width + y; for example, width 20 and cell (3,7) give index 67.
    /// </summary>
    public void AddResource(Vector3 vector3, Tile tile)
    {
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp != MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.Camp)
        {
            bool show = false;
            // The bubble is visible only when the unit can still pay the one moving-force point
            // that Occupied charges and the current seat is human. Otherwise the bubble is created
            // hidden.
            if (tile.UnitInfo.Unit.MovingForc >= 1 && !GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
            {
                show = true;
            }

            // Relics and tribes get their own bubble kinds. An empty cell gets a generic bubble
            // only when it is a city listed in GridMap.City. Every other resource point gets the
            // generic bubble.
            switch (MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.ResourcePoint)
            {
                case GameData.ResourcePoint.MagicalRelics:
                    MapGenerator.Instance.GridMap.initBubble(vector3, GameData.Bubble.Remains, tile, show);
                    break;
                case GameData.ResourcePoint.Tribe:
                    MapGenerator.Instance.GridMap.initBubble(vector3, GameData.Bubble.Tribe, tile, show);
                    break;
                case GameData.ResourcePoint.DoesNotExist:
                    if (MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.City)
                    {
                        // One bubble is created per City entry at this position.
                        foreach (var item in MapGenerator.Instance.GridMap.City)
                        {
                            if (item.Position == vector3)
                            {
                                MapGenerator.Instance.GridMap.initBubble(vector3, GameData.Bubble.other, tile, show);
                            }
                        }
                    }
                    break;
                default:
                    MapGenerator.Instance.GridMap.initBubble(vector3, GameData.Bubble.other, tile, show);
                    break;
            }
        }

        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = false;
            if (tile.UnitInfo.Unit.MovingForc > 0)
            {
                TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
            }
            else
            {
                TTUIPage.ClosePage<UIGameUnitPage>();
                TTUIPage.ShowPage<UIGameMenuPage>();
            }
        }

    }


    /// <summary>
    /// Handles a tap on a bubble. If the unit already stands on a city, or on a plain cell, owned
    /// by the current camp, the bubble is simply removed. Otherwise capturing costs one
    /// moving-force point; with less than 1 nothing happens and the bubble stays. Any exception in
    /// the ownership test, such as a null CityZ entry, is swallowed and the capture goes ahead.
    /// </summary>
    public void Occupied(BubbleInfo bubbleInfo)
    {
        try
        {
            if (MapGenerator.Instance.GridMap.Map[((int)bubbleInfo.Unit.Position.x) * MapGenerator.Instance.width + (int)bubbleInfo.Unit.Position.y].MapInfo.City)
            {
                if (MapGenerator.Instance.GridMap.CityZ[((int)bubbleInfo.Unit.Position.x) * MapGenerator.Instance.width + (int)bubbleInfo.Unit.Position.y].CityInfo.info.Camp == GameManager.Instance.CurrentCamp())
                {
                    PreAction(bubbleInfo.Unit);
                    return;
                }
            }
            else if (MapGenerator.Instance.GridMap.Map[((int)bubbleInfo.Unit.Position.x) * MapGenerator.Instance.width + (int)bubbleInfo.Unit.Position.y].MapInfo.Camp == GameManager.Instance.CurrentCamp())
            {
                PreAction(bubbleInfo.Unit);
                return;
            }
        }
        catch
        {

        }
        // bubbleInfo.Unit is the capturing unit, and bubbleInfo.Tile's position is the cell being
        // captured.
        Tile Tile = bubbleInfo.Unit;
        if (Tile.UnitInfo.Unit.MovingForc < 1)
        {
            return;
        }
        // The point is spent before OccupiedAchieve, so the pages chosen below already see the
        // reduced moving force.
        Tile.UnitInfo.SubMovingForc(1);
        OccupiedAchieve(bubbleInfo.Tile.Position, bubbleInfo.Unit);
        // Map info and city pages are closed before the unit panel or the menu is shown.
        TTUIPage.ClosePage<UIGameMapinfoPage>();
        TTUIPage.ClosePage<UIGameCityPage>();
        if (Tile.UnitInfo.Unit.MovingForc > 0)
        {
            TTUIPage.ShowPage<UIGameUnitPage>(Tile.UnitInfo);
        }
        else
        {
            TTUIPage.ClosePage<UIGameUnitPage>();
            TTUIPage.ShowPage<UIGameMenuPage>();
        }
    }
    /// <summary>
    /// Captures the cell at position through the first bubble whose Tile is there. The ownership
    /// shortcut is the same as in Occupied. After it, one moving-force point is subtracted and
    /// OccupiedAchieve runs; unlike Occupied there is no minimum-force test and no page change.
    /// </summary>
    public void UIOccupied(Vector3 position)
    {
        for (int i = 0; i < MapGenerator.Instance.GridMap.Bubble.Count; i++)
        {
            if (MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Tile.Position == position)
            {
                try
                {
                    if (MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].MapInfo.City)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[((int)position.x) * MapGenerator.Instance.width + (int)position.y].CityInfo.info.Camp == GameManager.Instance.CurrentCamp())
                        {
                            PreAction(MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit);
                            break;
                        }
                    }
                    else if (MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].MapInfo.Camp == GameManager.Instance.CurrentCamp())
                    {
                        PreAction(MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit);
                        break;
                    }
                }
                catch
                {

                }
                // OccupiedAchieve removes this bubble from GridMap.Bubble, so the loop leaves
                // right after.
                MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit.UnitInfo.SubMovingForc(1);
                OccupiedAchieve(position, MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit);
                i--;
                break;
            }
        }
    }
    /// <summary>
    /// Coroutine capture of the cell at position through the first bubble whose Tile is there. It
    /// spends the point. In single-device games, when the cell is a city whose camp belongs to a
    /// human seat, the camera first slides toward it. Then OccupiedAchieve grants the result. There
    /// is no ownership shortcut here.
    /// </summary>
    public IEnumerator UiOccupied(Vector3 position)
    {
        for (int i = 0; i < MapGenerator.Instance.GridMap.Bubble.Count; i++)
        {
            if (MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Tile.Position == position)
            {
                MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit.UnitInfo.SubMovingForc(1);
                if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
                {
                    foreach (var player in GameManager.Instance.Completefile.Playeinfo)
                    {
                        if (!player.AI && MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].MapInfo.Camp == player.Camp && MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].MapInfo.City)
                        {
                            // Speed is reset to Normal whenever the captured city belongs to a
                            // human seat.
                            Speed(GameData.UnitSpeed.Normal);
                            // The camera keeps its z; only x and y follow the map cell's local
                            // position.
                            Vector3 cameraTarget = new Vector3(MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].GetComponent<Transform>().localPosition.x,
                                                       MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].GetComponent<Transform>().localPosition.y,
                                                       CameraController.Instance.Camerapos.z);
                            // A resting finger pauses one-finger panning while the camera slides 2
                            // units per frame toward the cell. Lifting that finger and touching
                            // again stops the slide. Panning is then re-enabled and the next seat
                            // is checked.
                            if (Input.touchCount > 0)
                            {
                                if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                                {
                                    SimpleGesture.Stop1FingerPanning(CameraController.Instance.CallbackFingerPann);
                                    bool StopFinger = false;
                                    while (CameraController.Instance.Camerapos != cameraTarget)
                                    {
                                        CameraController.Instance.Camerapos = Vector3.MoveTowards(CameraController.Instance.Camerapos, cameraTarget, 2f);
                                        if (Input.touchCount == 0)
                                        {
                                            StopFinger = true;
                                        }
                                        if (Input.touchCount > 0 && StopFinger)
                                        {
                                            break;
                                        }

                                        // Yields once per frame, so the slide advances 2 units per
                                        // rendered frame whatever the frame time.
                                        yield return new WaitForEndOfFrame();
                                    }
                                    SimpleGesture.While1FingerPanning(CameraController.Instance.CallbackFingerPann);
                                    continue;
                                }
                            }
                            // With no touch the slide runs until the camera arrives or any touch
                            // begins. A moving finger matches neither block and gets no slide at
                            // all.
                            if (Input.touchCount == 0)
                            {
                                SimpleGesture.Stop1FingerPanning(CameraController.Instance.CallbackFingerPann);
                                while (CameraController.Instance.Camerapos != cameraTarget)
                                {
                                    CameraController.Instance.Camerapos = Vector3.MoveTowards(CameraController.Instance.Camerapos, cameraTarget, 2f);
                                    if (Input.touchCount > 0)
                                    {
                                        break;
                                    }
                                    yield return new WaitForEndOfFrame();

                                }
                                SimpleGesture.While1FingerPanning(CameraController.Instance.CallbackFingerPann);
                            }
                        }
                    }
                }
                // OccupiedAchieve runs only after the slide has ended or been stopped.
                OccupiedAchieve(position, MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit);
                i--;
                break;
            }
        }
        yield return null;
    }
    /// <summary>
    /// Applies the capture of cell vector3 by Unit. It removes the unit's bubble, grants the reward
    /// for the cell's resource point, and then, unless the defeat screen is up, updates ownership
    /// and visuals through OccupiedUiUp. Human owners of relics and tribes get the
    /// UIOccupationRwsource page instead of an automatic reward.
    /// </summary>
    public void OccupiedAchieve(Vector3 vector3, Tile Unit)
    {
        PreAction(Unit);
        // Check only: logs an error for every remaining bubble whose Tile and Unit positions
        // differ.
        foreach (var item in MapGenerator.Instance.GridMap.Bubble)
        {
            if (item.BubbleInfo.Tile.Position != item.BubbleInfo.Unit.Position)
            {
                Debug.LogError("空气泡");
            }
        }
        bool hasBanner = false;
        bool plunder = false;

        switch (MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].GetComponent<MapInfo>().ResourcePoint)
        {
            case GameData.ResourcePoint.MagicalRelics:
                // Relics and tribes leave the Resources list for every owner, and the saved
                // MapResourcePoint entry is set to 0 after the branch.
                MapGenerator.Instance.GridMap.Resources.Remove(MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y]);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(Unit.UnitInfo.Unit.Camp)].AI)
                {
                    TTUIPage.ShowPage<UIOccupationRwsource>(Unit);
                }
                else
                {
                    // Skill 6 adds 1 gold to the unit's camp in every capture branch of this
                    // switch.
                    if (Unit.UnitInfo.Unit.SKill.Contains(6))
                    {
                        Game.Instance.AddGold(1, Unit.UnitInfo.Unit.Camp);
                    }
                    // When Random.value is at most 0.5 the unit gets exactly the experience it
                    // lacks for the next level (UpExp − Exp, for example 40 − 25 = 15). Otherwise
                    // research gains 3, 4 or 5, because the int overload of Random.Range excludes
                    // its upper bound.
                    if (!(UnityEngine.Random.value > 0.5f))
                    {
                        Unit.UnitInfo.AddExp(Unit.UnitInfo.Unit.UpExp - Unit.UnitInfo.Unit.Exp, false);
                    }
                    else
                    {
                        Game.Instance.SetAddResearchNumber(UnityEngine.Random.Range(3, 6), Unit.UnitInfo.Unit.Camp);
                    }
                    // For AI captures the resource point is cleared on the unit's own cell.
                    MapGenerator.Instance.GridMap.Map[((int)Unit.Position.x) * MapGenerator.Instance.width + (int)Unit.Position.y].MapInfo.ResourcePoint = GameData.ResourcePoint.DoesNotExist;
                }
                GameManager.Instance.Completefile.GameSettings.MapResourcePoint[(int)vector3.x, (int)vector3.y] = 0;
                break;
            case GameData.ResourcePoint.Tribe:
                MapGenerator.Instance.GridMap.Resources.Remove(MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y]);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(Unit.UnitInfo.Unit.Camp)].AI)
                {
                    TTUIPage.ShowPage<UIOccupationRwsource>(Unit);
                }
                else
                {
                    // z picks one of the four OccupationResourcePoints rows (0 to 3). A second
                    // roll of 0 or 1 then pays that row's gold or its crystal.
                    int z = UnityEngine.Random.Range(0, 4);
                    switch (UnityEngine.Random.Range(0, 2))
                    {
                        case 0:
                            if (Unit.UnitInfo.Unit.SKill.Contains(6))
                            {
                                Game.Instance.AddGold(1 + OccupationResourcePoints[z].Gold, Unit.UnitInfo.Unit.Camp);
                            }
                            else
                            {
                                Game.Instance.AddGold(OccupationResourcePoints[z].Gold, Unit.UnitInfo.Unit.Camp);
                            }

                            break;
                        case 1:
                            if (Unit.UnitInfo.Unit.SKill.Contains(6))
                            {
                                Game.Instance.AddGold(1, Unit.UnitInfo.Unit.Camp);
                            }
                            Game.Instance.AddCrystal(OccupationResourcePoints[z].Crystal, Unit.UnitInfo.Unit.Camp);
                            break;
                    }

                    MapGenerator.Instance.GridMap.Map[((int)Unit.Position.x) * MapGenerator.Instance.width + (int)Unit.Position.y].MapInfo.ResourcePoint = GameData.ResourcePoint.DoesNotExist;
                }
                GameManager.Instance.Completefile.GameSettings.MapResourcePoint[(int)vector3.x, (int)vector3.y] = 0;
                break;
            // Mines and the farm set hasBanner so that OccupiedUiUp recolours the banner.
            // Game.Occupy is credited to the current seat's camp, and only human owners get the
            // sound and the Occupied buff.
            case GameData.ResourcePoint.CrystalMine:
                hasBanner = true;
                if (Unit.UnitInfo.Unit.SKill.Contains(6))
                {
                    Game.Instance.AddGold(1, Unit.UnitInfo.Unit.Camp);
                }
                Game.Instance.Occupy(GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp,
                    MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y], GameData.ResourcePoint.CrystalMine);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(Unit.UnitInfo.Unit.Camp)].AI)
                {
                    AudioManager.Instance.PlayNewSound("resource", false, false);
                    MapGenerator.Instance.GridMap.initBuff(0, vector3, GameData.Buff.Occupied);
                }
                break;
            case GameData.ResourcePoint.Farm:
                hasBanner = true;
                // The current seat's Skil_1[4] raises the population gain from 1 to 2. This branch
                // credits the current seat's camp instead of the unit's camp.
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_1[4])
                {
                    Game.Instance.AddPopulation(2, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
                else
                {
                    Game.Instance.AddPopulation(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
                if (Unit.UnitInfo.Unit.SKill.Contains(6))
                {
                    Game.Instance.AddGold(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }

                Game.Instance.Occupy(GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp,
                    MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y], GameData.ResourcePoint.Farm);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(Unit.UnitInfo.Unit.Camp)].AI)
                {
                    AudioManager.Instance.PlayNewSound("resource", false, false);
                    MapGenerator.Instance.GridMap.initBuff(0, vector3, GameData.Buff.Occupied);
                }
                break;
            case GameData.ResourcePoint.GoldMine:
                hasBanner = true;
                foreach (int skill in Unit.UnitInfo.Unit.SKill)
                {
                    if (skill == 6)
                    {
                        plunder = true;
                        break;
                    }
                }
                if (Unit.UnitInfo.Unit.SKill.Contains(6))
                {
                    Game.Instance.AddGold(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
                Game.Instance.Occupy(GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp,
                    MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y], GameData.ResourcePoint.GoldMine);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(Unit.UnitInfo.Unit.Camp)].AI)
                {
                    AudioManager.Instance.PlayNewSound("resource", false, false);
                    MapGenerator.Instance.GridMap.initBuff(0, vector3, GameData.Buff.Occupied);
                }
                break;
            // An empty cell only counts if it is a city. A city found in CityZ that the current
            // seat's camp does not own passes to the unit's camp through Game.Occupy.
            case GameData.ResourcePoint.DoesNotExist:
                if (MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.City)
                {
                    if (Unit.UnitInfo.Unit.SKill.Contains(6))
                    {
                        Game.Instance.AddGold(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                    }
                    if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)] != null && MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)].CityInfo.info.Camp != GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp)
                    {
                        Game.Instance.Occupy(Unit.UnitInfo.Unit.Camp, MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)].CityInfo);
                    }
                }
                break;
        }

        // When the defeat screen is already showing, the visual update is skipped.
        if (Game.Instance.DefeatShown)
        {
            return;
        }
        OccupiedUiUp(vector3, Unit, hasBanner);
    }

    /// <summary>
    /// Refreshes the ownership visuals of cell vector3. A cell that still holds a resource point
    /// takes the unit's camp, and when hasBanner is set each banner on that cell is re-initialised
    /// in that colour. A cell without a resource point is repainted with its parcel colour's first
    /// camp sprite, but only if the watching player can see it. Cell (5,6) also triggers the
    /// tutorial camera step.
    /// </summary>
    public void OccupiedUiUp(Vector3 vector3, Tile Unit, bool hasBanner)
    {
        if (MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
        {
            MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.Camp = Unit.UnitInfo.Unit.Camp;
            if (hasBanner)
            {
                for (int i = 0; i < MapGenerator.Instance.GridMap.Banner.Count; i++)
                {
                    // Every banner at this exact position is updated, not just the first.
                    if (MapGenerator.Instance.GridMap.Banner[i].Position == vector3)
                    {
                        MapGenerator.Instance.GridMap.Banner[i].BannerInfo.Init(MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.Camp);
                    }
                }
            }
        }
        else
        {
            if (!hasBanner)
            {
                // Fog stays null, which means the cell is always repainted, unless an AI seat is
                // playing a single-device game. In that case the first human seat after it
                // supplies the fog.
                int player = GameManager.Instance.Completefile.Player;
                int[,] Fog = null;
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI && GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
                {
                    bool Ai = false;
                    do
                    {
                        player = (player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                        if (GameManager.Instance.Completefile.Playeinfo[player].AI)
                        {
                            Ai = true;
                        }
                        else
                        {
                            Ai = false;
                            Fog = GameManager.Instance.Completefile.Playeinfo[player].Fog;
                        }
                    } while (Ai);
                }
                // Repaint when there is no viewer fog or the viewer sees the cell (value 1).
                if (Fog == null || (Fog != null && Fog[(int)vector3.x, (int)vector3.y] == 1))
                {
                    MapInfo mapInfo = MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo;
                    // Sprite row by parcel colour: OwnMapColor and Player1 both use row 0, and
                    // Player2 to Player6 use rows 1 to 5. Cells with a castle or a resource point
                    // keep their current sprite.
                    switch (mapInfo.ParcelColor)
                    {
                        case GameData.ParcelColor.OwnMapColor:
                            switch (mapInfo.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (mapInfo.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            mapInfo.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player1:
                            switch (mapInfo.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (mapInfo.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            mapInfo.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player2:
                            switch (mapInfo.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (mapInfo.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            mapInfo.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player3:
                            switch (mapInfo.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (mapInfo.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            mapInfo.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player4:
                            switch (mapInfo.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (mapInfo.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            mapInfo.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player5:
                            switch (mapInfo.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (mapInfo.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            mapInfo.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player6:
                            switch (mapInfo.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (mapInfo.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            mapInfo.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[0]);
                                            break;
                                    }

                                    break;
                            }
                            break;
                    }
                }
            }
        }
        // Tutorial hook. The loop moves the camera in steps of 0.1 without yielding, so it reaches
        // (-3, 5, -10) inside this call, before the tutorial page opens.
        if (GameManager.Instance.SettingsDate.NoviceTeaching && vector3.x == 5 && vector3.y == 6)
        {
            while (CameraController.Instance.Camerapos != new Vector3(-3, 5, -10))
            {
                CameraController.Instance.Camerapos = Vector3.MoveTowards(CameraController.Instance.Camerapos, new Vector3(-3, 5, -10), 0.1f);
            }
            TTUIPage.ShowPage<UINoviceputupPage>();
        }
    }
    /// <summary>
    /// Entry point for an attack order. position is the target's cell, Unit_GO_Pos the cell to
    /// attack from, and mobile the moving force to set after walking. It may slide the camera to
    /// the defender, then either attacks from where the unit stands or walks to Unit_GO_Pos first,
    /// and passes the fight to Beattacked.
    /// </summary>
    internal IEnumerator GoAttack(Vector3 position, Tile tile, Vector3 Unit_GO_Pos, int mobile)
    {
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = true;
            MapGenerator.Instance.resetVision();
        }
        // In single-device games, when the defender belongs to a human seat, Speed is set to
        // Normal and the camera slides to the defender at 1 unit per frame. Touches are handled as
        // in UiOccupied.
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            foreach (var player in GameManager.Instance.Completefile.Playeinfo)
            {
                if (!player.AI && MapGenerator.Instance.GridMap.UnitZ[((int)position.x) * MapGenerator.Instance.width + (int)position.y].UnitInfo.Unit.Camp == player.Camp)
                {
                    Speed(GameData.UnitSpeed.Normal);
                    // x comes from the defender's unit object and y from the map cell under it; z
                    // keeps the camera depth.
                    Vector3 cameraTarget = new Vector3(MapGenerator.Instance.GridMap.UnitZ[((int)position.x) * MapGenerator.Instance.width + (int)position.y].GetComponent<Transform>().localPosition.x,
                                               MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].GetComponent<Transform>().localPosition.y,
                                               CameraController.Instance.Camerapos.z);
                    if (Input.touchCount > 0)
                    {
                        if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                        {
                            SimpleGesture.Stop1FingerPanning(CameraController.Instance.CallbackFingerPann);
                            bool StopFinger = false;
                            while (CameraController.Instance.Camerapos != cameraTarget)
                            {
                                Debug.Log(CameraController.Instance.Camerapos);
                                CameraController.Instance.Camerapos = Vector3.MoveTowards(CameraController.Instance.Camerapos, cameraTarget, 1f);
                                // The resting-finger variant also writes the camera transform
                                // every frame.
                                CameraController.Instance.transform.localPosition = CameraController.Instance.Camerapos;
                                if (Input.touchCount == 0)
                                {
                                    StopFinger = true;
                                }
                                if (Input.touchCount > 0 && StopFinger)
                                {
                                    break;
                                }
                                yield return new WaitForEndOfFrame();

                            }
                            SimpleGesture.While1FingerPanning(CameraController.Instance.CallbackFingerPann);
                            continue;
                        }
                    }
                    if (Input.touchCount == 0)
                    {
                        SimpleGesture.Stop1FingerPanning(CameraController.Instance.CallbackFingerPann);
                        while (CameraController.Instance.Camerapos != cameraTarget)
                        {
                            Debug.Log(CameraController.Instance.Camerapos);
                            CameraController.Instance.Camerapos = Vector3.MoveTowards(CameraController.Instance.Camerapos, cameraTarget, 1f);
                            if (Input.touchCount > 0)
                            {
                                break;
                            }
                            yield return new WaitForEndOfFrame();

                        }
                        SimpleGesture.While1FingerPanning(CameraController.Instance.CallbackFingerPann);
                    }
                }
            }
        }
        // Attacks in place when the unit is no farther from the target than Unit_GO_Pos is.
        // Example: attacker (3,2), target (4,2), Unit_GO_Pos (3,2): 1 ≤ 1, so no walk. An attacker
        // at (1,2) against the same target has 3 > 1 and walks first.
        if (Mathf.Abs(Vector3.Distance(position, tile.Position)) <= Mathf.Abs(Vector3.Distance(Unit_GO_Pos, position)))
        {
            if (Angle(tile.Position, position) >= 0)
            {
                tile.UnitInfo.FlipX(true);
            }
            else
            {
                tile.UnitInfo.FlipX(false);
            }
            Debug.Log("直接攻击");
            yield return StartCoroutine(Beattacked(tile, position));
        }
        else
        {
            Debug.Log("移动攻击");
            // Walking attack: PreAction, facing, the same bookkeeping as GoPos toward Unit_GO_Pos,
            // then a turn to face the target.
            instance.PreAction(tile);
            if (Angle(tile.Position, Unit_GO_Pos) >= 0)
            {
                tile.UnitInfo.FlipX(true);
            }
            else
            {
                tile.UnitInfo.FlipX(false);
            }
            // Only when Unit_GO_Pos is empty in UnitZ. If another unit is there, the coroutine
            // ends without walking or attacking.
            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(Unit_GO_Pos)] == null)
            {
                MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] = null;
                MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(Unit_GO_Pos)] = tile;
                RestoreCollision(tile.Position);
                yield return StartCoroutine(UnitGoto(tile, Unit_GO_Pos));
                tile.Position = Unit_GO_Pos;
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(tile.UnitInfo.Unit.Camp)].AI)
                {
                    AudioManager.Instance.PlayNewSound("gopos", false, false);
                }
                CloseCollision(Unit_GO_Pos);
                // The moving force is set after the walk and before Beattacked, which then charges
                // the attack point.
                tile.UnitInfo.SetMovingForc(mobile);
                MapGenerator.Instance.ResetFog(Unit_GO_Pos, tile.UnitInfo.Unit.Camp);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
                {
                    // Human turns get the unit panel and a vision reset at the halt cell.
                    TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
                    MapGenerator.Instance.resetVision();
                }
                if (Angle(tile.Position, position) >= 0)
                {
                    tile.UnitInfo.FlipX(true);
                }
                else
                {
                    tile.UnitInfo.FlipX(false);
                }
                tile.GetComponent<PoolDestroyObject>().GoPos.Add(Unit_GO_Pos);
                tile.GetComponent<PoolDestroyObject>().Action.Add("攻击移动");
                tile.GetComponent<PoolDestroyObject>().PosId.Add(MapGenerator.Instance.GridMap.Get(Unit_GO_Pos));
                // A unit halting on a cell its camp does not own leaves a hidden capture bubble
                // there, following the same resource rules as AddResource. For empty city cells
                // the city must also belong to another camp. Exceptions from missing city data are
                // swallowed.
                if (MapGenerator.Instance.GridMap.Map[((int)Unit_GO_Pos.x) * MapGenerator.Instance.width + (int)Unit_GO_Pos.y].MapInfo.Camp != tile.UnitInfo.Unit.Camp)
                {
                    switch (MapGenerator.Instance.GridMap.Map[((int)Unit_GO_Pos.x) * MapGenerator.Instance.width + (int)Unit_GO_Pos.y].GetComponent<MapInfo>().ResourcePoint)
                    {
                        case GameData.ResourcePoint.MagicalRelics:
                            MapGenerator.Instance.GridMap.initBubble(Unit_GO_Pos, GameData.Bubble.Remains, tile, false);
                            break;
                        case GameData.ResourcePoint.Tribe:
                            MapGenerator.Instance.GridMap.initBubble(Unit_GO_Pos, GameData.Bubble.Tribe, tile, false);
                            break;
                        case GameData.ResourcePoint.DoesNotExist:
                            try
                            {
                                if (MapGenerator.Instance.GridMap.Map[((int)Unit_GO_Pos.x) * MapGenerator.Instance.width + (int)Unit_GO_Pos.y].MapInfo.City && MapGenerator.Instance.GridMap.CityZ[((int)Unit_GO_Pos.x) * MapGenerator.Instance.width + (int)Unit_GO_Pos.y].CityInfo.info.Camp != tile.UnitInfo.Unit.Camp)
                                {
                                    foreach (var item in MapGenerator.Instance.GridMap.City)
                                    {
                                        if (item.Position == Unit_GO_Pos)
                                        {
                                            MapGenerator.Instance.GridMap.initBubble(Unit_GO_Pos, GameData.Bubble.other, tile, false);
                                        }
                                    }
                                }
                            }
                            catch
                            {

                            }
                            break;
                        default:
                            MapGenerator.Instance.GridMap.initBubble(Unit_GO_Pos, GameData.Bubble.other, tile, false);
                            break;
                    }
                }
                // The attack starts from Unit_GO_Pos once the unit has arrived.
                yield return StartCoroutine(Beattacked(tile, position));
            }
        }
    }
    /// <summary>
    /// Resolves one attack of tile on the unit at vector3. It computes the lunge point, picks the
    /// speed from who is watching, plays a melee lunge or a projectile, calls AttackDamage, applies
    /// the Vampire heal and logs history. A dead target is then destroyed, and the attacker may
    /// advance into its cell; a surviving target may counterattack.
    /// </summary>
    public IEnumerator Beattacked(Tile tile, Vector3 vector3)
    {
        // These shared fields must be set before AttackDamage runs, because it reads them for
        // terrain, city and diagonal modifiers.
        Unit_Pos_Go = tile.Position; Unit_Attack_Pos = vector3;
        if (Mathf.Abs(Unit_Pos_Go.x - Unit_Attack_Pos.x) == 1 && Mathf.Abs(Unit_Pos_Go.y - Unit_Attack_Pos.y) == 1)
        {
            Distance = true;
        }
        else
        {
            Distance = false;
        }
        // X and Y are ±0.5 toward the attacker on each axis where the cells differ and 0
        // otherwise, so Unit_New_Attack_Pos = target + (X, Y) lies half a cell from the target on
        // the attacker's side. Example: attacker (3,5), target (4,6) gives X = Y = −0.5 and lunge
        // point (3.5, 5.5).
        float X = 0, Y = 0;
        if (Unit_Pos_Go.x > Unit_Attack_Pos.x)
        {
            X = 0.5f;
        }
        else if (Unit_Pos_Go.x < Unit_Attack_Pos.x)
        {
            X = -0.5f;
        }
        if (Unit_Pos_Go.y > Unit_Attack_Pos.y)
        {
            Y = 0.5f;
        }
        else if (Unit_Pos_Go.y < Unit_Attack_Pos.y)
        {
            Y = -0.5f;
        }
        // 1 for a line along one axis, 2 for the diagonal where X and Y have opposite signs, 3
        // where they share a sign. −1 only when both cells coincide, and that value matches no
        // case of the melee switch.
        int attackDirection = -1;
        if (Mathf.Abs(X) == 0.5f && Mathf.Abs(Y) == 0f || Mathf.Abs(Y) == 0.5f && Mathf.Abs(X) == 0f)
        {
            attackDirection = 1;
        }
        else if (X == -0.5f && Y == 0.5f || X == 0.5f && Y == -0.5f)
        {
            attackDirection = 2;
        }
        else if (Y == 0.5f && X == 0.5f || X == -0.5f && Y == -0.5f)
        {
            attackDirection = 3;
        }
        Debug.Log("攻击模式" + attackDirection);
        Unit_New_Attack_Pos = new Vector3(vector3.x + X, vector3.y + Y, vector3.z);
        // Waits one frame before reading the defender from UnitZ.
        yield return null;
        UnitInfo target = MapGenerator.Instance.GridMap.UnitZ[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].UnitInfo;
        // Single-device: the fight is shown at Normal speed unless both sides are AI. Multiplayer:
        // an AI-versus-AI fight runs as an AI action, and any other fight is shown normally when
        // either side is the current camp.
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(tile.UnitInfo.Unit.Camp)].AI || !GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(target.Unit.Camp)].AI)
            {
                aiAction = false;
            }
            else
            {
                aiAction = true;
            }
        }
        else
        {
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(tile.UnitInfo.Unit.Camp)].AI && GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(target.Unit.Camp)].AI)
            {
                aiAction = true;
            }
            else
            {
                if (target.Unit.Camp == GameManager.Instance.CurrentCamp() || tile.UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
                {
                    aiAction = false;
                }
                else
                {
                    aiAction = true;
                }
            }
        }
        // The viewer fog is chosen as in UnitGoto: the next human seat's fog in single-device
        // games, an all-hidden grid otherwise.
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            int player = GameManager.Instance.Completefile.Player;
            bool ai = false;
            do
            {
                player = (player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (GameManager.Instance.Completefile.Playeinfo[player].AI)
                {
                    ai = true;
                }
                else
                {
                    ai = false;
                    this.viewerFog = GameManager.Instance.Completefile.Playeinfo[player].Fog;
                }
            } while (ai);
        }
        else
        {
            this.viewerFog = new int[MapGenerator.Instance.width, MapGenerator.Instance.height];
        }
        // For AI-only fights the speed is 16 when either unit's cell is visible to the viewer and
        // 500 when neither is. UnitAttackGoto does not change speed, so this value holds through
        // the lunge.
        if (aiAction)
        {
            if (this.viewerFog[(int)tile.Position.x, (int)tile.Position.y] == 1 || this.viewerFog[(int)target.Tile.Position.x, (int)target.Tile.Position.y] == 1)
            {
                Speed(GameData.UnitSpeed.Ccelerate);
            }
            else
            {
                Speed(GameData.UnitSpeed.ExtremelyFast);
            }
        }
        else
        {
            Speed(GameData.UnitSpeed.Normal);
        }
        Debug.Log(tile.UnitInfo.Unit.MovingForc);
        // Melee: when the attacker is visible, child 2 is hidden and child 4 shown, and child 4
        // plays the lunge animation at speed / 10. Angle toward the lunge point picks the mirrored
        // clip for targets to the left or straight up.
        if (tile.UnitInfo.Unit.AttackMode == GameData.AttackMode.Melee)
        {
            if (tile.Activation)
            {
                tile.transform.GetChild(2).gameObject.SetActive(false);
                tile.transform.GetChild(4).gameObject.SetActive(true);
                Animation anim = tile.transform.GetChild(4).GetComponent<Animation>();
                if (Angle(tile.Position, Unit_New_Attack_Pos) >= 0)
                {
                    anim["X_Melee_Small"].speed = instance.speed / 10;
                    anim.Play("X_Melee_Small");
                    Debug.Log("左边");
                }
                else
                {
                    anim["Melee_Small"].speed = instance.speed / 10;
                    anim.Play("Melee_Small");
                    Debug.Log("右边");
                }
            }
            // The unit moves to the lunge point, damage is applied there, and the unit returns.
            // Position is pinned to the exact lunge point in between because the return path is
            // built from the tile's Position.
            switch (attackDirection)
            {
                case 1:
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.15f));
                    tile.Position = Unit_New_Attack_Pos;
                    AttackBcke = AttackDamage(tile.UnitInfo, target, true);
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.03f));
                    break;
                case 2:
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.02f));
                    tile.Position = Unit_New_Attack_Pos;
                    AttackBcke = AttackDamage(tile.UnitInfo, target, true);
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.025f));
                    break;
                case 3:
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.01f));
                    tile.Position = Unit_New_Attack_Pos;
                    AttackBcke = AttackDamage(tile.UnitInfo, target, true);
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.045f));
                    break;
            }
            Debug.Log(vector3);
            // The tile is pinned back to its start cell and the normal sprite child restored,
            // whichever direction case ran.
            tile.Position = Unit_Pos_Go;
            tile.transform.GetChild(2).gameObject.SetActive(true);
            tile.transform.GetChild(4).gameObject.SetActive(false);
        }
        else
        {
            // Ranged: a projectile tile from RemoteAttack starts at the attacker's cell + (0.5,
            // 0.5) and flies to the target's cell + (0.5, 0.5). It goes back to the pool before
            // damage is applied.
            Debug.Log("远战");
            Tile tileAttack = RemoteAttack(tile.UnitInfo.Unit.UnitType, tile.GetComponent<Transform>().position, target.GetComponent<Transform>().position, tile.UnitInfo.Unit.Camp, tile.UnitInfo.Unit.ID);
            tileAttack.Position = new Vector3(tile.Position.x + 0.5f, tile.Position.y + 0.5f, tile.Position.z);
            yield return StartCoroutine(UnitAttackParticles(tileAttack, target.Tile.Position + new Vector3(0.5f, 0.5f)));
            tileAttack.GetComponent<PoolDestroyObject>().DestroyObject(false, 0);
            AttackBcke = AttackDamage(tile.UnitInfo, target, true);
        }
        // Beattacked treats −1 as no heal.
        if (AttackBcke.Vampire != -1)
        {
            Debug.Log("吸血");
            tile.UnitInfo.AddHp(AttackBcke.Vampire);
            if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(tile.UnitInfo.Unit.Camp)].AI)
            {
                TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
            }
        }
        Debug.Log(tile.UnitInfo.Unit.MovingForc);
        Debug.Log(vector3);

        // History entry for the finished attack, at the attacker's final cell.
        tile.GetComponent<PoolDestroyObject>().GoPos.Add(tile.Position);
        tile.GetComponent<PoolDestroyObject>().Action.Add("攻完成");
        tile.GetComponent<PoolDestroyObject>().PosId.Add(MapGenerator.Instance.GridMap.Get(tile.Position));

        Debug.Log(tile.UnitInfo.Unit.AttackMode + " " + tile.UnitInfo.name);
        // An attacker with no moving force left has its bubbles hidden.
        if (tile.UnitInfo.Unit.MovingForc <= 0)
        {
            foreach (var item in MapGenerator.Instance.GridMap.Bubble)
            {
                if (item.BubbleInfo.Tile.Position == tile.Position)
                {
                    item.BubbleInfo.Activation(false);
                }
            }
        }
        bool upgraded = false;
        // Defender killed. A skull result (attacker skill 9) uses the DestroyUnit overload that
        // takes the attacker's camp and never advances. Other kills may move the attacker into the
        // freed cell. upgraded is DestroyUnit's result and adds the UnitUp buff.
        if (target.Unit.HP <= 0)
        {
            if (AttackBcke.skull)
            {
                Debug.Log("生成骷髅");
                upgraded = target.DestroyUnit(tile.UnitInfo.Unit.Camp, tile.UnitInfo, false);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                {
                    CameraController.Instance.UseMode = false;
                    if (tile.UnitInfo.Unit.MovingForc > 0)
                    {
                        foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                        {
                            if (item.BubbleInfo.Tile.Position == tile.Position)
                            {
                                item.BubbleInfo.Activation(true);
                            }
                        }
                        TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
                    }
                    else
                    {
                        TTUIPage.ClosePage<UIGameUnitPage>();
                        TTUIPage.ShowPage<UIGameMenuPage>();
                    }
                }
                if (upgraded)
                {
                    MapGenerator.Instance.GridMap.initBuff(0, tile.Position, GameData.Buff.UnitUp);
                }
            }
            else
            {
                Debug.Log(tile.UnitInfo.Unit.AttackMode + " " + tile.UnitInfo.name);
                Debug.Log(target + "销毁" + tile);
                upgraded = target.DestroyUnit(tile.UnitInfo, false);
                Debug.Log(tile.UnitInfo.Unit.AttackMode + " " + tile.UnitInfo.name);
                Debug.Log(tile.UnitInfo.Unit.AttackMode + " " + Unit_Attack_Pos + " " + tile.Position + " " + (int)Unit_Attack_Pos.x * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y);
                // A melee killer always advances into the target's cell. It uses GoOccupation when
                // the cell is a city of another camp, or a resource point its camp does not own,
                // and plain GoPos otherwise, keeping its current moving force.
                if (tile.UnitInfo.Unit.AttackMode == GameData.AttackMode.Melee)
                {
                    if (!MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.City)
                    {
                        Debug.Log(MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.ResourcePoint);
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                        {
                            Debug.Log(!(MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.Camp == tile.UnitInfo.Unit.Camp));
                            if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.Camp != tile.UnitInfo.Unit.Camp)
                            {
                                yield return StartCoroutine(GoOccupation(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                            }
                            else
                            {
                                yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                            }
                        }
                        else
                        {
                            Debug.Log(!(MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.Camp == tile.UnitInfo.Unit.Camp));

                            yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                        }
                    }
                    else
                    {
                        if (tile.UnitInfo.Unit.Camp != MapGenerator.Instance.GridMap.CityZ[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].CityInfo.info.Camp)
                        {
                            yield return StartCoroutine(GoOccupation(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                        }
                        else
                        {
                            yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                        }
                    }
                }
                else
                {
                    Debug.Log(Mathf.Abs(Unit_Attack_Pos.x - tile.Position.x) == 1 && 1 == Mathf.Abs(Unit_Attack_Pos.y - tile.Position.y));
                    // A ranged killer advances only when the target was one of its eight
                    // neighbours, each axis differing by at most 1. Otherwise it stays and the UI
                    // is refreshed.
                    if (Mathf.Abs(Unit_Attack_Pos.x - tile.Position.x) == 1 && Mathf.Abs(Unit_Attack_Pos.y - tile.Position.y) == 1 ||
                       (Mathf.Abs(Unit_Attack_Pos.x - tile.Position.x) == 1 && Mathf.Abs(Unit_Attack_Pos.y - tile.Position.y) == 0 ||
                        Mathf.Abs(Unit_Attack_Pos.x - tile.Position.x) == 0 && Mathf.Abs(Unit_Attack_Pos.y - tile.Position.y) == 1))
                    {
                        if (!MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.City)
                        {
                            if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                            {
                                if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.Camp != tile.UnitInfo.Unit.Camp)
                                {
                                    yield return StartCoroutine(GoOccupation(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                                }
                                else
                                {
                                    yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                                }
                            }
                            else
                            {
                                yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                            }
                        }
                        else
                        {
                            if (tile.UnitInfo.Unit.Camp != MapGenerator.Instance.GridMap.CityZ[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].CityInfo.info.Camp)
                            {
                                yield return StartCoroutine(GoOccupation(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                            }
                            else
                            {
                                yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                            }
                        }
                    }
                    else
                    {
                        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                        {
                            CameraController.Instance.UseMode = false;
                            if (tile.UnitInfo.Unit.MovingForc > 0)
                            {
                                // Bubbles under the attacker are shown again when it stands on a
                                // city of another camp or on a resource point its camp does not
                                // own.
                                if (MapGenerator.Instance.GridMap.CityZ[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y] != null && MapGenerator.Instance.GridMap.CityZ[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].CityInfo.info.Camp != tile.UnitInfo.Unit.Camp ||
                                    MapGenerator.Instance.GridMap.Map[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist &&
                                    MapGenerator.Instance.GridMap.Map[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].MapInfo.Camp != tile.UnitInfo.Unit.Camp)
                                {
                                    foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                                    {
                                        if (item.BubbleInfo.Tile.Position == tile.Position)
                                        {
                                            item.BubbleInfo.Activation(true);
                                        }
                                    }
                                }
                                TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
                            }
                            else
                            {
                                TTUIPage.ClosePage<UIGameUnitPage>();
                                TTUIPage.ShowPage<UIGameMenuPage>();
                            }
                        }
                    }
                }
                if (upgraded)
                {
                    MapGenerator.Instance.GridMap.initBuff(0, tile.Position, GameData.Buff.UnitUp);
                }
                Debug.Log("销毁");
            }
        }
        else
        {
            // Defender survived. The loop steps cyclically from the seat after Completefile.Player
            // to the seat whose camp owns the defender, and takes that seat's fog.
            int[,] Fog = null;
            int player = GameManager.Instance.Completefile.Player;
            bool ai = false;
            do
            {
                player = (player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (GameManager.Instance.Completefile.Playeinfo[player].Camp == MapGenerator.Instance.GridMap.UnitZ[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].UnitInfo.Unit.Camp)
                {
                    ai = false;
                    Fog = GameManager.Instance.Completefile.Playeinfo[player].Fog;
                }
                else
                {
                    ai = true;
                }
            } while (ai);

            if (Unit_Pos_Go != tile.Position)
            {
                Debug.LogError("SSSSSSSSS");
            }
            // A counterattack needs the defender's AttackRange to cover both axis distances, that
            // is the larger of |dx| and |dy|, and both cells to be visible in the defender owner's
            // fog. Example: range 2, attacker (3,3), defender (5,4): dx 2 and dy 1, both ≤ 2.
            // Defender skill 4 blocks the counter.
            if ((target.Unit.AttackRange >= Mathf.Abs(Unit_Pos_Go.x - Unit_Attack_Pos.x)) && (target.Unit.AttackRange >= Mathf.Abs(Unit_Pos_Go.y - Unit_Attack_Pos.y)) && Fog[((int)Unit_Pos_Go.x), ((int)Unit_Pos_Go.y)] == 1 && Fog[((int)Unit_Attack_Pos.x), ((int)Unit_Attack_Pos.y)] == 1)
            {
                if (!target.Unit.SKill.Contains(4))
                {
                    Debug.Log(vector3);
                    yield return StartCoroutine(GoCounterattack(MapGenerator.Instance.GridMap.UnitZ[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y], Unit_Pos_Go));
                    Debug.Log("反击");
                }
                else if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                {
                    // With skill 4 the defender does not counter; human turns only get the panel
                    // refresh.
                    CameraController.Instance.UseMode = false;
                    if (tile.UnitInfo.Unit.MovingForc > 0)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y] != null && MapGenerator.Instance.GridMap.CityZ[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].CityInfo.info.Camp != tile.UnitInfo.Unit.Camp ||
                            MapGenerator.Instance.GridMap.Map[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist &&
                            MapGenerator.Instance.GridMap.Map[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].MapInfo.Camp != tile.UnitInfo.Unit.Camp)
                        {
                            foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                            {
                                if (item.BubbleInfo.Tile.Position == tile.Position)
                                {
                                    item.BubbleInfo.Activation(true);
                                }
                            }
                        }
                        TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
                    }
                    else
                    {
                        TTUIPage.ClosePage<UIGameUnitPage>();
                        TTUIPage.ShowPage<UIGameMenuPage>();
                    }
                }
            }
            else
            {
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                {
                    CameraController.Instance.UseMode = false;
                    if (tile.UnitInfo.Unit.MovingForc > 0)
                    {
                        foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                        {
                            if (item.BubbleInfo.Tile.Position == tile.Position)
                            {
                                item.BubbleInfo.Activation(true);
                            }
                        }
                        TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
                    }
                    else
                    {
                        TTUIPage.ClosePage<UIGameUnitPage>();
                        TTUIPage.ShowPage<UIGameMenuPage>();
                    }
                }
                // Check only: logs an error if UnitZ no longer holds the attacker at its cell.
                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] != tile)
                {
                    Debug.LogError("SS" + MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] + tile + " " + tile.Position + " " + tile.name);
                }
            }
        }
    }
    /// <summary>
    /// Counterattack of tile on the unit at vector3, following Beattacked with the roles reversed.
    /// It uses the same lunge or projectile, but AttackDamage runs its counter path (false), and a
    /// kill never moves the defender. It only runs while the unit's Counterattack flag is true and
    /// clears that flag first; nothing in this class sets it back.
    /// </summary>
    public IEnumerator GoCounterattack(Tile tile, Vector3 vector3)
    {
        Debug.Log((int)vector3.x * MapGenerator.Instance.width + (int)vector3.y + " " + vector3);
        UnitInfo target = MapGenerator.Instance.GridMap.UnitZ[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].UnitInfo;
        if (tile.UnitInfo.Unit.Counterattack)
        {
            tile.UnitInfo.Unit.Counterattack = false;
            // Overwrites the shared attack fields so AttackDamage now treats the defender's cell
            // as the attacker cell.
            Unit_Pos_Go = tile.Position; Unit_Attack_Pos = vector3;
            if (Mathf.Abs(Unit_Pos_Go.x - Unit_Attack_Pos.x) == 1 && Mathf.Abs(Unit_Pos_Go.y - Unit_Attack_Pos.y) == 1)
            {
                Distance = true;
            }
            else
            {
                Distance = false;
            }
            float X = 0, Y = 0;
            if (Unit_Pos_Go.x > Unit_Attack_Pos.x)
            {
                X = 0.5f;
            }
            else if (Unit_Pos_Go.x < Unit_Attack_Pos.x)
            {
                X = -0.5f;
            }
            if (Unit_Pos_Go.y > Unit_Attack_Pos.y)
            {
                Y = 0.5f;
            }
            else if (Unit_Pos_Go.y < Unit_Attack_Pos.y)
            {
                Y = -0.5f;
            }
            int attackDirection = -1;
            if (Mathf.Abs(X) == 0.5f && Mathf.Abs(Y) == 0f || Mathf.Abs(Y) == 0.5f && Mathf.Abs(X) == 0f)
            {
                attackDirection = 1;
            }
            else if (X == -0.5f && Y == 0.5f || X == 0.5f && Y == -0.5f)
            {
                attackDirection = 2;
            }
            else if (Y == 0.5f && X == 0.5f || X == -0.5f && Y == -0.5f)
            {
                attackDirection = 3;
            }
            Debug.Log("攻击模式" + attackDirection);
            Unit_New_Attack_Pos = new Vector3(vector3.x + X, vector3.y + Y, vector3.z);
            // Speed and viewer fog are chosen exactly as in Beattacked.
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
            {
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(tile.UnitInfo.Unit.Camp)].AI || !GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(target.Unit.Camp)].AI)
                {
                    aiAction = false;
                }
                else
                {
                    aiAction = true;
                }
            }
            else
            {
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(tile.UnitInfo.Unit.Camp)].AI && GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(target.Unit.Camp)].AI)
                {
                    aiAction = true;
                }
                else
                {
                    if (target.Unit.Camp == GameManager.Instance.CurrentCamp() || tile.UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
                    {
                        aiAction = false;
                    }
                    else
                    {
                        aiAction = true;
                    }
                }
            }
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
            {
                int player = GameManager.Instance.Completefile.Player;
                bool ai = false;
                do
                {
                    player = (player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                    if (GameManager.Instance.Completefile.Playeinfo[player].AI)
                    {
                        ai = true;
                    }
                    else
                    {
                        ai = false;
                        this.viewerFog = GameManager.Instance.Completefile.Playeinfo[player].Fog;
                    }
                } while (ai);
            }
            else
            {
                this.viewerFog = new int[MapGenerator.Instance.width, MapGenerator.Instance.height];
            }
            if (aiAction)
            {
                if (this.viewerFog[(int)tile.Position.x, (int)tile.Position.y] == 1 || this.viewerFog[(int)target.Tile.Position.x, (int)target.Tile.Position.y] == 1)
                {
                    Speed(GameData.UnitSpeed.Ccelerate);
                }
                else
                {
                    Speed(GameData.UnitSpeed.ExtremelyFast);
                }
            }
            else
            {
                Speed(GameData.UnitSpeed.Normal);
            }
            // Melee counter: the same child swap, animation and three-step lunge as in Beattacked,
            // with damage applied at the lunge point.
            if (tile.UnitInfo.Unit.AttackMode == GameData.AttackMode.Melee)
            {
                if (tile.Activation)
                {
                    tile.transform.GetChild(2).gameObject.SetActive(false);
                    tile.transform.GetChild(4).gameObject.SetActive(true);
                    Animation anim = tile.transform.GetChild(4).GetComponent<Animation>();
                    if (Angle(tile.Position, Unit_New_Attack_Pos) >= 0)
                    {
                        anim["X_Melee_Small"].speed = instance.speed / 10;
                        anim.Play("X_Melee_Small");
                        Debug.Log("左边");
                    }
                    else
                    {
                        anim["Melee_Small"].speed = instance.speed / 10;
                        anim.Play("Melee_Small");
                        Debug.Log("右边");
                    }
                }
                switch (attackDirection)
                {
                    case 1:
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.015f));
                        tile.Position = Unit_New_Attack_Pos;
                        AttackBcke = AttackDamage(tile.UnitInfo, target, false);
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.03f));
                        break;
                    case 2:
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.02f));
                        tile.Position = Unit_New_Attack_Pos;
                        AttackBcke = AttackDamage(tile.UnitInfo, target, false);
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.025f));
                        break;
                    case 3:
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.01f));
                        tile.Position = Unit_New_Attack_Pos;
                        AttackBcke = AttackDamage(tile.UnitInfo, target, false);
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.045f));
                        break;
                }
                tile.Position = Unit_Pos_Go;
                tile.transform.GetChild(2).gameObject.SetActive(true);
                tile.transform.GetChild(4).gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("远战");
                Tile tileAttack = RemoteAttack(tile.UnitInfo.Unit.UnitType, tile.GetComponent<Transform>().position, target.GetComponent<Transform>().position, tile.UnitInfo.Unit.Camp, tile.UnitInfo.Unit.ID);
                tileAttack.Position = new Vector3(tile.Position.x + 0.5f, tile.Position.y + 0.5f, tile.Position.z);
                yield return StartCoroutine(UnitAttackParticles(tileAttack, target.Tile.Position + new Vector3(0.5f, 0.5f)));
                tileAttack.GetComponent<PoolDestroyObject>().DestroyObject(false, 0);
                AttackBcke = AttackDamage(tile.UnitInfo, target, false);
            }
            // The counter can heal through Vampire as well, but no panel is opened for the
            // counter-attacker here.
            if (AttackBcke.Vampire != -1)
            {
                Debug.Log("吸血");
                tile.UnitInfo.AddHp(AttackBcke.Vampire);
            }
            Debug.Log("反击完成");
            // After a counter kill the game menu is shown and the unit panel closed whoever is
            // playing. Only the camera flag is limited to human turns.
            if (target.Unit.HP <= 0)
            {
                if (AttackBcke.skull)
                {
                    Debug.Log("生成骷髅");
                    target.DestroyUnit(tile.UnitInfo.Unit.Camp, tile.UnitInfo, false);

                }
                else
                {
                    Debug.Log(target + "销毁" + tile);
                    target.DestroyUnit(tile.UnitInfo, false);
                    Debug.Log("销毁");
                }
                TTUIPage.ShowPage<UIGameMenuPage>();
                TTUIPage.ClosePage<UIGameUnitPage>();
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                {
                    CameraController.Instance.UseMode = false;
                }
            }
            else
            {
                // Surviving original attacker (target here): human turns reopen its panel and show
                // its bubbles again if it has force left.
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                {
                    CameraController.Instance.UseMode = false;
                    if (target.Unit.MovingForc > 0)
                    {
                        foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                        {
                            if (item.BubbleInfo.Tile.Position == target.Tile.Position)
                            {
                                item.BubbleInfo.Activation(true);
                            }
                        }
                        TTUIPage.ShowPage<UIGameUnitPage>(target);
                    }
                    else
                    {
                        TTUIPage.ClosePage<UIGameUnitPage>();
                        TTUIPage.ShowPage<UIGameMenuPage>();
                    }
                }
            }
            if (Unit_Pos_Go != tile.Position)
            {
                Debug.LogError("SSSSSSS");
            }
        }
        else
        {
            // No counter available: only the UI refresh for the original attacker.
            if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
            {
                CameraController.Instance.UseMode = false;
                if (target.Unit.MovingForc > 0)
                {
                    foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                    {
                        if (item.BubbleInfo.Tile.Position == target.Tile.Position)
                        {
                            item.BubbleInfo.Activation(true);
                        }
                    }
                    TTUIPage.ShowPage<UIGameUnitPage>(target);
                }
                else
                {
                    TTUIPage.ClosePage<UIGameUnitPage>();
                    TTUIPage.ShowPage<UIGameMenuPage>();
                }
            }
        }
        // Check only: logs an error if UnitZ no longer holds the counter-attacker at its cell.
        if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] != tile)
        {
            Debug.LogError("SS");
        }
    }
    /// <summary>
    /// Spawns the projectile tile through GridMap.initAttackParticles. The caller positions it and
    /// sends it back to the pool after the flight.
    /// </summary>
    public Tile RemoteAttack(GameData.UnitType unitType, Vector3 Gopos, Vector3 Topos, int camp, int id)
    {
        return MapGenerator.Instance.GridMap.initAttackParticles(unitType, Gopos, Topos, camp, id);
    }
    /// <summary>
    /// Computes and applies one hit of attacker on target by multiplying attacker.Unit.Attack by
    /// modifiers. With Counterattack true (passed by Beattacked) it costs one moving-force point
    /// and also applies skill 11, the Skil_3[2] city bonus and attacker statuses, rounds to nearest
    /// and sets ISAttack. With false (passed by GoCounterattack) it applies ×0.6 unless the
    /// attacker has skill 0, and truncates. Both paths deal at least 1.
    /// </summary>
    public GameData.AttackBcke AttackDamage(UnitInfo attacker, UnitInfo target, bool Counterattack)
    {
        // The hit sound plays for human-owned attackers on both paths.
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(attacker.Unit.Camp)].AI)
        {
            AudioManager.Instance.PlayNewSound("unithit", false, false);
        }
        GameData.AttackBcke bcke = new GameData.AttackBcke();
        Debug.Log("伤害计算");
        float attack = attacker.Unit.Attack;
        bool charge = false;
        bool vampire = false;
        bool pikeFormation = false;
        bool Weak = false;
        if (Counterattack)
        {
            // One moving-force point per attack. Skill 11 below adds one back, so such an attacker
            // spends none overall.
            attacker.SubMovingForc(1);
            foreach (int item in attacker.Unit.SKill)
            {
                switch (item)
                {
                    // Skill 1: Random.Range(0, 6) returns 0 to 5, so the double hit has a 1-in-6
                    // chance.
                    case 1:
                        if (UnityEngine.Random.Range(0, 6) == 0)
                        {
                            attack *= 2;
                        }
                        break;
                    // Skill 3: ×1.25 against a target of lower Grade.
                    case 3:
                        if (target.Unit.Grade < attacker.Unit.Grade)
                        {
                            attack *= 1.25f;
                        }
                        break;
                    case 4:

                        break;
                    // Skill 5: halved when the two cells are exact diagonal neighbours (Distance).
                    case 5:
                        if (Distance)
                        {
                            attack *= 0.5f;
                        }
                        break;
                    case 6:

                        break;
                    case 7:

                        break;
                    // Skill 8: ×1.5 when the attacker stands on a GridMap.City entry, and ×1.25
                    // more if that city contains building 12. For example 10 becomes 15, then
                    // 18.75.
                    case 8:
                        foreach (var item2 in MapGenerator.Instance.GridMap.City)
                        {
                            if (item2.Position.x == Unit_Pos_Go.x)
                            {
                                if (item2.Position.y == Unit_Pos_Go.y)
                                {
                                    attack *= 1.5f;
                                    foreach (var item3 in item2.CityInfo.info.Buildings)
                                    {
                                        if (item3 == 12)
                                        {
                                            attack *= 1.25f;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        break;
                    // Skills 9 and 10 only set flags. skull changes how a kill is processed, and
                    // charge is halved later against a target with skill 2.
                    case 9:
                        bcke.skull = true;
                        break;
                    case 10:
                        charge = true;
                        break;
                    case 11:
                        Debug.Log("tianjjia 1");
                        attacker.AddMovingForc(1);
                        break;
                    case 12:

                        break;
                    case 13:
                        // Skills 13 and 14: ×1.5 when the attacker's own cell is mountains or
                        // woodland.
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Pos_Go.x) * MapGenerator.Instance.width + (int)Unit_Pos_Go.y].MapInfo.LandType == GameData.LandType.Mountains)
                        {
                            attack *= 1.5f;
                        }
                        break;
                    case 14:
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Pos_Go.x) * MapGenerator.Instance.width + (int)Unit_Pos_Go.y].MapInfo.LandType == GameData.LandType.woodland)
                        {
                            attack *= 1.5f;
                        }
                        break;
                    case 15:

                        break;
                    case 16:

                        break;
                    case 17:
                        vampire = true;
                        break;
                    case 18:

                        break;
                }
            }
            // The current seat's Skil_3[2] adds ×1.25 when the target stands on a city.
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_3[2])
            {

                foreach (var item in MapGenerator.Instance.GridMap.City)
                {
                    if (item.Position == Unit_Attack_Pos)
                    {
                        attack *= 1.25f;
                        break;
                    }
                }

            }
            // Attacker statuses: type 6 ×1.25, type 8 ×1.5, type 10 ×0.5; other types change
            // nothing here.
            foreach (GameData.Status item in attacker.Unit.Status)
            {
                switch (item.Tybe)
                {
                    case 0:

                        break;
                    case 1:

                        break;
                    case 2:

                        break;
                    case 3:

                        break;
                    case 4:

                        break;
                    case 5:

                        break;
                    case 6:
                        attack *= 1.25f;
                        break;
                    case 7:

                        break;
                    case 8:
                        attack *= 1.5f;
                        break;
                    case 9:

                        break;
                    case 10:
                        attack *= 0.5f;
                        break;
                    case 11:

                        break;
                    case 12:

                        break;
                }
            }
            // Defender skills: 2 marks pike formation, 12 gives ×0.6, 15 halves damage on
            // mountains, and 16 marks Weak and halves damage in woodland. Terrain is read at
            // Unit_Attack_Pos.
            foreach (int item2 in target.Unit.SKill)
            {
                switch (item2)
                {
                    case 0:

                        break;
                    case 1:

                        break;
                    case 2:
                        pikeFormation = true;
                        break;
                    case 3:

                        break;
                    case 4:

                        break;
                    case 5:

                        break;
                    case 6:

                        break;
                    case 7:

                        break;
                    case 8:

                        break;
                    case 9:

                        break;
                    case 10:

                        break;
                    case 11:

                        break;
                    case 12:
                        attack *= 0.6f;
                        break;
                    case 13:

                        break;
                    case 14:

                        break;
                    case 15:
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.LandType == GameData.LandType.Mountains)
                        {
                            attack *= 0.5f;
                        }
                        break;
                    case 16:
                        Weak = true;
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.LandType == GameData.LandType.woodland)
                        {
                            attack *= 0.5f;
                        }
                        break;
                    case 17:

                        break;
                    case 18:

                        break;
                }
            }
            // Each building 1 in the defender's city gives ×0.7 and each building 4 gives ×0.6,
            // per occurrence, so one of each gives 0.42.
            foreach (var item in MapGenerator.Instance.GridMap.City)
            {
                if (item.Position == Unit_Attack_Pos)
                {
                    foreach (var item3 in item.CityInfo.info.Buildings)
                    {
                        if (item3 == 1)
                        {
                            attack *= 0.7f;
                        }
                        if (item3 == 4)
                        {
                            attack *= 0.6f;
                        }
                    }
                }
            }

            // Defender statuses: 4 ×0.5, 6 ×0.75, 7 ×0.4, 9 ×1.25, 12 ×1.5.
            foreach (GameData.Status item in target.Unit.Status)
            {
                switch (item.Tybe)
                {
                    case 0:

                        break;
                    case 1:

                        break;
                    case 2:

                        break;
                    case 3:

                        break;
                    case 4:
                        attack *= 0.5f;
                        break;
                    case 5:

                        break;
                    case 6:
                        attack *= 0.75f;
                        break;
                    case 7:
                        attack *= 0.39999998f;
                        break;
                    case 8:

                        break;
                    case 9:
                        attack *= 1.25f;
                        break;
                    case 10:

                        break;
                    case 11:

                        break;
                    case 12:
                        attack *= 1.5f;
                        break;
                }
            }
            // Seat of the defender: the index of its camp in GameSettings.Camps, where the last
            // match wins. Playeinfo is indexed by that seat.
            int targetPlayer = -1;
            for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
            {
                if (GameManager.Instance.Completefile.GameSettings.Camps[i] == target.Unit.Camp)
                {
                    targetPlayer = i;
                }
            }
            // That seat's Skil_3[4]: a defender of any camp other than 5, standing on a resource
            // point its camp owns, takes half damage. Camp 5 takes ×0.6 unless it is Weak.
            if (GameManager.Instance.Completefile.Playeinfo[targetPlayer].SkillTree.Skil_3[4])
            {
                if (target.Unit.Camp != 5)
                {
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].GetComponent<MapInfo>().ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                    {
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].GetComponent<MapInfo>().Camp == target.Unit.Camp)
                        {
                            attack *= 0.5f;
                        }
                    }
                }
                else
                {
                    if (!Weak)
                    {
                        attack *= 0.6f;
                    }
                }
            }
            // Charge against pike formation halves the damage.
            if (charge && pikeFormation)
            {
                attack *= 0.5f;
            }
            // Health penalty from HP / life: none above 0.5, −40 % at or below 0.5, −70 % at or
            // below 0.2. Example: HP 4 of 10 gives 0.4, so the attack is multiplied by 0.6.
            float f = (float)attacker.Unit.HP / attacker.Unit.life;
            float fs = 0;
            if (f <= 0.5)
            {
                fs = 0.4f;
                if (f <= 0.2)
                {
                    fs = 0.7f;
                }
            }
            attack *= (1 - fs);
            // The Vampire heal is 40 % of the damage so far, truncated and capped at the missing
            // HP. It is computed before the minimum-1 clamp. Example: attack 7.5 gives 3; at HP 9
            // of 10 the cap lowers it to 1.
            if (vampire)
            {
                if (attacker.Unit.HP + (int)(attack * 0.4f) >= attacker.Unit.life)
                {
                    Debug.Log(bcke.Vampire);
                    bcke.Vampire = attacker.Unit.life - attacker.Unit.HP;
                    Debug.Log(bcke.Vampire);
                }
                else
                {
                    bcke.Vampire = (int)(attack * 0.4f);
                    Debug.Log(bcke.Vampire);
                }
            }
            // Damage never drops below 1. Example: Attack 10 with skill 3 against a lower grade is
            // 12.5; a defender city with building 1 makes 8.75; an attacker at HP 4 of 10 makes
            // 5.25, which RoundToInt turns into 5.
            if (attack < 1)
            {
                attack = 1;
            }
            target.SubHp(Mathf.RoundToInt(attack));
            Debug.Log(attack);
            Debug.Log("剩余血量" + target.Unit.HP + target.Unit.Name + attack + Unit_Attack_Pos);
            MapGenerator.Instance.GridMap.initBuff((int)attack, Unit_Attack_Pos, GameData.Buff.BeAttacked);
            Debug.Log(attacker.Unit.MovingForc);
            // Only the attack path marks ISAttack.
            attacker.Unit.ISAttack = true;
            return bcke;
        }
        // Counter path. No moving force is spent and attacker statuses are not applied.
        bool holdFirm = false;
        foreach (int item in attacker.Unit.SKill)
        {
            switch (item)
            {
                case 0:
                    holdFirm = true;
                    break;
                case 1:
                    if (UnityEngine.Random.Range(0, 6) == 0)
                    {
                        attack *= 2;
                    }
                    break;
                case 3:
                    if (target.Unit.Grade < attacker.Unit.Grade)
                    {
                        attack *= 1.25f;
                    }
                    break;
                case 5:
                    if (Distance)
                    {
                        attack *= 0.5f;
                    }
                    break;
                case 6:

                    break;
                case 7:

                    break;
                case 8:
                    foreach (var item2 in MapGenerator.Instance.GridMap.City)
                    {
                        if (item2.Position.x == Unit_Pos_Go.x)
                        {
                            if (item2.Position.y == Unit_Pos_Go.y)
                            {
                                attack *= 1.5f;
                                foreach (var item3 in item2.CityInfo.info.Buildings)
                                {
                                    if (item3 == 12)
                                    {
                                        attack *= 1.25f;
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    break;
                case 9:
                    bcke.skull = true;
                    break;
                case 10:
                    charge = true;
                    break;
                case 13:
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Pos_Go.x) * MapGenerator.Instance.width + (int)Unit_Pos_Go.y].MapInfo.LandType == GameData.LandType.Mountains)
                    {
                        attack *= 1.5f;
                    }
                    break;
                case 14:
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Pos_Go.x) * MapGenerator.Instance.width + (int)Unit_Pos_Go.y].MapInfo.LandType == GameData.LandType.woodland)
                    {
                        attack *= 1.5f;
                    }
                    break;
                case 17:
                    vampire = true;
                    break;
                case 18:

                    break;
            }
        }
        // Without skill 0 the counter deals 60 %. Example: Attack 8 gives 4.8; at HP 1 of 10 the
        // −70 % penalty leaves 1.44, which truncates to 1.
        if (!holdFirm)
        {
            attack *= 0.6f;
        }
        foreach (int item2 in target.Unit.SKill)
        {
            switch (item2)
            {
                case 0:

                    break;
                case 1:

                    break;
                case 2:
                    pikeFormation = true;
                    break;
                case 3:

                    break;
                case 4:

                    break;
                case 5:

                    break;
                case 6:

                    break;
                case 7:

                    break;
                case 8:

                    break;
                case 9:

                    break;
                case 10:

                    break;
                case 11:

                    break;
                case 12:
                    attack *= 0.6f;
                    break;
                case 13:

                    break;
                case 14:

                    break;
                case 15:
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.LandType == GameData.LandType.Mountains)
                    {
                        attack *= 0.5f;
                    }
                    break;
                case 16:
                    Weak = true;
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.LandType == GameData.LandType.woodland)
                    {
                        attack *= 0.5f;
                    }
                    break;
                case 17:

                    break;
                case 18:

                    break;
            }
        }
        // Building reductions for the defender's city are the same as on the attack path.
        foreach (var item in MapGenerator.Instance.GridMap.City)
        {
            if (item.Position == Unit_Attack_Pos)
            {
                foreach (var item3 in item.CityInfo.info.Buildings)
                {
                    Debug.Log(item3);
                    if (item3 == 1)
                    {
                        attack *= 0.7f;
                    }
                    if (item3 == 4)
                    {
                        attack *= 0.6f;
                    }
                }
            }
        }

        foreach (GameData.Status item in target.Unit.Status)
        {
            switch (item.Tybe)
            {
                case 0:

                    break;
                case 1:

                    break;
                case 2:

                    break;
                case 3:

                    break;
                case 4:
                    attack *= 0.5f;
                    break;
                case 5:

                    break;
                case 6:
                    attack *= 0.75f;
                    break;
                case 7:
                    attack *= 0.39999998f;
                    break;
                case 8:

                    break;
                case 9:
                    attack *= 1.25f;
                    break;
                case 10:

                    break;
                case 11:

                    break;
                case 12:
                    attack *= 1.5f;
                    break;
            }
        }
        // This path uses the current seat's Skil_3[4], not the defender's seat.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_3[4])
        {
            if (target.Unit.Camp != 5)
            {
                if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].GetComponent<MapInfo>().ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                {
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].GetComponent<MapInfo>().Camp == target.Unit.Camp)
                    {
                        attack *= 0.5f;
                    }
                }
            }
            else
            {
                if (!Weak)
                {
                    attack *= 0.6f;
                }
            }
        }
        if (charge && pikeFormation)
        {
            attack *= 0.5f;
        }
        Debug.Log(string.Concat(attack, " ", attacker.GetComponent<UnitInfo>().Unit.HP / attacker.GetComponent<UnitInfo>().Unit.life, " ", (float)attacker.GetComponent<UnitInfo>().Unit.HP / attacker.GetComponent<UnitInfo>().Unit.life));
        // Same health penalty as the attack path, applied after the pike check.
        float hpRatio = (float)attacker.Unit.HP / attacker.Unit.life;
        float hpPenalty = 0;
        if (hpRatio <= 0.5)
        {
            hpPenalty = 0.4f;
            if (hpRatio <= 0.2)
            {
                hpPenalty = 0.7f;
            }
        }
        Debug.Log(attack);
        attack *= (1 - hpPenalty);
        Debug.Log(attack);
        if (vampire)
        {
            if (attacker.Unit.HP + (int)(attack * 0.4f) >= attacker.Unit.life)
            {
                Debug.Log(bcke.Vampire);
                bcke.Vampire = attacker.Unit.life - attacker.Unit.HP;
                Debug.Log(bcke.Vampire);
            }
            else
            {
                bcke.Vampire = (int)(attack * 0.4f);
                Debug.Log(bcke.Vampire);
            }
        }
        if (attack < 1)
        {
            attack = 1;
        }
        // Truncated rather than rounded, so 2.9 removes 2.
        target.SubHp((int)attack);
        MapGenerator.Instance.GridMap.initBuff((int)attack, Unit_Attack_Pos, GameData.Buff.BeAttacked);
        return bcke;
    }
}
