/*
 * Builds and tracks everything placed on the isometric grid: terrain tiles, cities, units,
 * banners, dialogue bubbles, buffs, move and attack overlays, fog and attack particles. Each is
 * taken from the object pool, parented under this object, and mostly positioned by scaling grid
 * coordinates by tileSize. Map, UnitZ and CityZ are flat cell lookups indexed by x * mapSize.x +
 * y, so initTestMap must run first to size them and set mapSize. Several lists record spawned
 * tiles by kind, and cities and units share the ID counter. The fresh-game methods build state
 * from templates and GameHelper, while the Read variants rebuild it from the saved Completefile.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridMap : MonoBehaviour
{
    //地图格子
    public Vector3 tileSize; //瓷砖大小
    /// <summary>
    /// Grid dimensions. mapSize.x also serves as the row stride of most flat indexes here; for
    /// example, cell (2,3) on a 10-wide map is slot 2*10+3 = 23.
    /// </summary>
    public Vector3 mapSize; //地图大小
    /// <summary>
    /// Terrain tile per cell, filled by initTestMap and addressed the same way as UnitZ and CityZ.
    /// </summary>
    public Tile[] Map;
    /// <summary>
    /// Unit occupying each cell, or null when empty; both unit creators set it, and occupancy
    /// checks read it.
    /// </summary>
    public Tile[] UnitZ; //角色占用位置
    public Tile[] CityZ; //城池占用位置
    /// <summary>
    /// These lists hold every tile of each kind in creation order, alongside the per-cell lookups
    /// above.
    /// </summary>
    public List<Tile> Unit = new List<Tile>(); //角色列表
    public List<Tile> City = new List<Tile>(); //城池列表
    public List<Tile> Banner = new List<Tile>(); //标杆列表
    public List<Tile> Resources = new List<Tile>(); //资源列表
    /// <summary>
    /// Next number to hand out. initTestCity stores it as the city id and initTestUnit passes it to
    /// GameHelper.Price; each then increments it, so cities and units draw from one sequence.
    /// </summary>
    public int ID = 0; //资源ID
    public List<Tile> Vision = new List<Tile>(); //玩家视野
    public List<Tile> Bubble = new List<Tile>(); //对话框 
    public List<Tile> Skill = new List<Tile>(); //技能格子 

    /// <summary>
    /// Truncates x and y to int before flattening and ignores z; for example, (2.7, 3.2) on a
    /// 10-wide map gives 2*10+3 = 23.
    /// </summary>
    public int Get(Vector3 vector3)
    {
        return (int)vector3.x * (int)mapSize.x + (int)vector3.y;
    }
    public int Get(int x, int y)
    {
        return x * (int)mapSize.x + y;
    }

    //初始化地图
    internal void initTestMap(Vector3 mapSize, Vector3 tileSize)
    {
        // All three lookups get the same size, so one index addresses the terrain, unit and city
        // at a cell.
        Map = new Tile[(int)mapSize.x * (int)mapSize.y * (int)mapSize.z];
        UnitZ = new Tile[(int)mapSize.x * (int)mapSize.y * (int)mapSize.z];
        CityZ = new Tile[(int)mapSize.x * (int)mapSize.y * (int)mapSize.z];

        // mapSize must be stored before the loop, because Get reads this.mapSize to compute each
        // slot.
        this.mapSize = mapSize;
        this.tileSize = tileSize;

        for (int x = 0; x < (int)mapSize.x; x++)
        {
            for (int y = 0; y < (int)mapSize.y; y++)
            {
                for (int z = 0; z < (int)mapSize.z; z++)
                {
                    //instantiate tile object
                    GameObject m = Util_PoolManagerDatabase.GetObject("Prefab/Map", true);
                    m.transform.parent = gameObject.transform;//设置对象的父类
                    Tile tile = m.GetComponent<Tile>();
                    // Terrain starts shown, whereas banners, cities and units start with
                    // Activation(false).
                    tile.MapInfo.Activation(true);//是否隐藏地图
                    tile.TileYybe = GameData.TileYybe.Map;
                    tile.Position = Vector3.Scale(new Vector3(x, y, z), tileSize);//初始化Map位置
                    m.name = "map" + x + y + z;
                    Map[Get(x, y)] = tile;
                    m.SetActive(true);
                }
            }
        }
    }

    //初始化旌旗
    internal void initTestBanner(Vector3 pos, GameData.Banner Banner, int camp)
    {
        // The banner starts hidden, and GameHelper.initBanner fills its info for the camp and
        // banner type. It is tracked only in the Banner list, not in any cell lookup.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/Banner", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        Tile.BannerInfo.Activation(false);
        Tile.TileYybe = GameData.TileYybe.Banner;
        Tile.Position = Vector3.Scale(pos, tileSize);
        GameHelper.Instance.initBanner(Tile.BannerInfo, camp, Banner);

        t.name = "Banner_" + pos.x + pos.y + pos.z;
        this.Banner.Add(Tile);
        t.SetActive(true);
    }

    //初始化城池
    public Vector3 initTestCity(Vector3 pos, GameData.Castle Castle)
    {
        //判断该地形图是否有城池
        Map[(int)(pos.x * mapSize.x + pos.y)].MapInfo.City = true;  //有的话就占用

        // The terrain cell under pos has just been flagged as holding a city; the city tile itself
        // starts hidden.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/City", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        Tile.CityInfo.Activation(false);
        Tile.TileYybe = GameData.TileYybe.City;
        Tile.Position = Vector3.Scale(pos, tileSize);

        GameData.City city = new GameData.City();
        // Picks the owner's template: Player1..Player6 clone CityList[0..5], while NeutralCity and
        // any other value keep the freshly constructed City.
        switch (Castle)
        {
            case GameData.Castle.NeutralCity:
                break;
            case GameData.Castle.Player1:
                city = (GameData.City)GameHelper.Instance.CityTybe.CityList[0].Clone();
                break;
            case GameData.Castle.Player2:
                city = (GameData.City)GameHelper.Instance.CityTybe.CityList[1].Clone();
                break;
            case GameData.Castle.Player3:
                city = (GameData.City)GameHelper.Instance.CityTybe.CityList[2].Clone();
                break;
            case GameData.Castle.Player4:
                city = (GameData.City)GameHelper.Instance.CityTybe.CityList[3].Clone();
                break;
            case GameData.Castle.Player5:
                city = (GameData.City)GameHelper.Instance.CityTybe.CityList[4].Clone();
                break;
            case GameData.Castle.Player6:
                city = (GameData.City)GameHelper.Instance.CityTybe.CityList[5].Clone();
                break;
            default:
                break;
        }

        // Replaces both list fields with new copies, so later edits to this city's buildings
        // change only these lists and not the ones the fields referred to before.
        city.Buildinglist = new List<GameData.Buildinglist>(city.Buildinglist);
        city.Buildings = new List<int>(city.Buildings);
        city.vector = pos;
        // The city takes the current ID, and ID is incremented afterwards, so the next city or
        // unit gets the following number.
        city.id = ID;

        Tile.CityInfo.info = city;
        ID++;
        Tile.CityInfo.SetName();
        Tile.CityInfo.Init(true);
        CityZ[(int)(pos.x * mapSize.x + pos.y)] = Tile;
        City.Add(Tile);
        t.name = "City_" + pos.x + " " + pos.y + pos.z;
        // Player castles (neither NeutralCity nor the enum's default) also get a starting unit on
        // the same cell: non-hero, unit ID 0, grade 0, in the city's camp, created immobile.
        // Creating it advances ID once more.
        if (Castle != GameData.Castle.NeutralCity && Castle != default(GameData.Castle))
        {
            initTestUnit(false, pos, city.Camp, 0, 0, new List<int>(), true);
        }
        t.SetActive(true);
        return t.transform.position;
    }
    //读档城池
    public void ReadinitTestCity(Vector3 pos, GameData.Castle Castle)
    {
        //判断该地形图是否有城池
        Map[(int)(pos.x * mapSize.x + pos.y)].MapInfo.City = true;  //有的话就占用

        // Rebuilds a city from the save with the same placement as initTestCity. Its info is the
        // saved City whose vector equals pos exactly, and no template, ID change or starting unit
        // is involved.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/City", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        Tile.TileYybe = GameData.TileYybe.City;
        Tile.Position = Vector3.Scale(pos, tileSize);

        // Linear search; the first saved city at exactly pos is used.
        for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.City.Length; i++)
        {
            if (GameManager.Instance.Completefile.GameSettings.City[i].vector == pos)
            {
                Tile.CityInfo.info = GameManager.Instance.Completefile.GameSettings.City[i];
                break;
            }
        }
        // The display name is not taken from the save but looked up again from NameId.
        Tile.CityInfo.info.Name = GameHelper.Instance.GetCityName(t.GetComponent<CityInfo>().info.NameId);
        Tile.CityInfo.Activation(false);
        Tile.CityInfo.Init(false);
        Tile.CityInfo.Name.text = Tile.CityInfo.info.Name;

        t.name = "City_" + pos.x + pos.y + pos.z;

        CityZ[(int)(pos.x * mapSize.x + pos.y)] = Tile;
        City.Add(Tile);
        t.SetActive(true);
    }

    //初始单位
    public UnitInfo initTestUnit(bool Hero, Vector3 pos, int camp, int ID, int Grade, List<int> buildings, bool MovingForc)
    {
        // Creates a unit at pos. GameHelper.Price builds its data from the hero flag, camp, unit
        // ID, the shared ID counter, grade and buildings.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/Unit", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        Tile.TileYybe = GameData.TileYybe.Unit;
        Tile.Position = Vector3.Scale(pos, tileSize);
        Tile.UnitInfo.Unit = GameHelper.Instance.Price(Hero, camp, ID, this.ID, Grade, buildings);
        if (t.transform.childCount == 5)
        {
            GameObject.Destroy(t.transform.GetChild(4).gameObject);//销毁战斗UI
        }

        if (Tile.UnitInfo.Unit.AttackMode == GameData.AttackMode.Melee)
        {
            GameObject m_Anim = null;
            if (!Hero)
            {
                // Animations are indexed four per camp, so camp 2 with unit ID 1 picks
                // UnitAINM[4*2+1] = UnitAINM[9].
                m_Anim = GameObject.Instantiate(GameHelper.Instance.GameSprites.Map.UnitAINM[4 * camp + ID], Tile.transform);
                m_Anim.name = "Anim";
            }
            else
            {

            }
            // The animation child is created hidden; heroes and ranged units get no such child
            // here.
            m_Anim?.gameObject.SetActive(false);

        }
        else
        {

        }

        Tile.UnitInfo.Activation(false);
        Tile.UnitInfo.GetName();
        Tile.UnitInfo.Init(true);

        // Units that may not move yet have MovingForc zeroed and get the NoMoving outline. Movable
        // units are outlined only when their camp is the current player's camp and that player is
        // not AI.
        if (!MovingForc)
        {
            t.GetComponent<UnitInfo>().Unit.MovingForc = 0;
            Tile.UnitInfo.Outline(GameData.Outline.NoMoving);
        }
        else
        {
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp == camp &&
                !GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
            {
                Tile.UnitInfo.Outline(GameData.Outline.Initial);//描边
            }
        }
        // Incremented after Price has used this.ID, so the next city or unit receives the next
        // number.
        this.ID++;
        t.name = "Unit_" + t.GetComponent<UnitInfo>().Unit.inteID + t.name;
        Unit.Add(Tile);
        UnitZ[(int)(pos.x * mapSize.x + pos.y)] = Tile;
        // Records the spawn in PoolDestroyObject by appending the position, an action label and
        // the flat cell index to three lists at matching positions.
        Tile.GetComponent<PoolDestroyObject>().GoPos.Add(pos);
        Tile.GetComponent<PoolDestroyObject>().Action.Add("生成");
        Tile.GetComponent<PoolDestroyObject>().PosId.Add((int)(pos.x * mapSize.x + pos.y));

        t.SetActive(true);
        return t.GetComponent<UnitInfo>();
    }

    //读档初始化单位
    public void ReadinitTestUnit(GameData.Unit unit)
    {
        // Restores a saved unit: the saved data object is used directly and its sprites are
        // re-resolved from camp and unit ID. It is registered in Unit and UnitZ, but this.ID and
        // the PoolDestroyObject spawn record are left untouched.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/Unit", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        Tile.TileYybe = GameData.TileYybe.Unit;
        Tile.Position = Vector3.Scale(unit.vector, tileSize);
        Tile.UnitInfo.Unit = unit;

        unit.Sprite = GameHelper.Instance.GameSprites.Map.Unit[unit.Camp].Sprite[unit.ID];
        unit.Arms = GameHelper.Instance.GameSprites.Map.Arms[unit.Camp].Sprite[unit.ID];
        if (Tile.UnitInfo.Unit.AttackMode == GameData.AttackMode.Melee)
        {
            GameObject m_Anim = null;
            // Here the animation depends on UnitType being Soldier, whereas initTestUnit tests the
            // hero flag instead.
            if (unit.UnitType == GameData.UnitType.Soldier)
            {
                m_Anim = GameObject.Instantiate(GameHelper.Instance.GameSprites.Map.UnitAINM[4 * unit.Camp + unit.ID], Tile.transform);
                m_Anim.name = "Anim";
            }
            else
            {

            }
            m_Anim?.gameObject.SetActive(false);
        }
        else
        {

        }
        Tile.UnitInfo.Activation(false);
        Tile.UnitInfo.GetName();
        Tile.UnitInfo.Init(false);
        // The outline comes from the saved unit rather than being recomputed from movement and
        // camp.
        Tile.UnitInfo.Outline(Tile.UnitInfo.Unit.Outline);
        t.name = "Unit_" + Tile.UnitInfo.Unit.inteID;
        Unit.Add(Tile);
        UnitZ[(int)(unit.vector.x * mapSize.x + unit.vector.y)] = Tile;
        t.SetActive(true);
    }

    //读档初始对话框
    public void ReadinitBubble(GameData.BubbleInfoArchive bubbleInfoArchive)
    {
        // Saved bubble vectors carry the (+1, +0.5) offset that initBubble adds to the cell, and
        // subtracting it recovers the cell. For example, saved (4, 3.5) gives cell (3, 3), so the
        // terrain tile and any unit at index 3*mapSize.x+3 are linked.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/Bubble", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        Tile.TileYybe = GameData.TileYybe.Bubble;
        Tile.Position = Vector3.Scale(new Vector3(bubbleInfoArchive.vector.x, bubbleInfoArchive.vector.y, bubbleInfoArchive.vector.z), tileSize);
        Tile.BubbleInfo.Tile = Map[(int)(bubbleInfoArchive.vector.x - 1) * (int)mapSize.x + (int)(bubbleInfoArchive.vector.y - 0.5f)];
        Tile.BubbleInfo.Unit = UnitZ[(int)(bubbleInfoArchive.vector.x - 1) * (int)mapSize.x + (int)(bubbleInfoArchive.vector.y - 0.5f)];
        t.name = "BubbleInfo" + (bubbleInfoArchive.vector.x - 1) + " " + (bubbleInfoArchive.vector.y - 0.5f);

        Tile.BubbleInfo.bubble = bubbleInfoArchive.tybe;
        // Tribe, other and Remains use Map.Bubble[0], [1] and [2]; any other kind keeps the pooled
        // sprite.
        switch (bubbleInfoArchive.tybe)
        {
            case GameData.Bubble.Tribe:
                t.GetComponent<SpriteRenderer>().sprite = GameHelper.Instance.GameSprites.Map.Bubble[0];
                break;
            case GameData.Bubble.other:
                t.GetComponent<SpriteRenderer>().sprite = GameHelper.Instance.GameSprites.Map.Bubble[1];
                break;
            case GameData.Bubble.Remains:
                t.GetComponent<SpriteRenderer>().sprite = GameHelper.Instance.GameSprites.Map.Bubble[2];
                break;
            default:
                break;
        }
        // Visibility is restored from the saved activation flag.
        Tile.BubbleInfo.Activation(bubbleInfoArchive.activation);
        t.SetActive(true);
        Bubble.Add(Tile);
    }

    //最开始初始化Bubble
    public void initBubble(Vector3 pos, GameData.Bubble bubble, Tile Unit, bool visible)
    {
        // Places the bubble one cell along x and half a cell along y from pos. It is linked to the
        // terrain tile at pos and to the given unit, but entered in no cell lookup.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/Bubble", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        // IsoObject is on only while Position is assigned and is turned off before the local z is
        // lowered by 10, so that z shift is made with the component off.
        t.GetComponent<IsoObject>().enabled = true;
        Tile.TileYybe = GameData.TileYybe.Bubble;
        Tile.Position = Vector3.Scale(new Vector3(pos.x + 1, pos.y + 0.5f, pos.z), tileSize);
        t.GetComponent<IsoObject>().enabled = false;
        t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, t.transform.localPosition.z - 10);
        Tile.BubbleInfo.Tile = Map[(int)pos.x * (int)mapSize.x + (int)pos.y];
        Tile.BubbleInfo.Unit = Unit;
        Tile.BubbleInfo.Activation(visible);
        t.name = "BubbleInfo" + pos.x + " " + pos.y + t.name;

        Tile.BubbleInfo.bubble = bubble;
        switch (bubble)
        {
            case GameData.Bubble.Tribe:
                Tile.BubbleInfo.SpriteRenderer.sprite = GameHelper.Instance.GameSprites.Map.Bubble[0];
                break;
            case GameData.Bubble.other:
                Tile.BubbleInfo.SpriteRenderer.sprite = GameHelper.Instance.GameSprites.Map.Bubble[1];
                break;
            case GameData.Bubble.Remains:
                Tile.BubbleInfo.SpriteRenderer.sprite = GameHelper.Instance.GameSprites.Map.Bubble[2];
                break;
            default:
                break;
        }
        t.SetActive(true);
        Bubble.Add(Tile);
    }

    //初始化范围影响
    public void initTestAttack(Vector3 pos, GameData.MapCamp MapCamp)
    {
        // Relation overlay: Own, Neutral and Enemies use Selected[0], [1] and [2]. It goes into
        // Vision, the same list that holds the move and attack overlays.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/Display", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        Tile.TileYybe = GameData.TileYybe.Display;
        Tile.Position = Vector3.Scale(pos, tileSize);
        t.name = "Attack" + pos.x + " " + pos.y;
        switch (MapCamp)
        {
            case GameData.MapCamp.Own:
                t.GetComponent<SpriteRenderer>().sprite = GameHelper.Instance.GameSprites.Map.Selected[0];
                break;
            case GameData.MapCamp.Neutral:
                t.GetComponent<SpriteRenderer>().sprite = GameHelper.Instance.GameSprites.Map.Selected[1];
                break;
            case GameData.MapCamp.Enemies:
                t.GetComponent<SpriteRenderer>().sprite = GameHelper.Instance.GameSprites.Map.Selected[2];
                break;
            default:
                break;
        }
        Vision.Add(Tile);
        t.SetActive(true);
    }

    //设置Buff
    public GameObject initBuff(int hp, Vector3 vector3, GameData.Buff buff)
    {
        // Creates a buff effect at vector3 and keeps it only if the relevant viewer can see that
        // cell; otherwise it is returned to the pool at once.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/Buff", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        Tile.TileYybe = GameData.TileYybe.Buff;
        Tile.Position = Vector3.Scale(vector3, tileSize);
        Tile.BuffInfo.init();
        Tile.BuffInfo.Buff = buff;
        bool visible = false;
        // In single-player games this walks forward from the current player, wrapping, to the next
        // non-AI player, and shows the buff if that player's fog value at the cell is 1. For
        // example, with players 0 human, 1 AI and 2 AI and Player = 1: index 2 is AI, index 0 is
        // human, so player 0's fog decides.
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {

            int player = GameManager.Instance.Completefile.Player;
            bool isAI = false;
            do
            {
                player = (player + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (!GameManager.Instance.Completefile.Playeinfo[player].AI)
                {
                    isAI = false;
                }
                else
                {
                    isAI = true;
                }
            } while (isAI);

            if (GameManager.Instance.Completefile.Playeinfo[player].Fog[(int)vector3.x, (int)vector3.y] == 1)
            {
                visible = true;
            }
        }
        else
        {

            // Otherwise a human current player sees every buff. During an AI turn only CityRiot
            // and BeAttacked show, and only where that AI's fog value is 1.
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
            {
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)vector3.x, (int)vector3.y] == 1)
                {
                    if (buff == GameData.Buff.CityRiot || buff == GameData.Buff.BeAttacked)
                    {
                        visible = true;
                    }
                }
            }
            else
            {
                visible = true;
            }
        }
        t.SetActive(true);

        if (visible)
        {
            // Restore and BeAttacked are set up with hp; the other listed kinds just switch on
            // their child object. Any unlisted Buff still marks the tile active.
            switch (buff)
            {
                case GameData.Buff.Restore:
                    Tile.BuffInfo.SetBuffRestore(vector3, hp);
                    break;
                case GameData.Buff.BeAttacked:
                    Tile.BuffInfo.SetBuffBeAttacked(vector3, hp);
                    break;
                case GameData.Buff.Occupied:
                    Tile.BuffInfo.Occupied.gameObject.SetActive(true);
                    break;
                case GameData.Buff.CityRiot:
                    Tile.BuffInfo.CityRiot.gameObject.SetActive(true);
                    break;
                case GameData.Buff.CityUP:
                    Tile.BuffInfo.CityUp.gameObject.SetActive(true);
                    break;
                case GameData.Buff.UnitUp:
                    Tile.BuffInfo.UnitUp.gameObject.SetActive(true);
                    break;
            }
            Tile.Activation = true;
        }
        else
        {
            // Hidden buffs are released to the pool with zero delay, yet the same object is still
            // returned to the caller.
            t.GetComponent<PoolDestroyObject>().DestroyObject(false, 0f);
        }
        return t;
    }

    //初始化攻击范围显示
    public void initTestAttack(Vector3 pos, int Type, Vector3 vector, int layer, int mobile, int AttackMobile)
    {

        // Move and attack overlay: layer sets which colliders take input, and Type sets the
        // marker's look and role.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/Attack", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        Tile.TileYybe = GameData.TileYybe.Attack;
        Tile.Position = Vector3.Scale(pos, tileSize);

        t.name = "Attack" + pos.x + " " + pos.y;
        Tile.AttackInfo.mobile = mobile;
        // Only layer 3 sets Send. Layer 2 enables the overlay collider and disables the terrain's,
        // and layer 1 leaves the overlay unclickable.
        switch (layer)
        {
            //当前单位
            case 1:
                Tile.AttackInfo.Send = false;
                t.GetComponent<PolygonCollider2D>().enabled = false;
                break;
            //移动/其它占用的位置    
            case 2:
                Tile.AttackInfo.Send = false;
                t.GetComponent<PolygonCollider2D>().enabled = true;
                Map[(int)pos.x * (int)mapSize.x + (int)pos.y].GetComponent<PolygonCollider2D>().enabled = false;
                break;
            //攻击的位置
            case 3:
                t.GetComponent<PolygonCollider2D>().enabled = true;
                Tile.AttackInfo.Send = true;
                break;
            default:
                break;
        }
        // Type 1 is an action marker (Selected[3]), drawn on the Unit sorting layer for the unit's
        // own cell and on Display otherwise. Type 2 is an occupied marker (Selected[4]). Type 3 is
        // an attack marker (Selected[5]) that also stores the target position and its mobility
        // value.
        switch (Type)
        {
            case 1:
                Tile.AttackInfo.sprite.sprite = GameHelper.Instance.GameSprites.Map.Selected[3];
                Tile.AttackInfo.AttackInfoTyle = GameData.AttackInfoTyle.Action;
                if (layer == 1)
                {
                    Tile.AttackInfo.sprite.sortingLayerName = "Unit";
                    Tile.AttackInfo.sprite.sortingOrder = 0;
                }
                else
                {
                    Tile.AttackInfo.sprite.sortingLayerName = "Display";
                    Tile.AttackInfo.sprite.sortingOrder = 0;
                }
                break;
            case 2:
                Tile.AttackInfo.sprite.sprite = GameHelper.Instance.GameSprites.Map.Selected[4];
                Tile.AttackInfo.AttackInfoTyle = GameData.AttackInfoTyle.Occupied;
                Tile.AttackInfo.sprite.sortingLayerName = "Display";
                Tile.AttackInfo.sprite.sortingOrder = 0;
                break;
            case 3:
                Tile.AttackInfo.sprite.sprite = GameHelper.Instance.GameSprites.Map.Selected[5];
                Tile.AttackInfo.AttackInfoTyle = GameData.AttackInfoTyle.Attack;
                Tile.AttackInfo.AttackPos = vector;
                Tile.AttackInfo.AttackPosmobile = AttackMobile;
                Tile.AttackInfo.sprite.sortingLayerName = "Display";
                Tile.AttackInfo.sprite.sortingOrder = 0;
                break;
            default:
                break;
        }
        // Whatever the layer, the colliders of the terrain and any city under the overlay are
        // turned off, and so is the unit's unless this is its own cell (layer 1).
        Map[(int)pos.x * (int)mapSize.x + (int)pos.y].GetComponent<PolygonCollider2D>().enabled = false;
        if (CityZ[(int)pos.x * (int)mapSize.x + (int)pos.y] != null)
        {
            CityZ[(int)pos.x * (int)mapSize.x + (int)pos.y].GetComponent<PolygonCollider2D>().enabled = false;
        }
        if (UnitZ[(int)pos.x * (int)mapSize.x + (int)pos.y] != null)
        {
            if (layer != 1)
                UnitZ[(int)pos.x * (int)mapSize.x + (int)pos.y].GetComponent<PolygonCollider2D>().enabled = false;
        }
        Vision.Add(Tile);
        t.SetActive(true);

    }

    //设置雾动态
    public void initTestFog(Vector3 pos)
    {
        // Fog tile whose Clouds animation runs at a tenth of MobileAttack.instance.speed; it is
        // recorded in no list or lookup.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/Fog", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        Tile Tile = t.GetComponent<Tile>();
        Tile.Position = Vector3.Scale(pos, tileSize);
        Tile.name = "Fog" + pos.x + " " + pos.y;
        Tile.GetComponent<Animation>()["Clouds"].speed = MobileAttack.instance.speed / 10;
        t.SetActive(true);
    }

    //施放噬元魔，设置施放位置，需要是空地才可以施放，没有可施放的话就不用施放了
    public void SpawnRiotGhosts(Vector3 vector3)
    {
        Debug.Log(vector3);
        // Collects free land cells among the up to eight neighbours of vector3. Skipped are the
        // centre, cells outside 0..width-1 on either axis, and cells whose MapWaterAndland value
        // is 1; cells holding a unit are only counted in occupied.
        List<Vector2> AddressList = new List<Vector2>();
        int occupied = 0;
        for (int x = (int)vector3.x - 1; x <= vector3.x + 1; x++)
        {
            for (int y = (int)vector3.y - 1; y <= vector3.y + 1; y++)
            {
                if (x >= 0 && x < MapGenerator.Instance.width && y >= 0 && y < MapGenerator.Instance.width && (x != vector3.x || y != vector3.y))
                {
                    if (GameManager.Instance.Completefile.GameSettings.MapWaterAndland[x, y] != 1)
                    {
                        if (UnitZ[x * (int)mapSize.x + y] != null)
                        {
                            occupied++;
                        }
                        else
                        {
                            AddressList.Add(new Vector3(x, y));
                        }
                    }
                }
            }
        }

        Debug.Log(AddressList.Count);
        // With more than two candidates, random removals leave exactly two, so 5 free cells lose
        // 3. Exactly two means both are used, one means a single ghost, and none means nothing is
        // spawned.
        if (AddressList.Count >= 2)
        {
            if (AddressList.Count != 2)
            {
                for (int i = AddressList.Count; i > 2; i--)
                {
                    AddressList.RemoveAt(UnityEngine.Random.Range(0, AddressList.Count));
                }
            }

            for (int i = 0; i < 2; i++)
            {
                // Each ghost is an immobile non-hero of the ghost camp with unit ID 0, made
                // visible at once only if the city tile at vector3 is active.
                UnitInfo unitInfo = initTestUnit(false, AddressList[i], (int)Camps.ghost, 0, 0, new List<int>(), false);
                if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)].Activation == true)
                {
                    unitInfo.Activation(true);
                }
                // On terrain of another camp a hidden bubble is added by resource point:
                // MagicalRelics gives Remains, Tribe gives Tribe, no resource gives other only if
                // a city tile has the same Position, and any other resource gives other.
                if (MapGenerator.Instance.GridMap.Map[(int)unitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)unitInfo.Tile.Position.y].MapInfo.Camp != unitInfo.Unit.Camp)
                {
                    switch (MapGenerator.Instance.GridMap.Map[(int)unitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)unitInfo.Tile.Position.y].MapInfo.ResourcePoint)
                    {
                        case GameData.ResourcePoint.MagicalRelics:
                            MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.Remains, unitInfo.Tile, false);
                            break;
                        case GameData.ResourcePoint.Tribe:
                            MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.Tribe, unitInfo.Tile, false);
                            break;
                        case GameData.ResourcePoint.DoesNotExist:
                            if (MapGenerator.Instance.GridMap.Map[(int)unitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)unitInfo.Tile.Position.y].MapInfo.City)
                            {
                                foreach (Tile item in MapGenerator.Instance.GridMap.City)
                                {
                                    if (item.Position == unitInfo.Tile.Position)
                                    {
                                        MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.other, unitInfo.Tile, false);
                                    }
                                }
                            }
                            break;
                        default:
                            MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.other, unitInfo.Tile, false);
                            break;
                    }
                }
            }
        }
        else
        {
            if (AddressList.Count == 1)
            {
                // Same placement, visibility and bubble rules as the two-ghost branch, applied to
                // the single free cell.
                UnitInfo unitInfo = initTestUnit(false, AddressList[0], (int)Camps.ghost, 0, 0, new List<int>(), false);
                if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)].Activation == true)
                {
                    unitInfo.Activation(true);
                }
                if (MapGenerator.Instance.GridMap.Map[(int)unitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)unitInfo.Tile.Position.y].MapInfo.Camp != unitInfo.Unit.Camp)
                {
                    switch (MapGenerator.Instance.GridMap.Map[(int)unitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)unitInfo.Tile.Position.y].MapInfo.ResourcePoint)
                    {
                        case GameData.ResourcePoint.MagicalRelics:
                            MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.Remains, unitInfo.Tile, false);
                            break;
                        case GameData.ResourcePoint.Tribe:
                            MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.Tribe, unitInfo.Tile, false);
                            break;
                        case GameData.ResourcePoint.DoesNotExist:
                            if (MapGenerator.Instance.GridMap.Map[(int)unitInfo.Tile.Position.x * MapGenerator.Instance.width + (int)unitInfo.Tile.Position.y].MapInfo.City)
                            {
                                foreach (Tile item in MapGenerator.Instance.GridMap.City)
                                {
                                    if (item.Position == unitInfo.Tile.Position)
                                    {
                                        MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.other, unitInfo.Tile, false);
                                    }
                                }
                            }
                            break;
                        default:
                            MapGenerator.Instance.GridMap.initBubble(unitInfo.Tile.Position, GameData.Bubble.other, unitInfo.Tile, false);
                            break;
                    }
                }
            }
        }
    }

    //攻击范围显示
    public Tile initAttackParticles(GameData.UnitType UnitType, Vector3 pos, Vector3 ToPos, int camp, int id)
    {
        // The flip uses the angle between the raw positions, while the Z rotation uses the angle
        // recomputed after both z values are set to 0.
        GameObject t = Util_PoolManagerDatabase.GetObject("Prefab/AttackParticles", true);
        t.transform.parent = gameObject.transform;//设置对象的父类
        if (MobileAttack.instance.Angle(pos, ToPos) >= 0)
        {
            t.GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            t.GetComponent<SpriteRenderer>().flipX = false;
        }
        pos = new Vector3(pos.x, pos.y, 0);
        ToPos = new Vector3(ToPos.x, ToPos.y, 0);
        t.transform.eulerAngles = new Vector3(0, 0, MobileAttack.instance.Angle(pos, ToPos));
        // Only soldiers get a sprite, indexed four per camp as UnitAttackParticles[camp*4+id].
        // Unlike the other creators, this sets no Position and records the tile nowhere.
        if (UnitType == GameData.UnitType.Soldier)
        {
            t.GetComponent<SpriteRenderer>().sprite = GameHelper.Instance.GameSprites.Map.UnitAttackParticles[camp * 4 + id];
        }
        else
        {

        }
        t.SetActive(true);
        return t.GetComponent<Tile>();
    }

    //当前位置是否有该玩家
    public bool GetUnitZ(int camp, Vector3 vector3)
    {
        // True only when a unit occupies the cell and its camp equals camp; an empty cell gives
        // false.
        if (UnitZ[(int)vector3.x * (int)mapSize.x + (int)vector3.y] != null)
        {
            if (UnitZ[(int)vector3.x * (int)mapSize.x + (int)vector3.y].UnitInfo.Unit.Camp == camp)
            {
                return true;
            }
        }

        return false;
    }
}
