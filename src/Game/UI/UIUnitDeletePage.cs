/*
 * Shows a notice listing units that were forcibly disbanded, with one line per unit type whose
 * count is non-zero. The counts arrive as an int array in the page data. Unit names are localized
 * using the current player's camp.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIUnitDeletePage : TTUIPage
{
    public Text UnitsText;

    public UIUnitDeletePage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "Game/UIUnitDelete";
    }

    public override void Awake(GameObject go)
    {
        transform.GetChild(0).GetChild(0).GetComponent<Text>().text=LocalizationManager.Get("forced_demobilization");
        UnitsText = transform.GetChild(0).GetChild(1).GetComponent<Text>();
        transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(delegate()
        {
            Hide();
        });
        transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("gotit");

    }

    public override void Refresh()
    {

        // The data is expected to be an int[] with at least 4 entries, one count per unit type
        // index 0 to 3.
        int[] UnitCount = null;

        if (data != null)
        {
            UnitCount = (int[])data;
        }

        UnitsText.text = string.Empty;
        // For example, if the camp is 1 and UnitCount[2] is 3, the key is "unit_1_2_False" and the
        // line is that name followed by " X 3". Types with count 0 add no line.
        for (int i = 0; i < 4; i++)
        {


            if (UnitCount[i] != 0)
            {
                UnitsText.text += LocalizationManager.Get("unit_" + GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.CurrentPlayer()].Camp.ToString() + "_" + i.ToString() + "_False") + " X " + UnitCount[i] + "\n";

            }

        }

    }
}
