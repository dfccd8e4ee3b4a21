/*
 * Drives the on-map view and state of one city, keeping the GameData.City record in info in step
 * with its sprites, texts and colliders. Occupied picks the sprites and the grade label from camp
 * and grade. Init calls Occupied, shows or hides the children depending on whether the city has a
 * camp, sets the riot mask from the human player's fog, and can register the city with Game.
 * UpGrade, setGrade and DownGrade change the grade and adjust resources or victory points, then
 * call Occupied so the view follows. Activation hands click handling between the city's collider
 * and the collider of the map tile beneath it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CityInfo : MonoBehaviour {

    public SpriteRenderer CitySprite;
    public SpriteRenderer CityMask;
    public TextMesh Name;
    public TextMesh Grade;
    public MeshRenderer Nname;
    public MeshRenderer Ggrade;
    public SpriteRenderer Round;
    public SpriteRenderer Sprite;
    public CityInfoAI CityInfoAI;
    public PolygonCollider2D PolygonCollider2D;
    public Tile Tile;
    public GameData.City info;
    public GameObject Riot;
    public void Activation(bool activation)
    {
        Tile.Activation = activation;
        Round.enabled = activation;
        Sprite.enabled = activation;
        CitySprite.enabled = activation;
        Nname.enabled = activation;
        Ggrade.enabled = activation;
        // When shown, the city's own collider is enabled only if no unit stands on its cell. The
        // tile's collider is turned off so that clicks reach the city. Hiding turns the tile
        // collider back on.
        if (activation){
            if(MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(Tile.Position)] != null)
            {
                PolygonCollider2D.enabled = false;
            }else
            {
                PolygonCollider2D.enabled = true;
            }
            MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(Tile.Position)].MapInfo.PolygonCollider2D.enabled = false;
            // While the city is active, the riot mask and the riot effect follow info.Riot.
            if (info.Riot)
            {
                CityMask.enabled = true;
                if (Riot != null)
                {
                    Riot.SetActive(true);
                }
            }else
            {
                CityMask.enabled = false;
                if (Riot != null)
                {
                    Riot.SetActive(false);
                }
            }
        }else
        {
            CityMask.enabled = false;
            PolygonCollider2D.enabled = false;
            MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(Tile.Position)].MapInfo.PolygonCollider2D.enabled = true;
            if (Riot != null)
            {
                Riot.SetActive(false);
            }
        }
    }
    public void SetName()
    {
        // NameId indexes CityNames before the removal below. Removing the name from the shared
        // list stops later cities from drawing it.
        info.NameId = GameHelper.Instance.RandomCityNameId();
        info.Name = GameHelper.Instance.CityNames[info.NameId];
        Name.text = info.Name;
        GameHelper.Instance.CityNames.RemoveAt(info.NameId);
    }
    public void Init(bool Join)
    {
        Occupied();
        // A camp of -1 means the city has no owner. All children are then hidden, and Occupied
        // sets only the neutral sprite.
        if (info.Camp != -1)
        {
            if (info.Riot)
            {
                // Only in single-player games, the fog of the first non-AI player decides the riot
                // mask. A fog value of 1 at the city's cell shows it. The riot effect is created
                // through initBuff the first time and reused after that.
                if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
                {
                    for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
                    {
                        if (!GameManager.Instance.Completefile.Playeinfo[i].AI)
                        {
                            if (GameManager.Instance.Completefile.Playeinfo[i].Fog[(int)Tile.Position.x, (int)Tile.Position.y] == 1)
                            {
                                CityMask.enabled = true;
                                if(Riot != null)
                                {
                                    Riot.gameObject.SetActive(true);
                                }else{
                                    Riot = MapGenerator.Instance.GridMap.initBuff(0, Tile.Position, GameData.Buff.CityRiot);
                                }
                            }else
                            {
                                CityMask.enabled = false;
                            }
                            // Stops after the first human player, so later human entries are never
                            // checked.
                            break;
                        }
                    }
                }
            }else
            {
                CityMask.enabled = false;
            }
            Sprite.sprite = GameHelper.Instance.GameSprites.Map.CityEXP[info.Camp];
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
            // Join registers the city with Game for its camp; OnReset always passes true.
            if (Join)
            {
                Game.Instance.GetCampAt(this);
            }
        }else
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }
        CityInfoAI.Init();
    }
    public void Occupied()
    {
        if (info.Camp != -1)
        {
            // City sprite sets are offset by one because index 0 holds the unowned set, so camp 0
            // uses City[1]. The grade then picks the sprite within the set.
            CitySprite.sprite = GameHelper.Instance.GameSprites.Map.City[info.Camp + 1].Sprite[info.Grade];
            CityMask.sprite = CitySprite.sprite;
            // Round sprite 1 marks a city that is in use or rioting; sprite 0 marks one that is
            // neither.
            if (!info.use && !info.Riot)
            {
                Round.sprite = GameHelper.Instance.GameSprites.Map.CityRound[0];
            }else
            {
                Round.sprite = GameHelper.Instance.GameSprites.Map.CityRound[1];
            }
            // Grade is zero-based, so grade 0 is shown as 1.
            Grade.text = (info.Grade + 1).ToString();
        }else
        {
            CitySprite.sprite = GameHelper.Instance.GameSprites.Map.City[0].Sprite[info.Grade];
        }
    }
    public void OnReset()
    {
        // Builds a fresh City that keeps only the position, id and name. Every other field takes
        // its GameData.City default, and Init then redraws the city.
        GameData.City city =new GameData.City();
        city.vector = info.vector;
        city.id = info.id;
        city.Name = info.Name;
        city.NameId = info.NameId;
        info = city;
        Init(true);
    }
    public void UpGrade()
    {
        // Grade 3 is the cap: at grade 3 the call returns without spending anything.
        if (info.Grade+1 > 3)
        {
            return;
        }
        // If the owner's Skil_2[3] is set, the gold cost is cut to 70% and rounded, so a cost of
        // 150 becomes 105. The crystal cost is never reduced.
        if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(info.Camp)].SkillTree.Skil_2[3])
        {
            Game.Instance.SpendGold(Mathf.RoundToInt(info.Buildinglist[info.Grade + 1].CityUpResources.cityupgold * 0.7f), info.Camp);
        }else
        {
            Game.Instance.SpendGold(info.Buildinglist[info.Grade + 1].CityUpResources.cityupgold, info.Camp);
        }
        Game.Instance.SpendCrystal(info.Buildinglist[info.Grade + 1].CityUpResources.cityupcrystal, info.Camp);
        info.use = true;
        info.Grade++;
        // Each grade gained adds one victory point to the owning player.
        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(info.Camp)].VictoryPoints++;
        // Effects, sound and page switching run only for human owners; an AI upgrade only changes
        // state.
        if (!GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(info.Camp)].AI)
        {
            MapGenerator.Instance.GridMap.initBuff(0, Tile.Position, GameData.Buff.CityUP);
            AudioManager.Instance.PlayNewSound("unitup",false,false,null,GameData.AudioTybe.Sound);
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuInfoPage>();
            TinyTeam.UI.TTUIPage.ClosePage<UIGameCityPage>();
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuPage>();
        }
        Occupied();
    }
    public void setGrade(int grade)
    {
        // Victory points move by the grade difference: setting grade 1 to 3 adds two points, and 3
        // to 1 removes two.
        int difference = grade - info.Grade;
        info.Grade += difference;
        GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(info.Camp)].VictoryPoints += difference;
        Occupied();
    }
    public void DownGrade()
    {
        // Grade 0 is the floor, so DownGrade does nothing there.
        if (info.Grade <= 0)
        {
            return;
        }
        info.Grade--;
        // Buildings from every tier above the new grade are removed. Going from grade 2 to 1, for
        // example, strips tier 2 and higher.
        for (int i = 0; i < info.Buildinglist.Count; i++)
        {
            if(info.Grade < i)
            {
                for (int j = 0; j < info.Buildinglist[i].Building.Count; j++)
                {
                    if (info.Buildings.Contains(info.Buildinglist[i].Building[j]))
                    {
                        info.Buildings.Remove(info.Buildinglist[i].Building[j]);
                    }
                }
            }
        }
        // Every remaining building marked destroable in CityTybe is then removed as well. The i--
        // keeps the index on the element that shifted into the removed slot.
        for (int i = 0; i < info.Buildings.Count; i++)
        {
            if(GameHelper.Instance.CityTybe.BuildingIngo[info.Buildings[i]].destroable)
            {
                info.Buildings.RemoveAt(i);
                i--;
            }
        }
        Occupied();
    }
}
