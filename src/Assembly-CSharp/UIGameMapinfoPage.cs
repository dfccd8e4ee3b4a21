/*
 * Shows details for a selected map tile. Awake reshapes the Game/UI_2_3 layout into a tile
 * picture, a text block and a back button. Refresh takes a MapInfo as page data, highlights that
 * tile on the map in a style chosen by its owner, and fills the picture and text from
 * GameHelper.Price. Hide clears the highlight again, and Back returns to UIGameMenuPage.
 */
using System.Collections.Generic;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIGameMapinfoPage : TTUIPage
{
    public MapInfo MapInfo;
    public GameData.MapSpriteInfo MapSpriteInfo;

    public Image City;
    public Button Back;
    public Text Info;

    public UIGameMapinfoPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.Normal) {uiPath="Game/UI_2_3";}

    public override void Awake(GameObject go)
    {
        // DestroyImmediate removes the action list at once, so the GetChild indices below count
        // only the remaining children.
        DestroyImmediate(transform.Find("List").gameObject);

        City = transform.GetChild(0).GetChild(0).GetComponent<Image>();
        City.GetComponent<RectTransform>().localPosition = new Vector3(City.GetComponent<RectTransform>().localPosition.x, City.GetComponent<RectTransform>().localPosition.y + 20, City.GetComponent<RectTransform>().localPosition.z);
        City.GetComponent<RectTransform>().sizeDelta = new Vector2(130, 130);
        // Removing the Button leaves the tile picture display-only.
        DestroyImmediate(City.GetComponent<Button>());
        Info = transform.GetChild(0).GetChild(1).GetComponent<Text>();
        Info.GetComponent<RectTransform>().localPosition = new Vector3(395, 87f);
        Info.GetComponent<RectTransform>().sizeDelta = new Vector2(430, 130);


        // DestroyImmediate reindexes the children at once, so after this removal GetChild(2) on
        // the next line already returns the following child, which holds the back button.
        DestroyImmediate(transform.GetChild(0).GetChild(2).gameObject);
        Back = transform.GetChild(0).GetChild(2).GetComponent<Button>();
        Back.onClick.AddListener(()=> { AudioManager.Instance.PlayNewSound("cancel", false, false, null, GameData.AudioTybe.Sound);  Hide(); ShowPage<UIGameMenuPage>(); });

        if(GameManager.Instance.iPhone == GameData.IPhone.Default)
        {
            gameObject.GetComponent<GridLayoutGroup>().cellSize = new Vector2(750, 250);
            transform.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(130, 150);
            transform.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(433.9f, 147);
            transform.transform.GetChild(0).GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(422.2f, 110.01f);
            transform.transform.GetChild(0).GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(695, 147);
        }
    }
    public override void Refresh()
    {
        // With no new data the previous MapInfo is kept, and only the picture and text are
        // refreshed.
        if (data != null)
        {
            MapInfo = (MapInfo)(data);
            // Clears any earlier highlight before drawing the one for this tile.
            MapGenerator.Instance.resetVision();
            // Fogged tiles and unowned tiles (Camp -1) are both drawn as Neutral, so fog hides the
            // real owner. Otherwise the owner's camp is compared with the current player's camp to
            // pick Own or Enemies.
            if (MapInfo.Fog == GameData.Fog.Yes)
            {
                MapGenerator.Instance.GridMap.initTestAttack(MapInfo.Tile.Position, GameData.MapCamp.Neutral);
            }else
            if (MapInfo.Camp == -1)
            {
                MapGenerator.Instance.GridMap.initTestAttack(MapInfo.Tile.Position, GameData.MapCamp.Neutral);
            }else
            if (MapInfo.Camp == GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp)
            {
                MapGenerator.Instance.GridMap.initTestAttack(MapInfo.Tile.Position, GameData.MapCamp.Own);
            }
            else
            {
                MapGenerator.Instance.GridMap.initTestAttack(MapInfo.Tile.Position, GameData.MapCamp.Enemies);
            }
        }
        MapSpriteInfo = GameHelper.Instance.Price(MapInfo);
        City.sprite = MapSpriteInfo.Sprite;
        Info.text =  MapSpriteInfo.Info;
    }

    public override void Hide()
    {
        base.Hide();
        // Resetting vision removes the tile highlight drawn in Refresh.
        MapGenerator.Instance.resetVision();
    }
    
    public override void Active()
    {
        // Only switches the object on. It does not call Refresh, so the content stays as it was
        // last set.
        if (this.gameObject.activeSelf)
        {
        }
        else
        {
            this.gameObject.SetActive(true);
            this.isActived = true;
        }
    }
}
