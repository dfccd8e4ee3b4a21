/*
 * On Refresh the page plays a sound, places an Occupied buff on the city tile and shows the city's
 * grade sprite, its name and a localized recovery line. Its button hides the page, then shows the
 * unit page for a unit standing on the city if its MovingForc is above 0, or the game menu
 * otherwise.
 */
using UnityEngine;
using TinyTeam.UI;
using UnityEngine.UI;

/// <summary>
/// 收复城市：原主人夺回叛乱中的城市，恢复原先的管理和建筑
/// </summary>
public class UIRecoveryPage : TTUIPage
{
    public CityInfo CityInfo;
    public Image Sprite;
    public Text Info;
    public Button Back;

    public UIRecoveryPage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.Normal)
    {
        uiPath = "Game/Recovery";
    }

    public override void Awake(GameObject go)
    {
        Sprite = transform.GetChild(0).GetChild(0).GetComponent<Image>();
        Info = transform.GetChild(0).GetChild(1).GetComponent<Text>();
        Back = transform.GetChild(0).GetChild(2).GetComponent<Button>();
        Back.onClick.AddListener(delegate ()
        {
            AudioManager.Instance.PlayNewSound("checked");
            Hide();
            // The unit is looked up by the city tile's position when the button is pressed, not
            // when the page opened.
            Tile unit = MapGenerator.Instance.GridMap.UnitZ[MapGenerator.Instance.GridMap.Get(CityInfo.Tile.Position)];
            if (unit != null && unit.UnitInfo.Unit.MovingForc > 0)
            {
                ShowPage<UIGameUnitPage>(unit.UnitInfo);
            }
            else
            {
                ShowPage<UIGameMenuPage>();
            }
        });
    }

    public override void Refresh()
    {
        // Without new data, the CityInfo from the previous show stays in use.
        if (data != null)
        {
            CityInfo = (CityInfo)data;
        }
        AudioManager.Instance.PlayNewSound("cityoccupied");
        MapGenerator.Instance.GridMap.initBuff(0, CityInfo.Tile.Position, GameData.Buff.Occupied);
        Sprite.sprite = GameHelper.Instance.GameSprites.UI.UICity[CityInfo.info.Camp + 1].Sprite[CityInfo.info.Grade];
        Info.text = CityInfo.info.Name + " " + LocalizationManager.Get("recovery");
        Back.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("gotit");
    }
}
