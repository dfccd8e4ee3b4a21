// 兵种、城市与界面用的数据类（GameData 命名空间）
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace GameData
{
    //建筑编号
    public enum Building
    {
        /// <summary>
        /// Values are building numbers, as used to index CityTybe.BuildingIngo and CityPriority;
        /// only these two carry names here.
        /// </summary>
        library = 3,//图书馆
        school = 5//学校
    }

    //兵种（存档中保存）
    [Serializable]
    public class Unit : ICloneable
    {
        public int Camp;//阵营
        public int ID;//兵种编号
        public int inteID;//生成编号
        public string Name;
        public int Grade;//等级
        public int Exp;//经验
        public int UpExp;//升级经验
        public int life;//最大生命
        public int LifeGrows;//升级生命成长
        public int HP;//当前生命
        public int Attack;//攻击
        public int AttackGrows;//升级攻击成长
        public int AttackRange;//攻击范围
        public int Mobile;//最大移动力
        public int MovingForc;//当前移动力
        public int Population;//人口
        public UnitType UnitType;
        public AttackMode AttackMode;
        public Outline Outline;
        public List<int> SKill = new List<int>();//技能
        public List<int> AllHeroSkills = new List<int>();
        public List<int> HeroSKill = new List<int>();
        public List<Status> Status = new List<Status>();//状态
        public bool sk15;//自带15号技能
        public bool rest;//休息
        public bool Counterattack = true;//可以反击
        public bool ISAttack;//本回合已攻击
        public bool IsMobile = true;//本回合可移动
        public Vector3 vector;//地图位置
        /// <summary>
        /// JsonIgnore keeps the sprites out of saves, so a loaded Unit has null Sprite and Arms
        /// until code assigns them again.
        /// </summary>
        [JsonIgnore] public Sprite Sprite;
        [JsonIgnore] public Sprite Arms;

        public object Clone()
        {
            // MemberwiseClone is shallow: the clone shares the SKill, AllHeroSkills, HeroSKill and
            // Status lists with the original, so adding a status to one unit's list adds it to the
            // other too.
            return MemberwiseClone();
        }
    }

    //兵种状态
    [Serializable]
    public class Status
    {
        public int Tybe;//状态类型
        public int Time;//剩余回合

        public override string ToString()
        {
            // Returns only the type number, not the remaining turns.
            return Tybe.ToString();
        }
    }

    //兵种表（GameHelper.UnitTybe 中配置）
    [Serializable]
    public class UnitList : ICloneable
    {
        public int cmap;
        public int id;
        public UnitType unittype;
        public AttackMode attackmode;
        public int life;
        public int lifegrows;
        public int attack;
        public int attackgrows;
        public int attackrange;
        public int mobile;
        public int population;
        public int gold;
        public int crystal;
        public List<int> skill = new List<int>();
        public List<int> allheroskill = new List<int>();

        public object Clone()
        {
            // Shallow copy: skill and allheroskill stay shared with the table entry, so editing a
            // copy's skill list edits the table too.
            return MemberwiseClone();
        }
    }

    //训练兵种信息
    public class InitUnit
    {
        public bool Hero;
        public int ID;
        public CityInfo CityInfo;
        public int intUnlockleve;//解锁等级
        public Sprite Sprite;
        public Sprite UiSprite;
        public string Name;
        public string Info;
        public string SkillDescription;
        public int skillcout;
        public int Gold;
        public int Crystal;
        public int Population;
    }

    //攻击结果
    public class AttackBcke
    {
        public int Vampire = -1;//吸血量，-1为没有
        public bool skull;//转换骷髅
    }

    //城市（存档中保存）
    [Serializable]
    public class City : ICloneable
    {
        /// <summary>
        /// Camp -1 fits the [camp + 1] sprite tables: it picks MapSprites.City[0] and UICity[0],
        /// while camp 0 picks index 1.
        /// </summary>
        public int Camp = -1;//阵营，-1为中立
        public int id;
        public string Name;
        public int NameId;
        public int Grade;//等级
        public Vector3 vector;//地图位置
        public List<int> Buildings = new List<int>();//已有建筑
        public List<Buildinglist> Buildinglist = new List<Buildinglist>();//每级可建建筑与升级资源
        public List<int> Unlocklevel = new List<int>();//兵种解锁等级
        public bool use;//本回合已行动
        public bool useHero;
        public bool Riot;//暴乱
        public int RtotTime;//暴乱剩余回合
        /// <summary>
        /// -1 in PreviousCamp and Havecity means no earlier owner is recorded.
        /// </summary>
        public int PreviousCamp = -1;//原阵营
        public int Havecity = -1;//暴乱前拥有者

        public object Clone()
        {
            // Also shallow: Buildings, Buildinglist and Unlocklevel are shared, so adding a
            // building to a cloned city also changes the original's list.
            return MemberwiseClone();
        }
    }

    //城市每一级的建筑与升级资源
    [Serializable]
    public class Buildinglist
    {
        public List<int> Building = new List<int>();
        public CityUpResources CityUpResources = new CityUpResources();
    }

    /// <summary>
    /// Gold and crystal cost of one city upgrade, stored per level in Buildinglist.
    /// </summary>
    [Serializable]
    public class CityUpResources
    {
        public int cityupgold;
        public int cityupcrystal;
    }

    //建筑信息
    public class IniuBuilding
    {
        public int ID;
        public CityInfo CityInfo;
        public Sprite Sprite;
        public Sprite UISprite;
        public string Name;
        public int Gold;
        public int Crystal;
        public int population;
    }

    //地块信息
    public class MapSpriteInfo
    {
        public Sprite Sprite;
        public string Info;
    }

    //部落奖励
    [Serializable]
    public class OccupationResourcePoint
    {
        public int Gold;
        public int Crystal;
    }

    //气泡存档
    [Serializable]
    public class BubbleInfoArchive
    {
        public Vector3 vector;
        public Bubble tybe;
        public bool activation;
    }
}
