/*
 * Stores the InitUnit and fills one training entry: its own Image shows the portrait, and siblings
 * picked by child index get the name, three CityUI icons and the population, gold and crystal
 * numbers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 城市界面中的训练兵种项：显示兵种头像、名字、人口、金币和水晶
/// </summary>
public class UIUnitInfo : MonoBehaviour
{
    public GameData.InitUnit InitUnit;

    public void show(GameData.InitUnit initUnit)
    {
        InitUnit = initUnit;
        GetComponent<Image>().sprite = InitUnit.UiSprite;
        // Children 0 and 2-7 are fixed slots, so reordering the prefab's children breaks this;
        // child 1 is left untouched.
        transform.parent.GetChild(0).GetComponent<Text>().text = InitUnit.Name;
        transform.parent.GetChild(2).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[4];
        transform.parent.GetChild(3).GetComponent<Text>().text = InitUnit.Population.ToString();
        transform.parent.GetChild(4).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[1];
        transform.parent.GetChild(5).GetComponent<Text>().text = InitUnit.Gold.ToString();
        transform.parent.GetChild(6).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[2];
        transform.parent.GetChild(7).GetComponent<Text>().text = InitUnit.Crystal.ToString();
    }
}
