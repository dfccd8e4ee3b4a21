// 对局中用的小数据类：玩家拥有的格子、菜单状态、政策选项、阵营编号、胜利点排名、音效
using System.Collections.Generic;
using UnityEngine;

//阵营编号
public enum Camps
{
    /// <summary>
    /// Numbering starts at 2, so camp values 0 and 1 have no name in this enum.
    /// </summary>
    mechanical = 2,//机械
    Spright = 3,//精灵
    ghost = 4//亡灵
}

//玩家拥有的格子
public class PlayerUnit
{
    /// <summary>
    /// Each list starts empty, so a player who owns nothing of a kind has a Count of 0 rather than
    /// a null list.
    /// </summary>
    public List<Tile> City = new List<Tile>();
    public List<Tile> Unit = new List<Tile>();
    public List<Tile> Farmland = new List<Tile>();
    public List<Tile> GoldMine = new List<Tile>();
    public List<Tile> CrystalMine = new List<Tile>();
}

//菜单按钮状态
public class UiMenu
{
    public bool open;//菜单可用
    public bool NextRed;//下一回合按钮提示
    public bool PolicyRed;//政策按钮提示

    public UiMenu(bool open, bool NextRed, bool PolicyRed)
    {
        this.open = open;
        this.NextRed = NextRed;
        this.PolicyRed = PolicyRed;
    }
}

//可选政策
public class PolicyChoice
{
    public int tree;//政策树 1-3
    public int id;//政策编号

    public PolicyChoice(int tree, int id)
    {
        this.tree = tree;
        this.id = id;
    }
}

//阵营胜利点
public class CampVictoryPoints
{
    public int VictoryPoints;
    public int Camp;

    public CampVictoryPoints(int VictoryPoints, int Camp)
    {
        this.VictoryPoints = VictoryPoints;
        this.Camp = Camp;
    }
}

//正在播放的音效
public class Sound
{
    public string Name;
    public AudioSource AudioSource;
    public GameData.AudioTybe AudioTybe;//音效或音乐
    public System.Action<Sound> Callback;//播放结束时调用

    public bool Playing
    {
        // This is false once the source is stopped, finished or destroyed; for a looping source it
        // stays true until the source is stopped, so a looping sound's callback waits for a Stop.
        get { return AudioSource != null && AudioSource.isPlaying; }
    }
}
