using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TinyTeam.UI;
using UnityEngine;

public class MobileAttack : MonoBehaviour
{
    public GameData.OccupationResourcePoint[] OccupationResourcePoints = new GameData.OccupationResourcePoint[4];
    public static MobileAttack instance;
    public float speed = 10;
    public float tmp_Attackspeed = 3;
    public float tmp_AttackParticlesspeed = 1;
    private bool UpMobile = false;
    private bool Reverse = false;
    private bool tmp_have_pos = false;
    private Vector2 go = new Vector2();
    private Vector2 to = new Vector2();
    private List<Vector2> tmp_pos = new List<Vector2>();
    private Tile tmp_GoTile;
    private Vector3 tmp_GoPos = new Vector3();
    private int[,] tmp_Fog;
    private bool tmp_AI = false;
    private bool tmp_Player = false;
    public bool UpAttack = false;
    public bool UpAttackParticles = false;
    public GameData.UnitSpeed unitSpeed;
    private bool Distance;
    public Vector3 Unit_Pos_Go = new Vector3();
    public Vector3 Unit_Attack_Pos = new Vector3();
    public Vector3 Unit_New_Attack_Pos = new Vector3();
    public GameData.AttackBcke AttackBcke;
    public void Awake()
    {
        instance = this;
    }
    public void Slope(Vector3 gopos, Vector3 topos)
    {
        if (gopos.x < topos.x)
        {
            go = new Vector2(gopos.x, gopos.y);
            to = new Vector2(topos.x, topos.y);
        }
        else
        {
            to = new Vector2(gopos.x, gopos.y);
            go = new Vector2(topos.x, topos.y);
        }
        tmp_pos.Clear();
        tmp_pos.Add(go);
        tmp_pos.Add(to);
        double y = (((int)go.y) - ((int)to.y)) / (double)(((int)go.x) - ((int)to.x));
        for (int i = ((int)go.x) + 1; i < ((int)to.x); i++)
        {
            double x = (y * (i - ((int)go.x)) + ((int)go.y));
            if (i > 0 && i < MapGenerator.Instance.width)
            {
                if (((int)x) > 0 && ((int)x) < MapGenerator.Instance.width)
                {
                    tmp_pos.Add(new Vector2(i, (int)x));
                }
            }
        }
        tmp_pos.Sort(delegate (Vector2 student1, Vector2 student2)
        {
            return student1.x < student2.x ? -1 : 1;
        });
    }
    public void Speed(GameData.UnitSpeed unitSpeed)
    {
        this.unitSpeed = unitSpeed;
        switch (unitSpeed)
        {
            case GameData.UnitSpeed.Normal:
                speed = 8;
                break;
            case GameData.UnitSpeed.ExtremelyFast:
                speed = 500;
                break;
            case GameData.UnitSpeed.Ccelerate:
                speed = 16;
                break;
        }
    }
    public IEnumerator UnitGoto(Tile tile, Vector3 pos)
    {
        Slope(tile.Position, pos);
        this.tmp_GoTile = tile;
        this.tmp_GoPos = pos;
        this.tmp_AI = false;
        int tmp_isPlayer = GameManager.Instance.Completefile.Player;
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(tile.UnitInfo.Unit.Camp)].AI)
        {
            this.tmp_AI = true;
            bool ai = false;
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
            {
                do
                {
                    tmp_isPlayer = (tmp_isPlayer + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                    if (GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].AI)
                    {
                        ai = true;
                    }
                    else
                    {
                        ai = false;
                        this.tmp_Fog = GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].Fog;
                    }
                } while (ai);
            }
            else if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
            {
                this.tmp_Fog = new int[MapGenerator.Instance.width, MapGenerator.Instance.height];
            }
            else
            {
                this.tmp_Fog = GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog;
            }
        }
        else
        {
            if (tile.UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
            {
                this.tmp_Player = true;
            }
            else
            {
                this.tmp_Player = false;
            }
        }
        this.UpMobile = true;
        yield return new WaitUntil(() => this.UpMobile == false);
    }
    public IEnumerator UnitAttackGoto(Tile AttackUnit, Vector3 vector3, float speed)
    {
        this.Slope(AttackUnit.Position, vector3);
        this.tmp_GoTile = AttackUnit;
        this.tmp_GoPos = vector3;
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            int tmp_isPlayer = GameManager.Instance.Completefile.Player;
            this.tmp_AI = true;
            bool ai = false;
            do
            {
                tmp_isPlayer = (tmp_isPlayer + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].AI)
                {
                    ai = true;
                }
                else
                {
                    ai = false;
                    this.tmp_Fog = GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].Fog;
                }
            } while (ai);
        }
        else
        {
            this.tmp_Fog = new int[MapGenerator.Instance.width, MapGenerator.Instance.height];
        }
        this.UpAttack = true;

        yield return new WaitUntil(() => this.UpAttack == false);
    }
    public IEnumerator UnitAttackParticles(Tile AttackUnit, Vector3 vector3)
    {
        this.Slope(AttackUnit.Position, vector3);
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            int tmp_isPlayer = GameManager.Instance.Completefile.Player;
            this.tmp_AI = true;
            bool ai = false;
            do
            {
                tmp_isPlayer = (tmp_isPlayer + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].AI)
                {
                    ai = true;
                }
                else
                {
                    ai = false;
                    this.tmp_Fog = GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].Fog;
                }
            } while (ai);
        }
        else
        {
            this.tmp_Fog = new int[MapGenerator.Instance.width, MapGenerator.Instance.height];
        }
        foreach (var item in tmp_pos)
        {
            Debug.Log(item);
        }
        this.tmp_GoTile = AttackUnit;
        this.tmp_GoPos = vector3;
        this.UpAttackParticles = true;

        yield return new WaitUntil(() => this.UpAttackParticles == false);
        Debug.Log(UpAttackParticles);
    }
    private void Update()
    {
        if (UpMobile)
        {
            if (tmp_AI)
            {
                for (int i = 0; i < tmp_pos.Count; i++)
                {
                    if (new Vector2(Mathf.Round(this.tmp_GoTile.Position.x), Mathf.Round(this.tmp_GoTile.Position.y)) == tmp_pos[i])
                    {
                        if (this.tmp_Fog[(int)tmp_pos[i].x, (int)tmp_pos[i].y] == 1)
                        {
                            Speed(GameData.UnitSpeed.Ccelerate);
                            if (!this.tmp_GoTile.Activation)
                            {
                                this.tmp_GoTile.UnitInfo.Activation(true);
                            }
                            tmp_pos.RemoveAt(i);
                        }
                        else
                        {
                            Speed(GameData.UnitSpeed.ExtremelyFast);
                            if (this.tmp_GoTile.Activation)
                            {
                                this.tmp_GoTile.UnitInfo.Activation(false);
                            }
                            tmp_pos.RemoveAt(i);
                        }
                        break;
                    }
                }
                this.tmp_GoTile.Position = Vector3.MoveTowards(this.tmp_GoTile.Position, this.tmp_GoPos, Time.deltaTime * speed);
            }
            else
            {
                if (this.tmp_Player)
                {
                    Speed(GameData.UnitSpeed.Normal);
                }
                else
                {
                    tmp_have_pos = false;
                    for (int i = 0; i < tmp_pos.Count; i++)
                    {
                        if (new Vector2((int)this.tmp_GoTile.Position.x, (int)this.tmp_GoTile.Position.y) == tmp_pos[i])
                        {
                            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)tmp_pos[i].x, (int)tmp_pos[i].y] == 1)
                            {
                                tmp_have_pos = true;
                                break;
                            }
                        }
                    }
                    if (tmp_have_pos)
                    {
                        Speed(GameData.UnitSpeed.Ccelerate);
                    }
                    else
                    {
                        Speed(GameData.UnitSpeed.ExtremelyFast);
                    }
                }
                for (int i = 0; i < tmp_pos.Count; i++)
                {
                    if (new Vector2((int)this.tmp_GoTile.Position.x, (int)this.tmp_GoTile.Position.y) == tmp_pos[i])
                    {
                        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Fog[(int)tmp_pos[i].x, (int)tmp_pos[i].y] == 1)
                        {
                            if (!this.tmp_GoTile.Activation)
                            {
                                this.tmp_GoTile.UnitInfo.Activation(true);
                            }
                            tmp_pos.RemoveAt(i);
                        }
                        else
                        {
                            if (this.tmp_GoTile.Activation)
                            {
                                this.tmp_GoTile.UnitInfo.Activation(false);
                            }
                            tmp_pos.RemoveAt(i);
                        }
                        break;
                    }
                }
                this.tmp_GoTile.Position = Vector3.MoveTowards(this.tmp_GoTile.Position, this.tmp_GoPos, Time.deltaTime * speed);
            }
            if (this.tmp_GoTile.Position == this.tmp_GoPos)
            {
                UpMobile = false;
            }
        }
        if (UpAttack)
        {
            for (int i = 0; i < tmp_pos.Count; i++)
            {
                if (new Vector2((int)this.tmp_GoTile.Position.x, (int)this.tmp_GoTile.Position.y) == tmp_pos[i])
                {
                    if (this.tmp_Fog[(int)tmp_pos[i].x, (int)tmp_pos[i].y] == 1)
                    {
                        if (!this.tmp_GoTile.Activation)
                        {
                            this.tmp_GoTile.UnitInfo.Activation(true);
                        }
                        tmp_pos.RemoveAt(i);
                    }
                    else
                    {
                        if (this.tmp_GoTile.Activation)
                        {
                            this.tmp_GoTile.UnitInfo.Activation(false);
                        }
                        tmp_pos.RemoveAt(i);
                    }
                    break;
                }
            }
            this.tmp_GoTile.Position = Vector3.MoveTowards(this.tmp_GoTile.Position, this.tmp_GoPos, Time.deltaTime * speed / tmp_Attackspeed);
            if (this.tmp_GoTile.Position == this.tmp_GoPos)
            {
                UpAttack = false;
            }
        }
        if (UpAttackParticles)
        {
            for (int i = 0; i < tmp_pos.Count; i++)
            {
                if (new Vector2((int)this.tmp_GoTile.Position.x, (int)this.tmp_GoTile.Position.y) == tmp_pos[i])
                {
                    if (this.tmp_Fog[(int)tmp_pos[i].x, (int)tmp_pos[i].y] == 1)
                    {
                        if (!this.tmp_GoTile.AttackParticlesInfo.SpriteRenderer.enabled)
                        {
                            this.tmp_GoTile.AttackParticlesInfo.SpriteRenderer.enabled = true;
                        }
                        tmp_pos.RemoveAt(i);
                    }
                    else
                    {
                        if (this.tmp_GoTile.AttackParticlesInfo.SpriteRenderer.enabled)
                        {
                            this.tmp_GoTile.AttackParticlesInfo.SpriteRenderer.enabled = false;
                        }
                        tmp_pos.RemoveAt(i);
                    }
                    break;
                }
            }
            this.tmp_GoTile.Position = Vector3.MoveTowards(this.tmp_GoTile.Position, this.tmp_GoPos, Time.deltaTime * speed / tmp_AttackParticlesspeed);
            if (this.tmp_GoTile.Position == this.tmp_GoPos)
            {
                UpAttackParticles = false;
            }
        }
    }
    public void BubbleBubble(Tile Tile)
    {
        for (int i = 0; i < MapGenerator.Instance.GridMap.Bubble.Count; i++)
        {
            if (MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit.Position == Tile.Position)
            {
                MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Activation(false);
                break;
            }
        }
    }
    public void PreAction(Tile Tile)
    {
        for (int i = 0; i < MapGenerator.Instance.GridMap.Bubble.Count; i++)
        {
            if (MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit.Position == Tile.Position)
            {
                MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Tile = null;
                MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit = null;
                MapGenerator.Instance.GridMap.Bubble[i].name = "null";
                MapGenerator.Instance.GridMap.Bubble[i].GetComponent<PoolDestroyObject>().DestroyObject(false, 0);
                MapGenerator.Instance.GridMap.Bubble.RemoveAt(i);
                break;
            }
        }
    }
    public float Angle(Vector3 TMP_StartingPoint, Vector3 TMP_EndPoint)
    {
        Vector2 departure = new Vector2(TMP_StartingPoint.x, TMP_StartingPoint.y);
        Vector2 TMP_End = new Vector2(TMP_EndPoint.x, TMP_EndPoint.y);
        Vector2 fx = new Vector2(0.0f, 0.0f) - departure;
        Vector2 attackDir = TMP_End + fx;
        return VectorAngle(new Vector2(0f, 1), attackDir) * -1;
    }
    float VectorAngle(Vector2 from, Vector2 to)
    {
        float angle;
        Vector3 cross = Vector3.Cross(from, to);
        angle = Vector2.Angle(from, to);
        return cross.z > 0 ? -angle : angle;
    }
    
    public void RestoreCollision(Vector3 vector3)
    {
        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)] != null)
        {
            MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)].CityInfo.PolygonCollider2D.enabled = true;
        }
        else
        {
            MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(vector3)].MapInfo.PolygonCollider2D.enabled = true;
        }
    }
    public void CloseCollision(Vector3 vector3)
    {
        if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)] != null)
        {
            MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)].CityInfo.PolygonCollider2D.enabled = false;
        }
        else
        {
            MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(vector3)].MapInfo.PolygonCollider2D.enabled = false;
        }
    }
    internal IEnumerator GoPos(Vector3 position, Tile tile, int mobile)
    {
        instance.PreAction(tile);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            MapGenerator.Instance.resetVision();
            CameraController.Instance.UseMode = true;
            if (tile.UnitInfo.Unit.Outline == GameData.Outline.Close)
            {
                tile.UnitInfo.Outline(GameData.Outline.Close);
            }
        }
        if (Angle(tile.Position, position) >= 0)
        {
            tile.UnitInfo.SRFile(true);
        }
        else
        {
            tile.UnitInfo.SRFile(false);
        }
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] = null;
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(position)] = tile;
        RestoreCollision(tile.Position);
        yield return StartCoroutine(UnitGoto(tile, position));
        tile.Position = position;
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(tile.UnitInfo.Unit.Camp)].AI)
        {
            AudioManager.Instance.PlayNewSound("gopos", false, false);
        }
        tile.GetComponent<PoolDestroyObject>().GoPos.Add(tile.Position);
        tile.GetComponent<PoolDestroyObject>().Action.Add("移动");
        tile.GetComponent<PoolDestroyObject>().PosId.Add(MapGenerator.Instance.GridMap.Get(tile.Position));
        CloseCollision(position);
        tile.UnitInfo.MovinForc(mobile);
        MapGenerator.Instance.ResetFog(position, tile.UnitInfo.Unit.Camp);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = false;
            if (tile.UnitInfo.Unit.MovingForc > 0)
            {
                TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
            }
            else
            {
                TTUIPage.ClosePage<UIGameUnitPage>();
                TTUIPage.ShowPage<UIGameMenuPage>();
            }
        }
    }
    internal IEnumerator GoSend(Vector3 position, Tile tile, int mobile)
    {
        instance.PreAction(tile);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = true;
            if (tile.UnitInfo.Unit.Outline == GameData.Outline.Close)
            {
                tile.UnitInfo.Outline(GameData.Outline.Close);
            }
        }
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] = null;
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(position)] = tile;
        tile.Position = position;
        tile.UnitInfo.MovinForc(mobile);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = false;
            if (tile.UnitInfo.Unit.MovingForc > 0)
            {
                TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
            }
            else
            {
                TTUIPage.ClosePage<UIGameUnitPage>();
                TTUIPage.ShowPage<UIGameMenuPage>();
            }
        }
        yield return 0;
    }
    internal IEnumerator GoOccupation(Vector3 position, Tile tile, int mobile)
    {
        instance.PreAction(tile);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = true;
            MapGenerator.Instance.resetVision();
        }
        if (Angle(tile.Position, position) >= 0)
        {
            tile.UnitInfo.SRFile(true);
        }
        else
        {
            tile.UnitInfo.SRFile(false);
        }
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] = null;
        MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(position)] = tile;
        RestoreCollision(tile.Position);
        yield return StartCoroutine(UnitGoto(tile, position));
        tile.Position = position;
        tile.UnitInfo.MovinForc(mobile);
        CloseCollision(position);
        MapGenerator.Instance.ResetFog(position, tile.UnitInfo.Unit.Camp);
        AddResource(position, tile);
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = false;
        }
        tile.GetComponent<PoolDestroyObject>().GoPos.Add(position);
        tile.GetComponent<PoolDestroyObject>().Action.Add("占领位置");
        tile.GetComponent<PoolDestroyObject>().PosId.Add(MapGenerator.Instance.GridMap.Get(position));
    }
    public void AddResource(Vector3 vector3, Tile tile)
    {
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp != MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.Camp)
        {
            bool x = false;
            if (tile.UnitInfo.Unit.MovingForc >= 1 && !GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
            {
                x = true;
            }

            switch (MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.ResourcePoint)
            {
                case GameData.ResourcePoint.MagicalRelics:
                    MapGenerator.Instance.GridMap.initBubble(vector3, GameData.Bubble.Remains, tile, x);
                    break;
                case GameData.ResourcePoint.Tribe:
                    MapGenerator.Instance.GridMap.initBubble(vector3, GameData.Bubble.Tribe, tile, x);
                    break;
                case GameData.ResourcePoint.DoesNotExist:
                    if (MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.City)
                    {
                        foreach (var item in MapGenerator.Instance.GridMap.City)
                        {
                            if (item.Position == vector3)
                            {
                                MapGenerator.Instance.GridMap.initBubble(vector3, GameData.Bubble.other, tile, x);
                            }
                        }
                    }
                    break;
                default:
                    MapGenerator.Instance.GridMap.initBubble(vector3, GameData.Bubble.other, tile, x);
                    break;
            }
        }

        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = false;
            if (tile.UnitInfo.Unit.MovingForc > 0)
            {
                TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
            }
            else
            {
                TTUIPage.ClosePage<UIGameUnitPage>();
                TTUIPage.ShowPage<UIGameMenuPage>();
            }
        }

    }


    public void Occupied(BubbleInfo bubbleInfo)
    {
        try
        {
            if (MapGenerator.Instance.GridMap.Map[((int)bubbleInfo.Unit.Position.x) * MapGenerator.Instance.width + (int)bubbleInfo.Unit.Position.y].MapInfo.City)
            {
                if (MapGenerator.Instance.GridMap.CityZ[((int)bubbleInfo.Unit.Position.x) * MapGenerator.Instance.width + (int)bubbleInfo.Unit.Position.y].CityInfo.info.Camp == GameManager.Instance.CurrentCamp())
                {
                    PreAction(bubbleInfo.Unit);
                    return;
                }
            }
            else if (MapGenerator.Instance.GridMap.Map[((int)bubbleInfo.Unit.Position.x) * MapGenerator.Instance.width + (int)bubbleInfo.Unit.Position.y].MapInfo.Camp == GameManager.Instance.CurrentCamp())
            {
                PreAction(bubbleInfo.Unit);
                return;
            }
        }
        catch
        {

        }
        Tile Tile = bubbleInfo.Unit;
        if (Tile.UnitInfo.Unit.MovingForc < 1)
        {
            return;
        }
        Tile.UnitInfo.SubMovingForc(1);
        OccupiedAchieve(bubbleInfo.Tile.Position, bubbleInfo.Unit);
        TTUIPage.ClosePage<UIGameMapinfoPage>();
        TTUIPage.ClosePage<UIGameCityPage>();
        if (Tile.UnitInfo.Unit.MovingForc > 0)
        {
            TTUIPage.ShowPage<UIGameUnitPage>(Tile.UnitInfo);
        }
        else
        {
            TTUIPage.ClosePage<UIGameUnitPage>();
            TTUIPage.ShowPage<UIGameMenuPage>();
        }
    }
    public void UIOccupied(Vector3 position)
    {
        for (int i = 0; i < MapGenerator.Instance.GridMap.Bubble.Count; i++)
        {
            if (MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Tile.Position == position)
            {
                try
                {
                    if (MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].MapInfo.City)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[((int)position.x) * MapGenerator.Instance.width + (int)position.y].CityInfo.info.Camp == GameManager.Instance.CurrentCamp())
                        {
                            PreAction(MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit);
                            break;
                        }
                    }
                    else if (MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].MapInfo.Camp == GameManager.Instance.CurrentCamp())
                    {
                        PreAction(MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit);
                        break;
                    }
                }
                catch
                {

                }
                MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit.UnitInfo.SubMovingForc(1);
                OccupiedAchieve(position, MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit);
                i--;
                break;
            }
        }
    }
    public IEnumerator UiOccupied(Vector3 position)
    {
        for (int i = 0; i < MapGenerator.Instance.GridMap.Bubble.Count; i++)
        {
            if (MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Tile.Position == position)
            {
                MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit.UnitInfo.SubMovingForc(1);
                if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
                {
                    foreach (var s in GameManager.Instance.Completefile.Playeinfo)
                    {
                        if (!s.AI && MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].MapInfo.Camp == s.Camp && MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].MapInfo.City)
                        {
                            Speed(GameData.UnitSpeed.Normal);
                            Vector3 camer = new Vector3(MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].GetComponent<Transform>().localPosition.x,
                                                       MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].GetComponent<Transform>().localPosition.y,
                                                       CameraController.Instance.Camerapos.z);
                            if (Input.touchCount > 0)
                            {
                                if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                                {
                                    SimpleGesture.Stop1FingerPanning(CameraController.Instance.CallbackFingerPann);
                                    bool StopFinger = false;
                                    while (CameraController.Instance.Camerapos != camer)
                                    {
                                        CameraController.Instance.Camerapos = Vector3.MoveTowards(CameraController.Instance.Camerapos, camer, 2f);
                                        if (Input.touchCount == 0)
                                        {
                                            StopFinger = true;
                                        }
                                        if (Input.touchCount > 0 && StopFinger)
                                        {
                                            break;
                                        }

                                        yield return new WaitForEndOfFrame();
                                    }
                                    SimpleGesture.While1FingerPanning(CameraController.Instance.CallbackFingerPann);
                                    continue;
                                }
                            }
                            if (Input.touchCount == 0)
                            {
                                SimpleGesture.Stop1FingerPanning(CameraController.Instance.CallbackFingerPann);
                                while (CameraController.Instance.Camerapos != camer)
                                {
                                    CameraController.Instance.Camerapos = Vector3.MoveTowards(CameraController.Instance.Camerapos, camer, 2f);
                                    if (Input.touchCount > 0)
                                    {
                                        break;
                                    }
                                    yield return new WaitForEndOfFrame();

                                }
                                SimpleGesture.While1FingerPanning(CameraController.Instance.CallbackFingerPann);
                            }
                        }
                    }
                }
                OccupiedAchieve(position, MapGenerator.Instance.GridMap.Bubble[i].BubbleInfo.Unit);
                i--;
                break;
            }
        }
        yield return null;
    }
    public void OccupiedAchieve(Vector3 vector3, Tile Unit)
    {
        PreAction(Unit);
        foreach (var item in MapGenerator.Instance.GridMap.Bubble)
        {
            if (item.BubbleInfo.Tile.Position != item.BubbleInfo.Unit.Position)
            {
                Debug.LogError("空气泡");
            }
        }
        bool hj = false;
        bool m = false;

        switch (MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].GetComponent<MapInfo>().ResourcePoint)
        {
            case GameData.ResourcePoint.MagicalRelics:
                MapGenerator.Instance.GridMap.Resources.Remove(MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y]);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(Unit.UnitInfo.Unit.Camp)].AI)
                {
                    TTUIPage.ShowPage<UIOccupationRwsource>(Unit);
                }
                else
                {
                    if (Unit.UnitInfo.Unit.SKill.Contains(6))
                    {
                        Game.Instance.SetaddGold(1, Unit.UnitInfo.Unit.Camp);
                    }
                    if (!(UnityEngine.Random.value > 0.5f))
                    {
                        Unit.UnitInfo.AddExp(Unit.UnitInfo.Unit.UpExp - Unit.UnitInfo.Unit.Exp, false);
                    }
                    else
                    {
                        Game.Instance.SetAddResearchNumber(UnityEngine.Random.Range(3, 6), Unit.UnitInfo.Unit.Camp);
                    }
                    MapGenerator.Instance.GridMap.Map[((int)Unit.Position.x) * MapGenerator.Instance.width + (int)Unit.Position.y].MapInfo.ResourcePoint = GameData.ResourcePoint.DoesNotExist;
                }
                GameManager.Instance.Completefile.GameSettings.MapResourcePoint[(int)vector3.x, (int)vector3.y] = 0;
                break;
            case GameData.ResourcePoint.Tribe:
                MapGenerator.Instance.GridMap.Resources.Remove(MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y]);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(Unit.UnitInfo.Unit.Camp)].AI)
                {
                    TTUIPage.ShowPage<UIOccupationRwsource>(Unit);
                }
                else
                {
                    int z = UnityEngine.Random.Range(0, 4);
                    switch (UnityEngine.Random.Range(0, 2))
                    {
                        case 0:
                            if (Unit.UnitInfo.Unit.SKill.Contains(6))
                            {
                                Game.Instance.SetaddGold(1 + OccupationResourcePoints[z].Gold, Unit.UnitInfo.Unit.Camp);
                            }
                            else
                            {
                                Game.Instance.SetaddGold(OccupationResourcePoints[z].Gold, Unit.UnitInfo.Unit.Camp);
                            }

                            break;
                        case 1:
                            if (Unit.UnitInfo.Unit.SKill.Contains(6))
                            {
                                Game.Instance.SetaddGold(1, Unit.UnitInfo.Unit.Camp);
                            }
                            Game.Instance.SetaddCrystal(OccupationResourcePoints[z].Crystal, Unit.UnitInfo.Unit.Camp);
                            break;
                    }

                    MapGenerator.Instance.GridMap.Map[((int)Unit.Position.x) * MapGenerator.Instance.width + (int)Unit.Position.y].MapInfo.ResourcePoint = GameData.ResourcePoint.DoesNotExist;
                }
                GameManager.Instance.Completefile.GameSettings.MapResourcePoint[(int)vector3.x, (int)vector3.y] = 0;
                break;
            case GameData.ResourcePoint.CrystalMine:
                hj = true;
                if (Unit.UnitInfo.Unit.SKill.Contains(6))
                {
                    Game.Instance.SetaddGold(1, Unit.UnitInfo.Unit.Camp);
                }
                Game.Instance.Occupie(GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp,
                    MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y], GameData.ResourcePoint.CrystalMine);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(Unit.UnitInfo.Unit.Camp)].AI)
                {
                    AudioManager.Instance.PlayNewSound("resource", false, false);
                    MapGenerator.Instance.GridMap.inteBuff(0, vector3, GameData.Buff.Occupied);
                }
                break;
            case GameData.ResourcePoint.Farm:
                hj = true;
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_1[4])
                {
                    Game.Instance.SetaddPopulation(2, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
                else
                {
                    Game.Instance.SetaddPopulation(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
                if (Unit.UnitInfo.Unit.SKill.Contains(6))
                {
                    Game.Instance.SetaddGold(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }

                Game.Instance.Occupie(GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp,
                    MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y], GameData.ResourcePoint.Farm);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(Unit.UnitInfo.Unit.Camp)].AI)
                {
                    AudioManager.Instance.PlayNewSound("resource", false, false);
                    MapGenerator.Instance.GridMap.inteBuff(0, vector3, GameData.Buff.Occupied);
                }
                break;
            case GameData.ResourcePoint.GoldMine:
                hj = true;
                foreach (int he in Unit.UnitInfo.Unit.SKill)
                {
                    if (he == 6)
                    {
                        m = true;
                        break;
                    }
                }
                if (Unit.UnitInfo.Unit.SKill.Contains(6))
                {
                    Game.Instance.SetaddGold(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                }
                Game.Instance.Occupie(GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp,
                    MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y], GameData.ResourcePoint.GoldMine);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(Unit.UnitInfo.Unit.Camp)].AI)
                {
                    AudioManager.Instance.PlayNewSound("resource", false, false);
                    MapGenerator.Instance.GridMap.inteBuff(0, vector3, GameData.Buff.Occupied);
                }
                break;
            case GameData.ResourcePoint.DoesNotExist:
                if (MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.City)
                {
                    if (Unit.UnitInfo.Unit.SKill.Contains(6))
                    {
                        Game.Instance.SetaddGold(1, GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp);
                    }
                    if (MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)] != null && MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)].CityInfo.info.Camp != GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].Camp)
                    {
                        Game.Instance.Occupie(Unit.UnitInfo.Unit.Camp, MapGenerator.Instance.GridMap.CityZ[MapGenerator.Instance.GridMap.Get(vector3)].CityInfo);
                    }
                }
                break;
        }

        if (Game.Instance.STOP)
        {
            return;
        }
        OccupiedUiUp(vector3, Unit, hj);
    }

    public void OccupiedUiUp(Vector3 vector3, Tile Unit, bool qz)
    {
        if (MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
        {
            MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.Camp = Unit.UnitInfo.Unit.Camp;
            if (qz)
            {
                for (int i = 0; i < MapGenerator.Instance.GridMap.Banner.Count; i++)
                {
                    if (MapGenerator.Instance.GridMap.Banner[i].Position == vector3)
                    {
                        MapGenerator.Instance.GridMap.Banner[i].BannerInfo.inte(MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo.Camp);
                    }
                }
            }
        }
        else
        {
            if (!qz)
            {
                int tmp = GameManager.Instance.Completefile.Player;
                int[,] Fog = null;
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI && GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
                {
                    bool Ai = false;
                    do
                    {
                        tmp = (tmp + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                        if (GameManager.Instance.Completefile.Playeinfo[tmp].AI)
                        {
                            Ai = true;
                        }
                        else
                        {
                            Ai = false;
                            Fog = GameManager.Instance.Completefile.Playeinfo[tmp].Fog;
                        }
                    } while (Ai);
                }
                if (Fog == null || (Fog != null && Fog[(int)vector3.x, (int)vector3.y] == 1))
                {
                    MapInfo m = MapGenerator.Instance.GridMap.Map[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].MapInfo;
                    switch (m.ParcelColor)
                    {
                        case GameData.ParcelColor.OwnMapColor:
                            switch (m.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (m.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            m.Inte(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player1:
                            switch (m.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (m.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            m.Inte(GameHelper.Instance.GameSprites.Map.CampSprite[0].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player2:
                            switch (m.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (m.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            m.Inte(GameHelper.Instance.GameSprites.Map.CampSprite[1].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player3:
                            switch (m.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (m.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            m.Inte(GameHelper.Instance.GameSprites.Map.CampSprite[2].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player4:
                            switch (m.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (m.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            m.Inte(GameHelper.Instance.GameSprites.Map.CampSprite[3].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player5:
                            switch (m.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (m.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            m.Inte(GameHelper.Instance.GameSprites.Map.CampSprite[4].Sprite[0]);
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case GameData.ParcelColor.Player6:
                            switch (m.Castle)
                            {
                                case GameData.Castle.DoesNotExist:
                                    switch (m.ResourcePoint)
                                    {
                                        case GameData.ResourcePoint.DoesNotExist:
                                            m.Inte(GameHelper.Instance.GameSprites.Map.CampSprite[5].Sprite[0]);
                                            break;
                                    }

                                    break;
                            }
                            break;
                    }
                }
            }
        }
        if (GameManager.Instance.SettingsDate.NoviceTeaching && vector3.x == 5 && vector3.y == 6)
        {
            while (CameraController.Instance.Camerapos != new Vector3(-3, 5, -10))
            {
                CameraController.Instance.Camerapos = Vector3.MoveTowards(CameraController.Instance.Camerapos, new Vector3(-3, 5, -10), 0.1f);
            }
            TTUIPage.ShowPage<UINoviceputupPage>();
        }
    }
    internal IEnumerator GoAttack(Vector3 position, Tile tile, Vector3 Unit_GO_Pos, int mobile)
    {
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
        {
            CameraController.Instance.UseMode = true;
            MapGenerator.Instance.resetVision();
        }
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            foreach (var s in GameManager.Instance.Completefile.Playeinfo)
            {
                if (!s.AI && MapGenerator.Instance.GridMap.UnitZ[((int)position.x) * MapGenerator.Instance.width + (int)position.y].UnitInfo.Unit.Camp == s.Camp)
                {
                    Speed(GameData.UnitSpeed.Normal);
                    Vector3 camer = new Vector3(MapGenerator.Instance.GridMap.UnitZ[((int)position.x) * MapGenerator.Instance.width + (int)position.y].GetComponent<Transform>().localPosition.x,
                                               MapGenerator.Instance.GridMap.Map[((int)position.x) * MapGenerator.Instance.width + (int)position.y].GetComponent<Transform>().localPosition.y,
                                               CameraController.Instance.Camerapos.z);
                    if (Input.touchCount > 0)
                    {
                        if (Input.GetTouch(0).phase == TouchPhase.Stationary)
                        {
                            SimpleGesture.Stop1FingerPanning(CameraController.Instance.CallbackFingerPann);
                            bool StopFinger = false;
                            while (CameraController.Instance.Camerapos != camer)
                            {
                                Debug.Log(CameraController.Instance.Camerapos);
                                CameraController.Instance.Camerapos = Vector3.MoveTowards(CameraController.Instance.Camerapos, camer, 1f);
                                CameraController.Instance.transform.localPosition = CameraController.Instance.Camerapos;
                                if (Input.touchCount == 0)
                                {
                                    StopFinger = true;
                                }
                                if (Input.touchCount > 0 && StopFinger)
                                {
                                    break;
                                }
                                yield return new WaitForEndOfFrame();

                            }
                            SimpleGesture.While1FingerPanning(CameraController.Instance.CallbackFingerPann);
                            continue;
                        }
                    }
                    if (Input.touchCount == 0)
                    {
                        SimpleGesture.Stop1FingerPanning(CameraController.Instance.CallbackFingerPann);
                        while (CameraController.Instance.Camerapos != camer)
                        {
                            Debug.Log(CameraController.Instance.Camerapos);
                            CameraController.Instance.Camerapos = Vector3.MoveTowards(CameraController.Instance.Camerapos, camer, 1f);
                            if (Input.touchCount > 0)
                            {
                                break;
                            }
                            yield return new WaitForEndOfFrame();

                        }
                        SimpleGesture.While1FingerPanning(CameraController.Instance.CallbackFingerPann);
                    }
                }
            }
        }
        if (Mathf.Abs(Vector3.Distance(position, tile.Position)) <= Mathf.Abs(Vector3.Distance(Unit_GO_Pos, position)))
        {
            if (Angle(tile.Position, position) >= 0)
            {
                tile.UnitInfo.SRFile(true);
            }
            else
            {
                tile.UnitInfo.SRFile(false);
            }
            Debug.Log("直接攻击");
            yield return StartCoroutine(Beattacked(tile, position));
        }
        else
        {
            Debug.Log("移动攻击");
            instance.PreAction(tile);
            if (Angle(tile.Position, Unit_GO_Pos) >= 0)
            {
                tile.UnitInfo.SRFile(true);
            }
            else
            {
                tile.UnitInfo.SRFile(false);
            }
            if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(Unit_GO_Pos)] == null)
            {
                MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] = null;
                MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(Unit_GO_Pos)] = tile;
                RestoreCollision(tile.Position);
                yield return StartCoroutine(UnitGoto(tile, Unit_GO_Pos));
                tile.Position = Unit_GO_Pos;
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(tile.UnitInfo.Unit.Camp)].AI)
                {
                    AudioManager.Instance.PlayNewSound("gopos", false, false);
                }
                CloseCollision(Unit_GO_Pos);
                tile.UnitInfo.MovinForc(mobile);
                MapGenerator.Instance.ResetFog(Unit_GO_Pos, tile.UnitInfo.Unit.Camp);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.Completefile.Player].AI)
                {
                    TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
                    MapGenerator.Instance.resetVision();
                }
                if (Angle(tile.Position, position) >= 0)
                {
                    tile.UnitInfo.SRFile(true);
                }
                else
                {
                    tile.UnitInfo.SRFile(false);
                }
                tile.GetComponent<PoolDestroyObject>().GoPos.Add(Unit_GO_Pos);
                tile.GetComponent<PoolDestroyObject>().Action.Add("攻击移动");
                tile.GetComponent<PoolDestroyObject>().PosId.Add(MapGenerator.Instance.GridMap.Get(Unit_GO_Pos));
                if (MapGenerator.Instance.GridMap.Map[((int)Unit_GO_Pos.x) * MapGenerator.Instance.width + (int)Unit_GO_Pos.y].MapInfo.Camp != tile.UnitInfo.Unit.Camp)
                {
                    switch (MapGenerator.Instance.GridMap.Map[((Int32)Unit_GO_Pos.x) * MapGenerator.Instance.width + (Int32)Unit_GO_Pos.y].GetComponent<MapInfo>().ResourcePoint)
                    {
                        case GameData.ResourcePoint.MagicalRelics:
                            MapGenerator.Instance.GridMap.initBubble(Unit_GO_Pos, GameData.Bubble.Remains, tile, false);
                            break;
                        case GameData.ResourcePoint.Tribe:
                            MapGenerator.Instance.GridMap.initBubble(Unit_GO_Pos, GameData.Bubble.Tribe, tile, false);
                            break;
                        case GameData.ResourcePoint.DoesNotExist:
                            try
                            {
                                if (MapGenerator.Instance.GridMap.Map[((int)Unit_GO_Pos.x) * MapGenerator.Instance.width + (int)Unit_GO_Pos.y].MapInfo.City && MapGenerator.Instance.GridMap.CityZ[((int)Unit_GO_Pos.x) * MapGenerator.Instance.width + (int)Unit_GO_Pos.y].CityInfo.info.Camp != tile.UnitInfo.Unit.Camp)
                                {
                                    foreach (var item in MapGenerator.Instance.GridMap.City)
                                    {
                                        if (item.Position == Unit_GO_Pos)
                                        {
                                            MapGenerator.Instance.GridMap.initBubble(Unit_GO_Pos, GameData.Bubble.other, tile, false);
                                        }
                                    }
                                }
                            }
                            catch
                            {

                            }
                            break;
                        default:
                            MapGenerator.Instance.GridMap.initBubble(Unit_GO_Pos, GameData.Bubble.other, tile, false);
                            break;
                    }
                }
                yield return StartCoroutine(Beattacked(tile, position));
            }
        }
    }
    public IEnumerator Beattacked(Tile tile, Vector3 vector3)
    {
        Unit_Pos_Go = tile.Position; Unit_Attack_Pos = vector3;
        if (Mathf.Abs(Unit_Pos_Go.x - Unit_Attack_Pos.x) == 1 && Mathf.Abs(Unit_Pos_Go.y - Unit_Attack_Pos.y) == 1)
        {
            Distance = true;
        }
        else
        {
            Distance = false;
        }
        float X = 0, Y = 0;
        if (Unit_Pos_Go.x > Unit_Attack_Pos.x)
        {
            X = 0.5f;
        }
        else if (Unit_Pos_Go.x < Unit_Attack_Pos.x)
        {
            X = -0.5f;
        }
        if (Unit_Pos_Go.y > Unit_Attack_Pos.y)
        {
            Y = 0.5f;
        }
        else if (Unit_Pos_Go.y < Unit_Attack_Pos.y)
        {
            Y = -0.5f;
        }
        int GOply = -1;
        if (Mathf.Abs(X) == 0.5f && Mathf.Abs(Y) == 0f || Mathf.Abs(Y) == 0.5f && Mathf.Abs(X) == 0f)
        {
            GOply = 1;
        }
        else if (X == -0.5f && Y == 0.5f || X == 0.5f && Y == -0.5f)
        {
            GOply = 2;
        }
        else if (Y == 0.5f && X == 0.5f || X == -0.5f && Y == -0.5f)
        {
            GOply = 3;
        }
        Debug.Log("攻击模式" + GOply);
        Unit_New_Attack_Pos = new Vector3(vector3.x + X, vector3.y + Y, vector3.z);
        yield return null;
        UnitInfo be_Attack_tile = MapGenerator.Instance.GridMap.UnitZ[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].UnitInfo;
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(tile.UnitInfo.Unit.Camp)].AI || !GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(be_Attack_tile.Unit.Camp)].AI)
            {
                tmp_AI = false;
            }
            else
            {
                tmp_AI = true;
            }
        }
        else
        {
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(tile.UnitInfo.Unit.Camp)].AI && GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(be_Attack_tile.Unit.Camp)].AI)
            {
                tmp_AI = true;
            }
            else
            {
                if (be_Attack_tile.Unit.Camp == GameManager.Instance.CurrentCamp() || tile.UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
                {
                    tmp_AI = false;
                }
                else
                {
                    tmp_AI = true;
                }
            }
        }
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            int tmp_isPlayer = GameManager.Instance.Completefile.Player;
            bool ai = false;
            do
            {
                tmp_isPlayer = (tmp_isPlayer + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].AI)
                {
                    ai = true;
                }
                else
                {
                    ai = false;
                    this.tmp_Fog = GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].Fog;
                }
            } while (ai);
        }
        else
        {
            this.tmp_Fog = new int[MapGenerator.Instance.width, MapGenerator.Instance.height];
        }
        if (tmp_AI)
        {
            if (this.tmp_Fog[(int)tile.Position.x, (int)tile.Position.y] == 1 || this.tmp_Fog[(int)be_Attack_tile.Tile.Position.x, (int)be_Attack_tile.Tile.Position.y] == 1)
            {
                Speed(GameData.UnitSpeed.Ccelerate);
            }
            else
            {
                Speed(GameData.UnitSpeed.ExtremelyFast);
            }
        }
        else
        {
            Speed(GameData.UnitSpeed.Normal);
        }
        Debug.Log(tile.UnitInfo.Unit.MovingForc);
        if (tile.UnitInfo.Unit.AttackMode == GameData.AttackMode.Melee)
        {
            if (tile.Activation)
            {
                tile.transform.GetChild(2).gameObject.SetActive(false);
                tile.transform.GetChild(4).gameObject.SetActive(true);
                Animation K = tile.transform.GetChild(4).GetComponent<Animation>();
                if (Angle(tile.Position, Unit_New_Attack_Pos) >= 0)
                {
                    K["X_Melee_Small"].speed = instance.speed / 10;
                    K.Play("X_Melee_Small");
                    Debug.Log("左边");
                }
                else
                {
                    K["Melee_Small"].speed = instance.speed / 10;
                    K.Play("Melee_Small");
                    Debug.Log("右边");
                }
            }
            switch (GOply)
            {
                case 1:
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.15f));
                    tile.Position = Unit_New_Attack_Pos;
                    AttackBcke = AttackDamage(tile.UnitInfo, be_Attack_tile, true);
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.03f));
                    break;
                case 2:
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.02f));
                    tile.Position = Unit_New_Attack_Pos;
                    AttackBcke = AttackDamage(tile.UnitInfo, be_Attack_tile, true);
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.025f));
                    break;
                case 3:
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.01f));
                    tile.Position = Unit_New_Attack_Pos;
                    AttackBcke = AttackDamage(tile.UnitInfo, be_Attack_tile, true);
                    yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.045f));
                    break;
            }
            Debug.Log(vector3);
            tile.Position = Unit_Pos_Go;
            tile.transform.GetChild(2).gameObject.SetActive(true);
            tile.transform.GetChild(4).gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("远战");
            Tile tileAttack = RemoteAttack(tile.UnitInfo.Unit.UnitType, tile.GetComponent<Transform>().position, be_Attack_tile.GetComponent<Transform>().position, tile.UnitInfo.Unit.Camp, tile.UnitInfo.Unit.ID);
            tileAttack.Position = new Vector3(tile.Position.x + 0.5f, tile.Position.y + 0.5f, tile.Position.z);
            yield return StartCoroutine(UnitAttackParticles(tileAttack, be_Attack_tile.Tile.Position + new Vector3(0.5f, 0.5f)));
            tileAttack.GetComponent<PoolDestroyObject>().DestroyObject(false, 0);
            AttackBcke = AttackDamage(tile.UnitInfo, be_Attack_tile, true);
        }
        if (AttackBcke.Vampire != -1)
        {
            Debug.Log("吸血");
            tile.UnitInfo.AddHp(AttackBcke.Vampire);
            if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(tile.UnitInfo.Unit.Camp)].AI)
            {
                TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
            }
        }
        Debug.Log(tile.UnitInfo.Unit.MovingForc);
        Debug.Log(vector3);

        tile.GetComponent<PoolDestroyObject>().GoPos.Add(tile.Position);
        tile.GetComponent<PoolDestroyObject>().Action.Add("攻完成");
        tile.GetComponent<PoolDestroyObject>().PosId.Add(MapGenerator.Instance.GridMap.Get(tile.Position));

        Debug.Log(tile.UnitInfo.Unit.AttackMode + " " + tile.UnitInfo.name);
        if (tile.UnitInfo.Unit.MovingForc <= 0)
        {
            foreach (var item in MapGenerator.Instance.GridMap.Bubble)
            {
                if (item.BubbleInfo.Tile.Position == tile.Position)
                {
                    item.BubbleInfo.Activation(false);
                }
            }
        }
        bool Display = false;
        if (be_Attack_tile.Unit.HP <= 0)
        {
            if (AttackBcke.skull)
            {
                Debug.Log("生成骷髅");
                Display = be_Attack_tile.DestroyUnit(tile.UnitInfo.Unit.Camp, tile.UnitInfo, false);
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                {
                    CameraController.Instance.UseMode = false;
                    if (tile.UnitInfo.Unit.MovingForc > 0)
                    {
                        foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                        {
                            if (item.BubbleInfo.Tile.Position == tile.Position)
                            {
                                item.BubbleInfo.Activation(true);
                            }
                        }
                        TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
                    }
                    else
                    {
                        TTUIPage.ClosePage<UIGameUnitPage>();
                        TTUIPage.ShowPage<UIGameMenuPage>();
                    }
                }
                if (Display)
                {
                    MapGenerator.Instance.GridMap.inteBuff(0, tile.Position, GameData.Buff.UnitUp);
                }
            }
            else
            {
                Debug.Log(tile.UnitInfo.Unit.AttackMode + " " + tile.UnitInfo.name);
                Debug.Log(be_Attack_tile + "销毁" + tile);
                Display = be_Attack_tile.DestroyUnit(tile.UnitInfo, false);
                Debug.Log(tile.UnitInfo.Unit.AttackMode + " " + tile.UnitInfo.name);
                Debug.Log(tile.UnitInfo.Unit.AttackMode + " " + Unit_Attack_Pos + " " + tile.Position + " " + (int)Unit_Attack_Pos.x * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y);
                if (tile.UnitInfo.Unit.AttackMode == GameData.AttackMode.Melee)
                {
                    if (!MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.City)
                    {
                        Debug.Log(MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.ResourcePoint);
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                        {
                            Debug.Log(!(MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.Camp == tile.UnitInfo.Unit.Camp));
                            if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.Camp != tile.UnitInfo.Unit.Camp)
                            {
                                yield return StartCoroutine(GoOccupation(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                            }
                            else
                            {
                                yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                            }
                        }
                        else
                        {
                            Debug.Log(!(MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.Camp == tile.UnitInfo.Unit.Camp));

                            yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                        }
                    }
                    else
                    {
                        if (tile.UnitInfo.Unit.Camp != MapGenerator.Instance.GridMap.CityZ[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].CityInfo.info.Camp)
                        {
                            yield return StartCoroutine(GoOccupation(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                        }
                        else
                        {
                            yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                        }
                    }
                }
                else
                {
                    Debug.Log(Mathf.Abs(Unit_Attack_Pos.x - tile.Position.x) == 1 && 1 == Mathf.Abs(Unit_Attack_Pos.y - tile.Position.y));
                    if (Mathf.Abs(Unit_Attack_Pos.x - tile.Position.x) == 1 && Mathf.Abs(Unit_Attack_Pos.y - tile.Position.y) == 1 ||
                       (Mathf.Abs(Unit_Attack_Pos.x - tile.Position.x) == 1 && Mathf.Abs(Unit_Attack_Pos.y - tile.Position.y) == 0 ||
                        Mathf.Abs(Unit_Attack_Pos.x - tile.Position.x) == 0 && Mathf.Abs(Unit_Attack_Pos.y - tile.Position.y) == 1))
                    {
                        if (!MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.City)
                        {
                            if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                            {
                                if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.Camp != tile.UnitInfo.Unit.Camp)
                                {
                                    yield return StartCoroutine(GoOccupation(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                                }
                                else
                                {
                                    yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                                }
                            }
                            else
                            {
                                yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                            }
                        }
                        else
                        {
                            if (tile.UnitInfo.Unit.Camp != MapGenerator.Instance.GridMap.CityZ[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].CityInfo.info.Camp)
                            {
                                yield return StartCoroutine(GoOccupation(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                            }
                            else
                            {
                                yield return StartCoroutine(GoPos(Unit_Attack_Pos, tile, tile.UnitInfo.Unit.MovingForc));
                            }
                        }
                    }
                    else
                    {
                        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                        {
                            CameraController.Instance.UseMode = false;
                            if (tile.UnitInfo.Unit.MovingForc > 0)
                            {
                                if (MapGenerator.Instance.GridMap.CityZ[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y] != null && MapGenerator.Instance.GridMap.CityZ[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].CityInfo.info.Camp != tile.UnitInfo.Unit.Camp ||
                                    MapGenerator.Instance.GridMap.Map[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist &&
                                    MapGenerator.Instance.GridMap.Map[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].MapInfo.Camp != tile.UnitInfo.Unit.Camp)
                                {
                                    foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                                    {
                                        if (item.BubbleInfo.Tile.Position == tile.Position)
                                        {
                                            item.BubbleInfo.Activation(true);
                                        }
                                    }
                                }
                                TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
                            }
                            else
                            {
                                TTUIPage.ClosePage<UIGameUnitPage>();
                                TTUIPage.ShowPage<UIGameMenuPage>();
                            }
                        }
                    }
                }
                if (Display)
                {
                    MapGenerator.Instance.GridMap.inteBuff(0, tile.Position, GameData.Buff.UnitUp);
                }
                Debug.Log("销毁");
            }
        }
        else
        {
            int[,] Fog = null;
            int tmp_isPlayer = GameManager.Instance.Completefile.Player;
            bool ai = false;
            do
            {
                tmp_isPlayer = (tmp_isPlayer + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                if (GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].Camp == MapGenerator.Instance.GridMap.UnitZ[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].UnitInfo.Unit.Camp)
                {
                    ai = false;
                    Fog = GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].Fog;
                }
                else
                {
                    ai = true;
                }
            } while (ai);

            if (Unit_Pos_Go != tile.Position)
            {
                Debug.LogError("SSSSSSSSS");
            }
            if ((be_Attack_tile.Unit.AttackRange >= Mathf.Abs(Unit_Pos_Go.x - Unit_Attack_Pos.x)) && (be_Attack_tile.Unit.AttackRange >= Mathf.Abs(Unit_Pos_Go.y - Unit_Attack_Pos.y)) && Fog[((int)Unit_Pos_Go.x), ((int)Unit_Pos_Go.y)] == 1 && Fog[((int)Unit_Attack_Pos.x), ((int)Unit_Attack_Pos.y)] == 1)
            {
                if (!be_Attack_tile.Unit.SKill.Contains(4))
                {
                    Debug.Log(vector3);
                    yield return StartCoroutine(GoCounterattack(MapGenerator.Instance.GridMap.UnitZ[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y], Unit_Pos_Go));
                    Debug.Log("反击");
                }
                else if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                {
                    CameraController.Instance.UseMode = false;
                    if (tile.UnitInfo.Unit.MovingForc > 0)
                    {
                        if (MapGenerator.Instance.GridMap.CityZ[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y] != null && MapGenerator.Instance.GridMap.CityZ[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].CityInfo.info.Camp != tile.UnitInfo.Unit.Camp ||
                            MapGenerator.Instance.GridMap.Map[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].MapInfo.ResourcePoint != GameData.ResourcePoint.DoesNotExist &&
                            MapGenerator.Instance.GridMap.Map[((int)tile.Position.x) * MapGenerator.Instance.width + (int)tile.Position.y].MapInfo.Camp != tile.UnitInfo.Unit.Camp)
                        {
                            foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                            {
                                if (item.BubbleInfo.Tile.Position == tile.Position)
                                {
                                    item.BubbleInfo.Activation(true);
                                }
                            }
                        }
                        TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
                    }
                    else
                    {
                        TTUIPage.ClosePage<UIGameUnitPage>();
                        TTUIPage.ShowPage<UIGameMenuPage>();
                    }
                }
            }
            else
            {
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                {
                    CameraController.Instance.UseMode = false;
                    if (tile.UnitInfo.Unit.MovingForc > 0)
                    {
                        foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                        {
                            if (item.BubbleInfo.Tile.Position == tile.Position)
                            {
                                item.BubbleInfo.Activation(true);
                            }
                        }
                        TTUIPage.ShowPage<UIGameUnitPage>(tile.UnitInfo);
                    }
                    else
                    {
                        TTUIPage.ClosePage<UIGameUnitPage>();
                        TTUIPage.ShowPage<UIGameMenuPage>();
                    }
                }
                if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] != tile)
                {
                    Debug.LogError("SS" + MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] + tile + " " + tile.Position + " " + tile.name);
                }
            }
        }
    }
    public IEnumerator GoCounterattack(Tile tile, Vector3 vector3)
    {
        Debug.Log((int)vector3.x * MapGenerator.Instance.width + (int)vector3.y + " " + vector3);
        UnitInfo Attack = MapGenerator.Instance.GridMap.UnitZ[((int)vector3.x) * MapGenerator.Instance.width + (int)vector3.y].UnitInfo;
        if (tile.UnitInfo.Unit.Counterattack)
        {
            tile.UnitInfo.Unit.Counterattack = false;
            Unit_Pos_Go = tile.Position; Unit_Attack_Pos = vector3;
            if (Mathf.Abs(Unit_Pos_Go.x - Unit_Attack_Pos.x) == 1 && Mathf.Abs(Unit_Pos_Go.y - Unit_Attack_Pos.y) == 1)
            {
                Distance = true;
            }
            else
            {
                Distance = false;
            }
            float X = 0, Y = 0;
            if (Unit_Pos_Go.x > Unit_Attack_Pos.x)
            {
                X = 0.5f;
            }
            else if (Unit_Pos_Go.x < Unit_Attack_Pos.x)
            {
                X = -0.5f;
            }
            if (Unit_Pos_Go.y > Unit_Attack_Pos.y)
            {
                Y = 0.5f;
            }
            else if (Unit_Pos_Go.y < Unit_Attack_Pos.y)
            {
                Y = -0.5f;
            }
            int GOply = -1;
            if (Mathf.Abs(X) == 0.5f && Mathf.Abs(Y) == 0f || Mathf.Abs(Y) == 0.5f && Mathf.Abs(X) == 0f)
            {
                GOply = 1;
            }
            else if (X == -0.5f && Y == 0.5f || X == 0.5f && Y == -0.5f)
            {
                GOply = 2;
            }
            else if (Y == 0.5f && X == 0.5f || X == -0.5f && Y == -0.5f)
            {
                GOply = 3;
            }
            Debug.Log("攻击模式" + GOply);
            Unit_New_Attack_Pos = new Vector3(vector3.x + X, vector3.y + Y, vector3.z);
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
            {
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(tile.UnitInfo.Unit.Camp)].AI || !GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(Attack.Unit.Camp)].AI)
                {
                    tmp_AI = false;
                }
                else
                {
                    tmp_AI = true;
                }
            }
            else
            {
                if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(tile.UnitInfo.Unit.Camp)].AI && GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(Attack.Unit.Camp)].AI)
                {
                    tmp_AI = true;
                }
                else
                {
                    if (Attack.Unit.Camp == GameManager.Instance.CurrentCamp() || tile.UnitInfo.Unit.Camp == GameManager.Instance.CurrentCamp())
                    {
                        tmp_AI = false;
                    }
                    else
                    {
                        tmp_AI = true;
                    }
                }
            }
            if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
            {
                int tmp_isPlayer = GameManager.Instance.Completefile.Player;
                bool ai = false;
                do
                {
                    tmp_isPlayer = (tmp_isPlayer + 1) % GameManager.Instance.Completefile.Playeinfo.Count;
                    if (GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].AI)
                    {
                        ai = true;
                    }
                    else
                    {
                        ai = false;
                        this.tmp_Fog = GameManager.Instance.Completefile.Playeinfo[tmp_isPlayer].Fog;
                    }
                } while (ai);
            }
            else
            {
                this.tmp_Fog = new int[MapGenerator.Instance.width, MapGenerator.Instance.height];
            }
            if (tmp_AI)
            {
                if (this.tmp_Fog[(int)tile.Position.x, (int)tile.Position.y] == 1 || this.tmp_Fog[(int)Attack.Tile.Position.x, (int)Attack.Tile.Position.y] == 1)
                {
                    Speed(GameData.UnitSpeed.Ccelerate);
                }
                else
                {
                    Speed(GameData.UnitSpeed.ExtremelyFast);
                }
            }
            else
            {
                Speed(GameData.UnitSpeed.Normal);
            }
            if (tile.UnitInfo.Unit.AttackMode == GameData.AttackMode.Melee)
            {
                if (tile.Activation)
                {
                    tile.transform.GetChild(2).gameObject.SetActive(false);
                    tile.transform.GetChild(4).gameObject.SetActive(true);
                    Animation K = tile.transform.GetChild(4).GetComponent<Animation>();
                    if (Angle(tile.Position, Unit_New_Attack_Pos) >= 0)
                    {
                        K["X_Melee_Small"].speed = instance.speed / 10;
                        K.Play("X_Melee_Small");
                        Debug.Log("左边");
                    }
                    else
                    {
                        K["Melee_Small"].speed = instance.speed / 10;
                        K.Play("Melee_Small");
                        Debug.Log("右边");
                    }
                }
                switch (GOply)
                {
                    case 1:
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.015f));
                        tile.Position = Unit_New_Attack_Pos;
                        AttackBcke = AttackDamage(tile.UnitInfo, Attack, false);
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.03f));
                        break;
                    case 2:
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.02f));
                        tile.Position = Unit_New_Attack_Pos;
                        AttackBcke = AttackDamage(tile.UnitInfo, Attack, false);
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.025f));
                        break;
                    case 3:
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_New_Attack_Pos, 0.01f));
                        tile.Position = Unit_New_Attack_Pos;
                        AttackBcke = AttackDamage(tile.UnitInfo, Attack, false);
                        yield return StartCoroutine(UnitAttackGoto(tile, Unit_Pos_Go, 0.045f));
                        break;
                }
                tile.Position = Unit_Pos_Go;
                tile.transform.GetChild(2).gameObject.SetActive(true);
                tile.transform.GetChild(4).gameObject.SetActive(false);
            }
            else
            {
                Debug.Log("远战");
                Tile tileAttack = RemoteAttack(tile.UnitInfo.Unit.UnitType, tile.GetComponent<Transform>().position, Attack.GetComponent<Transform>().position, tile.UnitInfo.Unit.Camp, tile.UnitInfo.Unit.ID);
                tileAttack.Position = new Vector3(tile.Position.x + 0.5f, tile.Position.y + 0.5f, tile.Position.z);
                yield return StartCoroutine(UnitAttackParticles(tileAttack, Attack.Tile.Position + new Vector3(0.5f, 0.5f)));
                tileAttack.GetComponent<PoolDestroyObject>().DestroyObject(false, 0);
                AttackBcke = AttackDamage(tile.UnitInfo, Attack, false);
            }
            if (AttackBcke.Vampire != -1)
            {
                Debug.Log("吸血");
                tile.UnitInfo.AddHp(AttackBcke.Vampire);
            }
            Debug.Log("反击完成");
            if (Attack.Unit.HP <= 0)
            {
                if (AttackBcke.skull)
                {
                    Debug.Log("生成骷髅");
                    Attack.DestroyUnit(tile.UnitInfo.Unit.Camp, tile.UnitInfo, false);

                }
                else
                {
                    Debug.Log(Attack + "销毁" + tile);
                    Attack.DestroyUnit(tile.UnitInfo, false);
                    Debug.Log("销毁");
                }
                TTUIPage.ShowPage<UIGameMenuPage>();
                TTUIPage.ClosePage<UIGameUnitPage>();
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                {
                    CameraController.Instance.UseMode = false;
                }
            }
            else
            {
                if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
                {
                    CameraController.Instance.UseMode = false;
                    if (Attack.Unit.MovingForc > 0)
                    {
                        foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                        {
                            if (item.BubbleInfo.Tile.Position == Attack.Tile.Position)
                            {
                                item.BubbleInfo.Activation(true);
                            }
                        }
                        TTUIPage.ShowPage<UIGameUnitPage>(Attack);
                    }
                    else
                    {
                        TTUIPage.ClosePage<UIGameUnitPage>();
                        TTUIPage.ShowPage<UIGameMenuPage>();
                    }
                }
            }
            if (Unit_Pos_Go != tile.Position)
            {
                Debug.LogError("SSSSSSS");
            }
        }
        else
        {
            if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].AI)
            {
                CameraController.Instance.UseMode = false;
                if (Attack.Unit.MovingForc > 0)
                {
                    foreach (var item in MapGenerator.Instance.GridMap.Bubble)
                    {
                        if (item.BubbleInfo.Tile.Position == Attack.Tile.Position)
                        {
                            item.BubbleInfo.Activation(true);
                        }
                    }
                    TTUIPage.ShowPage<UIGameUnitPage>(Attack);
                }
                else
                {
                    TTUIPage.ClosePage<UIGameUnitPage>();
                    TTUIPage.ShowPage<UIGameMenuPage>();
                }
            }
        }
        if (MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(tile.Position)] != tile)
        {
            Debug.LogError("SS");
        }
    }
    public Tile RemoteAttack(GameData.UnitType unitType, Vector3 Gopos, Vector3 Topos, int cmap, int id)
    {
        return MapGenerator.Instance.GridMap.initAttackParticles(unitType, Gopos, Topos, cmap, id);
    }
    public GameData.AttackBcke AttackDamage(UnitInfo tile, UnitInfo Attack, bool Counterattack)
    {
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.SetCmapGetPlayr(tile.Unit.Camp)].AI)
        {
            AudioManager.Instance.PlayNewSound("unithit", false, false);
        }
        GameData.AttackBcke bcke = new GameData.AttackBcke();
        Debug.Log("伤害计算");
        float attack = tile.Unit.Attack;
        bool one = false;
        bool vampire = false;
        bool two = false;
        bool Weak = false;
        if (Counterattack)
        {
            tile.SubMovingForc(1);
            foreach (int item in tile.Unit.SKill)
            {
                switch (item)
                {
                    case 1:
                        int ran = UnityEngine.Random.Range(0, 6);
                        if (ran == 0)
                        {
                            attack *= 2;
                        }
                        break;
                    case 3:
                        if (Attack.Unit.Grade < tile.Unit.Grade)
                        {
                            attack *= 1.25f;
                        }
                        break;
                    case 4:

                        break;
                    case 5:
                        if (Distance)
                        {
                            attack *= 0.5f;
                        }
                        break;
                    case 6:

                        break;
                    case 7:

                        break;
                    case 8:
                        foreach (var item2 in MapGenerator.Instance.GridMap.City)
                        {
                            if (item2.Position.x == Unit_Pos_Go.x)
                            {
                                if (item2.Position.y == Unit_Pos_Go.y)
                                {
                                    attack *= 1.5f;
                                    foreach (var item3 in item2.CityInfo.info.Buildings)
                                    {
                                        if (item3 == 12)
                                        {
                                            attack *= 1.25f;
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        break;
                    case 9:
                        bcke.skull = true;
                        break;
                    case 10:
                        one = true;
                        break;
                    case 11:
                        Debug.Log("tianjjia 1");
                        tile.AddMovingForc(1);
                        break;
                    case 12:

                        break;
                    case 13:
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Pos_Go.x) * MapGenerator.Instance.width + (int)Unit_Pos_Go.y].MapInfo.LandType == GameData.LandType.Mountains)
                        {
                            attack *= 1.5f;
                        }
                        break;
                    case 14:
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Pos_Go.x) * MapGenerator.Instance.width + (int)Unit_Pos_Go.y].MapInfo.LandType == GameData.LandType.woodland)
                        {
                            attack *= 1.5f;
                        }
                        break;
                    case 15:

                        break;
                    case 16:

                        break;
                    case 17:
                        vampire = true;
                        break;
                    case 18:

                        break;
                }
            }
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_3[2])
            {

                foreach (var item in MapGenerator.Instance.GridMap.City)
                {
                    if (item.Position == Unit_Attack_Pos)
                    {
                        attack *= 1.25f;
                        break;
                    }
                }

            }
            foreach (GameData.Status item in tile.Unit.Status)
            {
                switch (item.Tybe)
                {
                    case 0:

                        break;
                    case 1:

                        break;
                    case 2:

                        break;
                    case 3:

                        break;
                    case 4:

                        break;
                    case 5:

                        break;
                    case 6:
                        attack *= 1.25f;
                        break;
                    case 7:

                        break;
                    case 8:
                        attack *= 1.5f;
                        break;
                    case 9:

                        break;
                    case 10:
                        attack *= 0.5f;
                        break;
                    case 11:

                        break;
                    case 12:

                        break;
                }
            }
            foreach (int item2 in Attack.Unit.SKill)
            {
                switch (item2)
                {
                    case 0:

                        break;
                    case 1:

                        break;
                    case 2:
                        two = true;
                        break;
                    case 3:

                        break;
                    case 4:

                        break;
                    case 5:

                        break;
                    case 6:

                        break;
                    case 7:

                        break;
                    case 8:

                        break;
                    case 9:

                        break;
                    case 10:

                        break;
                    case 11:

                        break;
                    case 12:
                        attack *= 0.6f;
                        break;
                    case 13:

                        break;
                    case 14:

                        break;
                    case 15:
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.LandType == GameData.LandType.Mountains)
                        {
                            attack *= 0.5f;
                        }
                        break;
                    case 16:
                        Weak = true;
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.LandType == GameData.LandType.woodland)
                        {
                            attack *= 0.5f;
                        }
                        break;
                    case 17:

                        break;
                    case 18:

                        break;
                }
            }
            foreach (var item in MapGenerator.Instance.GridMap.City)
            {
                if (item.Position == Unit_Attack_Pos)
                {
                    foreach (var item3 in item.CityInfo.info.Buildings)
                    {
                        if (item3 == 1)
                        {
                            attack *= 0.7f;
                        }
                        if (item3 == 4)
                        {
                            attack *= 0.6f;
                        }
                    }
                }
            }

            foreach (GameData.Status item in Attack.Unit.Status)
            {
                switch (item.Tybe)
                {
                    case 0:

                        break;
                    case 1:

                        break;
                    case 2:

                        break;
                    case 3:

                        break;
                    case 4:
                        attack *= 0.5f;
                        break;
                    case 5:

                        break;
                    case 6:
                        attack *= 0.75f;
                        break;
                    case 7:
                        attack *= 0.39999998f;
                        break;
                    case 8:

                        break;
                    case 9:
                        attack *= 1.25f;
                        break;
                    case 10:

                        break;
                    case 11:

                        break;
                    case 12:
                        attack *= 1.5f;
                        break;
                }
            }
            int num = -1;
            for (int i = 0; i < GameManager.Instance.Completefile.GameSettings.Camps.Length; i++)
            {
                if (GameManager.Instance.Completefile.GameSettings.Camps[i] == Attack.Unit.Camp)
                {
                    num = i;
                }
            }
            if (GameManager.Instance.Completefile.Playeinfo[num].SkillTree.Skil_3[4])
            {
                if (Attack.Unit.Camp != 5)
                {
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].GetComponent<MapInfo>().ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                    {
                        if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].GetComponent<MapInfo>().Camp == Attack.Unit.Camp)
                        {
                            attack *= 0.5f;
                        }
                    }
                }
                else
                {
                    if (!Weak)
                    {
                        attack *= 0.6f;
                    }
                }
            }
            if (one && two)
            {
                attack *= 0.5f;
            }
            float f = (float)tile.Unit.HP / (float)tile.Unit.life;
            float fs = 0;
            if (f <= 0.5)
            {
                fs = 0.4f;
                if (f <= 0.2)
                {
                    fs = 0.7f;
                }
            }
            attack *= (1 - fs);
            if (vampire)
            {
                int n = tile.Unit.HP + (int)(attack * 0.4f);
                if (n >= tile.Unit.life)
                {
                    Debug.Log(bcke.Vampire);
                    bcke.Vampire = tile.Unit.life - tile.Unit.HP;
                    Debug.Log(bcke.Vampire);
                }
                else
                {
                    bcke.Vampire = (int)(attack * 0.4f);
                    Debug.Log(bcke.Vampire);
                }
            }
            if (attack < 1)
            {
                attack = 1;
            }
            Attack.SubHp(Mathf.RoundToInt(attack));
            Debug.Log(attack);
            Debug.Log("剩余血量" + Attack.Unit.HP + Attack.Unit.Name + attack + Unit_Attack_Pos);
            MapGenerator.Instance.GridMap.inteBuff((int)attack, Unit_Attack_Pos, GameData.Buff.BeAttacked);
            Debug.Log(tile.Unit.MovingForc);
            tile.Unit.ISAttack = true;
            return bcke;
        }
        bool tiietg = false;
        foreach (int item in tile.Unit.SKill)
        {
            switch (item)
            {
                case 0:
                    tiietg = true;
                    break;
                case 1:
                    int ran = UnityEngine.Random.Range(0, 6);
                    if (ran == 0)
                    {
                        attack *= 2;
                    }
                    break;
                case 3:
                    if (Attack.Unit.Grade < tile.Unit.Grade)
                    {
                        attack *= 1.25f;
                    }
                    break;
                case 5:
                    if (Distance)
                    {
                        attack *= 0.5f;
                    }
                    break;
                case 6:

                    break;
                case 7:

                    break;
                case 8:
                    foreach (var item2 in MapGenerator.Instance.GridMap.City)
                    {
                        if (item2.Position.x == Unit_Pos_Go.x)
                        {
                            if (item2.Position.y == Unit_Pos_Go.y)
                            {
                                attack *= 1.5f;
                                foreach (var item3 in item2.CityInfo.info.Buildings)
                                {
                                    if (item3 == 12)
                                    {
                                        attack *= 1.25f;
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    break;
                case 9:
                    bcke.skull = true;
                    break;
                case 10:
                    one = true;
                    break;
                case 13:
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Pos_Go.x) * MapGenerator.Instance.width + (int)Unit_Pos_Go.y].MapInfo.LandType == GameData.LandType.Mountains)
                    {
                        attack *= 1.5f;
                    }
                    break;
                case 14:
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Pos_Go.x) * MapGenerator.Instance.width + (int)Unit_Pos_Go.y].MapInfo.LandType == GameData.LandType.woodland)
                    {
                        attack *= 1.5f;
                    }
                    break;
                case 17:
                    vampire = true;
                    break;
                case 18:

                    break;
            }
        }
        if (!tiietg)
        {
            attack *= 0.6f;
        }
        foreach (int item2 in Attack.Unit.SKill)
        {
            switch (item2)
            {
                case 0:

                    break;
                case 1:

                    break;
                case 2:
                    two = true;
                    break;
                case 3:

                    break;
                case 4:

                    break;
                case 5:

                    break;
                case 6:

                    break;
                case 7:

                    break;
                case 8:

                    break;
                case 9:

                    break;
                case 10:

                    break;
                case 11:

                    break;
                case 12:
                    attack *= 0.6f;
                    break;
                case 13:

                    break;
                case 14:

                    break;
                case 15:
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.LandType == GameData.LandType.Mountains)
                    {
                        attack *= 0.5f;
                    }
                    break;
                case 16:
                    Weak = true;
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].MapInfo.LandType == GameData.LandType.woodland)
                    {
                        attack *= 0.5f;
                    }
                    break;
                case 17:

                    break;
                case 18:

                    break;
            }
        }
        foreach (var item in MapGenerator.Instance.GridMap.City)
        {
            if (item.Position == Unit_Attack_Pos)
            {
                foreach (var item3 in item.CityInfo.info.Buildings)
                {
                    Debug.Log(item3);
                    if (item3 == 1)
                    {
                        attack *= 0.7f;
                    }
                    if (item3 == 4)
                    {
                        attack *= 0.6f;
                    }
                }
            }
        }

        foreach (GameData.Status item in Attack.Unit.Status)
        {
            switch (item.Tybe)
            {
                case 0:

                    break;
                case 1:

                    break;
                case 2:

                    break;
                case 3:

                    break;
                case 4:
                    attack *= 0.5f;
                    break;
                case 5:

                    break;
                case 6:
                    attack *= 0.75f;
                    break;
                case 7:
                    attack *= 0.39999998f;
                    break;
                case 8:

                    break;
                case 9:
                    attack *= 1.25f;
                    break;
                case 10:

                    break;
                case 11:

                    break;
                case 12:
                    attack *= 1.5f;
                    break;
            }
        }
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].SkillTree.Skil_3[4])
        {
            if (Attack.Unit.Camp != 5)
            {
                if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].GetComponent<MapInfo>().ResourcePoint != GameData.ResourcePoint.DoesNotExist)
                {
                    if (MapGenerator.Instance.GridMap.Map[((int)Unit_Attack_Pos.x) * MapGenerator.Instance.width + (int)Unit_Attack_Pos.y].GetComponent<MapInfo>().Camp == Attack.Unit.Camp)
                    {
                        attack *= 0.5f;
                    }
                }
            }
            else
            {
                if (!Weak)
                {
                    attack *= 0.6f;
                }
            }
        }
        if (one && two)
        {
            attack *= 0.5f;
        }
        Debug.Log(string.Concat(attack, " ", tile.GetComponent<UnitInfo>().Unit.HP / tile.GetComponent<UnitInfo>().Unit.life, " ", (float)tile.GetComponent<UnitInfo>().Unit.HP / (float)tile.GetComponent<UnitInfo>().Unit.life));
        float maxHP = (float)tile.Unit.HP / (float)tile.Unit.life;
        float maxs = 0;
        if (maxHP <= 0.5)
        {
            maxs = 0.4f;
            if (maxHP <= 0.2)
            {
                maxs = 0.7f;
            }
        }
        Debug.Log(attack);
        attack *= (1 - maxs);
        Debug.Log(attack);
        if (vampire)
        {
            int n = tile.Unit.HP + (int)(attack * 0.4f);
            if (n >= tile.Unit.life)
            {
                Debug.Log(bcke.Vampire);
                bcke.Vampire = tile.Unit.life - tile.Unit.HP;
                Debug.Log(bcke.Vampire);
            }
            else
            {
                bcke.Vampire = (int)(attack * 0.4f);
                Debug.Log(bcke.Vampire);
            }
        }
        if (attack < 1)
        {
            attack = 1;
        }
        Attack.SubHp((int)attack);
        MapGenerator.Instance.GridMap.inteBuff((int)attack, Unit_Attack_Pos, GameData.Buff.BeAttacked);
        return bcke;
    }
}
