// 在检视面板里配置的数据：贴图表、城市表、兵种表、主菜单贴图、新手地图
using System;
using System.Collections.Generic;
using UnityEngine;

//一组贴图
[Serializable]
public class SpriteGroup
{
    /// <summary>
    /// Unity's inspector does not serialize arrays of arrays, so a SpriteGroup[] serves as a
    /// two-level table, for example Banner[resource type].Sprite[camp + 1].
    /// </summary>
    public Sprite[] Sprite;
}

//游戏贴图（GameHelper）
[Serializable]
public class GameSprites
{
    public MapSprites Map;
    public UISprites UI;
}

//地图贴图
[Serializable]
public class MapSprites
{
    public SpriteGroup[] CampSprite;//按地块颜色分的地块贴图
    public Sprite[] Water;//水域
    public Sprite Fog;//迷雾
    /// <summary>
    /// The +1 shift lets owner -1 (none, as in GameSettings.Resources) use Sprite[0], while camp 0
    /// uses Sprite[1].
    /// </summary>
    public SpriteGroup[] Banner;//资源旗帜 [资源类型].Sprite[阵营+1]
    public SpriteGroup[] City;//城市 [阵营+1].Sprite[等级]
    public Sprite[] CityRound;//城市行动标记
    public Sprite[] CityEXP;//城市阵营标记
    public SpriteGroup[] Unit;//兵种 [阵营].Sprite[编号]
    public SpriteGroup[] Arms;//兵器 [阵营].Sprite[编号]
    /// <summary>
    /// Flat index with four entries per camp: camp 2, unit 1 gives 2*4+1 = 9, so unit numbers must
    /// stay within 0-3 or they run into the next camp's slots.
    /// </summary>
    public GameObject[] UnitAINM;//近战动画 [阵营*4+编号]
    public Sprite[] UnitAttackParticles;//远程攻击特效 [阵营*4+编号]
    public Sprite[] Bubble;//气泡
    public Sprite[] Selected;//选中框
}

//界面贴图
[Serializable]
public class UISprites
{
    public Sprite Button;
    public Sprite Mask;
    public Sprite[] Menu;
    public Sprite[] MenuRed;
    public Sprite[] Rest;
    public Sprite[] END;//胜利、失败
    public Sprite[] City;//按阵营
    public Sprite[] CityUI;//金币、水晶、人口图标
    public Sprite[] UIBuilding;//建筑图标
    public Sprite[] Building;//建筑大图
    public Sprite[] Achievement;
    public Sprite[] PilicyBG;
    public Sprite[] Frame;
    public SpriteGroup[] Unit;//兵种头像 [阵营].Sprite[编号]
    public SpriteGroup[] UIUnit;
    public SpriteGroup[] UICity;//[阵营+1].Sprite[等级]
    public SpriteGroup[] CityUP;//[阵营].Sprite[等级]
    public SpriteGroup[] PolicyUnlock;
    public SpriteGroup[] PolicyNoUnlock;
}

//城市表（GameHelper）
[Serializable]
public class CityTybe
{
    public List<GameData.City> CityList = new List<GameData.City>();//按阵营的初始城市
    /// <summary>
    /// Indexed by building number, the same numbers GameData.Building and BuildingIngo use.
    /// </summary>
    public List<int> CityPriority = new List<int>();//AI 建筑优先级，按建筑编号
    public List<int> UnitPriority = new List<int>();//AI 训练优先级，按 阵营*4+编号
    public List<BuildingItem> BuildingIngo = new List<BuildingItem>();//按建筑编号
}

//建筑价格
[Serializable]
public class BuildingItem
{
    public int id;
    public int gold;
    public int crystal;
    public bool destroable;//城市被占领时拆除
}

//兵种表（GameHelper）
[Serializable]
public class UnitTybe
{
    public List<GameData.UnitList> UnitList = new List<GameData.UnitList>();
}

//主菜单贴图（MuenUI）
[Serializable]
public class MuenUISprites
{
    public Sprite Button;
    public Sprite[] Icon;
    public GameObject AnimOpening;//开场动画
    public int[] wins;//弹出评价的胜利次数
    public Sprite[] PlayerCampSprite;
    public Sprite[] PlayerNoCampSprite;//未解锁阵营
    public SpriteGroup[] CampSprite;
    public Sprite[] Achievement;
    public Sprite[] NoAchievement;
}

//新手教学地图（MapGenerator）
[Serializable]
public class NoviceMap
{
    /// <summary>
    /// Unity can serialize these flat int[] layers, unlike the int[,] maps that GameSettings keeps
    /// for the same kinds of data.
    /// </summary>
    public int[] TMPMapWaterAndland;
    public int[] TMPMapCity;
    public int[] TMPMapMountainsAndWoodlands;
    public int[] TMPMapResourcePoint;
    public int[] TMPMapParcelColor;
    public Playeinfo[] playeinfos;
    public GameData.City[] City;
    public GameData.Unit[] Unit;
    public ContactArchive[] ContactArchive;
}
