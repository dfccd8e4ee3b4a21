/*
 * Builds a fixed status page with three sections: victory-point rankings (Dominate mode only),
 * three resource rows and three building rows. Each row is driven by a VictoryPoints component
 * added at runtime. Awake finds or clones the rows and, for the iPhoneX profile, repositions the
 * first three children. Refresh re-ranks players from Completefile.Playeinfo on every call and
 * asks each row to redraw itself. Hide also shows UIGameMenuInfoPage. A button named cs counts
 * presses, and on the third press it sets Fog cells of every non-AI player to 1.
 */
using TinyTeam.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameData;
using static GameHelper;

public class UIGameStateOfStatePage : TTUIPage
{
	private Button Back;
	private Text UINameText;
	private GameObject VictoryPointsG;
	private GameObject ResourcesG;
	private GameObject BuildingG;
	public VictoryPoints[] VictoryPoints;
	public Text VictoryPointsGtext;
	public Text ResourcesGtext;
	public VictoryPoints[] Resources = new VictoryPoints[3];
	public VictoryPoints[] Building = new VictoryPoints[3];
	public List<CampVictoryPoints> CampVictoryPoints = new List<CampVictoryPoints>();
	public UIGameStateOfStatePage() : base(UIType.Fixed, UIMode.DoNothing, UICollider.None)
    {
		uiPath = "Game/UIGameStateOfStatePage";
	}

	/// <summary>
	/// Counts presses of cs. Only the exact third press acts, and later presses do nothing more.
	/// </summary>
	int csClicks;
	public void cs()
    {
		csClicks++;
		if (csClicks == 3)
		{
			foreach (var player in GameManager.Instance.Completefile.Playeinfo)
			{
				if (!player.AI)
				{
					// Both loops run to MapGenerator.Instance.width, so they cover a width by
					// width square of each Fog array.
					for (int i = 0; i < MapGenerator.Instance.width; i++)
					{
						for (int j = 0; j < MapGenerator.Instance.width; j++)
						{
							player.Fog[i, j] = 1;
						}
					}
				}
			}
		}
	}
	public override void Awake(GameObject go)
	{
		transform.Find("cs").GetComponent<Button>().onClick.AddListener(cs);
		Back = transform.Find("Back").GetComponent<Button>();
		Back.onClick.AddListener(() =>
		{
			AudioManager.Instance.PlayNewSound("cancel", false);
			Hide();
		});
		UINameText = transform.Find("UIName").GetComponent<Text>();
		VictoryPointsG = transform.Find("RankingList/Viewport/Content/VictoryPoints").gameObject;
		ResourcesG = transform.Find("RankingList/Viewport/Content/Resources").gameObject;
		BuildingG = transform.Find("RankingList/Viewport/Content/Building").gameObject;
		VictoryPointsGtext = VictoryPointsG.transform.Find("Text").GetComponent<Text>();
		// Holds one slot per player. In modes other than Dominate, the array keeps its null
		// entries and Refresh does not read it.
		VictoryPoints = new VictoryPoints[GameManager.Instance.Completefile.Playeinfo.Count];
		if (GameManager.Instance.Completefile.GameSettings.GameMode == GameMode.Dominate)
		{
			// The existing Payer row becomes slot 0. Its clones carry the added component and the
			// 0.65 scale, so with 4 players, three clones fill slots 1 to 3.
			VictoryPoints[0] = VictoryPointsG.transform.Find("Payer").gameObject.AddComponent<VictoryPoints>();
			VictoryPoints[0].transform.GetChild(0).transform.localScale = new Vector3(0.65f, 0.65f, 1);


			for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count - 1; i++)
			{
				var Item = Object.Instantiate(VictoryPoints[0].gameObject, VictoryPointsG.transform);
				VictoryPoints[i + 1] = Item.GetComponent<VictoryPoints>();
			}
		}
		else
		{
			VictoryPointsG.gameObject.SetActive(false);
		}
		ResourcesGtext = ResourcesG.transform.Find("Text").GetComponent<Text>();
		// The resource rows are ResourcesG children 1 to 3, and init runs on each row before it is
		// first used.
		for (int i = 0; i < 3; i++)
		{
			Resources[i] = ResourcesG.transform.GetChild(i + 1).gameObject.AddComponent<VictoryPoints>();
			Resources[i].init();
		}
        // Row 0 gets its component before it is cloned, so the clone already carries one. Moving
        // the clone to sibling index 1 pushes the original child 1 to index 2, which is then taken
        // as Building[2].
        Building[0] = BuildingG.transform.GetChild(0).gameObject.AddComponent<VictoryPoints>();
        var buildingRow = Object.Instantiate(BuildingG.transform.GetChild(0).gameObject, BuildingG.transform);
        buildingRow.transform.SetSiblingIndex(1);
        Building[1] = buildingRow.GetComponent<VictoryPoints>();
        Building[2] = BuildingG.transform.GetChild(2).gameObject.AddComponent<VictoryPoints>();
        // Building[1] is cloned before these copies are made, so only Building[0] gets two extra
        // copies of its child 1. Building[2] gets three extra copies, made after its first
        // grandchild is scaled to 0.65.
        Object.Instantiate(Building[0].transform.GetChild(1), Building[0].transform);
        Object.Instantiate(Building[0].transform.GetChild(1), Building[0].transform);

        Building[2].transform.GetChild(1).GetChild(0).transform.localScale = new Vector3(0.65f, 0.65f, 1);

        Object.Instantiate(Building[2].transform.GetChild(1), Building[2].transform);
        Object.Instantiate(Building[2].transform.GetChild(1), Building[2].transform);
        Object.Instantiate(Building[2].transform.GetChild(1), Building[2].transform);

        // Only the iPhoneX profile changes the layout; every other profile keeps the prefab
        // positions.
        switch (GameManager.Instance.iPhone)
		{
			case IPhone.Pad:
				break;
			case IPhone.Default:

				break;
			case IPhone.iPhoneX:
				transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(100, -130);
				transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -180);
				transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -130);
				transform.GetChild(2).GetComponent<RectTransform>().sizeDelta = new Vector2(690, 1215.3f);
				break;
			case IPhone.未知:
				break;
			default:
				break;
		}
	}
	public override void Refresh()
	{
		//重新加载排名
		if (GameManager.Instance.Completefile.GameSettings.GameMode == GameMode.Dominate)
		{
			// The list is refilled and cleared within each call, so it holds data only while
			// Refresh runs.
			CampVictoryPoints.Clear();

			for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
			{
				CampVictoryPoints.Add(new CampVictoryPoints(GameManager.Instance.Completefile.Playeinfo[i].VictoryPoints,
					GameManager.Instance.Completefile.Playeinfo[i].Camp));
			}
			//按照分数进行排序
			CampVictoryPoints.Sort(delegate (CampVictoryPoints a, CampVictoryPoints b)
			{
				// Sorts by points in descending order, and equal scores compare as 0. List.Sort is
				// not stable, so tied players may swap places between refreshes.
				if (a.VictoryPoints == b.VictoryPoints)
					return 0;
				return a.VictoryPoints > b.VictoryPoints ? -1 : 1;
			});

			//检索国名ID反向检索PlayeId
			for (int i = 0; i < VictoryPoints.Length; i++)
			{
				// Slot i shows the player whose camp ranks i-th, found through GetPlayerOfCamp.
				// For example, scores 5, 9 and 2 fill slots with the camps scoring 9, 5 and 2.
				// Slots beyond the player count get -1.
				if (i < GameManager.Instance.Completefile.Playeinfo.Count)
				{
					VictoryPoints[i].Show(GameManager.Instance.GetPlayerOfCamp(CampVictoryPoints[i].Camp));
				}
				else
				{
					VictoryPoints[i].Show(-1);
				}
			}

			CampVictoryPoints.Clear();
		}
		//重新加载资源收入情况
		for (int i = 0; i < 3; i++)
		{
			// Each resource row is reset before it redraws index i, and building row i is shown
			// with the same index from 0 to 2.
			Resources[i].ResetValue();
			Resources[i].ShowResource(i);
			Building[i].ShowStats(i);
		}

		UINameText.text = LocalizationManager.Get("country_status");
		VictoryPointsGtext.text = LocalizationManager.Get("victory_points");
		ResourcesGtext.text = LocalizationManager.Get("resources");
	}
	/// <summary>
	/// Hiding this page also shows UIGameMenuInfoPage.
	/// </summary>
	public override void Hide()
	{
		base.Hide();
		ShowPage<UIGameMenuInfoPage>();
	}
}
