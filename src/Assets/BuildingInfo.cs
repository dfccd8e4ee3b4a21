using UnityEngine;
using UnityEngine.UI;

public class BuildingInfo : MonoBehaviour
{
    public GameData.IniuBuilding IniuBuilding;
    public int ID;

    public void show(GameData.IniuBuilding iniuBuilding)
    {
        IniuBuilding = iniuBuilding;
        GetComponent<Image>().sprite = IniuBuilding.UISprite;
        transform.parent.GetChild(0).GetComponent<Text>().text = IniuBuilding.Name;
        int a = 2;
        if (IniuBuilding.Gold != 0)
        {
            transform.parent.GetChild(a).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[1];
            a += 1;
            transform.parent.GetChild(a).GetComponent<Text>().text = IniuBuilding.Gold.ToString();
            a += 1;
        }
        if (IniuBuilding.Crystal != 0)
        {
            transform.parent.GetChild(a).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[2];
            a += 1;
            transform.parent.GetChild(a).GetComponent<Text>().text = IniuBuilding.Crystal.ToString();
            a += 1;
        }
        if (IniuBuilding.population != 0)
        {
            transform.parent.GetChild(a).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[4];
            a += 1;
            transform.parent.GetChild(a).GetComponent<Text>().text = "+"+IniuBuilding.population.ToString();
            a += 1;
        }
        int i = 7;
        if (IniuBuilding.population == 0)
        {
            DestroyImmediate(transform.parent.GetChild(i).gameObject);
            i -= 1;
            DestroyImmediate(transform.parent.GetChild(i).gameObject);
            i -= 1;
        }
        if (IniuBuilding.Crystal == 0)
        {
            DestroyImmediate(transform.parent.GetChild(i).gameObject);
            i -= 1;
            DestroyImmediate(transform.parent.GetChild(i).gameObject);
            i -= 1;
        }
        if (IniuBuilding.Gold == 0)
        {
            DestroyImmediate(transform.parent.GetChild(i).gameObject);
            i -= 1;
            DestroyImmediate(transform.parent.GetChild(i).gameObject);
            i -= 1;
        }
    }
}
