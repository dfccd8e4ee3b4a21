/*
 * Loads settings, the archive list, rankings and achievements from JSON files in
 * persistentDataPath in the first Awake, and writes each one back through its own Save method.
 * Saving a match first copies the live map and each player's tiles into Completefile.GameSettings,
 * then writes it to a file named by game type and player number. Starting a new game and reading
 * an archive both set UItybe to Loading and then load the Loading scene.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏管理：常驻的单例，保存设置、存档列表、排行榜、成就和当前对局，负责读档与开始新游戏
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public SettingsDate SettingsDate;//设置
    public Completefile Completefile;//当前对局
    public ArchiveData GameData;//存档列表
    public GameRanking GameRanking;//排行榜
    public GameAchievements GameAchievements;//成就

    public global::GameData.IPhone iPhone = global::GameData.IPhone.Default;
    public global::GameData.UItybe UItybe = global::GameData.UItybe.UI;
    public string Version = "1.0";
    //阵营选择界面是否打开
    public bool open;
    //本次运行中购买解锁的阵营
    public bool cmap1, cmap2;

    const string SettingsFile = "Settings.json";
    const string DataFile = "GameData.json";
    const string RankingsFile = "Rankings.json";
    const string AchievementsFile = "Achievements.json";

    void Awake()
    {
        // A later copy, such as one in a scene that is loaded again, destroys itself, so Instance
        // and its loaded data stay the first copy's.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // AudioManager is added here, so its Instance is set before Start calls UpMusic.
        gameObject.AddComponent<AudioManager>();
        // This has no effect if the folder already exists; File.WriteAllText in Save would throw
        // on a missing folder.
        Directory.CreateDirectory(Application.persistentDataPath);
        // A screen 1125 wide and 2436 high gives about 2.17 and selects the iPhoneX value; 1080 by
        // 1920 gives 1.78 and keeps Default.
        if ((float)Screen.height / Screen.width > 2f)
        {
            iPhone = global::GameData.IPhone.iPhoneX;
        }
        SettingsDate = Load<SettingsDate>(SettingsFile);
        if (SettingsDate == null)
        {
            //第一次运行：默认设置（英文，开场动画与新手教学开启）
            SettingsDate = new SettingsDate();
            SettingsDate.language = global::GameData.languages.English;
            SettingsDate.NoviceTeaching = true;
            SaveSettings();
        }
        // A missing file falls back to an empty object, which is only written to disk when its
        // Save method runs.
        GameData = Load<ArchiveData>(DataFile) ?? new ArchiveData();
        GameRanking = Load<GameRanking>(RankingsFile) ?? new GameRanking();
        GameAchievements = Load<GameAchievements>(AchievementsFile) ?? new GameAchievements();
    }

    void Start()
    {
        UpMusic();
    }

    #region 存档读写
    static string PathOf(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }

    /// <summary>
    /// Gives names such as Archive_Single_3.json, built from the enum name and the player number
    /// handed out in Mapinfo.
    /// </summary>
    static string ArchiveFile(global::GameData.GameTybe GameTybe, int Player)
    {
        return "Archive_" + GameTybe + "_" + Player + ".json";
    }

    static T Load<T>(string file) where T : class
    {
        // A missing file gives null, but a file with malformed JSON makes DeserializeObject throw
        // instead.
        if (!File.Exists(PathOf(file)))
        {
            return null;
        }
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(PathOf(file)));
    }

    static void Save(string file, object data)
    {
        File.WriteAllText(PathOf(file), JsonConvert.SerializeObject(data));
    }

    public void SaveSettings()
    {
        Save(SettingsFile, SettingsDate);
    }

    public void SaveData()
    {
        Save(DataFile, GameData);
    }

    public void SaveRankings()
    {
        Save(RankingsFile, GameRanking);
    }

    public void SaveAchievements()
    {
        Save(AchievementsFile, GameAchievements);
    }

    /// <summary>
    /// 保存当前对局：把地图上的城市、兵种、资源点、气泡和各玩家拥有的格子写入存档
    /// </summary>
    public void SaveCompletefile()
    {
        //新手教学不存档
        if (SettingsDate.NoviceTeaching)
        {
            return;
        }
        GameSettings settings = Completefile.GameSettings;
        GridMap map = MapGenerator.Instance.GridMap;
        settings.City = map.City.Select(t => t.CityInfo.info).ToArray();
        // Each unit's stored vector is refreshed from its tile first, so units that moved are
        // saved where they stand now.
        foreach (Tile t in map.Unit)
        {
            t.UnitInfo.Unit.vector = t.Position;
        }
        settings.Unit = map.Unit.Select(t => t.UnitInfo.Unit).ToArray();
        // Only resource tiles with a non-zero MapResourcePoint entry at their int-cast x and y are
        // kept, and only their camp is stored.
        settings.Resources = map.Resources.Where(t => settings.MapResourcePoint[(int)t.Position.x, (int)t.Position.y] != 0)
            .Select(t => t.MapInfo.Camp).ToArray();
        settings.Bubble = map.Bubble.Select(t => new global::GameData.BubbleInfoArchive
        {
            vector = t.Position,
            tybe = t.BubbleInfo.bubble,
            activation = t.BubbleInfo.SpriteRenderer.enabled
        }).ToArray();
        // There is one entry per player, in Game.Instance.Players order, and it holds only tile
        // positions, not tile objects.
        settings.ContactArchive = Game.Instance.Players.Select(p => new ContactArchive
        {
            City = p.City.Select(t => t.Position).ToArray(),
            Unit = p.Unit.Select(t => t.Position).ToArray(),
            CrystalMine = p.CrystalMine.Select(t => t.Position).ToArray(),
            Farmland = p.Farmland.Select(t => t.Position).ToArray(),
            GoldMine = p.GoldMine.Select(t => t.Position).ToArray()
        }).ToArray();
        // The same game type and player number always give the same file name, so each save
        // overwrites this match's previous file.
        Save(ArchiveFile(settings.GameTybe, settings.Player), Completefile);

        // Each list entry with this player number gets the current round, and then the whole list
        // file is rewritten.
        foreach (var archive in Archives(settings.GameTybe))
        {
            if (archive.Player == settings.Player)
            {
                archive.NumberOfRounds = settings.Round;
            }
        }
        SaveData();
    }

    List<global::GameData.Archive> Archives(global::GameData.GameTybe GameTybe)
    {
        return GameTybe == global::GameData.GameTybe.Single ? GameData.Archive1 : GameData.Archive2;
    }

    /// <summary>
    /// 存档文件是否还在
    /// </summary>
    public bool IsArchive(global::GameData.GameTybe GameTybe, int Player)
    {
        return File.Exists(PathOf(ArchiveFile(GameTybe, Player)));
    }

    /// <summary>
    /// 删除存档
    /// </summary>
    public void Remove(global::GameData.GameTybe GameTybe, int number)
    {
        List<global::GameData.Archive> archives = Archives(GameTybe);
        // number indexes the list and is not a player number; an index out of range throws before
        // any file is deleted.
        File.Delete(PathOf(ArchiveFile(GameTybe, archives[number].Player)));
        archives.RemoveAt(number);
        SaveData();
    }

    /// <summary>
    /// 读取存档并进入加载场景
    /// </summary>
    public void ReadTheArchive(global::GameData.GameTybe GameTybe, int number)
    {
        Completefile = Load<Completefile>(ArchiveFile(GameTybe, Archives(GameTybe)[number].Player));
        Completefile.GameSettings.Archive = true;
        UItybe = global::GameData.UItybe.Loading;
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// 新游戏：阵营选择完成后登记存档并进入加载场景
    /// </summary>
    public void Mapinfo(global::GameData.UIGameSettings UIGameSettings)
    {
        GameSettings settings = Completefile.GameSettings;
        // GameData.Player works as a counter: with 4 stored, this match gets 4 and the counter
        // becomes 5, which is saved with the list below.
        settings.Player = GameData.Player;
        GameData.Player++;
        Archives(settings.GameTybe).Add(new global::GameData.Archive
        {
            Player = settings.Player,
            GameName = UIGameSettings.ArchiveName,
            PlayerCampID = Completefile.Playeinfo[0].Camp,
            GameMode = UIGameSettings.GameMode,
            NumberOfPeople = UIGameSettings.NumberOfCamps,
            NumberOfRounds = settings.Round
        });
        SaveData();
        UItybe = global::GameData.UItybe.Loading;
        SceneManager.LoadScene("Loading");
    }
    #endregion

    #region 当前对局
    /// <summary>
    /// 当前回合的玩家
    /// </summary>
    public int CurrentPlayer()
    {
        return Completefile.Player;
    }

    /// <summary>
    /// 当前回合玩家的阵营
    /// </summary>
    public int CurrentCamp()
    {
        return Completefile.Playeinfo[Completefile.Player].Camp;
    }

    /// <summary>
    /// 由阵营找到玩家（没有该阵营时为第一个玩家）
    /// </summary>
    public int GetPlayerOfCamp(int camp)
    {
        // A camp that is not in Camps also gives 0, so it reads the same as a camp held by the
        // first player.
        for (int i = 0; i < Completefile.GameSettings.Camps.Length; i++)
        {
            if (Completefile.GameSettings.Camps[i] == camp)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// 当前玩家人口已满
    /// </summary>
    public bool Population()
    {
        return Completefile.Playeinfo[Completefile.Player].ActualPopulation >= Completefile.Playeinfo[Completefile.Player].Population;
    }
    #endregion

    #region 设置
    public void SetLanguage(global::GameData.languages languages)
    {
        SettingsDate.language = languages;
        SaveSettings();
    }

    /// <summary>
    /// 按所在界面播放背景音乐
    /// </summary>
    public void UpMusic()
    {
        // The music loops and interrupts only other Music sources, so sound effects keep playing.
        AudioManager.Instance.PlayNewSound(UItybe == global::GameData.UItybe.Game ? "music_game" : "music_ui", true, true, null, global::GameData.AudioTybe.Music);
    }

    /// <summary>
    /// 世界坐标转换为界面坐标（界面以 1334 高为准）
    /// </summary>
    public Vector2 WorldToUIPoint(Transform target)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(target.position);
        // Pixels are scaled to a layout 1334 high with its origin at the screen centre. On a 750
        // by 1334 screen, pixel (375, 667) gives (0, 0); on a screen 2668 high, each pixel counts
        // as half a unit.
        float scale = 1334f / Screen.height;
        return new Vector2((screen.x - Screen.width / 2f) * scale, (screen.y - Screen.height / 2f) * scale);
    }
    #endregion

    #region 阵营解锁
    //解锁阵营2
    public void Unlock1()
    {
        // Unlock1 opens the panel with 2 and hides its cmap2, while Unlock2 opens it with 5 and
        // hides cmap1.
        OpenUnlock(2).cmap2.SetActive(false);
    }

    //解锁阵营5
    public void Unlock2()
    {
        OpenUnlock(5).cmap1.SetActive(false);
    }

    Unlock OpenUnlock(int number)
    {
        AudioManager.Instance.PlayNewSound("checked");
        // The panel is created under UIRoot and moved to the last sibling, so it draws above that
        // object's other children; UIRoot must be active for GameObject.Find to return it.
        GameObject go = Instantiate(Resources.Load<GameObject>("Public/Unlock"), GameObject.Find("UIRoot").transform);
        go.transform.SetAsLastSibling();
        go.SetActive(true);
        Unlock unlock = go.GetComponent<Unlock>();
        unlock.Refresh(number);
        return unlock;
    }
    #endregion
}
