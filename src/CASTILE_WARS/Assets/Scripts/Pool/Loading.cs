/*
 * Builds a random strategy map behind a loading screen, then loads the "Game" scene
 * asynchronously. Awake either reads a map already stored in
 * GameManager.Instance.Completefile.GameSettings, or runs Generate. Generate must call its stages
 * in a fixed order: camp order, land grid, main cities, terrain values, camp territory colouring,
 * then neutral points. Each stage reads arrays that earlier stages wrote into GameSettings. The
 * grid size and the counters City, Resource and AllResources are then passed to
 * Util_PoolLoading.OnPoolAwake. Update drives the progress slider from the public schedule field
 * and starts the scene load once schedule reaches 11.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// MonoBehaviour that expects child objects named "Text" and "Slider" under its transform, because
/// Awake finds them by name.
/// </summary>
public class Loading : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the Loading instance that woke last, so other code can reach this generator
    /// and its fields.
    /// </summary>
    public static Loading instance;
    Slider Slider;
    /// <summary>
    /// Loading step counter read by Update. Each step moves the slider by 6, and the value 11
    /// (slider at 66) starts the scene load. Nothing in this class writes it after its initializer.
    /// </summary>
    public int schedule = 0;
    /// <summary>
    /// Null until LoadScene starts. Once set, Update shows load progress instead of schedule.
    /// </summary>
    AsyncOperation async;
    [HideInInspector]
    public int width;
    [HideInInspector]
    public int height;
    [HideInInspector]
    public string seed;
    [HideInInspector]
    public bool useRandomSeed;

    [Range(0, 100)]
    [HideInInspector]
    public int randomFillPercent;
    [HideInInspector]
    public int maxTries;
    [HideInInspector]
    public int smooth;
    [HideInInspector]
    public int range;

    [Range(0, 100)]
    [HideInInspector]
    public int randomMountains;
    [Range(0, 100)]
    [HideInInspector]
    public int randomwoodlands;
    /// <summary>
    /// Target counts for each kind of neutral point, filled by inst_MapNeutralUnit from
    /// NumberOfCamps. CrystalMine, GoldMine and Farmer get a base value plus randomly shared
    /// extras; the other three are drawn directly.
    /// </summary>
    [HideInInspector]
    public int CrystalMine;
    [HideInInspector]
    public int GoldMine;
    [HideInInspector]
    public int Farmer;
    [HideInInspector]
    public int Remains;
    [HideInInspector]
    public int Tribe;
    [HideInInspector]
    public int Castle;
    /// <summary>
    /// Receives the map size and counts once the map exists, or zeros on the NoviceTeaching path.
    /// </summary>
    public Util_PoolLoading Util_PoolLoading;
    /// <summary>
    /// Tip label assigned in the inspector, unlike the loading caption, which is found by name.
    /// </summary>
    public Text Text;
    /// <summary>
    /// Counted during generation. City gets one per main city and one per value-6 point, Resource
    /// counts points 1 to 3, and AllResources counts every nonzero point. None of them is reset
    /// here, so they accumulate over every generation run by this instance.
    /// </summary>
    int City;
    int Resource;
    int AllResources;

    /// <summary>
    /// Guard so that Update starts LoadScene only once.
    /// </summary>
    public bool Scene = true;
    void Awake()
    {
        instance = this;
        // The child named Text gets the localized loading caption; this is a different label from
        // the Text field used for tips.
        transform.Find("Text").GetComponent<Text>().text = LocalizationManager.Get("loading");
        Slider = transform.Find("Slider").GetComponent<Slider>();
        // Random.Range with int bounds excludes the maximum, so the key is one of tips_1 to
        // tips_9.
        Text.text = LocalizationManager.Get("tips_" + UnityEngine.Random.Range(1,10));
        // When NoviceTeaching is set, no map is built and the pool receives zero for the size and
        // for every count.
        if (!GameManager.Instance.SettingsDate.NoviceTeaching)
        {
            initMap();
        }
        else
        {
             Util_PoolLoading.OnPoolAwake(0,0,0,0,0);
        }
    }
    /// <summary>
    /// Stores the operation in async so Update can read its progress; yielding on it waits until
    /// the load completes.
    /// </summary>
    IEnumerator LoadScene()
    {
        async = SceneManager.LoadSceneAsync("Game");
        yield return async;
    }
    void Update() 
    {
        // After loading starts, the slider runs from 66 to 100. Progress 0 gives 66, progress 0.5
        // gives (int)17 + 66 = 83, and progress 1 gives 34 + 66 = 100.
        if (async != null)
            Slider.value = (int)(async.progress * 100 * 0.34f) + 66f;  
        else
        {
            // Before loading, each schedule step is worth 6, so step 11 shows 66, the value where
            // the load phase takes over.
            Slider.value = schedule * 6;
            if (schedule==11 && Scene)
            {
                // Cleared before starting the coroutine, so later frames that still see schedule
                // 11 do not start a second load.
                Scene = false;
                StartCoroutine(LoadScene());//异步进行
            }
        }
    }

    #region 地图初始化
    /// <summary>
    /// A null Order marks a map that has not been generated yet. Otherwise the stored grids are
    /// left as they are, and only the size and counts are rebuilt from them.
    /// </summary>
    public void initMap() 
    {
        if (GameManager.Instance.Completefile.GameSettings.Order == null)
        {
            // Every Playeinfo entry below Camps.Length gains one VictoryPoints before a new map is
            // made, so Playeinfo needs at least that many entries.
            for (int i=0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
            {
                GameManager.Instance. Completefile.Playeinfo[i].VictoryPoints++;
            }
            // Generate sets width and height and fills City, Resource and AllResources, which the
            // next call passes on.
            Generate();
            Util_PoolLoading.OnPoolAwake(width, height, City, Resource, AllResources);
        }
        else
        {
            // Uses the same size table as Default, so a stored map is read with the size it was
            // made with, as long as NumberOfCamps is unchanged.
            switch (GameManager.Instance.Completefile .GameSettings.NumberOfCamps)
            {
                case 0:
                    height = width = 12;
                    break;
                case 1:
                    height = width = 15;
                    break;
                case 2:
                    height = width = 18;
                    break;
                case 3:
                    height = width = 21;
                    break;
                case 4:
                    height = width = 25;
                    break;
            }
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    // Same counting rule as the tally at the end of inst_MapNeutralUnit. City is
                    // not counted here; the length of the stored City array is passed instead.
                    if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 1 || 
                        GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 2 ||
                        GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 3)
                    {
                        Resource++;
                    }
                    if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] != 0)
                    {
                        AllResources++;
                    }
                } 
            } 
            Util_PoolLoading.OnPoolAwake(width, height, GameManager.Instance.Completefile.GameSettings.City.Length, Resource, AllResources);
        }
    }
    /// <summary>
    /// The stage order matters. Default sets the size and Order, and the land stage needs the size.
    /// inst_MapCity reads the land grid and then clears land around the cities. The terrain stage
    /// needs both grids and the seed the land stage left. Colouring needs Order and the city cells,
    /// and neutral points need the city cells and terrain values.
    /// </summary>
    public void Generate() //生成地图
    {
        Default();//对地图格局进行赋值
        inst_MapWaterAndland(); //生成地图地形
        inst_MapCity();//生成主城地理
        inst_MapMountainAndWoodland();//生成大地图背景
        inst_MapParcelColor();//生成地图阵营的染色
        inst_MapNeutralUnit();//生成野怪单位
    }
    /// <summary>
    /// NumberOfCamps is the player count minus two, as inst_MapCity uses it: 0 gives 12x12 and 4
    /// gives 25x25. Any other value leaves width and height as they were.
    /// </summary>
    public void Default()
    {
        switch (GameManager.Instance.Completefile.GameSettings.NumberOfCamps)
        {
            case 0:
                height = width = 12;
                break;
            case 1:
                height = width = 15;
                break;
            case 2:
                height = width = 18;
                break;
            case 3:
                height = width = 21;
                break;
            case 4:
                height = width = 25;
                break;
        }
        int[] wb = null;
        List<int> camps = new List<int>();
        for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
        {
            // Adding 1 keeps a zero-based Camp 0 from being stored as 0. This matters because
            // inst_MapParcelColor writes these ids into MapCity, where 0 means no city.
            camps.Add(GameManager.Instance.Completefile.Playeinfo[i].Camp + 1);
        }
        Shuffle(ref camps);
        wb = camps.ToArray();/// 转换列表到数组
        // Order holds one shuffled camp id per player. inst_MapParcelColor hands the ids to cities
        // in grid scan order, and a non-null Order later tells initMap that the map exists.
        GameManager.Instance.Completefile.GameSettings.Order = wb;//顺序
    }
    /// <summary>
    /// Performs camps.Count swaps of two positions, each drawn over the whole list; drawing the
    /// same position twice leaves the list unchanged. The seed is the current millisecond (0 to
    /// 999), so calls within the same millisecond shuffle the same way.
    /// </summary>
    void Shuffle(ref List<int> camps)
    {
        System.Random random = new System.Random(System.DateTime.Now.Millisecond);//用 date.lisenconds
        for (int i = 0; i < camps.Count; i++)
        {
            int index = random.Next(0, camps.Count);//随机下坐标
            int other = random.Next(0, camps.Count);
            other = random.Next(0, camps.Count);
            int temp = camps[index];
            camps[index] = camps[other];
            camps[other] = temp;
        }
    }
    /// <summary>
    /// 生成地图地形（陆地，大海，主城）
    /// </summary>
    public void  inst_MapWaterAndland()
    {
        // Builds up to maxTries candidate grids, each filled at random and smoothed. It keeps the
        // first candidate whose share of 1 cells lies strictly between randomFillPercent and
        // randomFillPercent + 10 percent. For a 12x12 map with fill 20, that means 29 to 43 cells
        // out of 144.
        useRandomSeed = true;
        // Gives 19, 20 or 21, since the int maximum is exclusive.
        randomFillPercent =  UnityEngine.Random.Range(19, 22);
        smooth = 5;
        maxTries = 10;
        // Always replaced before the method returns, because the final try takes the best
        // candidate even when no try was in band.
        GameManager.Instance.Completefile.GameSettings.MapWaterAndland = new int[width, height];
        List<int[,]> data = new List<int[,]>();
        List<float> deviations = new List<float>();
        int tries = 0;
        for (int i = 0; i < maxTries; i++)
        {
            tries++;
            // Each try starts from a fresh grid, and every candidate is kept in data so the
            // fallback can return any of them.
            int[,] maps = new int[width, height];
            RandomFillMap(maps);
            for (int j = 0; j < smooth; j++)
            {
                SmoothMap(maps);
            }
            int count = 0;
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if(maps[x,y]== 1)
                    {
                        count++;
                    }
                }
            }
            data.Add(maps);
            // Distance of this candidate's share of 1 cells from 25 percent; it is used only if no
            // earlier try was accepted.
            deviations.Add(Mathf.Abs(((float)count / (width * height)) - 0.25f));
            // On the last try, the fallback below runs even if that try is in band. It picks the
            // candidate whose share is closest to 25 percent, and on a tie the earliest wins.
            if (randomFillPercent / 100f < (float)count / (width * height) && (float)count / (width * height) < (randomFillPercent + 10) / 100f || tries>= maxTries)
            { 
                if (tries >= maxTries)
                {
                    int best = 0;
                    float smallest =deviations[0];
                    for (int k = 0; k < deviations.Count; k++)
                    {
                        if (smallest > deviations[k])
                        {
                            best = k;
                            smallest = deviations[k];
                        }
                    }
                    GameManager.Instance.Completefile.GameSettings.MapWaterAndland = data[best];
                    data = null;
                    deviations = null;
                    return;
                }
                GameManager.Instance.Completefile.GameSettings.MapWaterAndland = maps;
                data = null;
                deviations = null;
                return;
            }
        }
    }
    /// <summary>
    /// Each call rebuilds the seed string while useRandomSeed is true, so every candidate gets its
    /// own generator seeded from that string's hash.
    /// </summary>
    private  void RandomFillMap(int[,] map)
    {
        if (useRandomSeed)
        {
            // Time.time plus a digit from 0 to 9. The value stays in the seed field for later
            // stages.
            seed = Time.time.ToString() + UnityEngine.Random.Range(0, 10);
        }
        System.Random pseudoRandom = new System.Random(seed.GetHashCode());

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // A cell becomes 1 when a draw from 0 to 99 is below randomFillPercent, so with
                // fill 20 about one cell in five starts as 1.
                map[x, y] = (pseudoRandom.Next(0, 100) < randomFillPercent) ? 1 : 0;
            }
        }
    }

    /// <summary>
    /// One cellular-automaton pass done in place, so cells visited later in x-then-y order already
    /// see updated neighbours. More than four neighbours at 1 makes the cell 1, fewer than four
    /// makes it 0, and exactly four leaves it unchanged.
    /// </summary>
    private void SmoothMap(int[,] map)
    {
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                int surroundingWallCount = GetSurroundingWallCount(x, y, map);

                if (surroundingWallCount > 4)
                {
                    map[x, y] = 1;
                }
                else if (surroundingWallCount < 4)
                {
                    map[x, y] = 0;
                }
            }
        }
    }
    /// <summary>
    /// Counts the nonzero cells among the eight neighbours, treating each off-grid neighbour as
    /// nonzero. A corner cell has five off-grid neighbours, so it always counts more than four and
    /// becomes 1 in any smoothing pass. An edge cell starts with three.
    /// </summary>
    private int GetSurroundingWallCount(int gridX, int gridY, int[,] t)
    {
        int wallCount = 0;
        for (int neighbourX = gridX - 1; neighbourX <= gridX + 1; neighbourX++)
        {
            for (int neighbourY = gridY - 1; neighbourY <= gridY + 1; neighbourY++)
            {
                if (neighbourX >= 0 && neighbourX < width && neighbourY >= 0 && neighbourY < height)
                {
                    // Skips the centre cell itself.
                    if (neighbourX != gridX || neighbourY != gridY)
                    {
                        if (t[neighbourX, neighbourY] != 0)
                        {
                            wallCount++;
                        }
                    }
                }
                else
                {
                    wallCount++;
                }
            }
        }
        return wallCount;
    }
    /// <summary>
    /// 初始化主城
    /// </summary>
    public void inst_MapCity()
    {
        // Resets MapCity and places one marker per player, numbered from 1, choosing the case by
        // NumberOfCamps + 2, the player count. It then clears land around each marker and adds it
        // to City. Cases 2 to 4 compare how many 0 cells fall in two or four sets of candidate
        // regions and build in the set with the most. Cases 5 and 6 use points on a circle.
        range = 6;
        //初始化地理数据
        GameManager.Instance.Completefile.GameSettings.MapCity = new int[width, height];
        switch (GameManager.Instance.Completefile.GameSettings.NumberOfCamps + 2)
        {
            // Two players on 12x12. The first sum counts 0 cells in the diagonal blocks, the
            // second in the off-diagonal blocks. Each block has 9 cells, so each sum runs from 0
            // to 18.
            case 2:
                //生成象限 的坐标
                int Quadrant_1_and_2 =0;
                for (int i = 1; i < 5; i++)
                {
                    for (int j = 1; j < 5; j++)
                    {
                        // Excluding 4 limits i and j to 1..3. The other blocks exclude 7 the same
                        // way (8..10), so all four blocks are 3x3.
                        if (i != 4 && j != 4 && GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_1_and_2 += 1;
                        }
                    }
                }
                for (int i = 7; i < 11; i++)
                {
                    for (int j = 7; j < 11; j++)
                    {
                        if (i != 7 && j != 7 && GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_1_and_2 +=1;
                        }
                    }
                }

                //除去不能放置主城  2 4

                int Quadrant = 0;
                for (int i = 1; i < 5; i++)
                {
                    for (int j = 7; j < 11; j++)
                    {
                        if (i != 4 && j != 7 && GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant += 1;
                        }
                    }
                }
                for (int i = 7; i < 11; i++)
                {
                    for (int j = 1; j < 5; j++)
                    {
                        if (i != 7 && j != 4 && GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant += 1;
                        }
                    }
                }
                Debug.Log(Quadrant_1_and_2 + "     " + Quadrant);
                // With x and y drawn from 1..4 or 7..10 and range 6, the retry test below is
                // always false, so each of these do-while loops runs once.
                bool retry = false;
                int x = 0; int y = 0;
                if (Quadrant_1_and_2 > Quadrant) //1和 2 象限多
                { 
                    do
                    {
                        x = UnityEngine.Random.Range(1, 5);
                        y = UnityEngine.Random.Range(1, 5);
                        if (x + range >= 11 && x + range < 0 || y + range < 0 && y + range >= 11)
                        {
                            retry = true;
                        }
                        else
                        {
                            retry = false;
                        }
                    } while (retry);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x, y] = 1;
                    // The second city sits on the main diagonal: x = 2, y = 3 puts the cities at
                    // (2,3) and (8,9).
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + range , y + range] = 2;
                    //左右
                }
                else if(Quadrant_1_and_2 < Quadrant) //7 & 8 象限多
                {
                    do
                    {
                        x = UnityEngine.Random.Range(1, 5);
                        y = UnityEngine.Random.Range(7, 11);
                        if (x + range >= 11 && x + range < 0 || y + range < 0 && y + range >= 11)
                        {
                            retry = true;
                        }
                        else
                        {
                            retry = false;
                        }
                    } while (retry ); 
                    GameManager.Instance.Completefile.GameSettings.MapCity[x, y] = 1;
                    // Off-diagonal pairing: x = 2, y = 9 puts the cities at (2,9) and (8,3).
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + range, y - range] = 2;
                    //上 下
                }
                else if (Quadrant_1_and_2 == Quadrant) //相同
                {
                    // When the two sums are equal, a coin flip picks the layout.
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        do
                        {
                            x = UnityEngine.Random.Range(1, 5);
                            y = UnityEngine.Random.Range(7, 11);
                            if (x + range >= 11 && x + range < 0 || y + range < 0 && y + range >= 11)
                            {
                                retry = true;
                            }
                            else
                            {
                                retry = false;
                            }
                        } while (retry);
                        GameManager.Instance.Completefile.GameSettings.MapCity[x, y] = 1;
                        GameManager.Instance.Completefile.GameSettings.MapCity[x + range , y - range] = 2;
                    }
                    else
                    {
                        do
                        {
                            x = UnityEngine.Random.Range(1, 5);
                            y = UnityEngine.Random.Range(1, 5);
                            if (x + range >= 11 && x + range < 0 || y + range < 0 && y + range >= 11)
                            {
                                retry = true;
                            }
                            else
                            {
                                retry = false;
                            }
                        } while (retry);
                        GameManager.Instance.Completefile.GameSettings.MapCity[x, y] = 1;
                        GameManager.Instance.Completefile.GameSettings.MapCity[x + range , y + range] = 2;
                    }
                }
                break;
            // Three players on 15x15. Each of the four sums adds the 0 cells of three border
            // blocks. The first sum, in test order, that equals the largest picks the layout. Each
            // city gets a jitter dx, dy in -1..1, redrawn while the tested coordinate leaves its
            // allowed range.
            case 3:
                int Quadrant_1_17_4=0;
                for (int i = 1; i < 5; i++)
                {
                    for (int j = 1; j < 5; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_1_17_4++;
                        }
                    }
                }
                for (int i = 5; i < 10; i++)
                {
                    for (int j = 10; j < 14; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_1_17_4++;
                        }
                    }
                }
                for (int i = 10; i < 14; i++)
                {
                    for (int j = 1; j < 5; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_1_17_4++;
                        }
                    }
                }

                int Quadrant_9_6_3 = 0;
                for (int i = 1; i < 5; i++)
                {
                    for (int j = 10; j < 14; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_9_6_3++;
                        }
                    }
                }
                for (int i = 5; i < 10; i++)
                {
                    for (int j = 1; j < 5; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_9_6_3++;
                        }
                    }
                }
                for (int i = 10; i < 14; i++)
                {
                    for (int j = 10; j < 14; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_9_6_3++;
                        }
                    }
                }

                int Quadrant_7_8_5 = 0;
                for (int i = 1; i < 5; i++)
                {
                    for (int j = 10; j < 14; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_7_8_5++;
                        }
                    }
                }
                for (int i = 10; i < 14; i++)
                {
                    for (int j = 5; j < 10; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_7_8_5++;
                        }
                    }
                }
                for (int i = 1; i < 5; i++)
                {
                    for (int j = 1; j < 5; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_7_8_5++;
                        }
                    }
                }

                int Quadrant_3_2_1 = 0;
                for (int i = 10; i < 14; i++)
                {
                    for (int j = 10; j < 14; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_3_2_1++;
                        }
                    }
                }
                for (int i = 1; i < 5; i++)
                {
                    for (int j = 5; j < 10; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_3_2_1++;
                        }
                    }
                }
                for (int i = 10; i < 14; i++)
                {
                    for (int j = 1; j < 5; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_3_2_1++;
                        }
                    }
                }


                // Only this copy is sorted, so the four named sums keep their values for the tests
                // below.
                int[] s = new int[4] { Quadrant_1_17_4, Quadrant_9_6_3, Quadrant_7_8_5, Quadrant_3_2_1 };
                Array.Sort(s);
                x = 0;
                y = 0;
                // Layout from a corner at x, y in 1..4. City 2 goes to x + 3, y + 9 ((int)(range *
                // 1.5) is 9 and range / 2 is 3), and city 3 to x + 9, y + 1. Without jitter, x = 2
                // and y = 3 give (2,3), (5,12) and (11,4).
                if (Quadrant_1_17_4 == s[3])
                {
                    x = UnityEngine.Random.Range(1, 5);
                    y = UnityEngine.Random.Range(1, 5);
                    int dx = 0;
                    int dy = 0;
                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x+dx<1);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y+dy < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + dy] = 1; //1  17

                    dx = UnityEngine.Random.Range(-1, 2);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y + range * 1.5 + dy >=14);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + range / 2 + dx, (int)(y + range * 1.5) + dy] = 2;

                    do
                    {
                        dx =UnityEngine.Random.Range(-1, 2);
                    } while (x + range * 1.5 + dx >=14);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y + 1 + dy < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[(int)(x + range * 1.5 + dx),y +1+ dy] = 3;
                }
                else if (Quadrant_9_6_3 == s[3])
                {
                    // Layout from x in 1..4 and y in 10..13. City 2 goes to x + 3, y - 9 and city
                    // 3 to x + 9, y - 1, each plus jitter. With these ranges, both loops guarding
                    // city 3 accept their first draw.
                    x = UnityEngine.Random.Range(1, 5);
                    y = UnityEngine.Random.Range(10, 14);
                    int dx = 0;
                    int dy = 0;
                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + dx < 1);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y + dy >= 14);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + dy] = 1; //9

                    dx = UnityEngine.Random.Range(-1, 2);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y - range * 1.5 + dy < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + range / 2 + dx, (int)(y - range * 1.5) + dy] = 2;

                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + dx >=14);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y - 1 + dy >= 14);
                    GameManager.Instance.Completefile.GameSettings.MapCity[(int)(x + range * 1.5 + dx), y - 1 + dy] = 3;
                    Debug.Log("Quadrant_7_2_9  ");
                }
                else if (Quadrant_7_8_5 == s[3])
                {
                    // Same starting range as the previous layout, but city 2 goes to x + 9, y - 3
                    // and city 3 to x + 1, y - 9. For x = 2, y = 12 without jitter: (2,12), (11,9)
                    // and (3,3).
                    x = UnityEngine.Random.Range(1, 5);
                    y = UnityEngine.Random.Range(10, 14);
                    int dx = 0;
                    int dy = 0;
                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + dx < 1);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y + dy >= 14);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + dy] = 1; //7

                    dy = UnityEngine.Random.Range(-1, 2);
                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + range * 1.5 + dx >= 14);
                    GameManager.Instance.Completefile.GameSettings.MapCity[(int)(x + range * 1.5 + dx), y - range / 2 + dy] = 2;

                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + 1 + dx < 1);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while ((int)(y - range * 1.5 )+ dy < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + 1 + dx, (int)(y - range * 1.5) + dy] = 3;
                    Debug.Log("Quadrant_7_6_1");
                }
                else if (Quadrant_3_2_1 == s[3])
                {
                    // Layout from x and y in 10..13. City 2 goes to x - 9, y - 4 (range / 2 + 1 is
                    // 4) and city 3 to x - 2, y - 9. For x = 11, y = 12 without jitter: (11,12),
                    // (2,8) and (9,3).
                    x = UnityEngine.Random.Range(10, 14);
                    y = UnityEngine.Random.Range(10, 14);
                    int dx = 0;
                    int dy = 0;
                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + dx >= 14);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y + dy >= 14);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + dy] = 1; //3

                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while ((int)(x - range * 1.5) + dx < 1);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y - range / 2 - 1 + dy < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[(int)(x - range * 1.5) + dx, y - range / 2 - 1 + dy] = 2;

                    dx = UnityEngine.Random.Range(-1, 2);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while ((int)(y - range * 1.5) + dy < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x - range / 2 + dx + 1, (int)(y - range * 1.5) + dy] = 3;
                    Debug.Log("Quadrant_9_4_3");
                }
                break;
            case 4:
                // Four players on 18x18. The first sum counts 0 cells in the four corner 5x5
                // blocks (1..5 and 12..16 on each axis). The second counts them in four blocks
                // lying between the corners along the edges.
                int Quadrant_16_9_4 = 0;
                for (int i = 1; i < 6; i++)
                {
                    for (int j = 1; j < 6; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_16_9_4++;
                        }
                    }
                }
                for (int i = 12; i < 17; i++)
                {
                    for (int j = 1; j < 6; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_16_9_4++;
                        }
                    }
                }
                for (int i = 12; i < 17; i++)
                {
                    for (int j = 12; j < 17; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_16_9_4++;
                        }
                    }
                }
                for (int i = 1; i < 6; i++)
                {
                    for (int j = 12; j < 17; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_16_9_4++;
                        }
                    }
                }

                int Quadrant_8_7_11 = 0;
                for (int i = 6; i < 12; i++)
                {
                    for (int j = 1; j < 6; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_8_7_11++;
                        }
                    }
                }
                for (int i = 6; i < 12; i++)
                {
                    for (int j = 12; j < 17; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_8_7_11++;
                        }
                    }
                }
                for (int i = 1; i < 6; i++)
                {
                    for (int j = 5; j < 10; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_8_7_11++;
                        }
                    }
                }
                for (int i = 12; i < 17; i++)
                {
                    for (int j = 5; j < 10; j++)
                    {
                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                        {
                            Quadrant_8_7_11++;
                        }
                    }
                }
                //17  11
                if (Quadrant_16_9_4 > Quadrant_8_7_11) //17 象限
                { 
                    // Corner layout with cities at (x, y), (x + 12, y), (x, y + 12) and (x + 12, y
                    // + 12), since range * 2 is 12, each jittered within the bound its loop tests.
                    // For x = y = 2 without jitter: (2,2), (14,2), (2,14) and (14,14).
                    x = UnityEngine.Random.Range(1, 5);
                    y = UnityEngine.Random.Range(1, 5);
                    int dx = 0;
                    int dy = 0;
                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + dx < 1);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y + dy < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + dy] = 1;

                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + range * 2 + dx >= 17);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y  + dy < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + range * 2 + dx,y + dy] = 2;

                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + dx < 1);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y + range * 2  + dy >= 17);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + range * 2 + dy] = 3;

                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + range * 2 + dx >= 17);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y + range * 2 + dy < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + range * 2 + dx, y + range * 2 + dy] = 4;
                }
                else if (Quadrant_16_9_4 == Quadrant_8_7_11)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        x = UnityEngine.Random.Range(1, 5);
                        y = UnityEngine.Random.Range(1, 5);
                        int dx = 0;
                        int dy = 0;
                        do
                        {
                            dx = UnityEngine.Random.Range(-1, 2);
                        } while (x + dx < 1);
                        do
                        {
                            dy = UnityEngine.Random.Range(-1, 2);
                        } while (y + dy < 1);
                        GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + dy] = 1;

                        do
                        {
                            dx = UnityEngine.Random.Range(-1, 2);
                        } while (x + range * 2 + dx >= 17);
                        do
                        {
                            dy = UnityEngine.Random.Range(-1, 2);
                        } while (y + dy < 1);
                        GameManager.Instance.Completefile.GameSettings.MapCity[x + range * 2 + dx, y + dy] = 2;

                        do
                        {
                            dx = UnityEngine.Random.Range(-1, 2);
                        } while (x + dx < 1);
                        do
                        {
                            dy = UnityEngine.Random.Range(-1, 2);
                        } while (y + range * 2 + dy >= 17);
                        GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + range * 2 + dy] = 3;

                        do
                        {
                            dx = UnityEngine.Random.Range(-1, 2);
                        } while (x + range * 2 + dx >= 17);
                        do
                        {
                            dy = UnityEngine.Random.Range(-1, 2);
                        } while (y + range * 2 + dy < 1);
                        GameManager.Instance.Completefile.GameSettings.MapCity[x + range * 2 + dx, y + range * 2 + dy] = 4;
                    }
                    else
                    {
                        // Edge layout with cities at (x, y), (x - 6, y + 6), (x, y + 12) and (x +
                        // 6, y + 6), plus jitter where drawn. City 2 takes no dy, and in this
                        // branch city 4 reuses the dy left from city 3. For x = 9, y = 2 without
                        // jitter: (9,2), (3,8), (9,14) and (15,8).
                        x = UnityEngine.Random.Range(7, 12);
                        y = UnityEngine.Random.Range(1, 5);
                        int dx = 0;
                        int dy = 0;
                        dx = UnityEngine.Random.Range(-1, 2);
                        do
                        {
                             dy = UnityEngine.Random.Range(-1, 2);
                        } while (y + dy < 1);
                        GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + dy] = 1;

                        do
                        {
                             dx = UnityEngine.Random.Range(-1, 2);
                        } while (x- range + dx <1);
                        GameManager.Instance.Completefile.GameSettings.MapCity[x - range + dx,  y + range] = 2;

                        dx = UnityEngine.Random.Range(-1, 2);
                        do
                        {
                            dy = UnityEngine.Random.Range(-1, 2);
                        } while (y + range * 2 + dy >= 17);
                        GameManager.Instance.Completefile.GameSettings.MapCity[x + dx,y + range * 2 + dy] = 3;

                        do
                        {
                            dx = UnityEngine.Random.Range(-1, 2);
                        } while (x + range + dx >= 17);
                        GameManager.Instance.Completefile.GameSettings.MapCity[x + range + dx, y + range + dy] = 4;
                    }
                }
                // This is a separate if rather than an else-if, but the three conditions exclude
                // each other, so exactly one layout runs. This copy redraws dy for city 4.
                if (Quadrant_16_9_4 < Quadrant_8_7_11)//11
                { //左右
                    x = UnityEngine.Random.Range(7, 12);
                    y = UnityEngine.Random.Range(1, 5);
                    int dx = 0;
                    int dy = 0;
                    dx = UnityEngine.Random.Range(-1, 2);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y + dy < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + dy] = 1;

                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x - range + dx < 1);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x - range + dx, y + range] = 2;

                    dx = UnityEngine.Random.Range(-1, 2);
                    do
                    {
                        dy = UnityEngine.Random.Range(-1, 2);
                    } while (y + range * 2 + dy >= 17);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + dx, y + range * 2 + dy] = 3;

                    do
                    {
                        dx = UnityEngine.Random.Range(-1, 2);
                    } while (x + range + dx >= 17);
                    dy = UnityEngine.Random.Range(-1, 2);
                    GameManager.Instance.Completefile.GameSettings.MapCity[x + range + dx, y + range + dy ] = 4;
                }

                break;
            case 5:
                // Five players on 21x21: five points on a circle of radius 9 around (11,11), 72
                // degrees apart (2π, π/2.5, π/1.25, 1.2π, 1.6π), rotated by startAngle, a random
                // offset of 0 to 1 radian. Random.Range(-1, 0) with int arguments always returns
                // -1, so every coordinate shifts down by one.
                range = 9;
                float startAngle = UnityEngine.Random.value;
                 retry = true;
                 int cityX=0;
                 int cityY=0;
                do {
                    // With startAngle 0, sin is near 0 and cos is 1, giving x = (int)(11 + 0 - 1)
                    // = 10 and y = (int)20 - 1 = 19.
                    cityX =(int) (11  + range * Mathf.Sin( Mathf.PI * 2  + startAngle)+ UnityEngine.Random.Range(-1, 0));
                    cityY = (int)(11   + range * Mathf.Cos( Mathf.PI * 2 + startAngle ))+UnityEngine.Random.Range(-1, 0);
                    // A point is accepted only strictly inside 1..20 on both axes.
                    if (cityX > 0 && cityX < 21 && cityY > 0 && cityY < 21)
                    {
                        GameManager.Instance.Completefile.GameSettings.MapCity[cityX, cityY] = 1;
                        retry = false;
                    }
                } while (retry);
                retry = true;
                do { 
                    cityX = (int)(11 + range * Mathf.Sin(Mathf.PI / 2.5f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                    cityY = (int)(11 + range * Mathf.Cos(Mathf.PI / 2.5f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                    if (cityX > 0 && cityX < 21 && cityY > 0 && cityY < 21)
                    {
                        GameManager.Instance.Completefile.GameSettings.MapCity[cityX, cityY] = 2;
                        retry = false;
                    }
                } while (retry);
                retry = true;
                do
                {
                    cityX = (int)(11 + range * Mathf.Sin(Mathf.PI / 1.25f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                    cityY = (int)(11 + range * Mathf.Cos(Mathf.PI / 1.25f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                    if (cityX > 0 && cityX < 21 && cityY > 0 && cityY < 21)
                    {
                        GameManager.Instance.Completefile.GameSettings.MapCity[cityX, cityY] = 3;
                        retry = false;
                    }
                } while (retry);
                retry = true;
                do
                {
                    cityX = (int)(11 + range* Mathf.Sin(Mathf.PI * 1.2f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                    cityY = (int)(11 + range* Mathf.Cos(Mathf.PI * 1.2f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                    if (cityX > 0 && cityX < 21 && cityY > 0 && cityY < 21)
                    {
                        GameManager.Instance.Completefile.GameSettings.MapCity[cityX, cityY] = 4;
                        retry = false;
                    }
                } while (retry);
                retry = true;
                do
                {
                    cityX = (int)(11 + range* Mathf.Sin(Mathf.PI * 1.6f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                    cityY = (int)(11 + range* Mathf.Cos(Mathf.PI * 1.6f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                    if (cityX > 0 && cityX < 21 && cityY > 0 && cityY < 21)
                    {
                        GameManager.Instance.Completefile.GameSettings.MapCity[cityX, cityY] = 5;
                        retry = false;
                    }
                } while (retry);
                break;
            case 6:
                // Six players on 25x25, in one of two layouts chosen by a coin flip. City i is
                // written with value i once its point passes the bounds test.
                int layout = UnityEngine.Random.Range(0, 2);
                 cityX = 0;
                 cityY = 0;
                // Layout 0 uses the same five circle angles as the five-player case, with radius 9
                // around (13,13), plus a sixth city within one cell of the centre (12..14 on each
                // axis).
                if (layout == 0)
                {
                    range = 9;
                    startAngle = UnityEngine.Random.value;
                    for (int i = 1; i < 7; i++)
                    {
                        retry = true;
                        do
                        {
                            switch (i)
                            {
                                case 1:
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI * 2   + startAngle) + UnityEngine.Random.Range(-1, 0));
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI * 2  + startAngle))+UnityEngine.Random.Range(-1, 0);
                                    break;
                                case 2:
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI / 2.5f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI / 2.5f + startAngle))+UnityEngine.Random.Range(-1, 0);  
                                    break;
                                case 3:
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI / 1.25f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI / 1.25f + startAngle))+UnityEngine.Random.Range(-1, 0);
                                    break;
                                case 4:
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI * 1.2f + startAngle))+UnityEngine.Random.Range(-1, 0);
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI * 1.2f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    break;
                                case 5:
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI * 1.6f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI * 1.6f + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    break;
                                case 6:
                                    cityX =13+  UnityEngine.Random.Range(-1, 2);
                                    cityY =13+ UnityEngine.Random.Range(-1, 2);
                                    break;
                            }
                            // These bounds accept 1..24, the whole interior of the 25x25 grid.
                            if (cityX > 0 && cityX < 25 && cityY > 0 && cityY < 25)
                            {
                                retry = false;
                            }
                        } while (retry);
                        GameManager.Instance.Completefile.GameSettings.MapCity[cityX, cityY] = i;
                    }
                }
                else
                {
                    // Layout 1 places six points 60 degrees apart on a circle of radius 10 around
                    // (13,13); only city 1 skips the -1 shift. The bounds test accepts 1..20 on
                    // each axis.
                    range = 10;
                    // Counts attempts across all six cities and is never reset. Once 10 attempts
                    // have been made in total, each further attempt shrinks range by one for the
                    // current city. For a point at 13 + 10 = 23, range must fall to 7 before 13 +
                    // 7 = 20 passes.
                    int tries = 0;
                    startAngle = UnityEngine.Random.value;
                    for (int i = 1; i < 7; i++)
                    {
                        retry = true;
                        // Each city starts again at radius 10, so a shrink affects only the city
                        // being placed.
                        range = 10;
                        do
                        {
                            switch (i)
                            {
                                case 1:
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI * 2 + startAngle));
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI * 2 + startAngle));                            
                                    break;
                                case 2:
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI / 3 + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI / 3 + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    break;
                                case 3:
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI * 2 / 3 + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI * 2 / 3 + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    break;
                                case 4:
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI +  startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI  + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    break;
                                case 5:
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI * 4 / 3 + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI * 4 / 3 + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    break;
                                case 6:    
                                    cityX = (int)(13 + range * Mathf.Sin(Mathf.PI * 5 / 3 + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    cityY = (int)(13 + range * Mathf.Cos(Mathf.PI * 5 / 3 + startAngle)) + UnityEngine.Random.Range(-1, 0);
                                    break;
                            }
                            if (cityX > 0 && cityX < 21 && cityY > 0 && cityY < 21)
                            {
                                retry = false;
                            }
                            tries++;
                            if (tries >= 10)
                            {
                                range-=1; 
                            }
                        } while (retry);
                        GameManager.Instance.Completefile.GameSettings.MapCity[cityX, cityY] = i;
                    }
                }
                break;
        }
        //地图地形数格局的设置
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // For each city marker, sets to 0 the square of radius 1 around it, then counts
                // the in-grid 0 cells on the ring one step out. While that ring holds at most one
                // such cell, the cleared square grows by one and the next ring is checked. A city
                // whose radius-2 ring already has two 0 cells keeps a 3x3 cleared patch.
                if (GameManager.Instance.Completefile.GameSettings.MapCity[i, j] != 0)
                {
                    // Each main city marker counts once here; inst_MapNeutralUnit later adds the
                    // value-6 points.
                    City++;
                    int radius = 1;
                    int count = 0;
                    do
                    {
                        count = 0;
                        for (int k = i - radius; k <= i + radius; k++)
                        {
                            for (int l = j - radius; l <= j + radius; l++)
                            {
                                if (k >= 0 && k < width && l >= 0 && l < height)
                                {
                                    GameManager.Instance.Completefile.GameSettings.MapWaterAndland[k, l] = 0;
                                }
                            }
                        }
                        radius += 1;
                        for (int k = i - radius; k <= i + radius; k++)
                        {
                            for (int l = j - radius; l <= j + radius; l++)
                            {
                                if (k >= 0 && k < width && l >= 0 && l < height)
                                {
                                    // Cells whose first index lies on the ring's edge are counted
                                    // here. The else branch counts the other two edges, and
                                    // interior cells are skipped.
                                    if (k == i + radius || k == i - radius)
                                    {
                                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[k, l] == 0)
                                        {
                                            count += 1;
                                        }
                                        continue;
                                    }
                                    else if (l == j - radius || l == j + radius)
                                    {
                                        if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[k, l] == 0)
                                        {
                                            count += 1;
                                        }
                                        continue;
                                    }
                                }
                            }
                        }
                    } while (count <= 1);
                }                
            }
        }
    }

    /// <summary>
    /// 生成地图背景（山地，森林）
    /// </summary>
    public void  inst_MapMountainAndWoodland()
    {
        // Each land cell without a city gets one draw from 0 to 99. A draw above mountains +
        // woodlands gives 0, a draw above mountains up to that sum gives 1, and mountains or below
        // gives 2. With 15 and 14, a draw of 40 gives 0, 20 gives 1 and 10 gives 2.
        randomMountains = UnityEngine.Random.Range(12, 19);
        randomwoodlands = UnityEngine.Random.Range(12, 19);
        // Seeds from the string left by the last RandomFillMap call, so this sequence is tied to
        // the land grid's seed rather than drawn fresh.
        System.Random pseudoRandom = new System.Random(seed.GetHashCode()); 
        GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands = new int[width, height];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[i, j] == 0)
                {
                    if (GameManager.Instance.Completefile.GameSettings.MapCity[i, j] == 0)
                    {
                        int RandomNumber = pseudoRandom.Next(0, 100);
                        if (RandomNumber > randomMountains + randomwoodlands)
                        {
                            GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] = 0;
                        }
                        else if (RandomNumber > randomMountains && RandomNumber <= randomMountains + randomwoodlands)
                        {
                            GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] = 1;
                        }
                        else
                        {
                            GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] = 2;
                        }
                    }
                    else
                    {
                        // 999 marks city cells and cells that are not 0 on the land grid, so later
                        // searches for terrain 0, 1 or 2 skip them.
                        GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] = 999;
                    }
                }
                else
                {
                    GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] = 999;
                }
            }
        } 
        //山丘 和森林
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // The window around each city spans the first index from i - 3 to i + 3 and the
                // second from j - 1 to j + 1, up to 21 cells. The scan counts land cells and stops
                // once one already has terrain 0. If none has, one of them is set to 1.
                if (GameManager.Instance.Completefile.GameSettings.MapCity[i, j] != 0)
                {
                    // found ends both loops early, leaving count partial, but count is used only
                    // when nothing was found.
                    int count = 0; bool found = false;
                    for (int k = i - 3; k <= i + 3; k++)
                    {
                        if (found)
                            break;
                        for (int l = j - 1; l <= j + 1; l++)
                        {
                            if (found)
                                break;
                            if (k >= 0 && k < width && l >= 0 && l < height )
                            {
                                if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[k, l] == 0)
                                {
                                    count++;
                                    if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[k, l] == 0)
                                    {
                                        found = true;
                                    }
                                }
                            }
                        }
                    }
                    if (found == false)
                    {
                        // count includes the city cell itself, which the second scan skips, so a
                        // pick from 1 to count - 1 (exclusive int maximum) covers exactly the
                        // non-city land cells. With count = 5, one of 4 cells is chosen.
                        int pick = UnityEngine.Random.Range(1, count);
                        count = 0;
                        for (int k = i - 3; k <= i + 3; k++)
                        {
                            if (found) 
                                break;
                            for (int l = j - 1; l <= j + 1; l++)
                            {
                                if (found)
                                    break;
                                if (k >= 0 && k < width && l >= 0 && l < height )
                                {
                                    if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[k, l] == 0 && GameManager.Instance.Completefile.GameSettings.MapCity[k, l] == 0 && ++count == pick)
                                    {
                                        GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[k, l] = 1;
                                        found = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Repeats the same search but writes 0, so a city whose window still has no terrain-0 land
        // cell gets one, possibly the cell the previous pass just set to 1. The previous pass
        // never writes 0, so it does not change which cities qualify here.
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapCity[i, j] != 0)
                {
                    int count = 0;
                    bool found = false;
                    for (int k = i - 3; k <= i + 3; k++)
                    {
                        if (found) 
                            break;
                        for (int l = j - 1; l <= j + 1; l++)
                        {
                            if (found)                            
                                break;
                            if (k >= 0 && k < width && l >= 0 && l < height )
                            {
                                if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[k, l] == 0)
                                {
                                    count++;
                                    if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[k, l] == 0)
                                    {
                                        found = true;
                                    }
                                }
                            }
                        }
                    }
                    if (found == false)
                    {
                        int pick = UnityEngine.Random.Range(1, count);
                        count = 0;
                        for (int k = i - 3; k <= i + 3; k++)
                        {
                            if (found) 
                                break;
                            for (int l = j - 1; l <= j + 1; l++)
                            {
                                if (found)
                                    break;
                                if (k >= 0 && k < width && l >= 0 && l < height)
                                {
                                    if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[k, l] == 0 && GameManager.Instance.Completefile.GameSettings.MapCity[k, l] == 0 && ++count == pick)
                                    {
                                        GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[k, l] = 0;
                                        found = true;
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
    /// 对地图格局进行包围染色
    /// </summary>
    public void  inst_MapParcelColor()
    {
        // Takes one id per player from Order. Cities receive these ids in grid scan order (first
        // index, then second), not by the marker numbers inst_MapCity wrote.
        List<int> camps = new List<int>();
        for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
        {
            camps.Add(GameManager.Instance.Completefile.GameSettings.Order [i]);
        }
        GameManager.Instance.Completefile.GameSettings.MapParcelColor = new int[width, height];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapCity[i, j] != 0)
                {
                    // Replaces the marker number with the camp id, so from here on MapCity holds
                    // camp ids.
                    GameManager.Instance.Completefile.GameSettings.MapCity[i, j] = camps[0];
                    // Random.Range(5, 6) with int arguments returns 5, giving an 11x11 patch
                    // centred on the city.
                    int range = UnityEngine.Random.Range(5, 6);
                    int[,] map = new int[range * 2 + 1, range * 2 + 1];
                    // Builds a random patch where 1 means not coloured, then smooths it smooth
                    // times. Off-patch neighbours count as 1, so the patch edges lean toward
                    // staying uncoloured.
                    map = RandomColorMap(map, range);
                    //细胞炎处理数据迭代  实现主城周围障碍物
                    for (int pass = 0; pass < smooth; pass++)
                    {
                        map = SmoothColorMap(map, range);
                    }
                    int k1 = 0, k2 = 0;
                    for (int k = i - range; k <= i + range; k++) //数格子
                    {
                        for (int l = j - range; l <= j + range; l++)
                        {
                            if (k >= 0 && k < width && l >= 0 && l < height )
                            {
                                // Patch cells at 0 colour the grid. If another camp has already
                                // coloured the cell, a coin flip decides whether this camp takes
                                // it.
                                if (map[k1, k2] == 0)
                                {
                                    if (GameManager.Instance.Completefile.GameSettings.MapParcelColor[k, l] != 0)
                                    {
                                        if (UnityEngine.Random.Range(0, 2) == 0)
                                        {
                                            GameManager.Instance.Completefile.GameSettings.MapParcelColor[k, l] = camps[0];
                                        }
                                    }
                                    else
                                    {
                                        GameManager.Instance.Completefile.GameSettings.MapParcelColor[k, l] = camps[0];
                                    }
                                }
                            }
                            // k1 and k2 advance for every window cell, off-grid ones included, so
                            // patch indices stay aligned with grid offsets: patch (0,0) is grid (i
                            // - 5, j - 5).
                            k2++;
                        }
                        k1++; k2 = 0;
                    }
                    // The city cell always takes its own camp's colour, whatever the patch says.
                    GameManager.Instance.Completefile.GameSettings.MapParcelColor[i, j] = camps[0];
                    // Removing the used id hands the next city found the next camp in Order.
                    camps.RemoveAt(0);
                }                
            }
        }
    }
    /// <summary>
    /// Fills a (2w + 1)-square patch the same way as RandomFillMap, but adds a random 0..9 to the
    /// hash and rewrites the seed field while useRandomSeed is true. It fills the array passed in
    /// and returns that same array.
    /// </summary>
    private int[,] RandomColorMap(int[,] map ,int w)
    {
        if (useRandomSeed)
        {
            seed = Time.time.ToString() + UnityEngine.Random.Range(0, 10);
        }
        System.Random pseudoRandom = new System.Random(seed.GetHashCode() + UnityEngine.Random.Range(0, 10));

        for (int x = 0; x < w * 2 + 1; x++)
        {
            for (int y = 0; y < w * 2 + 1; y++)
            {
                map[x, y] = (pseudoRandom.Next(0, 100) < randomFillPercent) ? 1 : 0;
            }
        }
        return map;
    }

    /// <summary>
    /// Works like SmoothMap, in place, but each change takes effect only on a coin flip, so a cell
    /// that meets the rule may keep its value for that pass.
    /// </summary>
    private int[,] SmoothColorMap(int[,] map ,int w)
    {
        for (int x = 0; x < w * 2 + 1; x++)
        {
            for (int y = 0; y < w * 2 + 1; y++)
            {
                int surroundingWallCount = GetSurroundingColorCount(x, y, map, w);

                if (surroundingWallCount > 4)
                {
                    if (UnityEngine.Random.Range(0, 2) ==0)
                    {
                        map[x, y] = 1;
                    }
                }
                else if (surroundingWallCount < 4)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        map[x, y] = 0;
                    }
                }
            }
        }
        return map;
    }
    /// <summary>
    /// Neighbour count over a (2w + 1)-square patch, with off-patch cells counted as nonzero. With
    /// w = 5, the corner cell (0,0) starts at five.
    /// </summary>
    private int GetSurroundingColorCount(int gridX, int gridY, int[,] t,int w)
    {
        int wallCount = 0;
        for (int neighbourX = gridX - 1; neighbourX <= gridX + 1; neighbourX++)
        {
            for (int neighbourY = gridY - 1; neighbourY <= gridY + 1; neighbourY++)
            {
                if (neighbourX >= 0 && neighbourX <  w * 2 + 1  && neighbourY >= 0 && neighbourY < w * 2 + 1 )
                {
                    if (neighbourX != gridX || neighbourY != gridY)
                    {
                        if (t[neighbourX, neighbourY] != 0)
                        {
                            wallCount++;
                        }
                    }
                }
                else
                {
                    wallCount++;
                }
            }
        }
        return wallCount;
    }

    /// <summary>
    /// Resets MapResourcePoint and fills it with values 1 to 6. It first picks points near each
    /// main city, then draws map-wide points for each kind, then places spaced value-6 points, and
    /// finally adds its totals to Resource, AllResources and City.
    /// </summary>
    public void inst_MapNeutralUnit()
    {
        GameManager.Instance.Completefile.GameSettings.MapResourcePoint = new int[width, height];
        switch (GameManager.Instance.Completefile.GameSettings.NumberOfCamps)
        {
            case 0:
                CrystalMine = 1;
                GoldMine = 1;
                Farmer = 3;
                // Random.Range(3, 4) with int arguments always returns 3, and each extra goes to
                // CrystalMine, GoldMine or Farmer. With NumberOfCamps 0, that gives 1 + 1 + 3 + 3
                // = 8 across those three.
                int mount = UnityEngine.Random.Range(3, 4);

                for (int i = 0; i < mount; i++)
                {
                    switch (UnityEngine.Random.Range(0, 3))
                    {
                        case 0:
                            CrystalMine += 1; break;
                        case 1:
                            GoldMine += 1; break;
                        case 2:
                            Farmer += 1; break;
                    }
                }

                // Upper bounds are exclusive: Remains is 4..6, Tribe 4..5 and Castle 4..6.
                Remains = UnityEngine.Random.Range(4, 7);
                Tribe = UnityEngine.Random.Range(4, 6);
                Castle = UnityEngine.Random.Range(4, 7);
                break;
            case 1:
                CrystalMine = 3;
                GoldMine =3;
                Farmer = 6;
                mount = UnityEngine.Random.Range(3, 4);

                for (int i = 0; i < mount; i++)
                {
                    switch (UnityEngine.Random.Range(0, 3))
                    {
                        case 0:
                            CrystalMine += 1; break;
                        case 1:
                            GoldMine += 1; break;
                        case 2:
                            Farmer += 1; break;
                    }
                }

                Remains =UnityEngine.Random.Range(7, 10);
                Tribe =UnityEngine.Random.Range(7, 9);
                Castle =UnityEngine.Random.Range(6, 10);
                break;
            case 2:
                CrystalMine = 3;
                GoldMine =3;
                Farmer =7;
                // NumberOfCamps 2 adds five to seven extras; cases 3 and 4 add four to seven.
                mount = UnityEngine.Random.Range(5, 8);

                for (int i = 0; i < mount; i++)
                {
                    switch (UnityEngine.Random.Range(0, 3))
                    {
                        case 0:
                            CrystalMine += 1; break;
                        case 1:
                            GoldMine += 1; break;
                        case 2:
                            Farmer += 1; break;
                    }
                }

                Remains =UnityEngine.Random.Range(9, 13);
                Tribe = UnityEngine.Random.Range(8, 12);
                Castle =UnityEngine.Random.Range(9, 15);
                break;
            case 3:
                CrystalMine =5;
                GoldMine =5;
                Farmer = 10;
                mount = UnityEngine.Random.Range(4, 8);

                for (int i = 0; i < mount; i++)
                {
                    switch (UnityEngine.Random.Range(0, 3))
                    {
                        case 0:
                            CrystalMine += 1; break;
                        case 1:
                            GoldMine += 1; break;
                        case 2:
                            Farmer += 1; break;
                    }
                }

                Remains = UnityEngine.Random.Range(11, 17);
                Tribe = UnityEngine.Random.Range(11, 16);
                Castle = UnityEngine.Random.Range(16, 22);
                break;
            case 4:
                CrystalMine = 8;
                GoldMine = 8;
                Farmer = 16;
                mount = UnityEngine.Random.Range(4, 8);

                for (int i = 0; i < mount; i++)
                {
                    switch (UnityEngine.Random.Range(0, 3))
                    {
                        case 0:
                            CrystalMine += 1; break;
                        case 1:
                            GoldMine += 1; break;
                        case 2:
                            Farmer += 1; break;
                    }
                }

                Remains = UnityEngine.Random.Range(17, 24);
                Tribe = UnityEngine.Random.Range(17, 24);
                Castle = UnityEngine.Random.Range(18, 26);
                break;
        }
        //1 铁矿**
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Near each city, one window cell with terrain 2 gets resource value 1. The window
                // has the same 7-by-3 shape as in the terrain stage.
                if (GameManager.Instance.Completefile.GameSettings.MapCity[i, j] != 0)
                {
                    int count = 0;
                    for (int k = i - 3; k <= i + 3; k++)
                    {
                        for (int l = j - 1; l <= j + 1; l++)
                        {
                            if (k >= 0 && k < width && l >= 0 && l < height)
                            {
                                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[k, l] == 2)
                                {
                                    count++;
                                }
                            }
                        }
                    }
                    // pick runs from 1 to count - 1 because the int maximum is exclusive. With
                    // count 4, it marks the first, second or third terrain-2 cell in scan order.
                    int pick = UnityEngine.Random.Range(1, count);
                    count = 0;
                    for (int k = i - 3; k <= i + 3; k++)
                    {
                        for (int l = j - 1; l <= j + 1; l++)
                        {
                            if (k >= 0 && k < width && l >= 0 && l < height )
                            {
                              if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[k, l] == 2)
                                {
                                    count++;
                                    if (pick == count)
                                    {
                                        GameManager.Instance.Completefile.GameSettings.MapResourcePoint[k, l] = 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        //2
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // Same per-city pick, this time over terrain-0 cells, writing value 2.
                if (GameManager.Instance.Completefile.GameSettings.MapCity[i, j] != 0)
                {
                    int count = 0;
                    for (int k = i - 3; k <= i + 3; k++)
                    {
                        for (int l = j - 1; l <= j + 1; l++)
                        {
                            if (k >= 0 && k < width && l >= 0 && l < height)
                            {
                                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[k, l] == 0)
                                {
                                    count++;
                                }
                            }
                        }
                    }
                    int pick = UnityEngine.Random.Range(1, count);
                    count = 0;
                    for (int k = i - 3; k <= i + 3; k++)
                    {
                        for (int l = j - 1; l <= j + 1; l++)
                        {
                            if (k >= 0 && k < width && l >= 0 && l < height)
                            {
                                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[k, l] == 0)
                                {
                                    count++;
                                    if (pick == count)
                                    {
                                        GameManager.Instance.Completefile.GameSettings.MapResourcePoint[k, l] = 2;
                                    }
                                }
                            }
                        }
                    } 
                }
            }
        }
        ///大地图物产

        int Quadrant_one = 0;
        // Map-wide GoldMine points. Count every terrain-2 cell, draw GoldMine distinct ordinals
        // with RandomArray and sort them. Then walk the cells again in the same order and mark the
        // cell whose 1-based ordinal equals the next drawn value. Sorting lets one pass, with num
        // as the cursor, reach every drawn ordinal.
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 2)
                {
                    Quadrant_one++;
                }
            }
        }
        int[] number = RandomArray(Quadrant_one, GoldMine);
        Array.Sort(number);
        Quadrant_one = 0;
        int num = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 2)
                {
                    Quadrant_one++;
                    // Stops matching once every drawn ordinal has been used.
                    if (num < number.Length)
                    {
                        if (Quadrant_one == number[num])
                        {
                            // May land on a cell the per-city pass already set to 1, so fewer than
                            // GoldMine new cells may appear.
                            GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] = 1;
                            num++;
                        }
                    }
                }                    
            }
        }

        int Quadrant_two = 0; 
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // CrystalMine points are drawn over every terrain-0 cell and written as value 2.
                // This count does not skip cells that already hold a point, so a draw can coincide
                // with a per-city value-2 point.
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 0)
                {
                    Quadrant_two++;
                }
            }
        }
        number = RandomArray(Quadrant_two, CrystalMine);
        Array.Sort(number);
        Quadrant_two = 0;
        num = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 0)
                {
                    Quadrant_two++;
                    if (num < number.Length)
                    {
                        if (Quadrant_two == number[num])
                        {
                            num++;
                            GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] = 2;
                        }
                    }                       
                }
            }
        }

        int Quadrant_Three = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                // From here on, each kind is drawn only among terrain-0 cells that still have no
                // point. The count is redone for each kind so that ordinals match the cells still
                // free.
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 0 && GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 0)
                {
                    Quadrant_Three++;
                }
            }
        }
        number = RandomArray(Quadrant_Three, Farmer);
        Array.Sort(number);
        Quadrant_Three = 0;
        num = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 0 && GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 0)
                {
                    Quadrant_Three++;
                    if (num < number.Length)
                    {
                        if (Quadrant_Three == number[num])
                        {
                            num++;
                            GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] = 3;
                        }
                    }                       
                }
            }
        }

        int Quadrant_Four = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 0 && GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 0)
                {
                    Quadrant_Four++;
                }
            }
        }
        number = RandomArray(Quadrant_Four, Remains);
        Array.Sort(number);
        Quadrant_Four = 0;
        num = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 0 && GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 0)
                {
                    Quadrant_Four++;
                    if (num < number.Length)
                    {
                        if (Quadrant_Four == number[num])
                        {
                            num++;
                            GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] = 4;
                        }
                    }
                }
            }
        }

        int Quadrant_Five = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 0 && GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 0)
                {
                    Quadrant_Five++;
                }
            }
        }
        number = RandomArray(Quadrant_Five, Tribe);
        Array.Sort(number);
        Quadrant_Five = 0;
        num = 0;
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 0 && GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 0)
                {
                    Quadrant_Five++;
                    if (num < number.Length)
                    {
                        if (Quadrant_Five == number[num])
                        {
                            num++;
                            GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] = 5;
                        }
                    }
                }
            }
        }
        // Castle mask: 1 on terrain-0 cells, then cleared in the 7x7 square around each city and
        // on every cell already holding a point.
        int[,] Quadrant_Six = new int[width, height]; 
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapMountainsAndWoodlands[i, j] == 0)
                {
                    Quadrant_Six[i, j] = 1;
                }
                else
                {
                    Quadrant_Six[i, j] = 0;
                }
            }
        }

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapCity[i, j] != 0) 
                {
                    for (int k = i - 3; k <= i + 3; k++)
                    {
                        for(int l = j - 3; l <= j + 3; l++)
                        {
                            if (k >= 0 && k < width && l >= 0 && l < height)
                            {
                                Quadrant_Six[k, l] = 0;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] != 0)
                {
                    Quadrant_Six[i, j] = 0;
                }
            }
        }
        // Each of the Castle rounds recounts the free mask cells and picks one uniformly (Range(1,
        // n + 1) covers all n). It marks that cell 6 and clears the 5x5 square around it, so any
        // two value-6 points differ by at least 3 on some axis. A round with no free cell places
        // nothing, so fewer than Castle points can result.
        for (int i7 = 0; i7 < Castle; i7++)
        {
            Quadrant_Three = 0;
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    if (Quadrant_Six[i, j] == 1)
                    {
                        Quadrant_Three += 1;
                    }
                }
            }
            if (Quadrant_Three > 0)
            {
                int shaker = UnityEngine.Random.Range(1, Quadrant_Three + 1);
                    Quadrant_Three = 0;
                for (int i = 0; i < width; i++)
                {
                    for (int j = 0; j < height; j++)
                    {
                        if (Quadrant_Six[i, j] == 1)
                        {
                            Quadrant_Three += 1;
                            if (Quadrant_Three == shaker)
                            {
                                GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] = 6;
                                for (int k = i - 2; k <= i + 2; k++)
                                {
                                    for (int l = j - 2; l <= j + 2; l++)
                                    {
                                        if (k >= 0 && k < width && l >= 0 && l < height)
                                        {
                                            Quadrant_Six[k, l] = 0;
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        // Final tally added to the fields: values 1 to 3 count as Resource, any nonzero value
        // counts as AllResources, and value 6 also adds to City. These are the counts initMap
        // passes to OnPoolAwake.
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 1 || 
                    GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 2 ||
                    GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 3)
                {
                    Resource+=1;
                }
                if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] != 0)
                {
                    AllResources += 1;
                }
                if (GameManager.Instance.Completefile.GameSettings.MapResourcePoint[i, j] == 6)
                {
                    City += 1;
                }
            }
        }
    }
    /// <summary>
    /// Returns count distinct values drawn by rejection from 0..length - 1. Unfilled slots hold 0
    /// and the duplicate test scans the whole array, so a draw of 0 is always rejected and every
    /// result lies in 1..length - 1, matching the 1-based ordinals the callers compare against. The
    /// loop ends only when count is at most length - 1; count 0 returns an empty array.
    /// </summary>
    public int[] RandomArray(int length, int count)
    {
        int[] temp = new int[count];

        for (int i = 0; i < count; i++)
        {

            int rand = UnityEngine.Random.Range(0, length);//随机

            bool isok = false;
            for (int j = 0; j < temp.Length; j++)
            {

                if (temp[j] == rand)
                {
                    isok = true;
                    break;
                }

            }
            if (!isok)
            {

                temp[i] = rand;

            }
            else
            {

                // A duplicate draw repeats the same slot.
                i--;

            }


        }
        return temp;


    }
    #endregion
}
