/*
 * Both handlers charge gold and crystal to the city's camp, mark the city as used with
 * CityRound[1] as its marker and apply their effect. They then close the unit or building page and
 * the city page and show the game menu. Training also sets useHero when a hero is trained and
 * builds the unit through GridMap.initTestUnit.
 */
using TinyTeam.UI;
using UnityEngine;

/// <summary>
/// 游戏界面操作：玩家在城市中训练兵种、建造建筑
/// </summary>
public class GameUI : MonoBehaviour
{
    public static GameUI Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 训练兵种：花费资源，在城市上生成兵种
    /// </summary>
    public void OnUiInitUnit(GameData.InitUnit InitUnit)
    {
        CityInfo CityInfo = InitUnit.CityInfo;
        Game.Instance.SpendGold(InitUnit.Gold, CityInfo.info.Camp);
        Game.Instance.SpendCrystal(InitUnit.Crystal, CityInfo.info.Camp);
        CityInfo.info.use = true;
        CityInfo.Round.sprite = GameHelper.Instance.GameSprites.Map.CityRound[1];
        if (InitUnit.Hero)
        {
            CityInfo.info.useHero = true;
        }
        // The unit is made on the city's tile with the city's camp, grade and building list, and
        // it is activated only if that tile is.
        UnitInfo UnitInfo = MapGenerator.Instance.GridMap.initTestUnit(InitUnit.Hero, CityInfo.Tile.Position, CityInfo.info.Camp, InitUnit.ID, CityInfo.info.Grade, CityInfo.info.Buildings, false);
        if (CityInfo.Tile.Activation)
        {
            UnitInfo.Activation(true);
        }
        TTUIPage.ClosePage<UIUnitPage>();
        TTUIPage.ClosePage<UIGameCityPage>();
        TTUIPage.ShowPage<UIGameMenuPage>();
    }

    /// <summary>
    /// 建造建筑：花费资源，增加人口上限，城市本回合已行动
    /// </summary>
    public void OnUiInitBuilding(GameData.IniuBuilding IniuBuilding)
    {
        CityInfo CityInfo = IniuBuilding.CityInfo;
        Game.Instance.SpendGold(IniuBuilding.Gold, CityInfo.info.Camp);
        Game.Instance.SpendCrystal(IniuBuilding.Crystal, CityInfo.info.Camp);
        CityInfo.info.use = true;
        CityInfo.Round.sprite = GameHelper.Instance.GameSprites.Map.CityRound[1];
        // Building 14 adds one population, buildings 0, 6 and 15 add two, and any other ID adds
        // none.
        switch (IniuBuilding.ID)
        {
            case 14:
                Game.Instance.AddPopulation(1, CityInfo.info.Camp);
                break;
            case 0:
            case 6:
            case 15:
                Game.Instance.AddPopulation(2, CityInfo.info.Camp);
                break;
        }
        // The ID is added even if the city already has it.
        CityInfo.info.Buildings.Add(IniuBuilding.ID);
        TTUIPage.ClosePage<UIBuildingPage>();
        TTUIPage.ClosePage<UIGameCityPage>();
        TTUIPage.ShowPage<UIGameMenuPage>();
    }
}
