/*
 * Fills one row from the current match in one of three shapes. Show writes a player's camp icon,
 * name and victory points, ShowResource writes one of the current player's mine or farm counts,
 * and ShowStats writes counts of cities, units and buildings, research, or cities per grade. init
 * caches the Text on child 1, so it must run before ResetValue or ShowResource.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 国家状态界面的一行（UIGameStateOfStatePage 添加）
/// 胜利点行：child 0 阵营图标，child 1 名字，child 2 胜利点
/// 资源行：child 0 图标，child 1 数量
/// 城市行：child 0 标题，child 1.. 每项 child 0 图标、child 1 数量
/// </summary>
public class VictoryPoints : MonoBehaviour
{
    private Text Value;

    public void init()
    {
        Value = transform.GetChild(1).GetComponent<Text>();
    }

    public void ResetValue()
    {
        Value.text = "0";
    }

    //胜利点排名，-1 不显示
    public void Show(int player)
    {
        // A value of -1 hides the row; any other value indexes Playeinfo directly and must be in
        // range.
        gameObject.SetActive(player != -1);
        if (player == -1)
        {
            return;
        }
        Playeinfo info = GameManager.Instance.Completefile.Playeinfo[player];
        transform.GetChild(0).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.City[info.Camp];
        transform.GetChild(1).GetComponent<Text>().text = info.Name;
        transform.GetChild(2).GetComponent<Text>().text = info.VictoryPoints.ToString();
    }

    //资源点：0 金矿，1 水晶矿，2 农田
    public void ShowResource(int i)
    {
        PlayerUnit unit = Game.Instance.Players[GameManager.Instance.CurrentPlayer()];
        // icon and count are parallel arrays: i = 1 shows CityUI sprite 2 together with the
        // crystal mine count.
        int[] icon = { 1, 2, 4 };
        int[] count = { unit.GoldMine.Count, unit.CrystalMine.Count, unit.Farmland.Count };
        transform.GetChild(0).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[icon[i]];
        Value.text = count[i].ToString();
    }

    //0 城市、兵力、建筑数量，1 研究值，2 各等级城市数量
    public void ShowStats(int i)
    {
        Playeinfo info = GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()];
        PlayerUnit unit = Game.Instance.Players[GameManager.Instance.CurrentPlayer()];
        // There are four slots, one for each child after child 0; a slot left null hides its
        // child, so case 1 shows only child 1.
        string[] value = new string[4];
        switch (i)
        {
            case 0:
                int buildings = 0;
                foreach (Tile city in unit.City)
                {
                    buildings += city.CityInfo.info.Buildings.Count;
                }
                value[0] = unit.City.Count.ToString();
                value[1] = unit.Unit.Count.ToString();
                value[2] = buildings.ToString();
                break;
            case 1:
                value[0] = info.SkillTree.ResearchNumber + "/" + info.SkillTree.Ratio;
                break;
            case 2:
                int[] grade = new int[4];
                foreach (Tile city in unit.City)
                {
                    // Grade indexes a four-slot array, so it must be 0 to 3; two cities of grade 1
                    // make grade[1] equal 2.
                    grade[city.CityInfo.info.Grade]++;
                }
                for (int j = 0; j < 4; j++)
                {
                    value[j] = grade[j].ToString();
                    if (j + 1 < transform.childCount)
                    {
                        // Grade icons come from the Camp + 1 entry of Map.City, the same offset
                        // UIRecoveryPage uses for UICity.
                        transform.GetChild(j + 1).GetChild(0).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.Map.City[info.Camp + 1].Sprite[j];
                    }
                }
                break;
        }
        // The loop stops at the last child or the fourth slot, whichever comes first: with 3
        // children, only slots 0 and 1 are shown, on children 1 and 2.
        for (int j = 1; j < transform.childCount && j <= value.Length; j++)
        {
            transform.GetChild(j).gameObject.SetActive(value[j - 1] != null);
            if (value[j - 1] != null)
            {
                transform.GetChild(j).GetChild(1).GetComponent<Text>().text = value[j - 1];
            }
        }
    }
}
