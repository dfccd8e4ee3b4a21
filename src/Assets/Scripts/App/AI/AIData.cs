// AI 用的任务与评分数据（GameData 命名空间）
using System.Collections.Generic;
using UnityEngine;

namespace GameData
{
    //每个阵营的 AI 任务
    public class AI_Task
    {
        /// <summary>
        /// Both task lists start empty rather than null, so tasks can be added to a new AI_Task at
        /// once.
        /// </summary>
        public List<Attack_City_AI> Attack_City_AI = new List<Attack_City_AI>();//进攻任务
        public List<Defense_City_AI> Defense_City_AI = new List<Defense_City_AI>();//防守任务
    }

    //进攻城市任务
    public class Attack_City_AI
    {
        /// <summary>
        /// City is null until it is assigned, while the unit list starts empty; Confirm starts
        /// false and Score starts at 0.
        /// </summary>
        public CityInfo City;
        public List<UnitInfo> Attack_Units = new List<UnitInfo>();
        public bool Confirm;
        public int Score;
    }

    //防守城市任务
    public class Defense_City_AI
    {
        public CityInfo City;
        /// <summary>
        /// Unit starts as an empty list, so a defence task with no units assigned has a Count of 0
        /// rather than a null list.
        /// </summary>
        public List<UnitInfo> Unit = new List<UnitInfo>();
        public bool Confirm;
        public int Score;
        public int PoorCombatPower;//战力差
    }

    //城市评分
    public class City_AI
    {
        public CityInfo city;
        public int score;
    }

    //城市附近评分
    public class City_NearbyL_AI
    {
        public Vector3 pos;
        public int score;
    }

    //兵种评分
    public class Unit_AI
    {
        public UnitInfo unit;
        public int score;
        public int FightingPower;//战力
    }

    //迷雾评分
    public class Fog_AI
    {
        public Tile Fog;
        public int score;
    }

    //占领评分
    public class Occupied_AI
    {
        public Tile Tile;
        public int score;
    }

    //到目标的步数
    public class UnitStepCount
    {
        public Vector3 pos;
        public int StepCount;
    }

    //城市可建造与可训练列表
    public class Ai_back_init
    {
        /// <summary>
        /// All four ID lists start empty, so a city with nothing to build or train still gives
        /// usable empty lists.
        /// </summary>
        public List<int> PutUp = new List<int>();
        public List<int> PutUpPriority = new List<int>();
        public List<int> Training = new List<int>();
        public List<int> TrainingPriority = new List<int>();
    }

    //移动、攻击、占领范围格子
    public class AI_Highlights
    {
        public Vector3 player_pos;//目标格子
        public Vector3 attack;//发起攻击的格子
        public int mobile;//剩余移动力
        public int Attack_pos_Mobile;//到攻击格子后的移动力
        public int level;//显示层级
        public Tile Tile;//目标单位
    }
}
