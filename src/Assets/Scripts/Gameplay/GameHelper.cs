/*
 * Provides shared gameplay lookups through one static instance: sprite tables, unit and building
 * data tables, and a pool of city names in the chosen language. The Price overloads combine a
 * data-table row with game state (skill-tree flags, difficulty, AI status, city buildings) to
 * build runtime records: units, map tiles, buildings and recruit entries. Each record gets its
 * sprites by camp and index and its text from LocalizationManager keys. Building a unit first
 * takes a private copy of its data row from GetUnitList, then passes any bonus experience to
 * OnUpexp for a possible starting promotion. Awake must run before any other member is used, and
 * it needs GameManager.Instance already set with its settings loaded.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GameData;
using static GameHelper;

/// <summary>
/// Component whose Awake publishes itself as the static Instance; every sprite lookup below goes
/// through that static field rather than through this object.
/// </summary>
public class GameHelper : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. If more than one GameHelper wakes, the last one replaces the earlier ones
    /// for every caller.
    /// </summary>
    public static GameHelper Instance;
    //游戏贴图
    public GameSprites GameSprites;

    /// <summary>
    /// Building cost table; both building Price overloads search its BuildingIngo rows by id.
    /// </summary>
    public CityTybe CityTybe;
    /// <summary>
    /// Unit stat table; GetUnitList scans its UnitList rows by camp, id and unit type.
    /// </summary>
    public UnitTybe UnitTybe;

    //城镇名字
    public List<string> CityNames = new List<string>();

    /// <summary>
    /// Fills CityNames once, in the language set at wake-up. Changing the language later does not
    /// rebuild the list.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        // Pipe-separated name lists, split into an array below. Only the Chinese setting picks
        // this list; every other language value uses the English list.
        string chineseNames= "黑水城|背信之城|铁拳城|温泉关|彩虹城|荒木堡|银月要塞|火焰堡|千门城|算盘城|星星谷|龙门镇|蘑菇屯|幻影城|磐石城|痛苦之城|鲤鱼堡|银风要塞|沉睡之城|木棉镇|龙骨城|铁娘子城|灰鹰要塞" +
            "|神迹城|枯木堡|铁锁城|神风要塞|千姬城|火鸡城|小丑城|铁棍堡|飞霞堡|海鸥要塞|冷风屯|水晶堡|黄金之都|兔子屯|神迹之都|学园之都|酒都" +
            "|寡妇堡|魔眼城|银翼城|神木城|海燕镇|大鱼要塞|酒桶城|绿城|乌鸦堡|孔雀城|高地城|白石城|顿沃城|寂静之城|翡翠城|瓦特拉|火云城|艾崖城|阿巴登|库巴";
        string englishNames = "Blackwater|Breach|Ironfirst|Hot Gates|Rainbow|Desolate|Silvermoon|Blazburg|THS Gate|Abacusburg|Starville|Loongmen|Mushroom|Miragpolis|Rockpolis|Miserypolis|Carpburg|Silverwind|Deepsleep|Kapokton|Dragonbone|Lronlady|Eagle Gates" +
            "|Miraclville|Witherbark|Ironlock|Kamikazchi|Qianji|Turkeyton|Clownville|Ironbarville|Joffrville|Seagullburg|Coldwind|Crystalburg|Goldenstan|Rabbiton|Miraclberg|Acadastan|Alcoholberg" +
            "|Widowton|Magiceye|Silverwing|Divintree|Salangton|Giganticfish|Caskberg|Greenstan|Crowstan|Peacock|Highland|Whitestone|Dunwall|Silentville|Emerald|Vatra|Firecloud|Aiea|Abadon|Kuba";

        // Stays null only until one of the two branches below assigns it.
        string[] names = null;
        if (GameManager.Instance.SettingsDate.language == languages.Chinese)
        {
            names = chineseNames.Split('|');
        }
        else
        {
            names = englishNames.Split('|');
        }
        // Appends rather than replaces, so the list starts from whatever the field already held;
        // with the field initializer that is an empty list.
        for (int i = 0; i < names.Length; i++)
        {
            CityNames.Add(names[i]);
        }
    }

    /// <summary>
    /// The integer overload of Random.Range excludes the maximum, so the result lies in 0..Count-1.
    /// For an empty list it returns 0, which is not a valid index for GetCityName.
    /// </summary>
    internal int RandomCityNameId()
    {
        return Random.Range(0,CityNames.Count);
    }
    /// <summary>
    /// Hands out each name at most once by removing it from the pool. The indexes of later names
    /// drop by one after every removal. Example: with [A, B, C], GetCityName(1) returns B and
    /// leaves [A, C], so the old index 2 is now out of range. Use an id from RandomCityNameId right
    /// away, before another name is taken.
    /// </summary>
    public string GetCityName(int ID)
    {
        string name = CityNames[ID];
        CityNames.RemoveAt(ID);
        return name;
    }
    /// <summary>
    /// After this call every name method throws a NullReferenceException, unless CityNames is
    /// assigned a new list first.
    /// </summary>
    public void DestroyCityName()
    {
        CityNames = null ;
    }

    /// <summary>
    /// Chooses a banner sprite from two indexes: the resource row picks the table entry and the
    /// camp column picks the sprite inside it.
    /// </summary>
    public void initBanner(BannerInfo BannerInfo, int camp, GameData.Banner Banner)
    {
        BannerInfo.Banner = Banner;
        int campIndex = 0;
        int resourceIndex = 0;
        // Column 0 is reserved for camp -1; any other camp n shifts to column n + 1. Example: camp
        // 2 uses column 3 and camp -1 uses column 0.
        if ( camp != -1)
        {
            campIndex = camp + 1;
        }
        else
        {
            campIndex = 0;
        }
        // Crystal mine maps to row 0, farm to row 1 and gold mine to row 2. Any other banner value
        // keeps row 0 and so shows the crystal-mine banner.
        switch (Banner)
        {
            case GameData.Banner.CrystalMine:
                resourceIndex = 0;
                break;
            case GameData.Banner.Farm:
                resourceIndex = 1;
                break;
            case GameData.Banner.GoldMine:
                resourceIndex = 2;
                break;
            default:
                break;
        }

        BannerInfo.spriteRenderer.sprite = Instance.GameSprites.Map.Banner[resourceIndex].Sprite[campIndex];
    }
    /// <summary>
    /// Linear scan that returns the first row whose camp, id and type all match. The type is Hero
    /// when hero is true and Soldier otherwise, so rows of any other unit type never match. Returns
    /// null when nothing matches. Both unit Price overloads read fields from the result directly,
    /// so they require that a matching row exists.
    /// </summary>
    public GameData.UnitList GetUnitList(int camp, int Id, bool hero)
    {
        foreach (var item in UnitTybe.UnitList)
        {
            if (hero)
            {
                if (item.cmap == camp && item.id == Id && item.unittype == UnitType.Hero)
                {
                    // The returned object is handed to callers who add skills to it.
                    GameData.UnitList copy = (UnitList)item.Clone();
                    // Gives the copy its own skill lists. Price later adds skills 11 and 15 to the
                    // returned unit's list, and these new lists keep those additions out of the
                    // UnitTybe row that every future unit is built from.
                    copy.skill = new List<int>(item.skill);
                    copy.allheroskill = new List<int>(item.allheroskill);
                    return copy;
                }
            }
            else
            {
                if (item.cmap == camp && item.id == Id && item.unittype == UnitType.Soldier)
                {
                    // Same copying as the hero branch, so soldier rows are protected the same way.
                    GameData.UnitList copy = (UnitList)item.Clone();
                    copy.skill = new List<int>(item.skill);
                    copy.allheroskill = new List<int>(item.allheroskill);
                    return copy;
                }
            }

        }


        return null;
    }

    /// <summary>
    /// Builds a runtime unit for the given camp and id. It applies skill-tree and building bonuses,
    /// then starts the unit at full health and full movement. Grade only decides whether the
    /// veteran experience bonus applies; the new unit itself always starts at grade 0. buildings
    /// holds the building ids of the producing city.
    /// </summary>
    public GameData.Unit Price(bool Hero, int camp, int id, int inteID,int Grade,List<int> buildings)
    {
        GameData.Unit unit = new GameData.Unit();
        unit.Camp = camp;
        unit.ID = id;
        // Starting grade is fixed at 0, whatever Grade says; a promotion can only come through
        // OnUpexp below.
        unit.Grade = 0;
        unit.inteID = inteID;

        // Key is built from camp, id and the bool's text form. Example: camp 1, id 2, soldier
        // gives "unit_1_2_False".
        unit.Name = LocalizationManager.Get("unit_" + camp + "_" + id + "_" + Hero.ToString());
        // Private copy of the data row, so skill additions below change this unit only.
        GameData.UnitList UnitList = GetUnitList(camp, id, Hero);
       
        // Soldiers get both sprites from map tables indexed by camp then id. Heroes get none here,
        // so their Sprite and Arms keep whatever the new Unit holds by default.
        if (!Hero)
        {
            unit.Sprite = Instance.GameSprites.Map.Unit[camp].Sprite[id];
            unit.Arms = Instance.GameSprites.Map.Arms[camp].Sprite[id];
        }
        else
        {
            //英雄
        }

        // Base stats come straight from the row. OnUpexp may later add LifeGrows and AttackGrows
        // once.
        unit.life = UnitList.life;
        unit.LifeGrows = UnitList.lifegrows;
        unit.Attack = UnitList.attack;
        unit.AttackGrows = UnitList.attackgrows;
        unit.AttackRange = UnitList.attackrange;
        unit.Mobile = UnitList.mobile;
        unit.Population = UnitList.population;
        unit.UnitType = UnitList.unittype;
        unit.AttackMode = UnitList.attackmode;
        // These two fields reference the copied lists, so the Add calls below change the unit's
        // lists and no one else's.
        unit.AllHeroSkills = UnitList.allheroskill;
        unit.SKill = UnitList.skill;

        // Records whether skill 15 came from the data row itself. The skill-tree grant below
        // checks this flag so it never adds a second 15.
        if (unit.SKill.Contains(15))
        {
            unit.sk15 = true;
        }


        // Collects every experience bonus so that OnUpexp is called once with the total.
        int exp = 0;

        // Reads the skill tree of the player who owns this camp, not the current player. Flag 6 of
        // Skil_3 grants skill 15 to units that lack it.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].SkillTree.Skil_3[6]&& !unit.sk15)
        {
            unit.SKill.Add(15);
        }
        // Flag 5 of Skil_3 adds 1 experience, but only when the caller's Grade is 2 or more.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(camp)].SkillTree.Skil_3[5]&&Grade >= 2)
        {
            exp++;
        }
        // Each entry is a building id. Building 9 grants skill 11 at most once, even if listed
        // twice. Building 10 adds 2 experience for every time it appears. Example: flag 5 set,
        // Grade 2 and one building 10 gives exp = 1 + 2 = 3, which is enough for a promotion.
        foreach (var item in buildings)
        {
            switch (item)
            {
                case 9:
                    // Checks the current list, which may already hold 11 from the data row or from
                    // an earlier building 9 entry.
                    bool hasSkill11 = false;
                    foreach (var item1 in unit.SKill)
                    {
                        if (item1 == 11)
                            hasSkill11= true;
                    }
                    if(!hasSkill11)
                    unit.SKill.Add(11);
                    break;
                case 10:
                    exp += 2;
                    break;
                default:
                    break;
            }
        }
        // Must run before HP is set, because a promotion raises life. Setting HP afterwards starts
        // the unit at full health of the raised value.
        OnUpexp(exp, unit);
        unit.HP = unit.life;
        // Movement left this turn starts at the unit's full mobility.
        unit.MovingForc = unit.Mobile;

        return unit;
    }
    /// <summary>
    /// Adds experience to a soldier and promotes it from grade 0 to grade 1 once experience reaches
    /// 3. Heroes and other unit types are skipped entirely. Units already at grade 1 or higher are
    /// left unchanged, so grade 1 is the highest grade this method produces.
    /// </summary>
    public void OnUpexp(int EXP, Unit Unit)
    {
        if (Unit.UnitType == UnitType.Soldier)
        {
            if (Unit.Grade >= 1)
            {
                return;
            }
            bool UpExp = false;

            // Stored experience is capped at 3, the grade-0 threshold, so any excess beyond one
            // promotion is discarded. Example: Exp 1 plus EXP 5 gives 6, which is capped to 3.
            Unit.Exp += EXP;
            if (Unit.Exp > 3)
            {
                Unit.Exp = 3;
            }

            // Runs once in practice. Exp is at most 3 and UpExp stays 3, so Exp > UpExp is never
            // true and the loop ends after its first pass.
            do
            {
                UpExp = false;
                // Only grade 0 has a threshold; for any other grade, UpExp keeps its previous
                // value.
                switch (Unit.Grade)
                {
                    case 0:
                        Unit.UpExp = 3;
                        break;
                }
                // Requires a nonzero gain in this call, so a unit that already holds 3 experience
                // is not promoted by a call with EXP 0. Example: Exp 0 with EXP 3 promotes. Exp 0
                // with EXP 2 stays at grade 0 with Exp 2.
                if (Unit.Exp >= Unit.UpExp && EXP != 0 && Unit.Grade < 1)
                {
                    // One promotion adds the growth values once and refills HP to the new life.
                    Unit.Grade++;
                    Unit.life += Unit.LifeGrows;
                    Unit.Attack += Unit.AttackGrows;
                    Unit.HP = Unit.life;
                    // There is no case for grade 1, so UpExp stays 3 after the promotion.
                    switch (Unit.Grade)
                    {
                        case 0:
                            Unit.UpExp = 3;
                            break;
                    }
                    if (Unit.Exp > Unit.UpExp)
                    {
                        UpExp = true;
                    }
                }
            } while (UpExp);
        }

    }
    /// <summary>
    /// Builds a map tile's sprite and its info text. Fog hides the tile completely. Otherwise the
    /// code picks an entry by terrain and owner and then appends a detail line for any resource on
    /// the tile. Combinations not listed, such as a gold mine on flat ground, leave Sprite unset.
    /// </summary>
    public GameData.MapSpriteInfo Price(MapInfo MapInfo)
    {
        GameData.MapSpriteInfo mapSprite = new GameData.MapSpriteInfo();

        // A fogged tile shows only the fog sprite and fog text; the tile's real terrain and owner
        // are not read.
        switch (MapInfo.Fog)
        {
            case Fog.NO:
                switch (MapInfo.WaterAndland)
                {
                    case WaterAndland.Water:
                        // Water has a single sprite and a fixed two-line text, with no owner
                        // colour and no resource.
                        mapSprite.Sprite = Instance.GameSprites.Map.Water[0];
                        mapSprite.Info = LocalizationManager.Get("map_water") + "\n" + LocalizationManager.Get("mapdetail_water");
                        break;
                    case WaterAndland.land:

                        // Sprite column by terrain and resource: flat 0, crystal mine 1, farm 2,
                        // relics 3, tribe 4, mountain 5, mountain gold mine 6, woodland 7.
                        switch (MapInfo.LandType)
                        {
                            case LandType.FlatGround:
                                // Sprite row by owner: OwnMapColor and Player1 both use row 0, and
                                // PlayerN uses row N-1 for N from 2 to 6. The cases below repeat
                                // the same column mapping once per row.
                                switch (MapInfo.ParcelColor)
                                {
                                    case ParcelColor.OwnMapColor:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_flat");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[0];
                                                break;
                                            case ResourcePoint.CrystalMine:
                                                mapSprite.Info = LocalizationManager.Get("map_crystal_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[1];
                                                break;
                                            case ResourcePoint.Farm:
                                                mapSprite.Info = LocalizationManager.Get("map_farmland");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[2];
                                                break;
                                            case ResourcePoint.MagicalRelics:
                                                mapSprite.Info = LocalizationManager.Get("map_remains");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[3];
                                                break;
                                            case ResourcePoint.Tribe:
                                                mapSprite.Info = LocalizationManager.Get("map_tribe");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[4];
                                                break;

                                            default:
                                                break;
                                        }
                                        break;
                                    // Player1 shares row 0 with OwnMapColor, so these two cases
                                    // draw identical tiles.
                                    case ParcelColor.Player1:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_flat");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[0];
                                                break;
                                            case ResourcePoint.CrystalMine:
                                                mapSprite.Info = LocalizationManager.Get("map_crystal_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[1];
                                                break;
                                            case ResourcePoint.Farm:
                                                mapSprite.Info = LocalizationManager.Get("map_farmland");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[2];
                                                break;
                                            case ResourcePoint.MagicalRelics:
                                                mapSprite.Info = LocalizationManager.Get("map_remains");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[3];
                                                break;
                                            case ResourcePoint.Tribe:
                                                mapSprite.Info = LocalizationManager.Get("map_tribe");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[4];
                                                break;

                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player2:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_flat");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[1].Sprite[0];
                                                break;
                                            case ResourcePoint.CrystalMine:
                                                mapSprite.Info = LocalizationManager.Get("map_crystal_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[1].Sprite[1];
                                                break;
                                            case ResourcePoint.Farm:
                                                mapSprite.Info = LocalizationManager.Get("map_farmland");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[1].Sprite[2];
                                                break;
                                            case ResourcePoint.MagicalRelics:
                                                mapSprite.Info = LocalizationManager.Get("map_remains");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[1].Sprite[3];
                                                break;
                                            case ResourcePoint.Tribe:
                                                mapSprite.Info = LocalizationManager.Get("map_tribe");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[1].Sprite[4];
                                                break;

                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player3:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_flat");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[2].Sprite[0];
                                                break;
                                            case ResourcePoint.CrystalMine:
                                                mapSprite.Info = LocalizationManager.Get("map_crystal_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[2].Sprite[1];
                                                break;
                                            case ResourcePoint.Farm:
                                                mapSprite.Info = LocalizationManager.Get("map_farmland");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[2].Sprite[2];
                                                break;
                                            case ResourcePoint.MagicalRelics:
                                                mapSprite.Info = LocalizationManager.Get("map_remains");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[2].Sprite[3];
                                                break;
                                            case ResourcePoint.Tribe:
                                                mapSprite.Info = LocalizationManager.Get("map_tribe");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[2].Sprite[4];
                                                break;

                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player4:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_flat");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[3].Sprite[0];
                                                break;
                                            case ResourcePoint.CrystalMine:
                                                mapSprite.Info = LocalizationManager.Get("map_crystal_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[3].Sprite[1];
                                                break;
                                            case ResourcePoint.Farm:
                                                mapSprite.Info = LocalizationManager.Get("map_farmland");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[3].Sprite[2];
                                                break;
                                            case ResourcePoint.MagicalRelics:
                                                mapSprite.Info = LocalizationManager.Get("map_remains");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[3].Sprite[3];
                                                break;
                                            case ResourcePoint.Tribe:
                                                mapSprite.Info = LocalizationManager.Get("map_tribe");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[3].Sprite[4];
                                                break;

                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player5:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_flat");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[4].Sprite[0];
                                                break;
                                            case ResourcePoint.CrystalMine:
                                                mapSprite.Info = LocalizationManager.Get("map_crystal_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[4].Sprite[1];
                                                break;
                                            case ResourcePoint.Farm:
                                                mapSprite.Info = LocalizationManager.Get("map_farmland");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[4].Sprite[2];
                                                break;
                                            case ResourcePoint.MagicalRelics:
                                                mapSprite.Info = LocalizationManager.Get("map_remains");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[4].Sprite[3];
                                                break;
                                            case ResourcePoint.Tribe:
                                                mapSprite.Info = LocalizationManager.Get("map_tribe");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[4].Sprite[4];
                                                break;

                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player6:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_flat");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[5].Sprite[0];
                                                break;
                                            case ResourcePoint.CrystalMine:
                                                mapSprite.Info = LocalizationManager.Get("map_crystal_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[5].Sprite[1];
                                                break;
                                            case ResourcePoint.Farm:
                                                mapSprite.Info = LocalizationManager.Get("map_farmland");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[5].Sprite[2];
                                                break;
                                            case ResourcePoint.MagicalRelics:
                                                mapSprite.Info = LocalizationManager.Get("map_remains");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[5].Sprite[3];
                                                break;
                                            case ResourcePoint.Tribe:
                                                mapSprite.Info = LocalizationManager.Get("map_tribe");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[5].Sprite[4];
                                                break;

                                            default:
                                                break;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            // Mountains only take the DoesNotExist and GoldMine cases, in columns
                            // 5 and 6. Any other resource on a mountain leaves the tile without a
                            // sprite or title.
                            case LandType.Mountains:
                                switch (MapInfo.ParcelColor)
                                {
                                    case ParcelColor.OwnMapColor:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_mountain");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[5];
                                                break;
                                            case ResourcePoint.GoldMine:
                                                mapSprite.Info = LocalizationManager.Get("map_gold_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[6];
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player1:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_mountain");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[5];
                                                break;
                                            case ResourcePoint.GoldMine:
                                                mapSprite.Info = LocalizationManager.Get("map_gold_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[6];
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player2:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_mountain");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[1].Sprite[5];
                                                break;
                                            case ResourcePoint.GoldMine:
                                                mapSprite.Info = LocalizationManager.Get("map_gold_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[1].Sprite[6];
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player3:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_mountain");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[2].Sprite[5];
                                                break;
                                            case ResourcePoint.GoldMine:
                                                mapSprite.Info = LocalizationManager.Get("map_gold_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[2].Sprite[6];
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player4:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_mountain");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[3].Sprite[5];
                                                break;
                                            case ResourcePoint.GoldMine:
                                                mapSprite.Info = LocalizationManager.Get("map_gold_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[3].Sprite[6];
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player5:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_mountain");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[4].Sprite[5];
                                                break;
                                            case ResourcePoint.GoldMine:
                                                mapSprite.Info = LocalizationManager.Get("map_gold_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[4].Sprite[6];
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    case ParcelColor.Player6:
                                        switch (MapInfo.ResourcePoint)
                                        {
                                            case ResourcePoint.DoesNotExist:
                                                mapSprite.Info = LocalizationManager.Get("map_mountain");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[5].Sprite[5];
                                                break;
                                            case ResourcePoint.GoldMine:
                                                mapSprite.Info = LocalizationManager.Get("map_gold_mine");
                                                mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[5].Sprite[6];
                                                break;
                                            default:
                                                break;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            // Woodland uses column 7 and ignores the resource point for its sprite
                            // and title; only the detail line below still reads it.
                            case LandType.woodland:
                                switch (MapInfo.ParcelColor)
                                {
                                    case ParcelColor.OwnMapColor:
                                        mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[7];
                                        mapSprite.Info = LocalizationManager.Get("map_woodland");
                                        break;
                                    case ParcelColor.Player1:
                                        mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[0].Sprite[7];
                                        mapSprite.Info = LocalizationManager.Get("map_woodland");
                                        break;
                                    case ParcelColor.Player2:
                                        mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[1].Sprite[7];
                                        mapSprite.Info = LocalizationManager.Get("map_woodland");
                                        break;
                                    case ParcelColor.Player3:
                                        mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[2].Sprite[7];
                                        mapSprite.Info = LocalizationManager.Get("map_woodland");
                                        break;
                                    case ParcelColor.Player4:
                                        mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[3].Sprite[7];
                                        mapSprite.Info = LocalizationManager.Get("map_woodland");
                                        break;
                                    case ParcelColor.Player5:
                                        mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[4].Sprite[7];
                                        mapSprite.Info = LocalizationManager.Get("map_woodland");
                                        break;
                                    case ParcelColor.Player6:
                                        mapSprite.Sprite = Instance.GameSprites.Map.CampSprite[5].Sprite[7];
                                        mapSprite.Info = LocalizationManager.Get("map_woodland");
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            default:
                                break;
                        }

                        // Appends the resource's detail line after the title for any land type. An
                        // empty resource adds a line only on flat ground, so a plain mountain or
                        // woodland tile shows its title alone. Example: a farm on Player3 flat
                        // ground gets CampSprite[2].Sprite[2] and the text "map_farmland" plus a
                        // newline plus "mapdetail_farmland", both localized.
                        switch (MapInfo.ResourcePoint)
                        {
                            case ResourcePoint.DoesNotExist:
                                if (MapInfo.LandType == LandType.FlatGround)
                                    mapSprite.Info += "\n" + LocalizationManager.Get("mapdetail_flat");
                                break;
                            case ResourcePoint.GoldMine:
                                mapSprite.Info += "\n" + LocalizationManager.Get("mapdetail_gold_mine");
                                break;
                            case ResourcePoint.CrystalMine:
                                mapSprite.Info += "\n" + LocalizationManager.Get("mapdetail_crystal_mine");
                                break;
                            case ResourcePoint.Farm:
                                mapSprite.Info += "\n" + LocalizationManager.Get("mapdetail_farmland");
                                break;
                            case ResourcePoint.MagicalRelics:
                                mapSprite.Info += "\n" + LocalizationManager.Get("mapdetail_remains");
                                break;
                            case ResourcePoint.Tribe:
                                mapSprite.Info += "\n" + LocalizationManager.Get("mapdetail_tribe");
                                break;

                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
                break;
            case Fog.Yes:
                mapSprite.Sprite = Instance.GameSprites.Map.Fog;
                mapSprite.Info = LocalizationManager.Get("map_fog");
                break;
            default:
                break;
        }

        // When Fog matches neither case, the object is returned just as it was constructed.
        return mapSprite;
    }

    /// <summary>
    /// Builds the skill tooltip text. Each id in SKill gives its localized name followed by ":" and
    /// a newline, then its "_text" description on the next line. Example: id 11 reads the keys
    /// "skill11" and "skill11_text". An empty list gives an empty string.
    /// </summary>
    public string GetSkill(List<int> SKill, List<int> HeroSKill)
    {
        StringBuilder SB = new StringBuilder();

        foreach (var item in SKill)
        {
            SB.Append(LocalizationManager.Get("skill" + item.ToString()));
            SB.Append(":\n");
            SB.Append(LocalizationManager.Get("skill" + item.ToString() + "_text"));
            SB.Append("\n");
        }
        return SB.ToString();
    }
    /// <summary>
    /// Builds the status tooltip text. Each entry adds two lines: its localized name, then the
    /// localized duration label with the entry's Time. An empty list gives an empty string.
    /// </summary>
    public string GetStatus(List<Status> status)
    {
        StringBuilder SB = new StringBuilder();
        foreach (var item in status)
        {
            SB.Append(LocalizationManager.Get("status" + item.ToString()) + "\n");
            SB.Append(LocalizationManager.Get("duration") + ":" + item.Time + "\n");
        }

        return SB.ToString();
    }
    /// <summary>
    /// Builds a building record for a city. Cost comes from the first table row with a matching id;
    /// if no row matches, Gold and Crystal keep the new object's defaults. Discounts are then
    /// applied for the current player, not for the city's owner.
    /// </summary>
    public GameData.IniuBuilding Price(int number,CityInfo CityInfo)
    {
        GameData.IniuBuilding buildinginfo = new GameData.IniuBuilding();
        buildinginfo.ID = number;
        buildinginfo.CityInfo = CityInfo;
        // The number indexes both UI sprite arrays directly, so every building id needs an entry
        // in each.
        buildinginfo.UISprite = Instance.GameSprites.UI.UIBuilding[number];
        buildinginfo.Sprite = Instance.GameSprites.UI.Building[number];
        buildinginfo.Name = LocalizationManager.Get("building_" + number);
        foreach (var item in CityTybe.BuildingIngo)
        {
            if (item.id == number)
            {
                buildinginfo.Gold = item.gold;
                buildinginfo.Crystal = item.crystal;
                break;
            }
        }
        // Flag 6 of Skil_2 lowers the gold cost by 3, with a floor of 0. Example: 2 gold becomes
        // 0, not -1.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_2[6])
        {
            buildinginfo.Gold -= 3;
            if (buildinginfo.Gold < 0)
            {
                buildinginfo.Gold = 0;
            }
        }

        // On difficulty 1 or higher, an AI player pays 40% of the cost, rounded to the nearest
        // integer. This happens after the skill discount. Example: base gold 9 with the skill flag
        // gives 6, then 2.4, which rounds to 2. Without the flag, 9 becomes 3.6, which rounds to
        // 4.
        if (GameManager.Instance.Completefile.GameSettings.GameDifficulty >= 1
            && GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
        {
            buildinginfo.Gold = Mathf.RoundToInt(buildinginfo.Gold * 0.4f);

            if (buildinginfo.Gold < 0)
            {
                buildinginfo.Gold = 0;
            }

            // A zero crystal cost is skipped, since scaling it would still give 0.
            if (buildinginfo.Crystal != 0)
            {
                buildinginfo.Crystal = Mathf.RoundToInt(buildinginfo.Crystal * 0.4f);
                if (buildinginfo.Crystal < 0)
                {
                    buildinginfo.Crystal = 0;
                }
            }

        }

        return buildinginfo;
    }
    /// <summary>
    /// Builds a recruit-menu entry for a city. Heroes only get Hero, ID and CityInfo. Soldiers also
    /// get an unlock level, sprites from the city camp's UI tables, cost, population, an info block
    /// and skill descriptions, with a gold discount from the current player's skill tree.
    /// </summary>
    public GameData.InitUnit Price(bool Hero, int ID, int unlockIndex, CityInfo CityInfo)
    {
        GameData.InitUnit InitUnit = new GameData.InitUnit();
        InitUnit.Hero = Hero;
        InitUnit.ID = ID;
        InitUnit.CityInfo = CityInfo;

        if (!Hero)
        {
            // unlockIndex selects which of the city's unlock levels applies, so it must be a valid
            // index into Unlocklevel.
            InitUnit.intUnlockleve = CityInfo.info.Unlocklevel[unlockIndex];
            InitUnit.Sprite = Instance.GameSprites.UI.Unit[CityInfo.info.Camp].Sprite[ID];
            InitUnit.UiSprite = Instance.GameSprites.UI.UIUnit[CityInfo.info.Camp].Sprite[ID];
            // Uses the same key format as the unit Price overload, so a unit has the same name in
            // the menu and on the map.
            InitUnit.Name = LocalizationManager.Get("unit_" + CityInfo.info.Camp.ToString() + "_" + ID.ToString() + "_" + Hero.ToString());
            GameData.UnitList UnitList = GetUnitList(CityInfo.info.Camp, ID, Hero);
            InitUnit.Gold = UnitList.gold;
            InitUnit.Population = UnitList.population;
            InitUnit.Crystal = UnitList.crystal;
            // The displayed grade is the table id plus one, so id 0 shows grade 1. HP is shown as
            // full, life over life, because a recruit has taken no damage.
            InitUnit.Info = LocalizationManager.Get("unitgrade") + ":" + (ID + 1).ToString() + "\n"
                    + LocalizationManager.Get("attack") + ":" + UnitList.attack + "\n"
                    + LocalizationManager.Get("hp") + ":" + UnitList.life + "/" + UnitList.life + "\n"
                    + LocalizationManager.Get("mobile") + ":" + UnitList.mobile + "\n";
            // Adds one block per skill to each of two texts. Info gets only the skill names.
            // SkillDescription gets each name followed by its description.
            if (UnitList.skill.Count != 0)
                foreach (var item in UnitList.skill)
                {
                    InitUnit.Info += "\n" + LocalizationManager.Get("skill") + ":\n" + LocalizationManager.Get("skill" + item.ToString());
                    InitUnit.SkillDescription += LocalizationManager.Get("skill") + ":" + LocalizationManager.Get("skill" + item.ToString()) + "\n"
                        + LocalizationManager.Get("skill" + item.ToString() + "_text") + "\n";
                }
            // Flag 1 of Skil_3 lowers gold by 2 for ids above 1, that is the third soldier type
            // onward. The floor below then keeps gold at 0 or more. Example: 5 gold becomes 3, and
            // 1 gold becomes 0.
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_3[1] && ID > 1)
            {
                InitUnit.Gold -= 2;
            }
            if (InitUnit.Gold < 0)
            {
                InitUnit.Gold = 0;
            }
            // Number of skills from the data row; skills added to units later by buildings or the
            // skill tree are not counted.
            InitUnit.skillcout = UnitList.skill.Count;
            return InitUnit;
        }
        else
        {
            return InitUnit;
        }
    }
    /// <summary>
    /// Lighter building lookup that uses the table cost as it stands. It sets no city, no UI sprite
    /// and no skill or difficulty discount. If no row has this id, Gold and Crystal keep their
    /// defaults.
    /// </summary>
    public GameData.IniuBuilding Price(int number)
    {
        GameData.IniuBuilding buildinginfo = new GameData.IniuBuilding();

        buildinginfo.Sprite = Instance.GameSprites.UI.Building[number];
        foreach (var item in CityTybe.BuildingIngo)
        {
            if (item.id == number)
            {
                buildinginfo.Gold = item.gold;
                buildinginfo.Crystal = item.crystal;
                break;
            }
        }
        buildinginfo.Name = LocalizationManager.Get("building_" + number);
        buildinginfo.ID = number;
        return buildinginfo;
    }
}
