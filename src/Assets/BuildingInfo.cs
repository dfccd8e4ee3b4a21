/*
 * Fills a building tooltip laid out as sibling children: child 0 holds the name, and children 2 to
 * 7 form three icon-and-value pairs. Gold, crystal and population are written from index 2 upward,
 * but only when they are nonzero. The unused pairs are then destroyed from the end, so the
 * children that remain match what was written.
 */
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
        // next steps forward through the sibling slots, and each nonzero resource uses two of
        // them, icon then value.
        int next = 2;
        if (IniuBuilding.Gold != 0)
        {
            // Example: with gold 0 and crystal 5, the crystal icon and "5" land in children 2 and
            // 3, the slots gold would otherwise take.
            transform.parent.GetChild(next).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[1];
            next += 1;
            transform.parent.GetChild(next).GetComponent<Text>().text = IniuBuilding.Gold.ToString();
            next += 1;
        }
        if (IniuBuilding.Crystal != 0)
        {
            transform.parent.GetChild(next).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[2];
            next += 1;
            transform.parent.GetChild(next).GetComponent<Text>().text = IniuBuilding.Crystal.ToString();
            next += 1;
        }
        if (IniuBuilding.population != 0)
        {
            transform.parent.GetChild(next).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[4];
            next += 1;
            transform.parent.GetChild(next).GetComponent<Text>().text = "+"+IniuBuilding.population.ToString();
            next += 1;
        }
        // last starts at the final slot, 7, and each zero resource removes two children from the
        // end. Example: with population 0 and crystal 0, children 7, 6, 5 and 4 are removed,
        // leaving gold in children 2 and 3.
        int last = 7;
        if (IniuBuilding.population == 0)
        {
            DestroyImmediate(transform.parent.GetChild(last).gameObject);
            last -= 1;
            DestroyImmediate(transform.parent.GetChild(last).gameObject);
            last -= 1;
        }
        if (IniuBuilding.Crystal == 0)
        {
            DestroyImmediate(transform.parent.GetChild(last).gameObject);
            last -= 1;
            DestroyImmediate(transform.parent.GetChild(last).gameObject);
            last -= 1;
        }
        if (IniuBuilding.Gold == 0)
        {
            DestroyImmediate(transform.parent.GetChild(last).gameObject);
            last -= 1;
            DestroyImmediate(transform.parent.GetChild(last).gameObject);
            last -= 1;
        }
    }
}
