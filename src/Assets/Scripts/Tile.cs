/*
 * Holds a grid coordinate plus references to the info components an object on the map may carry;
 * assigning Position moves the object to its isometric scene spot.
 */
using UnityEngine;

/// <summary>
/// 地图格子：地图、旗帜、城市、兵种、气泡等对象共用，记录格子坐标和各自的信息组件
/// </summary>
public class Tile : MonoBehaviour
{
    public GameData.TileYybe TileYybe;
    //是否在当前玩家视野中显示
    public bool Activation;

    public MapInfo MapInfo;
    public CityInfo CityInfo;
    public UnitInfo UnitInfo;
    public BannerInfo BannerInfo;
    public BubbleInfo BubbleInfo;
    public BuffInfo BuffInfo;
    public AttackInfo AttackInfo;
    public AttackParticlesInfo AttackParticlesInfo;

    [SerializeField]
    private Vector3 position;

    /// <summary>
    /// 格子坐标（x,y 为格子，z 为高度），设置时按等距投影摆放到场景位置
    /// </summary>
    public Vector3 Position
    {
        get { return position; }
        set
        {
            position = value;
            Vector2 iso = Isometric.isoProjection(value);
            // Only x and y come from the projection; the transform's existing z is kept, so the
            // grid height never changes scene depth.
            transform.position = new Vector3(iso.x, iso.y, transform.position.z);
        }
    }
}
