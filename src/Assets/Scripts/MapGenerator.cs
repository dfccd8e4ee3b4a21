/*
 * Builds the playable map from the game data held in GameManager.Instance.Completefile and
 * controls what each player sees of it. NoviceTeaching fills that data from the NoviceMap asset by
 * unpacking flat arrays into square grids. Generate then has GridMap create the tiles, writes
 * water, terrain, parcel colour, cities and resource points into each tile, and either restores a
 * saved game (Archive) or sets up a new one. PlayerMap and _PlayerMap repaint every tile against
 * one player's fog grid and show or hide banners, cities, units and bubbles, while RunAITurns
 * plays the queued AI camps and then hands over to the next player. AttackRange fills the shared
 * mobile, attack and occupied lists for a selected unit; LitUp draws those lists and resetVision
 * clears the drawn tiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameData;


/// <summary>
/// Scene component reached through the static Instance. Tiles in GridMap's flat lists are addressed
/// in this class as x * width + y, so x selects a block of width entries and y the slot within it.
/// </summary>
public class MapGenerator : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so the last MapGenerator to wake becomes the shared instance. ReadResources,
    /// ReadUnit, ReadBubble and AttackRange reach GridMap and width through it.
    /// </summary>
    public static MapGenerator Instance;//单例
    /// <summary>
    /// Holds the tile lists that every method here indexes: Map, City, Unit, Resources, Banner,
    /// Bubble, Vision, UnitZ and CityZ.
    /// </summary>
    public GridMap GridMap;
    /*初始地图角色*/
    [HideInInspector]
    public int width;
    /// <summary>
    /// width and height are set from outside and must match the save grids before Generate runs.
    /// Every grid loop runs i over width and j over height, and reads MapWaterAndland, MapCity and
    /// the other arrays at [i, j].
    /// </summary>
    [HideInInspector]
    public int height;

    /// <summary>
    /// Source data for the tutorial. NoviceTeaching reads it once and then sets it to null, so a
    /// second NoviceTeaching call on the same instance would fail on the first NoviceMap access.
    /// </summary>
    public NoviceMap NoviceMap;
    ////方块大小
    public Vector3 tileSize = new Vector3(1f, 1f, 0.68f);

    /// <summary>
    /// Counts AI rounds while the tutorial is active. It starts at 1, so RunAITurns shows
    /// UINoviceUnoiActionPage only after the first AI round and only increments on later rounds.
    /// </summary>
    public int NoviceAIAction=1;
    #region 单例

    /// <summary>
    /// Awake runs before any Start, so other scripts can read MapGenerator.Instance from their own
    /// Start methods.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }


    #endregion

    /// <summary>
    /// 新手教学数据读取
    /// </summary>
    public void NoviceTeaching()
    {// 完成情况配置
        // Replaces the whole Completefile, so any earlier game state is dropped. Two seats are
        // configured. Order holds 1-based castle numbers that Generate maps to Castle.Player1 and
        // Castle.Player5. Camps holds the same seats minus one, because Generate compares Order[0]
        // - 1 against Camps entries.
        GameManager.Instance.Completefile = new Completefile();
        GameManager.Instance.Completefile.GameSettings.Round = 1;
        GameManager.Instance.Completefile.GameSettings.Order = new int[] { 1,5};
        GameManager.Instance.Completefile.GameSettings.Camps = new int[] { 0,4};
        // The grid side is the truncated square root of the flat water array. For example, 400
        // entries give size 20. Every other TMP array is unpacked with this same size, so all of
        // them must hold size * size entries or the [x, y] writes go out of range.
        int size = (int)Mathf.Sqrt(NoviceMap.TMPMapWaterAndland.Length);
        GameManager.Instance.Completefile.GameSettings.MapWaterAndland = new int[size, size];
        for (int i = 0; i < NoviceMap.TMPMapWaterAndland.Length; i++)
        {
            int x = 0, y = 0;
            // Row-major unpacking: with size 20, flat index 23 lands at x = 1, y = 3.
            x = i / (size);
            y = i % (size);
            GameManager.Instance.Completefile.GameSettings.MapWaterAndland[x, y] = NoviceMap.TMPMapWaterAndland[i];
        }
        GameManager.Instance.Completefile.GameSettings.MapCity = new int[size, size];
        // Unpacked the same way as the water grid. This is the grid that Generate's city loops
        // scan for non-zero cells.
        for (int i = 0; i < NoviceMap.TMPMapCity.Length; i++)
        {
            int x = 0, y = 0;
            x = i / size;
            y = i % size;
            GameManager.Instance.Completefile.GameSettings.MapCity[x, y] = NoviceMap.TMPMapCity[i];
        }
        GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands = new int[size, size];
        for (int i = 0; i < NoviceMap.TMPMapMountainsAndWoodlands.Length; i++)
        {
            int x = 0, y = 0;
            x = i / size;
            y = i % size;
            GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[x, y] = NoviceMap.TMPMapMountainsAndWoodlands[i];
        }
        GameManager.Instance.Completefile.GameSettings.MapResourcePoint = new int[size, size];
        int resourceCount=0;
        for (int i = 0; i < NoviceMap.TMPMapResourcePoint.Length; i++)
        {
            int x = 0, y = 0;
            x = i / size;
            y = i % size;
            GameManager.Instance.Completefile.GameSettings.MapResourcePoint[x, y] = NoviceMap.TMPMapResourcePoint[i];
            // Counts resource cells, excluding code 0 and code 6. Generate turns code 6 into a
            // neutral city rather than a resource point. The count sets the length of Resources,
            // which ReadResources pairs index by index with GridMap.Resources.
            if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[x, y] != 0 && GameManager.Instance.Completefile.GameSettings.MapResourcePoint[x, y] != 6)
            {
                resourceCount++;
            }
        }
        GameManager.Instance.Completefile.GameSettings.Resources =new int[resourceCount];
        for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.Resources.Length; i++)
        {
            // Each slot starts at camp -1. ReadResources copies this value into the tile's
            // MapInfo.Camp and skips banner colouring for -1.
            GameManager.Instance.Completefile.GameSettings.Resources[i] = -1;
        }
        GameManager.Instance.Completefile.GameSettings.MapParcelColor = new int[size,size];
        for (int i = 0; i < NoviceMap.TMPMapParcelColor.Length; i++)
        {
            int x = 0, y = 0;
            x = i / size;
            y = i % size;
            GameManager.Instance.Completefile.GameSettings.MapParcelColor[x,y]=NoviceMap.TMPMapParcelColor[i];
        }
        // Exactly two player records are copied from NoviceMap.playeinfos, matching the two seats
        // in Order and Camps. The asset must hold at least two entries.
        GameManager.Instance.Completefile.Playeinfo=new List<Playeinfo>();
        for (int i = 0; i < 2; i++)
        {
            Playeinfo playeinfo= (Playeinfo)NoviceMap.playeinfos[i].Clone();
            // TMPFog is cloned separately. Array.Clone on an int[] gives an independent array, so
            // fog changes during play do not write back into the asset.
            playeinfo.TMPFog = (int[])NoviceMap.playeinfos[i].TMPFog.Clone();
            // Each tutorial player gets a fresh SkillTree with fixed starting values instead of
            // whatever the asset's record carried.
            playeinfo.SkillTree = new SkillTree();
            playeinfo.SkillTree.NotAssigned = 1;
            playeinfo.SkillTree.Ratio = 5;
            GameManager.Instance.Completefile.Playeinfo.Add(playeinfo);
        }
        // Fixed counts are copied: five cities here and three units below. NoviceMap.City and
        // NoviceMap.Unit must have at least that many entries.
        GameManager.Instance.Completefile.GameSettings.City =new City[5];
        for (int i = 0; i < 5; i++)
        {
            GameManager.Instance.Completefile.GameSettings.City[i] = (City)NoviceMap.City[i].Clone();
            // The Buildinglist and Buildings lists are rebuilt as new List objects. Adding to or
            // removing from them, as Generate does with building 14, then changes only the game
            // copy, not the asset's lists.
            GameManager.Instance.Completefile.GameSettings.City[i].Buildinglist = new List<Buildinglist>(NoviceMap.City[i].Buildinglist);
            GameManager.Instance.Completefile.GameSettings.City[i].Buildings = new List<int>(NoviceMap.City[i].Buildings);
        }
        GameManager.Instance.Completefile.GameSettings.Unit = new Unit[3];
        for (int i = 0; i < 3; i++)
        {
            GameManager.Instance.Completefile.GameSettings.Unit[i] = (Unit)NoviceMap.Unit[i].Clone();
            Debug.Log(GameManager.Instance.Completefile.GameSettings.Unit[i]);
            // Unit skill lists are reset to empty lists, whatever the asset held.
            GameManager.Instance.Completefile.GameSettings.Unit[i].SKill = new List<int>();
            GameManager.Instance.Completefile.GameSettings.Unit[i].AllHeroSkills = new List<int>();
        }
        #region 联系存档初始化
        // Assigned by reference, not copied. ContactArchive later reads it in the Archive branch
        // to link players to cities, units and resource tiles.
        GameManager.Instance.Completefile.GameSettings.ContactArchive = NoviceMap.ContactArchive;
        #endregion

        // Converts each player's flat TMPFog into a size × size Fog grid with the same row-major
        // rule. Fog.Length is size * size, so TMPFog must have at least that many entries.
        for (int j = 0; j < GameManager.Instance.Completefile.Playeinfo.Count; j++)
        {
            GameManager.Instance.Completefile.Playeinfo[j].Fog = new int[size, size];
            for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo[j].Fog.Length; i++)
            {
                int x = 0, y = 0;
                x = i / size;
                y = i % size;
                GameManager.Instance.Completefile.Playeinfo[j].Fog[x, y] = GameManager.Instance.Completefile.Playeinfo[j].TMPFog[i];
            }
        }
        
        // Releases the asset reference once everything is copied. From here on, only Completefile
        // holds the tutorial state.
        NoviceMap = null;

    }

    /// <summary>
    /// Builds the scene from Completefile. Grid loops assume the save grids are at least width ×
    /// height. Terrain passes come first, then either the restore branch (Archive true) or the
    /// new-game branch. Each branch ends by reading one player's view through PlayerRead or
    /// PlayerMap.
    /// </summary>
    public void Generate()
    {
        // Only tile creation is skipped when GridMap is missing. Every later step still indexes
        // GridMap directly.
        if (GridMap != null)
        {//这里就是真正的建立地图了，参考代表已经建立六边形地图就行，然后剩下的显示细节
            // Passes the grid size as a Vector3 with z = 1 and the tile size from tileSize.
            GridMap.initTestMap(new Vector3(width, height, 1f), tileSize);
        }
        // Banners are spawned before the terrain passes. ReadResources and _PlayerMap later look
        // them up in GridMap.Banner by position.
        inst_MapBanner();
        // Works on a copy of Order because entries are consumed with RemoveAt(0) as each city cell
        // is met. This leaves the saved Order array untouched.
        List<int> Order = new List<int>(GameManager.Instance.Completefile.GameSettings.Order);
        #region  地图数据
        // Water code 1 becomes Water, and any other value becomes land.
        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland != null)
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 1)
                    {
                        GridMap.Map[i * width + j].MapInfo.Init(WaterAndland.Water);
                    }
                    else
                    {
                        GridMap.Map[i * width + j].MapInfo.Init(WaterAndland.land);
                    }
                }
            }
        }
        if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands != null)
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    // Cells holding 999 are left as they are. Codes 0, 1 and 2 become flat ground,
                    // woodland and mountains; any other value is ignored.
                    if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] != 999)
                    {
                        switch (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j])
                        {
                            case 0:
                                GridMap.Map[i * width + j].GetComponent<MapInfo>().Init(LandType.FlatGround);
                                break;
                            case 1:
                                GridMap.Map[i * width + j].GetComponent<MapInfo>().Init(LandType.woodland);
                                break;
                            case 2:
                                GridMap.Map[i * width + j].GetComponent<MapInfo>().Init(LandType.Mountains);
                                break;
                        }
                    }
                }
            }
        }
        if (GameManager.Instance.Completefile.GameSettings.MapParcelColor != null)
        {
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    // Parcel colour 0 means no override. Codes 1 to 6 map directly to
                    // ParcelColor.Player1 to Player6, and other values are ignored.
                    if (GameManager.Instance.Completefile.GameSettings.MapParcelColor[i, j] != 0)
                    {
                        switch (GameManager.Instance.Completefile.GameSettings.MapParcelColor[i, j])
                        {
                            case 1:
                                GridMap.Map[i * width + j].MapInfo.Init(ParcelColor.Player1);
                                break;
                            case 2:
                                GridMap.Map[i * width + j].MapInfo.Init(ParcelColor.Player2);
                                break;
                            case 3:
                                GridMap.Map[i * width + j].MapInfo.Init(ParcelColor.Player3);
                                break;
                            case 4:
                                GridMap.Map[i * width + j].MapInfo.Init(ParcelColor.Player4);
                                break;
                            case 5:
                                GridMap.Map[i * width + j].MapInfo.Init(ParcelColor.Player5);
                                break;
                            case 6:
                                GridMap.Map[i * width + j].MapInfo.Init(ParcelColor.Player6);
                                break;
                        }
                    }
                }
            }
        }
        // Tutorial only: places the tutorial cities from GameSettings.City and reveals fog around
        // them. This must run before the MapCity scans below, because those scans create castles
        // only where MapCity is non-zero.
        if (GameManager.Instance.SettingsDate.NoviceTeaching)
        {
            for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.City.Length; i++)
            {
                // Camp 0 marks its MapCity cell with 1 and camp 4 with 5. The castle type is later
                // chosen from Order, not from this value, so the cell only needs to be non-zero.
                // Cities of any other camp are created right away as neutral cities.
                switch (GameManager.Instance.Completefile.GameSettings.City[i].Camp)
                {
                    case 0:
                        GameManager.Instance.Completefile.GameSettings.MapCity[(int)GameManager.Instance.Completefile.GameSettings.City[i].vector.x, (int)GameManager.Instance.Completefile.GameSettings.City[i].vector.y] = 1;
                        break;
                    case 4:
                        GameManager.Instance.Completefile.GameSettings.MapCity[(int)GameManager.Instance.Completefile.GameSettings.City[i].vector.x, (int)GameManager.Instance.Completefile.GameSettings.City[i].vector.y] = 5;
                        break;
                    default:
                        GridMap.initTestCity(new Vector3(GameManager.Instance.Completefile.GameSettings.City[i].vector.x, GameManager.Instance.Completefile.GameSettings.City[i].vector.y, 0), Castle.NeutralCity);
                        break;
                }
                // Every city whose camp is not -1 reveals a 5 × 5 square for the player that
                // GetPlayerOfCamp returns. For example, a city at (3, 1) sets Fog to 1 for x 1..5
                // and y 0..3; row -1 is clipped by the bounds check.
                if (GameManager.Instance.Completefile.GameSettings.City[i].Camp != -1)
                {
                    for (int j = (int)GameManager.Instance.Completefile.GameSettings.City[i].vector.x - 2; j <= (int)GameManager.Instance.Completefile.GameSettings.City[i].vector.x + 2; j++)
                    {
                        for (int k = (int)GameManager.Instance.Completefile.GameSettings.City[i].vector.y - 2; k <= (int)GameManager.Instance.Completefile.GameSettings.City[i].vector.y + 2; k++)
                        {
                            if (j >= 0 && j < width && k >= 0 && k < height)
                            {
                                GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(GameManager.Instance.Completefile.GameSettings.City[i].Camp)].Fog[j, k] = 1;
                            }
                        }
                    }
                }

            }
        }

        // Archive true restores a saved game from Completefile. Otherwise a new game is laid out
        // from the map grids.
        if (GameManager.Instance.Completefile.GameSettings.Archive)
        {
            if (GameManager.Instance.Completefile.GameSettings.MapCity != null)
            {//这里是要进行判定是第几个玩家加载对应建立城市
                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        // Cells are scanned x outer, y inner, and each non-zero city cell takes
                        // the next Order entry. With Order {1, 5}, the first city met becomes
                        // Player1's castle and the second Player5's. A city cell found after Order
                        // is empty would make Order[0] throw ArgumentOutOfRangeException.
                        if (GameManager.Instance.Completefile.GameSettings.MapCity[i, j] != 0)
                        {
                            switch (Order[0])
                            {
                                case 1:
                                    GridMap.ReadinitTestCity(new Vector3(i, j, 0), Castle.Player1);
                                    break;
                                case 2:
                                    GridMap.ReadinitTestCity(new Vector3(i, j, 0), Castle.Player2);
                                    break;
                                case 3:
                                    GridMap.ReadinitTestCity(new Vector3(i, j, 0), Castle.Player3);
                                    break;
                                case 4:
                                    GridMap.ReadinitTestCity(new Vector3(i, j, 0), Castle.Player4);
                                    break;
                                case 5:
                                    GridMap.ReadinitTestCity(new Vector3(i, j, 0), Castle.Player5);
                                    break;
                                case 6:
                                    GridMap.ReadinitTestCity(new Vector3(i, j, 0), Castle.Player6);
                                    break;
                            }
                            // Consumes the Order entry only for a city cell, so empty cells do not
                            // advance the seat list.
                            Order.RemoveAt(0);
                        }
                    }
                }


            }
            if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint != null)
            {//这里是建立不同资源点
                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        // Codes 1 to 5 mark the tile as gold mine, crystal mine, farm, magical
                        // relics or tribe. Code 6 spawns a neutral city, and 0 or other values
                        // leave the tile alone.
                        switch (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j])
                        {
                            case 1:
                                GridMap.Map[i * width + j].GetComponent<MapInfo>().Init(ResourcePoint.GoldMine);
                                break;
                            case 2:
                                GridMap.Map[i * width + j].GetComponent<MapInfo>().Init(ResourcePoint.CrystalMine);
                                break;
                            case 3:
                                GridMap.Map[i * width + j].GetComponent<MapInfo>().Init(ResourcePoint.Farm);
                                break;
                            case 4:
                                GridMap.Map[i * width + j].GetComponent<MapInfo>().Init(ResourcePoint.MagicalRelics);
                                break;
                            case 5:
                                GridMap.Map[i * width + j].GetComponent<MapInfo>().Init(ResourcePoint.Tribe);
                                break;
                            case 6:
                                GridMap.ReadinitTestCity(new Vector3(i, j, 0), Castle.NeutralCity);
                                break;
                        }
                    }
                }
            }

            // Runs after the cities and resource points are placed. ReadResources pairs saved
            // camps with GridMap.Resources by index, and ReadUnit rebuilds the units.
            ReadResources();
            ReadUnit();
            ReadBubble();

            // Runs after the city, resource and unit reads because it finds tiles by position in
            // GridMap.City, GridMap.Unit and GridMap.Resources.
            ContactArchive();
            // Hot-seat games resume from the saved Player index. Every other mode reads player 0.
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameTybe.HotSeat)
            {
                PlayerRead(GameManager.Instance.Completefile.Player);
            }
            else
            {
                PlayerRead(0);
            }
        }
        else
        {
            // New game: castles are created from MapCity, each owner's camera start is set, fog is
            // opened around each castle, and then the starting building and population are added.
            if (GameManager.Instance.Completefile.GameSettings.MapCity != null)
            {//这里是要进行判定是第几个玩家加载对应建立城市
                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapCity[i, j] != 0)
                        {
                            // The terrain code under a new castle is forced to 0 (flat). ResetFog
                            // then uses radius 1 there, and AttackRange gives the cell a move cost
                            // of 1.
                            GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] = 0;
                            Vector3 vector3 = new Vector3();
                            switch (Order[0])
                            {
                                case 1:
                                    // initTestCity returns the position used below as the owning
                                    // player's camera start.
                                    vector3 = GridMap.initTestCity(new Vector3(i, j, 0), Castle.Player1);
                                    break;
                                case 2:
                                    vector3 = GridMap.initTestCity(new Vector3(i, j, 0), Castle.Player2);
                                    break;
                                case 3:
                                    vector3 = GridMap.initTestCity(new Vector3(i, j, 0), Castle.Player3);
                                    break;
                                case 4:
                                    vector3 = GridMap.initTestCity(new Vector3(i, j, 0), Castle.Player4);
                                    break;
                                case 5:
                                    vector3 = GridMap.initTestCity(new Vector3(i, j, 0), Castle.Player5);
                                    break;
                                case 6:
                                    vector3 = GridMap.initTestCity(new Vector3(i, j, 0), Castle.Player6);
                                    break;
                            }
                            // The camera is set on every Playeinfo whose Camp equals the seat
                            // minus one, placed at the castle's x and y with z -50.
                            foreach (var item in GameManager.Instance.Completefile.Playeinfo)
                            {
                                if (item.Camp == Order[0] - 1)
                                {
                                    item.CameraPos = new Vector3(vector3.x, vector3.y, -50);
                                }
                            }
                            #region 迷雾化
                            // Finds the Playeinfo index whose Camps entry equals the seat minus
                            // one; the last match wins. Playeinfo must be ordered like Camps. If
                            // no entry matches, playerIndex stays -1 and the next line fails.
                            int playerIndex = -1;
                            for (int c = 0; c < GameManager.Instance.Completefile.GameSettings.Camps.Length; c++)
                            {
                                if (Order[0] - 1== GameManager.Instance.Completefile.GameSettings.Camps[c])
                                {
                                    playerIndex= c;
                                }
                            }
                            // Allocates a width × height fog grid only if the player has none yet,
                            // so fog revealed by earlier castles of the same player is kept.
                            GameManager.Instance.Completefile.Playeinfo[playerIndex].Fog = GameManager.Instance.Completefile.Playeinfo[playerIndex].Fog ?? new int[width, height];
                            // Reveals a 5 × 5 square centred on the castle, clipped at the map
                            // edge. A castle at (0, 0) opens only x 0..2 and y 0..2.
                            for (int m = i - 2; m <= i + 2; m++)
                            {
                                for (int n = j - 2; n <= j + 2; n++)
                                {
                                    if (m >= 0 && m < width && n >= 0 && n < height)
                                    {
                                        GameManager.Instance.Completefile.Playeinfo[playerIndex].Fog[m, n] = 1;
                                    }
                                }
                            }
                            #endregion
                            // The seat is removed only after the camera and fog steps have both
                            // used Order[0].
                            Order.RemoveAt(0);
                        }
                    }
                }
                // Adds building id 14 to every city object in GridMap.City at this point.
                foreach (var item in Instance.GridMap.City)
                {
                    item.CityInfo.info.Buildings.Add(14);
                }
                // Raises Population by one for each of the first Camps.Length player records.
                for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
                {
                    GameManager.Instance.Completefile.Playeinfo[i].Population++;
                }
            }
            // Same code mapping as the restore branch, but code 6 neutral cities are built with
            // initTestCity instead of ReadinitTestCity.
            if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint != null)
            {//这里是建立不同资源点
                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        switch (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j])
                        {
                            case 1:
                                GridMap.Map[i * width + j].MapInfo.Init(ResourcePoint.GoldMine);
                                break;
                            case 2:
                                GridMap.Map[i * width + j].MapInfo.Init(ResourcePoint.CrystalMine);
                                break;
                            case 3:
                                GridMap.Map[i * width + j].MapInfo.Init(ResourcePoint.Farm);
                                break;
                            case 4:
                                GridMap.Map[i * width + j].MapInfo.Init(ResourcePoint.MagicalRelics);
                                break;
                            case 5:
                                GridMap.Map[i * width + j].MapInfo.Init(ResourcePoint.Tribe);
                                break;
                            case 6:
                                GridMap.initTestCity(new Vector3(i, j, 0), Castle.NeutralCity);
                                break;
                        }
                    }
                }
            }

            // In hot-seat mode, the first non-AI player becomes the current Player and is drawn.
            // If every player is AI, no player is read here.
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameTybe.HotSeat)
            {
                for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
                {
                    if (!GameManager.Instance.Completefile.Playeinfo[i].AI)
                    {
                        GameManager.Instance.Completefile.Player = i;
                        PlayerRead(i);
                        break;
                    }
                }
            }
            else
            {
                PlayerRead(0);
            }
        }
        #endregion
        // Called last, after every city has been created by either branch.
        GameHelper.Instance.DestroyCityName();
    }
    /// <summary>
    /// 广告牌生成
    /// </summary>
    public void inst_MapBanner()
    {
        // Banners are spawned only for resource codes 1, 2 and 3, each with camp -1. The other
        // codes get no banner, so ReadResources finds no banner to colour for them.
        if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint != null)
        {//这里是建立不同资源点
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    switch (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j])
                    {
                        case 1:
                            GridMap.initTestBanner(new Vector3(i, j, 0), Banner.GoldMine, -1);
                            break;
                        case 2:
                            GridMap.initTestBanner(new Vector3(i, j, 0), Banner.CrystalMine, -1);
                            break;
                        case 3:
                            GridMap.initTestBanner(new Vector3(i, j, 0), Banner.Farm, -1);
                            break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 资源点读取
    /// </summary>
    public void ReadResources()
    {
        // Saved entry i is applied to GridMap.Resources[i], so the save's Resources order must
        // match the order in which GridMap.Resources was filled. A length mismatch in either
        // direction breaks the pairing.
        for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.Resources.Length; i++)
        {
            // Applies the saved camp to the resource tile's MapInfo.Camp.
            GridMap.Resources[i].MapInfo.Camp = GameManager.Instance.Completefile.GameSettings.Resources[i];
            if (GameManager.Instance.Completefile.GameSettings.Resources[i] != -1)
            {
                for (int j = 0; j < Instance.GridMap.Banner.Count; j++)
                {
                    // Linear search for the banner standing on the same position. Only the first
                    // match is coloured.
                    if (Instance.GridMap.Banner[j].Position == GridMap.Resources[i].Position)
                    {
                        // Reads the camp back from the map tile at x * width + y, where it was
                        // just written, and passes it to the banner's Init.
                        Instance.GridMap.Banner[j].BannerInfo.Init(Instance.GridMap.Map[(int)GridMap.Resources[i].Position.x * Instance.width + (int)GridMap.Resources[i].Position.y].MapInfo.Camp);
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 单位的读取
    /// </summary>
    public void ReadUnit()
    {
        // Saved units are rebuilt in array order, each through GridMap.ReadinitTestUnit.
        for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.Unit.Length; i++)
        {
            Instance.GridMap.ReadinitTestUnit(GameManager.Instance.Completefile.GameSettings.Unit[i]);
        }
    }
    /// <summary>
    /// 气泡通知读取
    /// </summary>
    public void ReadBubble()
    {
        // A save without bubbles leaves Bubble null, and the loop is skipped.
        if (GameManager.Instance.Completefile.GameSettings.Bubble != null)
        {
            for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.Bubble.Length; i++)
            {
                Instance.GridMap.ReadinitBubble(GameManager.Instance.Completefile.GameSettings.Bubble[i]);
            }
        }
    }
    /// <summary>
    /// 联系存档
    /// </summary>
    public void ContactArchive()
    {
        // ContactArchive entry i belongs to Game.Instance.Players[i]. Each saved position is
        // matched against live tiles by exact Vector3 equality. A position with no matching tile
        // adds null to the player's list.
        for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.ContactArchive.Length; i++)
        {
            // Cities are searched only in GridMap.City, so each city must already exist at exactly
            // the saved coordinates.
            for (int j = 0; j < GameManager.Instance.Completefile.GameSettings.ContactArchive[i].City.Length; j++)
            {
                Tile tile = null;
                for (int z = 0; z < GridMap.City.Count; z++)
                {
                    // Stops at the first tile with an equal position.
                    if (GridMap.City[z].Position == GameManager.Instance.Completefile.GameSettings.ContactArchive[i].City[j])
                    {
                        tile = GridMap.City[z];
                        break;
                    }
                }
                // Appends to the player's existing list without clearing it, so calling
                // ContactArchive twice would add every tile again.
                Game.Instance.Players[i].City.Add(tile);
            }
            for (int j = 0; j < GameManager.Instance.Completefile.GameSettings.ContactArchive[i].Unit.Length; j++)
            {
                Tile tile = null;
                for (int z = 0; z < GridMap.Unit.Count; z++)
                {
                    if (GridMap.Unit[z].Position == GameManager.Instance.Completefile.GameSettings.ContactArchive[i].Unit[j])
                    {
                        tile = GridMap.Unit[z];
                        break;
                    }
                }
                Game.Instance.Players[i].Unit.Add(tile);
            }
            // Crystal mines, farmland and gold mines are all searched in the same
            // GridMap.Resources list, matched by position only, without checking the resource
            // type.
            for (int j = 0; j < GameManager.Instance.Completefile.GameSettings.ContactArchive[i].CrystalMine.Length; j++)
            {
                Tile tile = null;
                for (int z = 0; z < GridMap.Resources.Count; z++)
                {
                    if (GridMap.Resources[z].Position == GameManager.Instance.Completefile.GameSettings.ContactArchive[i].CrystalMine[j])
                    {
                        tile = GridMap.Resources[z];
                        break;
                    }
                }
                Game.Instance.Players[i].CrystalMine.Add(tile);
            }
            for (int j = 0; j < GameManager.Instance.Completefile.GameSettings.ContactArchive[i].Farmland.Length; j++)
            {
                Tile tile = null;
                for (int z = 0; z < GridMap.Resources.Count; z++)
                {
                    if (GridMap.Resources[z].Position == GameManager.Instance.Completefile.GameSettings.ContactArchive[i].Farmland[j])
                    {
                        tile = GridMap.Resources[z];
                        break;
                    }
                }
                Game.Instance.Players[i].Farmland.Add(tile);
            }
            for (int j = 0; j < GameManager.Instance.Completefile.GameSettings.ContactArchive[i].GoldMine.Length; j++)
            {
                Tile tile = null;
                for (int z = 0; z < GridMap.Resources.Count; z++)
                {
                    if (GridMap.Resources[z].Position == GameManager.Instance.Completefile.GameSettings.ContactArchive[i].GoldMine[j])
                    {
                        tile = GridMap.Resources[z];
                        break;
                    }

                }
                Game.Instance.Players[i].GoldMine.Add(tile);
            }
        }
    }
    /// <summary>
    /// 玩家阵营建立
    /// </summary>
    /// <param name="playerIndex"></param>
    void PlayerRead(int playerIndex)//地图读取
    {
        // Non-hot-seat modes move the camera here. Hot-seat moves it inside _PlayerMap, so an AI
        // seat in hot-seat gets no camera move.
        if (GameManager.Instance.Completefile.GameSettings.GameTybe != GameTybe.HotSeat)
        {
            CameraController.Instance.ToPos(playerIndex);
        }
        // Passes on to PlayerMap, which either draws the seat or queues it for the AI.
        PlayerMap(playerIndex);
    }
    /// <summary>
    /// 将非AI地图刷出
    /// </summary>
    /// <param name="playerIndex"></param>
    public void PlayerMap(int playerIndex)
    {
        // Only human seats are drawn. An AI seat adds its camp to the AI list, and RunAITurns
        // consumes that list.
        if (!GameManager.Instance.Completefile.Playeinfo[playerIndex].AI)
        {
            _PlayerMap(playerIndex);
        }
        else
        {
            AI.Add(GameManager.Instance.Completefile.Playeinfo[playerIndex].Camp);
        }
    }

    /// <summary>
    /// Redraws the whole grid for one player. Revealed cells (Fog 1) get their terrain sprite, and
    /// all other cells call SetFog. Banners, cities, units and bubbles are then shown or hidden by
    /// the same fog grid, and finally Game.Instance.Open hands control to that player.
    /// </summary>
    private void _PlayerMap(int playerIndex)
    {
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameTybe.HotSeat)
        {
            CameraController.Instance.ToPos(playerIndex);
        }
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Map is addressed with the class-wide x * width + y rule.
                MapInfo info = GridMap.Map[i * width + j].MapInfo;
                // Only the value 1 counts as revealed. Any other fog value hides the cell.
                if (GameManager.Instance.Completefile.Playeinfo[playerIndex].Fog[i, j] == 1)
                {
                    info.Fog = Fog.NO;
                    // Water sprites depend on the edge: (0, 0) uses Water[0], other cells with i
                    // == 0 use Water[1], cells with j == 0 use Water[2], and all remaining water
                    // cells use Water[3].
                    if (info.WaterAndland == WaterAndland.Water)
                    {
                        if (i == 0 || i == width || j == 0 || j == height)
                        {
                            if (i == 0 && j == 0)
                            {
                                info.Init(GameHelper.Instance.GameSprites.Map.Water[0]);
                            }
                            else
                            {
                                if (i == 0)
                                {
                                    info.Init(GameHelper.Instance.GameSprites.Map.Water[1]);
                                }

                                // Checked after the i == 0 case. It is reached only for cells with
                                // j == 0 and i greater than 0, because (0, 0) was handled just
                                // above.
                                if (j == 0)
                                {
                                    info.Init(GameHelper.Instance.GameSprites.Map.Water[2]);
                                }
                            }
                        }
                        else
                        {
                            info.Init(GameHelper.Instance.GameSprites.Map.Water[3]);
                        }
                    }
                    else
                    {
                        // Land sprites come from CampSprite[c].Sprite[k]. OwnMapColor and Player1
                        // both use c = 0, and PlayerN uses c = N - 1. Flat ground without a castle
                        // uses k 0 to 4 (plain, crystal, farm, relics, tribe). Mountains use k 5
                        // (plain) or 6 (gold), and woodland uses k 7 only when it has no resource.
                        // For example, a Player3 mountain with a gold mine gets
                        // CampSprite[2].Sprite[6].
                        switch (info.LandType)
                        {
                            //平地
                            case LandType.FlatGround:
                                // Flat tiles are re-sprited only when Castle is DoesNotExist. Flat
                                // tiles holding a castle, or a resource type not listed, keep
                                // their current sprite.
                                switch (info.ParcelColor)
                                {
                                    //原地图颜色
                                    case ParcelColor.OwnMapColor:
                                        // Unowned colour shares camp sprite set 0 with Player1.
                                        switch (info.Castle)
                                        { //模式不存在城市
                                            case Castle.DoesNotExist:
                                                switch (info.ResourcePoint)
                                                { //资源点不存在
                                                    case ResourcePoint.DoesNotExist:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[0]);
                                                        break;
                                                    //水晶矿
                                                    case ResourcePoint.CrystalMine:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[1]);
                                                        break;
                                                    //农田
                                                    case ResourcePoint.Farm:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[2]);
                                                        break;
                                                    //魔法遗迹
                                                    case ResourcePoint.MagicalRelics:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[3]);
                                                        break;
                                                    //部落
                                                    case ResourcePoint.Tribe:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[4]);
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    // Player1 uses the same sprite set as OwnMapColor. The
                                    // following colours step up one set each, up to Player6 at set
                                    // 5.
                                    case ParcelColor.Player1:
                                        switch (info.Castle)
                                        { //模式不存在城市
                                            case Castle.DoesNotExist:
                                                switch (info.ResourcePoint)
                                                { //资源点不存在
                                                    case ResourcePoint.DoesNotExist:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[0]);
                                                        break;
                                                    //水晶矿
                                                    case ResourcePoint.CrystalMine:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[1]);
                                                        break;
                                                    //农田
                                                    case ResourcePoint.Farm:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[2]);
                                                        break;
                                                    //魔法遗迹
                                                    case ResourcePoint.MagicalRelics:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[3]);
                                                        break;
                                                    //部落
                                                    case ResourcePoint.Tribe:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[4]);
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player2:
                                        switch (info.Castle)
                                        { //模式不存在城市
                                            case Castle.DoesNotExist:
                                                switch (info.ResourcePoint)
                                                { //资源点不存在
                                                    case ResourcePoint.DoesNotExist:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[0]);
                                                        break;
                                                    //水晶矿
                                                    case ResourcePoint.CrystalMine:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[1]);
                                                        break;
                                                    //农田
                                                    case ResourcePoint.Farm:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[2]);
                                                        break;
                                                    //魔法遗迹
                                                    case ResourcePoint.MagicalRelics:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[3]);
                                                        break;
                                                    //部落
                                                    case ResourcePoint.Tribe:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[4]);
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player3:
                                        switch (info.Castle)
                                        { //模式不存在城市
                                            case Castle.DoesNotExist:
                                                switch (info.ResourcePoint)
                                                { //资源点不存在
                                                    case ResourcePoint.DoesNotExist:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[0]);
                                                        break;
                                                    //水晶矿
                                                    case ResourcePoint.CrystalMine:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[1]);
                                                        break;
                                                    //农田
                                                    case ResourcePoint.Farm:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[2]);
                                                        break;
                                                    //魔法遗迹
                                                    case ResourcePoint.MagicalRelics:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[3]);
                                                        break;
                                                    //部落
                                                    case ResourcePoint.Tribe:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[4]);
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player4:
                                        switch (info.Castle)
                                        { //模式不存在城市
                                            case Castle.DoesNotExist:
                                                switch (info.ResourcePoint)
                                                { //资源点不存在
                                                    case ResourcePoint.DoesNotExist:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[0]);
                                                        break;
                                                    //水晶矿
                                                    case ResourcePoint.CrystalMine:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[1]);
                                                        break;
                                                    //农田
                                                    case ResourcePoint.Farm:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[2]);
                                                        break;
                                                    //魔法遗迹
                                                    case ResourcePoint.MagicalRelics:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[3]);
                                                        break;
                                                    //部落
                                                    case ResourcePoint.Tribe:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[4]);
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player5:
                                        switch (info.Castle)
                                        { //模式不存在城市
                                            case Castle.DoesNotExist:
                                                switch (info.ResourcePoint)
                                                { //资源点不存在
                                                    case ResourcePoint.DoesNotExist:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[0]);
                                                        break;
                                                    //水晶矿
                                                    case ResourcePoint.CrystalMine:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[1]);
                                                        break;
                                                    //农田
                                                    case ResourcePoint.Farm:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[2]);
                                                        break;
                                                    //魔法遗迹
                                                    case ResourcePoint.MagicalRelics:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[3]);
                                                        break;
                                                    //部落
                                                    case ResourcePoint.Tribe:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[4]);
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player6:
                                        switch (info.Castle)
                                        { //模式不存在城市
                                            case Castle.DoesNotExist:
                                                switch (info.ResourcePoint)
                                                { //资源点不存在
                                                    case ResourcePoint.DoesNotExist:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[0]);
                                                        break;
                                                    //水晶矿
                                                    case ResourcePoint.CrystalMine:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[1]);
                                                        break;
                                                    //农田
                                                    case ResourcePoint.Farm:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[2]);
                                                        break;
                                                    //魔法遗迹
                                                    case ResourcePoint.MagicalRelics:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[3]);
                                                        break;
                                                    //部落
                                                    case ResourcePoint.Tribe:
                                                        info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[4]);
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                }
                                break;
                            //大山
                            case LandType.Mountains:
                                // Mountains ignore Castle and switch only on the resource: no
                                // resource gives sprite 5, and a gold mine gives sprite 6.
                                switch (info.ParcelColor)
                                {
                                    //原地图颜色
                                    case ParcelColor.OwnMapColor:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[5]);
                                                break;
                                            //金矿
                                            case ResourcePoint.GoldMine:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[6]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player1:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[5]);
                                                break;
                                            //金矿
                                            case ResourcePoint.GoldMine:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[6]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player2:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[5]);
                                                break;
                                            //金矿
                                            case ResourcePoint.GoldMine:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[6]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player3:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[5]);
                                                break;
                                            //金矿
                                            case ResourcePoint.GoldMine:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[6]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player4:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[5]);
                                                break;
                                            //金矿
                                            case ResourcePoint.GoldMine:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[6]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player5:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[5]);
                                                break;
                                            //金矿
                                            case ResourcePoint.GoldMine:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[6]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player6:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[5]);
                                                break;
                                            //金矿
                                            case ResourcePoint.GoldMine:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[6]);
                                                break;
                                        }
                                        break;
                                }
                                break;
                            //森林
                            case LandType.woodland:
                                // Woodland has a sprite only without a resource point. A woodland
                                // tile holding any resource keeps its current sprite.
                                switch (info.ParcelColor)
                                {
                                    //原地图颜色
                                    case ParcelColor.OwnMapColor:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[7]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player1:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[7]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player2:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[7]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player3:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[7]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player4:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[7]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player5:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[7]);
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player6:
                                        switch (info.ResourcePoint)
                                        { //资源点不存在
                                            case ResourcePoint.DoesNotExist:
                                                info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[7]);
                                                break;
                                        }
                                        break;
                                }
                                break;
                        }
                    }

                }
                else
                {
                    // Unrevealed tiles take the fog look through MapInfo.SetFog.
                    info.SetFog();
                }
            }
        }

        // Banners, cities and units are switched on or off by the fog value of the cell they stand
        // on, truncated to whole coordinates.
        foreach (var item in GridMap.Banner)
        {
            if (GameManager.Instance.Completefile.Playeinfo[playerIndex].Fog[(int)item.Position.x, (int)item.Position.y] == 1)
            {
                item.BannerInfo.Activation(true);
            }
            else
            {
                item.BannerInfo.Activation(false);
            }
        }
        foreach (var item in GridMap.City)
        {
            if (GameManager.Instance.Completefile.Playeinfo[playerIndex].Fog[(int)item.Position.x, (int)item.Position.y] == 1)
            {
                item.CityInfo.Activation(true);
            }
            else
            {
                item.CityInfo.Activation(false);
            }
        }
        foreach (var item in GridMap.Unit)
        {
            if (GameManager.Instance.Completefile.Playeinfo[playerIndex].Fog[(int)item.Position.x, (int)item.Position.y] == 1)
            {
                item.UnitInfo.Activation(true);
            }
            else
            {
                item.UnitInfo.Activation(false);
            }
        }
        // Bubbles sit offset from their unit's tile. Subtracting 1 on x and 0.5 on y finds that
        // tile: for example, a bubble at (5, 3.5) checks fog at (4, 3).
        foreach (var item in GridMap.Bubble)
        {
            Vector3 vector3 = new Vector3(item.Position.x - 1, item.Position.y - 0.5f, item.Position.z);
            if (GameManager.Instance.Completefile.Playeinfo[playerIndex].Fog[(int)vector3.x, (int)vector3.y] == 1)
            {
                // A revealed bubble is shown only when its unit belongs to the viewing player's
                // camp and still has MovingForc of at least 1.
                if (item.BubbleInfo.Unit.UnitInfo.Unit.Camp == GameManager.Instance.Completefile.Playeinfo[playerIndex].Camp && item.BubbleInfo.Unit.UnitInfo.Unit.MovingForc >= 1)
                {
                    item.BubbleInfo.Activation(true);
                }
                else
                {
                    item.BubbleInfo.Activation(false);
                }
            }
            else
            {
                item.BubbleInfo.Activation(false);
            }
        }
        Debug.Log("完成实现");
        // Called only after every tile and overlay has been updated for this player.
        Game.Instance.Open(playerIndex);
    }
    #region AI执行
    /// <summary>
    /// Coroutine run between turns outside hot-seat. It plays each queued AI camp in list order,
    /// advances Player by one seat, and then draws the new seat. Each nested StartCoroutine is
    /// awaited through yield return, so the steps never overlap.
    /// </summary>
    public IEnumerator RunAITurns()
    {
        Debug.LogWarning("AI");
        // In hot-seat mode the coroutine does nothing.
        if (GameManager.Instance.Completefile.GameSettings.GameTybe != GameTybe.HotSeat)
        {
            int i = 0;
            // Each queued camp is looked up in Playeinfo by Camp. The last matching index is used,
            // and a camp with no match is skipped.
            while (i < AI.Count)
            {
                int playerIndex = -1;
                for (int j = 0; j < GameManager.Instance.Completefile.Playeinfo.Count; j++)
                {
                    if (AI[i] == GameManager.Instance.Completefile.Playeinfo[j].Camp)
                    {
                        playerIndex = j;
                    }
                }
                if (playerIndex != -1)
                {
                    
                    // Waits for the AI to finish its whole turn before the start-of-turn
                    // processing runs.
                    yield return StartCoroutine(GameAI.Instance.GamePlayerAI(playerIndex));
                    // DealBeforeTurn and DeleteUnit act on GameManager.Instance.CurrentPlayer(),
                    // not on playerIndex.
                    yield return StartCoroutine(Game.Instance.DealBeforeTurn(GameManager.Instance.CurrentPlayer()));

                    Game.Instance.DeleteUnit(GameManager.Instance.CurrentPlayer());
                }
                i++;
            }
            // Moves to the next seat, wrapping around. With three players, Player 2 becomes 0.
            GameManager.Instance.Completefile.Player = (GameManager.Instance.Completefile.Player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
            Debug.Log(GameManager.Instance.Completefile.Player);
            // AddNext is awaited before the map is redrawn for the new seat.
            yield return StartCoroutine(Game.Instance.AddNext(GameManager.Instance.Completefile.Player));
            Debug.Log("刷新地图");
            // DeleteUnit for the new seat is skipped during round 1.
            if (GameManager.Instance.Completefile.GameSettings.Round > 1)
            {
                Game.Instance.DeleteUnit(GameManager.Instance.CurrentPlayer());
            }
            // A turn counts toward the achievement when this seat's Population is below its
            // ActualPopulation.
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Population < GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].ActualPopulation)
            {
                // The count is kept in PlayerPrefs under "ronds", so it persists between sessions.
                int rounds=PlayerPrefs.GetInt("ronds",0);
                // Checked before the increment, so achievement 7 is granted on the turn that reads
                // a stored value of 20, which is the 21st counted turn.
                if (rounds == 20)
                {
                    Game.Instance.AddAchievement(7); 
                }
                rounds++;
                PlayerPrefs.SetInt("ronds", rounds);
            }
            // Draws the new seat, or queues it again for the AI if that seat is AI.
            PlayerMap(GameManager.Instance.Completefile.Player);
            if (GameManager.Instance.SettingsDate.NoviceTeaching)
            {
                // Only the first tutorial AI round shows the page. Every round still increments
                // the counter.
                switch (NoviceAIAction)
                {
                    case 1:
                        NoviceAIAction++;
                        TinyTeam.UI.TTUIPage.ShowPage<UINoviceUnoiActionPage>();
                    break;
                        default:
                        NoviceAIAction++;
                        break;
                }
            }
        }
    }
    #endregion
    #region 可移动路径提示

    /// <summary>
    /// Camps queued by PlayerMap for AI play. RunAITurns reads it by index.
    /// </summary>
    public List<int> AI = new List<int>();

    /// <summary>
    /// mobile, attack, occupied and player are rebuilt by every AttackRange call and read by LitUp.
    /// Reachable cells carry level 2, and portal destinations carry level 3.
    /// </summary>
    public List<GameData.AI_Highlights> mobile = new List<GameData.AI_Highlights>(); //移动提示

    /// <summary>
    /// Each entry holds the target in player_pos, the cell to attack from in attack, and the points
    /// left there in Attack_pos_Mobile.
    /// </summary>
    public List<GameData.AI_Highlights> attack = new List<GameData.AI_Highlights>();    //攻击提示
    /// <summary>
    /// Empty resource tiles or enemy cities the unit can reach, plus, for AI seats, its own tile
    /// when that tile can still be taken.
    /// </summary>
    public List<GameData.AI_Highlights> occupied = new List<GameData.AI_Highlights>();  //占领提示

    /// <summary>
    /// The selected unit's own position and its full movement points. LitUp draws this entry first.
    /// </summary>
    public GameData.AI_Highlights player = new GameData.AI_Highlights();   //当前玩家位置
    /// <summary>
    /// 取消单位可移动地图提示
    /// </summary>
    public void resetVision()
    {
        // Every highlight in Vision is returned to the pool, and the object underneath is restored
        // to its stored Activation state. The unit is restored if one is present. The city is
        // restored if there is no unit, and the bare map tile only if there is neither.
        foreach (Tile item in GridMap.Vision)
        {
            // Each highlight tile is returned to the pool by its PoolDestroyObject.DestroyObject
            // call.
            item.GetComponent<PoolDestroyObject>().DestroyObject(false, 0);
            // These lookups use mapSize.x as the row stride, while the rest of the class uses
            // width.
            if (GridMap.UnitZ[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y] == null)
            {
                if (GridMap.CityZ[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y] == null)
                {
                    GridMap.Map[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y].MapInfo.Activation(GridMap.Map[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y].Activation);
                }
            }
            if (GridMap.CityZ[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y] != null)
            {
                if (GridMap.UnitZ[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y] == null)
                {
                    GridMap.CityZ[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y].CityInfo.Activation(GridMap.CityZ[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y].Activation);
                }
            }

            if (GridMap.UnitZ[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y] != null)
            {
                GridMap.UnitZ[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y].UnitInfo.Activation(GridMap.UnitZ[(int)item.Position.x * (int)GridMap.mapSize.x + (int)item.Position.y].Activation);
            }
        }
        // Cleared after the loop so the next highlight pass starts empty.
        GridMap.Vision.Clear();
    }
    /// <summary>
    /// 恢复城市加buff
    /// </summary>
    /// <param name="hp"></param>
    /// <param name="vector3"></param>
    public void Restore(int hp, Vector3 vector3)
    {
        // Places a Buff.Restore marker at the position through GridMap.initBuff, passing hp with
        // it.
        GridMap.initBuff(hp, vector3, Buff.Restore);
    }
    /// <summary>
    /// 雾化重置
    /// </summary>
    /// <param name="vector3"></param>
    /// <param name="camp"></param>
    public void ResetFog(Vector3 vector3, int camp)
    {
        // The sight radius is read from the terrain code under the position. Codes 0 and 1 (flat,
        // woodland) give radius 1, code 2 (mountains) gives radius 2, and any other code is used
        // directly as the radius.
        int radius = GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[(int)vector3.x, (int)vector3.y];
        if (radius == 0|| radius == 1)
        {
            radius = 1;
        }
        // Scans a square of side 2 * radius + 1, clipped at the map edge. For a unit on a mountain
        // at (4, 4), that is x and y from 2 to 6, 25 cells.
        for (int i = (int)vector3.x - radius; i <= (int)vector3.x + radius; i++)
        {
            for (int j = (int)vector3.y - radius; j <= (int)vector3.y + radius; j++)
            {
                if (i >= 0 && i < width && j >= 0 && j < height)
                {
                    // Only cells that are still unseen (0) are changed, so cells already revealed
                    // are not redrawn.
                    if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].Fog[i, j] == 0)
                    {
                        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].Fog[i, j] = 1;
                        // AI seats update only the fog data. Human seats also get a fog effect and
                        // an immediate redraw of the cell.
                        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].AI)
                        {
                            GridMap.initTestFog(new Vector3(i, j, 0));
                            RefreshMap(new Vector2(i, j));
                        }
                        
                    }
                }
            }
        }
    }
    /// <summary>
    /// 刷新地图
    /// </summary>
    /// <param name="vector2"></param>
    public void RefreshMap(Vector2 vector2)
    {

        // Redraws one newly revealed cell with the same sprite rules as _PlayerMap. It then
        // activates hidden cities and units on revealed cells, judged by the current player's fog
        // rather than the camp ResetFog was given.
        MapInfo info = GridMap.Map[(int)vector2.x * width + (int)vector2.y].MapInfo;
        info.Fog = Fog.NO;
        // Same water edge rules as _PlayerMap, for a single cell.
        if (info.WaterAndland == WaterAndland.Water)
        {
            if (vector2.x == 0 || vector2.x == width || vector2.y == 0 || vector2.y == height)
            {
                if (vector2.x == 0 && vector2.y == 0)
                {
                    info.Init(GameHelper.Instance.GameSprites.Map.Water[0]);
                }
                else
                {
                    if (vector2.x == 0)
                    {
                        info.Init(GameHelper.Instance.GameSprites.Map.Water[1]);
                    }

                    if (vector2.y == 0)
                    {
                        info.Init(GameHelper.Instance.GameSprites.Map.Water[2]);
                    }
                }
            }
            else
            {
                info.Init(GameHelper.Instance.GameSprites.Map.Water[3]);
            }
        }
        else
        {
            // Land sprites follow the same table as _PlayerMap: colour set c (0 for OwnMapColor
            // and Player1, N - 1 for PlayerN) and kind k 0 to 7 for flat, mountain and woodland. A
            // Player2 woodland with no resource gets CampSprite[1].Sprite[7].
            switch (info.LandType)
            {
                //平地
                case LandType.FlatGround:
                    switch (info.ParcelColor)
                    {
                        //原地图颜色
                        case ParcelColor.OwnMapColor:
                            switch (info.Castle)
                            { //模式不存在城市
                                case Castle.DoesNotExist:
                                    switch (info.ResourcePoint)
                                    { //资源点不存在
                                        case ResourcePoint.DoesNotExist:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[0]);
                                            break;
                                        //水晶矿
                                        case ResourcePoint.CrystalMine:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[1]);
                                            break;
                                        //农田
                                        case ResourcePoint.Farm:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[2]);
                                            break;
                                        //魔法遗迹
                                        case ResourcePoint.MagicalRelics:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[3]);
                                            break;
                                        //部落
                                        case ResourcePoint.Tribe:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[4]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case ParcelColor.Player1:
                            switch (info.Castle)
                            { //模式不存在城市
                                case Castle.DoesNotExist:
                                    switch (info.ResourcePoint)
                                    { //资源点不存在
                                        case ResourcePoint.DoesNotExist:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[0]);
                                            break;
                                        //水晶矿
                                        case ResourcePoint.CrystalMine:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[1]);
                                            break;
                                        //农田
                                        case ResourcePoint.Farm:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[2]);
                                            break;
                                        //魔法遗迹
                                        case ResourcePoint.MagicalRelics:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[3]);
                                            break;
                                        //部落
                                        case ResourcePoint.Tribe:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[4]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case ParcelColor.Player2:
                            switch (info.Castle)
                            { //模式不存在城市
                                case Castle.DoesNotExist:
                                    switch (info.ResourcePoint)
                                    { //资源点不存在
                                        case ResourcePoint.DoesNotExist:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[0]);
                                            break;
                                        //水晶矿
                                        case ResourcePoint.CrystalMine:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[1]);
                                            break;
                                        //农田
                                        case ResourcePoint.Farm:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[2]);
                                            break;
                                        //魔法遗迹
                                        case ResourcePoint.MagicalRelics:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[3]);
                                            break;
                                        //部落
                                        case ResourcePoint.Tribe:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[4]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case ParcelColor.Player3:
                            switch (info.Castle)
                            { //模式不存在城市
                                case Castle.DoesNotExist:
                                    switch (info.ResourcePoint)
                                    { //资源点不存在
                                        case ResourcePoint.DoesNotExist:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[0]);
                                            break;
                                        //水晶矿
                                        case ResourcePoint.CrystalMine:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[1]);
                                            break;
                                        //农田
                                        case ResourcePoint.Farm:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[2]);
                                            break;
                                        //魔法遗迹
                                        case ResourcePoint.MagicalRelics:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[3]);
                                            break;
                                        //部落
                                        case ResourcePoint.Tribe:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[4]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case ParcelColor.Player4:
                            switch (info.Castle)
                            { //模式不存在城市
                                case Castle.DoesNotExist:
                                    switch (info.ResourcePoint)
                                    { //资源点不存在
                                        case ResourcePoint.DoesNotExist:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[0]);
                                            break;
                                        //水晶矿
                                        case ResourcePoint.CrystalMine:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[1]);
                                            break;
                                        //农田
                                        case ResourcePoint.Farm:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[2]);
                                            break;
                                        //魔法遗迹
                                        case ResourcePoint.MagicalRelics:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[3]);
                                            break;
                                        //部落
                                        case ResourcePoint.Tribe:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[4]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case ParcelColor.Player5:
                            switch (info.Castle)
                            { //模式不存在城市
                                case Castle.DoesNotExist:
                                    switch (info.ResourcePoint)
                                    { //资源点不存在
                                        case ResourcePoint.DoesNotExist:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[0]);
                                            break;
                                        //水晶矿
                                        case ResourcePoint.CrystalMine:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[1]);
                                            break;
                                        //农田
                                        case ResourcePoint.Farm:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[2]);
                                            break;
                                        //魔法遗迹
                                        case ResourcePoint.MagicalRelics:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[3]);
                                            break;
                                        //部落
                                        case ResourcePoint.Tribe:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[4]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case ParcelColor.Player6:
                            switch (info.Castle)
                            { //模式不存在城市
                                case Castle.DoesNotExist:
                                    switch (info.ResourcePoint)
                                    { //资源点不存在
                                        case ResourcePoint.DoesNotExist:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[0]);
                                            break;
                                        //水晶矿
                                        case ResourcePoint.CrystalMine:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[1]);
                                            break;
                                        //农田
                                        case ResourcePoint.Farm:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[2]);
                                            break;
                                        //魔法遗迹
                                        case ResourcePoint.MagicalRelics:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[3]);
                                            break;
                                        //部落
                                        case ResourcePoint.Tribe:
                                            info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[4]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                    break;
                //大山
                case LandType.Mountains:
                    switch (info.ParcelColor)
                    {
                        //原地图颜色
                        case ParcelColor.OwnMapColor:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[5]);
                                    break;
                                //金矿
                                case ResourcePoint.GoldMine:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[6]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player1:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[5]);
                                    break;
                                //金矿
                                case ResourcePoint.GoldMine:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[6]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player2:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[5]);
                                    break;
                                //金矿
                                case ResourcePoint.GoldMine:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[6]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player3:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[5]);
                                    break;
                                //金矿
                                case ResourcePoint.GoldMine:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[6]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player4:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[5]);
                                    break;
                                //金矿
                                case ResourcePoint.GoldMine:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[6]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player5:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[5]);
                                    break;
                                //金矿
                                case ResourcePoint.GoldMine:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[6]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player6:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[5]);
                                    break;
                                //金矿
                                case ResourcePoint.GoldMine:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[6]);
                                    break;
                            }
                            break;
                    }
                    break;
                //森林
                case LandType.woodland:
                    switch (info.ParcelColor)
                    {
                        //原地图颜色
                        case ParcelColor.OwnMapColor:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[7]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player1:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[7]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player2:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[7]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player3:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[7]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player4:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[7]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player5:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[7]);
                                    break;
                            }
                            break;
                        case ParcelColor.Player6:
                            switch (info.ResourcePoint)
                            { //资源点不存在
                                case ResourcePoint.DoesNotExist:
                                    info.Init(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[7]);
                                    break;
                            }
                            break;
                    }
                    break;
            }
        }
        // Scans every city and unit on each call. A ResetFog that reveals many cells repeats this
        // full scan once per cell.
        foreach (var item in GridMap.City)
        {
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)item.Position.x, (int)item.Position.y] == 1&& !item.Activation)
            {
                item.CityInfo.Activation(true);
            }
        }
        foreach (var item in GridMap.Unit)
        {
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)item.Position.x, (int)item.Position.y] == 1 && !item.Activation)
            {
                item.UnitInfo.Activation(true);
            }
        }
    }
    #region 单位提示内容
    /// <summary>
    /// 单位能到达的 位置信息
    /// </summary>
    /// <param name="unitInfo"></param>
    public void AttackRange(UnitInfo unitInfo)
    {
        // Clears all highlight results and removes drawn highlights before anything is computed.
        // An early return therefore leaves nothing shown.
        mobile.Clear();
        attack.Clear();
        Debug.Log(occupied.Count);
        occupied.Clear();
        Debug.Log(occupied.Count);
        player = new GameData.AI_Highlights();
        resetVision();
        // Units of other camps get no highlights. This compares against the current player's camp.
        if (unitInfo.Unit.Camp != GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp)
            return;
        // Immobile units get only the cleared state.
        if (unitInfo.Unit.IsMobile)
        {
            // Negative movement is clamped to 0, which leaves a 1 × 1 window holding just the
            // unit.
            int moves = unitInfo.Unit.MovingForc;
            Vector3 vector3 = unitInfo.Tile.Position;
            if (moves < 0)
            {
                moves = 0;
            }
            // moveCost and moveType cover a (2 * moves + 1) square centred on the unit. Local
            // index = world - unit + moves: with the unit at (10, 7) and moves 2, world (9, 8) is
            // local (1, 3).
            int[,] moveCost = new int[moves * 2 + 1, moves * 2 + 1];
            // offset is the negated unit position, so i + offset.x + moves gives the local column.
            Vector2 offset = new Vector2(-vector3.x, -vector3.y);
            #region 初始化这个二位数组数据
            for (int i = (int)vector3.x - moves; i <= (int)vector3.x + moves; i++)
            {
                for (int j = (int)vector3.y - moves; j <= (int)vector3.y + moves; j++)
                {
                    // A cell gets a cost only if it is inside the map, is land (water code 0), is
                    // revealed to the current player, and has terrain code 0, 1 or 2. Every other
                    // cell keeps cost 0, which the expansion below treats as blocked.
                    if (i >= 0 && i < width && j >= 0
                     && j < height && GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                    {
                        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[i, j] == 1)
                        {
                            // Flat ground and woodland cost 1 point; mountains cost 2.
                            if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 0 || GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 1)
                            {
                                moveCost[i + (int)offset.x + moves, j + (int)offset.y + moves] = 1;
                            }
                            if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 2)
                            {
                                moveCost[i + (int)offset.x + moves, j + (int)offset.y + moves] = 2;
                            }
                        }
                    }
                }
            }
            #endregion
            #region 对资源点加权
            // These lists hold local window coordinates, not world coordinates. Friendly cells are
            // later excluded from moves and attack positions, and occupied positions become
            // capture highlights.
            List<Vector2> attack_pos = new List<Vector2>();            //敌人位置
            List<Vector2> attack_pos_Friendly = new List<Vector2>();   //友军位置
            List<Vector2> occupied_pos = new List<Vector2>();          //可占点的位置
            #region 资源点
            // Resource tiles count if they lie within moves of the unit on both axes, are not the
            // unit's own tile, and are revealed.
            foreach (var item in GridMap.Resources)
            {
                if (item.Position != vector3)
                {
                    if (Mathf.Abs(item.Position.x - vector3.x) <= moves)
                    {
                        if (Mathf.Abs(item.Position.y - vector3.y) <= moves)
                        {
                            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)item.Position.x, (int)item.Position.y] == 1)
                            {
                                // An own-camp resource matters only when a unit stands on it. A
                                // friendly unit blocks it as a standing spot, and an enemy unit
                                // makes it an attack target and sets its cost to 0.
                                if (item.MapInfo.Camp == unitInfo.Unit.Camp)
                                {
                                    if (GridMap.UnitZ[(int)item.Position.x * width + (int)item.Position.y] != null)
                                    {
                                        if (GridMap.UnitZ[(int)item.Position.x * width + (int)item.Position.y].UnitInfo.Unit.Camp == unitInfo.Unit.Camp)
                                        {
                                            attack_pos_Friendly.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));
                                        }
                                        else
                                        {
                                            attack_pos.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));
                                            moveCost[(int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves] = 0; //减去占领地面的权重
                                        }
                                    }
                                }
                                else
                                {
                                    // A resource of another camp with nothing on it can be
                                    // captured. One holding a unit becomes a friendly block or an
                                    // attack target, the same as above.
                                    if (GridMap.UnitZ[(int)item.Position.x * width + (int)item.Position.y] == null)
                                    {
                                        occupied_pos.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));  //可占点的位置
                                    }
                                    else
                                    {
                                        if (GridMap.UnitZ[(int)item.Position.x * width + (int)item.Position.y].UnitInfo.Unit.Camp == unitInfo.Unit.Camp)
                                        {
                                            attack_pos_Friendly.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));
                                        }
                                        else
                                        {
                                            attack_pos.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));
                                            moveCost[(int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves] = 0; //减去占领地面的权重
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


            }
            #endregion
            #region 城市
            // Cities are sorted like resources, except that an own-camp city with no unit adds
            // nothing. onPortal is set when the unit stands on a city of camp mechanical that has
            // building 8.
            bool onPortal = false;
            foreach (var item in GridMap.City)
            {
                if (item.Position != vector3)
                {
                    if (Mathf.Abs(item.Position.x - vector3.x) <= moves)
                    {
                        if (Mathf.Abs(item.Position.y - vector3.y) <= moves)
                        {
                            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)item.Position.x, (int)item.Position.y] == 1)
                            {
                                if (item.CityInfo.info.Camp == unitInfo.Unit.Camp)
                                {
                                    if (GridMap.UnitZ[(int)item.Position.x * width + (int)item.Position.y] != null)
                                    {
                                        if (GridMap.UnitZ[(int)item.Position.x * width + (int)item.Position.y].UnitInfo.Unit.Camp == unitInfo.Unit.Camp)
                                        {
                                            attack_pos_Friendly.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));
                                        }
                                        else
                                        {
                                            UnityEngine.Debug.Log(GridMap.UnitZ[(int)item.Position.x * width + (int)item.Position.y]);
                                            attack_pos.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));
                                            moveCost[(int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves] = 0; //减去占领地面的权重
                                        }
                                    }
                                }
                                else
                                {
                                    if (GridMap.UnitZ[(int)item.Position.x * width + (int)item.Position.y] != null)
                                    {
                                        if (GridMap.UnitZ[(int)item.Position.x * width + (int)item.Position.y].UnitInfo.Unit.Camp == unitInfo.Unit.Camp)
                                        {
                                            attack_pos_Friendly.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));
                                        }
                                        else
                                        {
                                            UnityEngine.Debug.LogWarning(item.gameObject.name);
                                            attack_pos.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));
                                            moveCost[(int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves] = 0; //减去占领地面的权重
                                        }
                                    }
                                    else
                                    {
                                        occupied_pos.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));  //可占点的位置
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This branch is reached only for the city under the unit itself.
                    if (item.GetComponent<CityInfo>().info.Camp == (int)Camps.mechanical)
                    {
                        foreach (var items in item.GetComponent<CityInfo>().info.Buildings)
                        {
                            if (items == 8)
                            {
                                onPortal = true;
                            }
                        }
                    }
                }
            }
            // With the unit on such a city and more than 1 point left, every city of camp
            // mechanical with building 8 and no unit on it is offered as a level 3 destination.
            if (onPortal && moves > 1)
            {
                foreach (var item in GridMap.City)
                {
                    if (item.CityInfo.info.Camp == (int)Camps.mechanical)
                    {
                        foreach (var items in item.CityInfo.info.Buildings)
                        {
                            if (items == 8)
                            {
                                if (GridMap.UnitZ[(int)item.Position.x * width + (int)item.Position.y] == null)
                                {
                                    GameData.AI_Highlights portal = new GameData.AI_Highlights();
                                    // A jump leaves the unit one point fewer than it has now.
                                    portal.mobile = moves - 1;
                                    portal.player_pos = item.Position;
                                    portal.level = 3;
                                    mobile.Add(portal);
                                    UnityEngine.Debug.LogWarning(item.gameObject.name + " 传送门");
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region 单位
            // Units are gathered in a wider square of moves + AttackRange - 1 cells on each axis.
            // With moves 3 and AttackRange 2, that is 4, so targets just outside the walk window
            // can still be attacked from its edge.
            foreach (var item in GridMap.Unit)
            {
                if (item.Position != vector3)
                {
                    // Local coordinates computed here can fall outside the window, which is why
                    // the cost write below is bounds-checked.
                    if (Mathf.Abs(item.Position.x - vector3.x) <= moves + unitInfo.Unit.AttackRange - 1)
                    {
                        if (Mathf.Abs(item.Position.y - vector3.y) <= moves + unitInfo.Unit.AttackRange - 1)
                        {
                            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)item.Position.x, (int)item.Position.y] == 1)
                            {
                                if (item.UnitInfo.Unit.Camp == unitInfo.Unit.Camp)
                                {
                                    attack_pos_Friendly.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));
                                }
                                else
                                {
                                    // Deduplicated because a unit standing on a resource or city
                                    // was already added as an attack target above.
                                    if (!attack_pos.Contains(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves)))
                                    {
                                        attack_pos.Add(new Vector2((int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves));
                                    }

                                    // Enemy units inside the window block movement by setting
                                    // their cost to 0.
                                    if ((int)item.Position.x - (int)vector3.x + moves >= 0)
                                    {
                                        if ((int)item.Position.x - (int)vector3.x + moves < moves * 2 + 1)
                                        {
                                            if ((int)item.Position.y - (int)vector3.y + moves >= 0)
                                            {
                                                if ((int)item.Position.y - (int)vector3.y + moves < moves * 2 + 1)
                                                {
                                                    moveCost[(int)item.Position.x - (int)vector3.x + moves, (int)item.Position.y - (int)vector3.y + moves] = 0;  //减去占领地面的权重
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
            #endregion
            #endregion
            #region 算出可移动范围的权重
            // moveType holds the points left on arrival at each cell, with -2 meaning the cell was
            // never reached.
            int[,] moveType = new int[moves * 2 + 1, moves * 2 + 1];
            for (int i = 0; i < moves * 2 + 1; i++)
            {
                for (int j = 0; j < moves * 2 + 1; j++)
                {
                    // -2 marks every cell as not yet reached.
                    moveType[i, j] = -2;
                }
            }
            //开始从自己走到的距离上网外拓展
            for (int for_begin = 0; for_begin <= moves; for_begin++)
            {
                for (int i = (int)vector3.x - for_begin; i <= (int)vector3.x + for_begin; i++)
                {
                    for (int j = (int)vector3.y - for_begin; j <= (int)vector3.y + for_begin; j++)
                    {
                        // Expands outward one Chebyshev ring at a time. Only cells on the border
                        // of the current square are filled, so each ring reads values from the
                        // ring inside it.
                        if (i == (int)vector3.x - for_begin || i == (int)vector3.x + for_begin || j == (int)vector3.y - for_begin || j == (int)vector3.y + for_begin)
                        {
                            int x = i + (int)offset.x + moves;
                            int y = j + (int)offset.y + moves;
                            switch (for_begin)
                            {
                                // Ring 0 is the unit's own cell, which keeps all its points.
                                case 0:
                                    moveType[x, y] = moves;
                                    break;
                                // Ring 1 cells subtract their own cost directly. Entering a
                                // mountain with 1 point gives -1, which is still above the
                                // sentinel.
                                case 1:
                                    if (moveCost[x, y] != 0)
                                    {
                                        moveType[x, y] = moves - moveCost[x, y];
                                    }
                                    break;
                                // For rings 2 and up, an edge cell takes the best of its three
                                // inward neighbours that have a cost and more than 0 points left,
                                // minus its own cost. Blocked cells (cost 0) are never filled and
                                // stay -2.
                                default:
                                    if (moveCost[x, y] != 0)
                                    {
                                        #region 从上往下 对下方左 下 右 OP
                                        // Top edge without its corners: the inward neighbours lie
                                        // one row further in y, at x - 1, x and x + 1.
                                        if (j == (int)vector3.y - for_begin && i != (int)vector3.x - for_begin && i != (int)vector3.x + for_begin)
                                        {
                                            // The first qualifying neighbour sets the value
                                            // outright. The next two replace it only when they
                                            // leave more points.
                                            if (moveCost[x - 1, y + 1] != 0)
                                            {
                                                if (moveType[x - 1, y + 1] > 0)
                                                {
                                                    moveType[x, y] = moveType[x - 1, y + 1] - moveCost[x, y];
                                                }
                                            }
                                            if (moveCost[x, y + 1] != 0)
                                            {
                                                if (moveType[x, y + 1] > 0 && moveType[x, y] < moveType[x, y + 1] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x, y + 1] - moveCost[x, y];
                                                }
                                            }
                                            if (moveCost[x + 1, y + 1] != 0)
                                            {
                                                if (moveType[x + 1, y + 1] > 0 && moveType[x, y] < moveType[x + 1, y + 1] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x + 1, y + 1] - moveCost[x, y];
                                                }
                                            }
                                        }
                                        #endregion
                                        #region 从下往上对上方左，上，右 OP
                                        // Bottom edge: the inward neighbours lie one row back in
                                        // y.
                                        if (j == (int)vector3.y + for_begin && i != (int)vector3.x - for_begin && i != (int)vector3.x + for_begin)
                                        {
                                            if (moveCost[x - 1, y - 1] != 0)
                                            {
                                                if (moveType[x - 1, y - 1] > 0)
                                                {
                                                    moveType[x, y] = moveType[x - 1, y - 1] - moveCost[x, y];
                                                }
                                            }
                                            if (moveCost[x, y - 1] != 0)
                                            {
                                                if (moveType[x, y - 1] > 0 && moveType[x, y] < moveType[x, y - 1] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x, y - 1] - moveCost[x, y];
                                                }
                                            }
                                            if (moveCost[x + 1, y - 1] != 0)
                                            {
                                                if (moveType[x + 1, y - 1] > 0 && moveType[x, y] < moveType[x + 1, y - 1] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x + 1, y - 1] - moveCost[x, y];
                                                }
                                            }
                                        }
                                        #endregion
                                        #region 从左往右对右 上 下  OP
                                        // Left edge: the inward neighbours lie one column further
                                        // in x.
                                        if (i == (int)vector3.x - for_begin && j != (int)vector3.y - for_begin && j != (int)vector3.y + for_begin)
                                        {
                                            if (moveCost[x + 1, y + 1] != 0)
                                            {
                                                if (moveType[x + 1, y + 1] > 0)
                                                {
                                                    moveType[x, y] = moveType[x + 1, y + 1] - moveCost[x, y];
                                                }
                                            }
                                            if (moveCost[x + 1, y] != 0)
                                            {
                                                if (moveType[x + 1, y] > 0 && moveType[x, y] < moveType[x + 1, y] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x + 1, y] - moveCost[x, y];
                                                }
                                            }
                                            if (moveCost[x + 1, y - 1] != 0)
                                            {
                                                if (moveType[x + 1, y - 1] > 0 && moveType[x, y] < moveType[x + 1, y - 1] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x + 1, y - 1] - moveCost[x, y];
                                                }
                                            }
                                        }
                                        #endregion
                                        #region 从右往左对左 上 下 OP
                                        // Right edge: the inward neighbours lie one column back in
                                        // x.
                                        if (i == (int)vector3.x + for_begin && j != (int)vector3.y - for_begin && j != (int)vector3.y + for_begin)
                                        {
                                            if (moveCost[x - 1, y + 1] != 0)
                                            {
                                                if (moveType[x - 1, y + 1] > 0)
                                                {
                                                    moveType[x, y] = moveType[x - 1, y + 1] - moveCost[x, y];
                                                }
                                            }
                                            if (moveCost[x - 1, y] != 0)
                                            {
                                                if (moveType[x - 1, y] > 0 && moveType[x, y] < moveType[x - 1, y] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x - 1, y] - moveCost[x, y];
                                                }
                                            }
                                            if (moveCost[x - 1, y - 1] != 0)
                                            {
                                                if (moveType[x - 1, y - 1] > 0 && moveType[x, y] < moveType[x - 1, y - 1] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x - 1, y - 1] - moveCost[x, y];
                                                }
                                            }
                                        }
                                        #endregion

                                    }
                                    break;
                            }

                        }
                    }
                }
                // Corners are done in a second pass because each corner reads the two edge cells
                // of its own ring beside it, and those are filled only in the first pass.
                if (for_begin != 0)
                {
                    for (int i = (int)vector3.x - for_begin; i <= (int)vector3.x + for_begin; i++)
                    {
                        for (int j = (int)vector3.y - for_begin; j <= (int)vector3.y + for_begin; j++)
                        {
                            if (i == (int)vector3.x - for_begin || i == (int)vector3.x + for_begin || j == (int)vector3.y - for_begin || j == (int)vector3.y + for_begin)
                            {
                                int x = i + (int)offset.x + moves;
                                int y = j + (int)offset.y + moves;
                                switch (for_begin)
                                {
                                    case 0:
                                    case 1:
                                        break;

                                    default:
                                        if (moveCost[x, y] != 0)
                                        {
                                            // Each corner compares its diagonal inward neighbour
                                            // with the two adjacent edge cells. Example with moves
                                            // 3 on flat ground: ring 1 cells get 2, a ring 2
                                            // mountain beside them gets 0, and a ring 3 cell past
                                            // it cannot be reached from 0 and stays -2.
                                            if (i == (int)vector3.x - for_begin && j == (int)vector3.y - for_begin)
                                            {
                                                if (moveType[x + 1, y + 1] > 0)
                                                {
                                                    moveType[x, y] = moveType[x + 1, y + 1] - moveCost[x, y];
                                                }
                                                if (moveType[x, y + 1] > 0 && moveType[x, y] < moveType[x, y + 1] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x, y + 1] - moveCost[x, y];
                                                }
                                                if (moveType[x + 1, y] > 0 && moveType[x, y] < moveType[x + 1, y] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x + 1, y] - moveCost[x, y];
                                                }
                                            }

                                            if (i == (int)vector3.x + for_begin && j == (int)vector3.y - for_begin)
                                            {
                                                if (moveType[x - 1, y + 1] > 0)
                                                {
                                                    moveType[x, y] = moveType[x - 1, y + 1] - moveCost[x, y];
                                                }
                                                if (moveType[x, y + 1] > 0 && moveType[x, y] < moveType[x, y + 1] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x, y + 1] - moveCost[x, y];
                                                }
                                                if (moveType[x - 1, y] > 0 && moveType[x, y] < moveType[x - 1, y] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x - 1, y] - moveCost[x, y];
                                                }
                                            }

                                            if (i == (int)vector3.x - for_begin && j == (int)vector3.y + for_begin)
                                            {
                                                if (moveType[x + 1, y - 1] > 0)
                                                {
                                                    moveType[x, y] = moveType[x + 1, y - 1] - moveCost[x, y];
                                                }
                                                if (moveType[x, y - 1] > 0 && moveType[x, y] < moveType[x, y - 1] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x, y - 1] - moveCost[x, y];
                                                }
                                                if (moveType[x + 1, y] > 0 && moveType[x, y] < moveType[x + 1, y] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x + 1, y] - moveCost[x, y];
                                                }
                                            }

                                            if (i == (int)vector3.x + for_begin && j == (int)vector3.y + for_begin)
                                            {
                                                if (moveType[x - 1, y - 1] > 0)
                                                {
                                                    moveType[x, y] = moveType[x - 1, y - 1] - moveCost[x, y];
                                                }
                                                if (moveType[x - 1, y] > 0 && moveType[x, y] < moveType[x - 1, y] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x - 1, y] - moveCost[x, y];
                                                }
                                                if (moveType[x, y - 1] > 0 && moveType[x, y] < moveType[x, y - 1] - moveCost[x, y])
                                                {
                                                    moveType[x, y] = moveType[x, y - 1] - moveCost[x, y];
                                                }
                                            }





                                        }
                                        break;
                                }

                            }
                        }
                    }
                }
            }
            #endregion
            #region 输出可移动范围
            // The unit's own cell is stored separately with its full points, and the output loop
            // below skips that value.
            player.player_pos = vector3;
            player.mobile = moves;
            for (int i = 0; i < moves * 2 + 1; i++)
            {
                for (int j = 0; j < moves * 2 + 1; j++)
                {
                    // Any value above the -2 sentinel is emitted, including cells left with 0 or
                    // fewer points. Cells equal to moves are skipped, which is only the start
                    // cell, since every step costs at least 1.
                    if (moveType[i, j] > -2 && moveType[i, j] != moves)
                    {
                        // Friendly-held cells and capturable cells are left out of the plain move
                        // highlights. Capturable cells appear through occupied instead.
                        bool colider = false;
                        Vector2 vector2 = new Vector2(i, j);
                        foreach (var item in attack_pos_Friendly)
                        {
                            if (item == vector2)
                            {
                                colider = true;
                            }
                        }
                        bool colideri = false;
                        foreach (var item in occupied_pos)
                        {
                            if (item == vector2)
                            {
                                colideri = true;
                            }
                        }
                        if (!colider && !colideri)
                        {
                            GameData.AI_Highlights newAI_Highlights = new GameData.AI_Highlights();
                            newAI_Highlights.mobile = moveType[i, j];
                            // Converts back to world coordinates: local - moves + unit position.
                            newAI_Highlights.player_pos = new Vector3(i - moves - offset.x, j - moves - offset.y, 0);
                            newAI_Highlights.level = 2;
                            mobile.Add(newAI_Highlights);
                        }
                    }
                }
            }
            #endregion
            #region 用权略值算出可攻击范围
            // Attacks are listed only when the unit has not attacked yet and has at least one
            // point.
            if (!unitInfo.Unit.ISAttack && moves >= 1)
            {//可以攻击范围判定
                foreach (Vector2 vector in attack_pos)
                {
                    bool colider = false;
                    Vector3 min_attack_pos;
                    min_attack_pos = new Vector3();
                    Vector3 min_maneuver;
                    min_maneuver = new Vector3();
                    int max = 0;
                    int mobile_num = 0;
                    // Candidate standing cells lie within AttackRange of the target on both axes
                    // and inside the walk window.
                    for (int i = (int)vector.x - unitInfo.Unit.AttackRange; i <= (int)vector.x + unitInfo.Unit.AttackRange; i++)
                    {
                        for (int j = (int)vector.y - unitInfo.Unit.AttackRange; j <= (int)vector.y + unitInfo.Unit.AttackRange; j++)
                        {
                            if (i >= 0 && i < moves * 2 + 1 && j >= 0 && j < moves * 2 + 1)//判定可以i，j 是否合法赋值 在可攻击单位的范围值内
                            {
                                Vector2 attack_pos_v = new Vector2(i, j);
                                // A standing cell must still have at least 1 point after arriving
                                // there and must not hold a friendly unit.
                                if (moveType[i, j] >= 1)//判定是否可以移动
                                {
                                    bool is_attack = false;
                                    foreach (Vector2 vector1 in attack_pos_Friendly)
                                    {
                                        if (vector1 == attack_pos_v)
                                        {
                                            is_attack = true;
                                        }
                                    }
                                    if (!is_attack)
                                    {
                                        colider = true;
                                        // The candidate with the most points left wins, and ties
                                        // keep the first one scanned. The unit's own cell has the
                                        // full moves value, so a target already in range is
                                        // attacked from where the unit stands.
                                        if (max < moveType[i, j])//判定最大权值 
                                        {
                                            max = moveType[i, j];
                                            // player_pos receives the target's world position, and
                                            // the chosen standing cell goes into attack.
                                            min_maneuver = new Vector3(vector.x - moves - offset.x, vector.y - moves - offset.y, 0);
                                            min_attack_pos = new Vector3(i - moves - offset.x, j - moves - offset.y, 0);
                                            mobile_num = moveType[i, j];
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (colider)
                    {
                        GameData.AI_Highlights newAI_Highlights = new GameData.AI_Highlights();
                        newAI_Highlights.player_pos = min_maneuver;
                        // Logs an error when UnitZ has no unit at the target's position.
                        if (GridMap.UnitZ[(int)min_maneuver.x * width + (int)min_maneuver.y] == null)
                        { 
                            Debug.LogError("ss"+ min_maneuver);
                        }
                        newAI_Highlights.attack = min_attack_pos;
                        newAI_Highlights.Attack_pos_Mobile = mobile_num;
                        attack.Add(newAI_Highlights);
                    }
                }
            }
            #endregion
            #region 算出资源点的可占领情况
            // A capture target is kept when any cell in its 3 × 3 neighbourhood, itself included,
            // still has at least 1 point.
            foreach (Vector2 vector2 in occupied_pos)
            {
                bool colider = false;
                Vector2 v2 = new Vector2();
                for (int
                 i = (int)vector2.x - 1; i <= (int)vector2.x + 1;
                 i++)
                {
                    for (int j = (int)vector2.y - 1; j <= (int)vector2.y + 1; j++)
                    {
                        if (i >= 0 && i < moves * 2 + 1
                         && j >= 0 && j < moves * 2 + 1)//判定是否在合法赋值范围
                        {
                            if (moveType[i, j] >= 1)
                            {
                                v2 = new Vector2(vector2.x, vector2.y);
                                colider = true;
                            }
                        }
                    }
                }
                if (colider)
                {
                    // Skipped if the target is the unit's own tile.
                    if (v2.x - moves - offset.x != vector3.x || v2.y - moves - offset.y != vector3.y)
                    {
                        GameData.AI_Highlights newAI_Highlights = new GameData.AI_Highlights();
                        newAI_Highlights.player_pos = new Vector3(v2.x - moves - offset.x, v2.y - moves - offset.y, 0);
                        Debug.Log(newAI_Highlights.player_pos);
                        // Stores the points left on the target cell itself, which is -2 if that
                        // cell was never reached.
                        newAI_Highlights.mobile = moveType[(int)vector2.x, (int)vector2.y];
                        occupied.Add(newAI_Highlights);
                    }
                }
            }
            #endregion
            #region AI 补充当前位置是资源点的可攻击的区域占领
            // For AI seats, the unit's own tile is also offered for capture when it is a city or
            // resource point not owned by the current camp.
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
            {
                // This lookup uses height as the row stride, while the rest of the class uses
                // width.
                if (GridMap.Map[height * (int)unitInfo.Tile.Position.x + (int)unitInfo.Tile.Position.y].MapInfo.City)
                {
                    if (GridMap.CityZ[height * (int)unitInfo.Tile.Position.x + (int)unitInfo.Tile.Position.y].CityInfo.info.Camp
                  != GameManager.Instance.CurrentCamp())
                    {
                        GameData.AI_Highlights newAI_Highlights = new GameData.AI_Highlights();
                        newAI_Highlights.player_pos = vector3;
                        newAI_Highlights.mobile = moves;
                        occupied.Add(newAI_Highlights);
                        Debug.Log("AI 模式当前位置补充");
                    }
                }
                else
                {
                    if (GridMap.Map[height * (int)unitInfo.Tile.Position.x + (int)unitInfo.Tile.Position.y].MapInfo.ResourcePoint!=ResourcePoint.DoesNotExist)
                    {
                        if (GridMap.Map[height * (int)unitInfo.Tile.Position.x + (int)unitInfo.Tile.Position.y].MapInfo.Camp
                        != GameManager.Instance.CurrentCamp())
                        {
                            GameData.AI_Highlights newAI_Highlights = new GameData.AI_Highlights();
                            newAI_Highlights.player_pos = vector3;
                            newAI_Highlights.mobile = moves;
                            occupied.Add(newAI_Highlights);
                            Debug.Log("AI 模式当前位置补充");
                        }
                    }
                }


            }
            #endregion

            // Each attack entry is bound to the unit tile found in UnitZ at its target position,
            // and an error is logged when none is found.
            if (attack!=null)
            {
                foreach (var item in attack)
                {
                    item.Tile = GridMap.UnitZ[(int)item.player_pos.x * width + (int)item.player_pos.y];
                    if (item.Tile ==null)
                    {
                        Debug.LogError((int)item.player_pos.x * width + (int)item.player_pos.y);
                    }
                }    
            }
        }
    }
    /// <summary>
    /// 地图的亮起图标
    /// </summary>
    public void LitUp()
    {
        // The unit's own cell is drawn first, with highlight type 1, level 1 and its full points.
        GridMap.initTestAttack(player.player_pos, 1, new Vector3(0, 0, 0), 1, player.mobile, 0);
        if (mobile!=null)
        {//1白色 2灰色 3红色
            // Move targets are drawn with type 1 and their own level: 2 for walking, 3 for a
            // portal jump.
            foreach (var item in mobile)
            {
                GridMap.initTestAttack(item.player_pos, 1, new Vector3(0, 0, 0), item.level, item.mobile, 0);
            }
        }
        if (attack != null)
        {
            // Attack entries are drawn with type 3. The call passes the target position, the
            // standing cell in attack, and the points left there.
            foreach (var item in attack)
            {
                GridMap.initTestAttack(item.player_pos, 3, item.attack, 2, 0, item.Attack_pos_Mobile);
            }
        }
        if (occupied!=null)
        {
            // Capture entries are drawn with type 2, level 2 and the points stored for that cell.
            foreach (var item in occupied)
            {
                GridMap.initTestAttack(item.player_pos, 2, new Vector3(0, 0, 0), 2, item.mobile, 0);
            }
        }
    }
    #endregion
    #endregion





}
