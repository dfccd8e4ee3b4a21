// 设置、存档、排行与成就的数据类（用 Newtonsoft.Json 保存）
using System;
using System.Collections.Generic;
using UnityEngine;

//游戏设置
[Serializable]
public class SettingsDate
{
    public GameData.languages language;//语言
    public float Music = 1;//音乐音量
    public float Sound = 1;//音效音量
    public bool GameTips = true;//游戏提示
    public bool RoundEndCheck = true;//回合结束确认
    public bool NoviceTeaching;//正在新手教学
    public bool CompleteNewbieGuide;//完成新手教学
    public bool Delet;//删除了新手教学存档
    public bool AnimOpening = true;//播放开场动画
    public bool PopupComment = true;//弹出评价
    public int Wins;//胜利次数
    public bool cmap1;//阵营2已解锁
    public bool cmap2;//阵营5已解锁
}

//一局游戏的完整存档
[Serializable]
public class Completefile
{
    public GameSettings GameSettings = new GameSettings();
    public List<Playeinfo> Playeinfo = new List<Playeinfo>();
    public int Player;//当前回合的玩家
}

//地图与对局设置
[Serializable]
public class GameSettings
{
    public int Player;//存档编号
    public string ArchiveName;//存档名称
    public bool Archive;//读档
    public GameData.GameTybe GameTybe;
    public GameData.GameMode GameMode;
    /// <summary>
    /// Stored as the camp count minus two: 0 means a two-camp game and 2 a four-camp game.
    /// </summary>
    public int NumberOfCamps;//阵营数量-2
    public int GameDifficulty;//难度 0-4
    public int Round;//回合
    public bool Speech;//开场白已读
    public int[] Camps;//每个玩家的阵营
    /// <summary>
    /// Because null marks a new game, readers must test for it before indexing.
    /// </summary>
    public int[] Order;//主城顺序，新游戏为 null
    /// <summary>
    /// Newtonsoft.Json writes int[,] as nested JSON arrays, so these map layers round-trip through
    /// save files.
    /// </summary>
    public int[,] MapWaterAndland;//1 水域
    public int[,] MapCity;//主城
    public int[,] MapMountainsAndWoodlands;//0 平地 1 森林 2 山地
    public int[,] MapResourcePoint;//资源点
    public int[,] MapParcelColor;//地块颜色
    public int[] Resources;//资源点所属阵营，-1 无
    public GameData.City[] City;
    public GameData.Unit[] Unit;
    public GameData.BubbleInfoArchive[] Bubble;
    public ContactArchive[] ContactArchive;//每个玩家拥有的格子
}

//玩家拥有的格子位置
[Serializable]
public class ContactArchive
{
    /// <summary>
    /// The arrays start empty rather than null, so a player who owns nothing saves as empty arrays
    /// and loops over them need no null test.
    /// </summary>
    public Vector3[] City = new Vector3[0];
    public Vector3[] Unit = new Vector3[0];
    public Vector3[] CrystalMine = new Vector3[0];
    public Vector3[] Farmland = new Vector3[0];
    public Vector3[] GoldMine = new Vector3[0];
}

//玩家信息
[Serializable]
public class Playeinfo : ICloneable
{
    public string Name;
    public bool AI;
    public int Camp;//阵营
    public int Gold;//金币
    public int Crystal;//水晶
    public int Population;//人口上限
    public int ActualPopulation;//实际人口
    public int VictoryPoints;//胜利点数
    public int AnnihilatedUnit;//消灭兵力
    public int lossUnit;//损失兵力
    public int[,] Fog;//迷雾，1 已探索
    public int[] TMPFog;//新手地图迷雾
    public Vector3 CameraPos;
    public float CameraSize = 8;
    public SkillTree SkillTree = new SkillTree();//政策

    /// <summary>
    /// MemberwiseClone copies only the top level: the clone shares Fog, TMPFog and SkillTree with
    /// the original, so changing the clone's fog cells or policies changes both.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }
}

//政策树
[Serializable]
public class SkillTree
{
    /// <summary>
    /// Each branch has seven policy slots.
    /// </summary>
    public bool[] Skil_1 = new bool[7];//经济
    public bool[] Skil_2 = new bool[7];//王权
    public bool[] Skil_3 = new bool[7];//军事
    public int NotAssigned;//未分配政策点
    public int ResearchNumber;//研究值
    public int Number;//已获得政策点次数
    public int Ratio = 5;//下一政策点所需研究值
}

//存档列表
[Serializable]
public class ArchiveData
{
    public List<GameData.Archive> Archive1 = new List<GameData.Archive>();//单人
    public List<GameData.Archive> Archive2 = new List<GameData.Archive>();//热座
    public int Player;//下一个存档编号
}

//排行榜
[Serializable]
public class GameRanking
{
    public List<GameData.Rankings> ConquerAndSingle = new List<GameData.Rankings>();
    public List<GameData.Rankings> ConquerAndHotSeat = new List<GameData.Rankings>();
    public List<GameData.Rankings> DominateAndSingle = new List<GameData.Rankings>();
}

//成就
[Serializable]
public class GameAchievements
{
    /// <summary>
    /// Eleven achievement flags, all false on a fresh instance.
    /// </summary>
    public bool[] achievementlist = new bool[11];
}

namespace GameData
{
    //存档条目
    [Serializable]
    public class Archive
    {
        public int Player;//存档编号
        public string GameName;
        public int PlayerCampID;
        public GameMode GameMode;
        /// <summary>
        /// Uses the same minus-two offset as GameSettings.NumberOfCamps, so 1 means three camps.
        /// </summary>
        public int NumberOfPeople;//阵营数量-2
        public int NumberOfRounds;
    }

    //排行条目
    [Serializable]
    public class Rankings
    {
        public string Name;
        public int Rounds;
        public string Defficulty;
        public int TheNumberOf;//阵营
        public int Score;
    }

    //新游戏设置
    public class UIGameSettings
    {
        public GameTybe GameTybe;
        public GameMode GameMode;
        public string ArchiveName;
        public int NumberOfCamps;
        public int GameDifficulty;
    }
}
