/*
 * Terrain data and display for one map tile. Each Init overload sets one attribute. The
 * WaterAndland overload also resets land type, colour, castle and resource point to their
 * defaults, so it has to run before the others. Setting a real resource point also adds this tile
 * to GridMap.Resources.
 */
using UnityEngine;

public class MapInfo : MonoBehaviour {
    public GameData.Fog Fog = GameData.Fog.Yes;
    public GameData.LandType LandType;
    public GameData.ParcelColor ParcelColor;
    public GameData.WaterAndland WaterAndland = GameData.WaterAndland.land;
    public GameData.Castle Castle;
    public GameData.ResourcePoint ResourcePoint;
    public SpriteRenderer SpriteRenderer;
    public bool City;
    public int Camp = -1;

    public Tile Tile;
    public PolygonCollider2D PolygonCollider2D;
    public void Init(GameData.WaterAndland WaterAndland)
    {
        this.WaterAndland = WaterAndland;
        LandType = GameData.LandType.FlatGround;
        ParcelColor = GameData.ParcelColor.OwnMapColor;
        Castle = GameData.Castle.DoesNotExist;
        ResourcePoint = GameData.ResourcePoint.DoesNotExist;
    }
    public void Init(GameData.LandType LandType)
    {
        this.LandType = LandType;
    }
    public void Init(GameData.ResourcePoint ResourcePoint)
    {
        this.ResourcePoint = ResourcePoint;
        if (ResourcePoint != GameData.ResourcePoint.DoesNotExist)
        {
            MapGenerator.Instance.GridMap.Resources.Add(this.GetComponent<Tile>());
        }
    }
    public void Init(GameData.ParcelColor ParcelColor)
    {
        this.ParcelColor = ParcelColor;
    }
    public void Init(Sprite sprite)
    {
        SpriteRenderer.sprite = sprite;
    }
    /// <summary>
    /// Marks the tile as fogged and swaps its sprite for the shared fog sprite.
    /// </summary>
    public void SetFog()
    {
        Fog = GameData.Fog.Yes;
        Init(GameHelper.Instance.GameSprites.Map.Fog);
    }
    /// <summary>
    /// Toggles the Tile flag, the sprite and the collider together. CityInfo.Activation also flips
    /// this collider when a city sits on the tile.
    /// </summary>
    public void Activation(bool activation)
    {
        Tile.Activation = activation;
        SpriteRenderer.enabled = activation;
        PolygonCollider2D.enabled = activation;
    }
}
