using System;
using UnityEngine;

//四维​
public enum IsoDirection
{
    North = 0,//上
    East = 1,//右
    South = 2,//下
    West = 3,//左​
    Up = 4,//上推
    /// <summary>
    /// Up and Down (4, 5) come after the four compass directions (0 to 3).
    /// </summary>
    Down = 5//下拉​
}
//水平垂直
public enum ScrollDir
{
    Horizontal,//水平
    Vertical//垂直
}
namespace GameData
{
    //AI 任务
    public enum Ai_Unit_Task
    {
        Attack,//攻击
        Explore,//探索
        Defense,//防御

    }

    //提示
    public enum AttackInfoTyle
    {

        Action, //行动中​
        Attack, //攻击​
        Occupied //占领​​
    }

    //交战模式
    public enum AttackMode
    {
        Melee, //（近战）​
        Warfare //（战术）​​​
    }
    public enum AudioTybe
    {
        Sound,
        Music
    }
    /// <summary>
    /// Unity stores serialized enums by their int value, so reordering members changes what saved
    /// values mean.
    /// </summary>
    [Serializable]
    public enum Banner
    {
        DoesNotExist,//一般区域​
        GoldMine,//金矿​
        CrystalMine,//水晶​矿
        Farm//农场
    }
    public enum Bubble
    {
        other,
        Remains,//遗物
        Tribe//人群
    }
    public enum Buff
    {
        Positive,//正面​
        Negative,//负面​
        Restore,//恢复
        BeAttacked,//攻击
        Occupied,//城市占领倒计​时
        UnitUp,//兵种升级
        CityUP,//城市升级
        CityRiot,//城市反叛
        Null
    }
    public enum CameraMoves
    {
        Map,
        No,
        Policy
    }
    public enum Castle
    {
        DoesNotExist,//无​
        /// <summary>
        /// Player1 to Player6 map to 1 to 6. 0 means no owner.
        /// </summary>
        Player1,//玩家1所拥有​
        Player2,//玩家2所拥有​
        Player3,//玩家3所拥有​
        Player4,//玩家4所拥有​
        Player5,//玩家5所拥有​
        Player6,//玩家6所拥有​
        NeutralCity//中立所拥有​​​

    }
    [Serializable]
    public enum CityStatus
    {
        StandBy,//待机​
        Training,//​正在训练士兵​
        PutUp,//收购土地中​
        CityUp//城市升级中

    }
    public enum Fog
    {
        NO,//未开启战争迷雾
        Yes//开启战争迷雾

    }
    public enum GameMode
    {
        Conquer,//征服模式
        Dominate,//征服模式
    }
   
    public enum GameTybe
    {
        Single,//单机模式
        HotSeat//热座模式
    }
    public enum IPhone
    {
        /// <summary>
        /// The novice page checks for this value to use its alternate Click offsets.
        /// </summary>
        iPhoneX, //异形屏手机
        Default, //正常手机
        Pad, //平板
        未知 //未知设备

    }

    public enum LandType
    {
        FlatGround, //平地​
        Mountains,//山地
        woodland //森林
    }
    public enum MapCamp
    {
        Own,//自己阵营


        Neutral,//中立阵营
        Enemies // 地方阵营
    }

    public enum Outline
    {
        Initial,//正常状态
        Close,//关闭状态​
        NoMoving,//不能移动
        Frozen,//冰冻状态
        Bloodthirsty//嗜血状态
    }
    public enum ParcelColor
    {
        OwnMapColor,//自己
        Player1,//玩家1
        Player2,//玩家2
        Player3,//玩家3​
        Player4,//玩家4​
        Player5,//玩家5​
        Player6 //玩家6
    }
    public enum ResourcePoint
    {
        DoesNotExist,//无​
        GoldMine,//金矿​
        CrystalMine,//水晶矿​
        Farm,//农场​
        MagicalRelics,//神遗物​
        Tribe//部落
    }
    public enum Stratification//场景物品层级​
    {
        Unit, //兵种​
        IsUnit, //是否有兵​
        Quit //退出​​
    }
    [Serializable]
    //不要修改顺序！​
    public enum TileYybe
    {
        Map,//地图​
        Banner,//旗帜​
        City,//城市​
        Unit,//兵力​
        Attack,//攻击伤害​
        Bubble,//气泡​
        Skill,//技能旗帜
        Display,//UI状态显示
        Fog,//战争迷雾
        Buff,//buff
        /// <summary>
        /// Add new layers after this one, so existing values keep 0 to 10.
        /// </summary>
        AttackParticles,//攻击时添加地范特效
    }


    public enum UItybe
    {
        UI,
        Loading,
        Game
    }
    public enum UnitDisplay
    {
        NoAction,//未行动​
        InAction,//正在​
        EndOfAction//行动完​
    }
    public enum UnitSpeed
    {
        Normal,//正常
        Ccelerate,//加速
        ExtremelyFast//极速

    }
    public enum UnitType
    {
        Soldier,//士兵​
        Hero//英雄​
    }
    public enum WaterAndland
    {
        Water,//水域​
        land//陆地​
    }
    public enum languages
    {
        /// <summary>
        /// The quit page checks for Chinese to decide whether to drop bold text.
        /// </summary>
        Chinese,//中文
        English,//英文

    }
}
