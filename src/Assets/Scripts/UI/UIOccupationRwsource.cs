/*
 * Offers a one-time reward when a unit occupies a resource tile. Refresh takes the Tile from page
 * data and reads the tile's resource point. A tribe offers gold or crystal from a randomly chosen
 * reward entry; anything else offers research points or an instant unit level-up. Each button pays
 * out, updates the occupied tile through MobileAttack, applies the Occupied buff (except after a
 * level-up) and hides the page. The overridden Hide then returns to the unit page or the game
 * menu, depending on whether the unit can still move.
 */
using System;
using UnityEngine;
using GameData;
using UnityEngine.UI;

public class UIOccupationRwsource : TinyTeam.UI.TTUIPage
{
    public UIOccupationRwsource() : base(TinyTeam.UI.UIType.Normal, TinyTeam.UI.UIMode.NoNeedBack, TinyTeam.UI.UICollider.None) { uiPath = "Game/UIOccupationRwsource"; }
    public Text text;
    public Text Button1Text;
    public Text Button2Text;

    public Text UnitUptext;

    public Button Button1;
    public Button Button2;
    /// <summary>
    /// Tile holding the occupying unit. Refresh sets it, and every handler and Hide use it, so Hide
    /// must not run before Refresh has set it.
    /// </summary>
    public Tile Unit;

    /// <summary>
    /// Research reward rolled in Refresh and captured by the Button1 handler on the non-tribe path.
    /// </summary>
    int ResearchNumber;

    /// <summary>
    /// Tribe reward entry; Refresh replaces this default instance before any handler reads it.
    /// </summary>
    OccupationResourcePoint OccupationResourcePoints = new OccupationResourcePoint();
    public override void Awake(GameObject go)
    {
        text = transform.GetChild(0).GetChild(0).GetComponent<Text>();
        Button1Text = transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>();
        Button2Text = transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>();
        UnitUptext = transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<Text>();
        Button1 = transform.GetChild(0).GetChild(1).GetComponent<Button>();
        Button2 = transform.GetChild(0).GetChild(2).GetComponent<Button>();
    }
    public override void Refresh()
    {
        if (data != null)
        {
            Unit = (Tile)data;
        }
        // Map is indexed as x * width + y.
        if (MapGenerator.Instance.GridMap.Map[(int)Unit.Position.x * MapGenerator.Instance.width + (int)Unit.Position.y].MapInfo.ResourcePoint == ResourcePoint.Tribe)
        {
            UnitUptext.gameObject.SetActive(false);
            text.text = LocalizationManager.Get("Village_Paper");
            // Random.Range with int arguments excludes the upper bound, so one of entries 0 to 3
            // is chosen.
            OccupationResourcePoints = MobileAttack.instance.OccupationResourcePoints[UnityEngine.Random.Range(0, 4)];//随机部落类型
            Button1.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[1];
            Button1Text.text = LocalizationManager.Get("get") + OccupationResourcePoints.Gold + LocalizationManager.Get("gold");
            // Listeners are cleared before new ones are added because Refresh runs on each show;
            // without this, handlers from earlier shows would pay out again.
            Button1.onClick.RemoveAllListeners();
            Button1.onClick.AddListener(() =>
            {
                // A unit with skill 6 earns one extra gold on any choice; here it is added to the
                // tribe's gold reward.
                if (Unit.UnitInfo.Unit.SKill.Contains(6))
                {
                    Game.Instance.AddGold(1 + OccupationResourcePoints.Gold, Unit.UnitInfo.Unit.Camp);
                }
                else
                {
                    Game.Instance.AddGold(OccupationResourcePoints.Gold, Unit.UnitInfo.Unit.Camp);
                }
                MobileAttack.instance.OccupiedUiUp(Unit.Position, Unit, false);
                AudioManager.Instance.PlayNewSound("onetimeresources", false, false, null, AudioTybe.Sound);
                MapGenerator.Instance.GridMap.initBuff(0, Unit.Position, Buff.Occupied);
                Hide();
            });
            Button2.onClick.RemoveAllListeners();
            Button2Text.text = LocalizationManager.Get("get") + OccupationResourcePoints.Crystal + LocalizationManager.Get("crystal");
            Button2.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[2];
            Button2.onClick.RemoveAllListeners();
            Button2.onClick.AddListener(() =>
            {
                if (Unit.UnitInfo.Unit.SKill.Contains(6))
                {
                    Game.Instance.AddGold(1, Unit.UnitInfo.Unit.Camp);
                }
                Game.Instance.AddCrystal(OccupationResourcePoints.Crystal, Unit.UnitInfo.Unit.Camp);
                MobileAttack.instance.OccupiedUiUp(Unit.Position, Unit, false);
                AudioManager.Instance.PlayNewSound("onetimeresources", false, false, null, AudioTybe.Sound);
                MapGenerator.Instance.GridMap.initBuff(0, Unit.Position, Buff.Occupied);
                Hide();
            });
        }
        else
        {
            text.text = LocalizationManager.Get("Relics_Paper");
            // Yields 3, 4 or 5, because the integer upper bound is exclusive.
            ResearchNumber = UnityEngine.Random.Range(3, 6);
            Button1.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[5];
            Button2.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.CityUI[6];
            UnitUptext.gameObject.SetActive(true);
            UnitUptext.text = LocalizationManager.Get("levelup");
            // Turns the literal backslash-n sequence in the localized string into a real line
            // break.
            UnitUptext.text = UnitUptext.text.Replace("\\n", "\n");
            Button1Text.text = LocalizationManager.Get("get") + ResearchNumber + LocalizationManager.Get("Culture");
            Button2Text.text = LocalizationManager.Get("Unit_level_up");
            Button2.onClick.RemoveAllListeners();
            Button2.onClick.AddListener(() =>
            {
                if (Unit.UnitInfo.Unit.SKill.Contains(6))
                {
                    Game.Instance.AddGold(1, Unit.UnitInfo.Unit.Camp);
                }
                // Adds exactly the experience still missing, UpExp minus Exp; for example, a unit
                // at Exp 2 of UpExp 5 gets 3. The Occupied buff is applied only when AddExp
                // reports no level-up.
                bool leveledUp = Unit.UnitInfo.AddExp(Unit.UnitInfo.Unit.UpExp - Unit.UnitInfo.Unit.Exp, false);
                MobileAttack.instance.OccupiedUiUp(Unit.Position, Unit, false);
                AudioManager.Instance.PlayNewSound("onetimeresources", false, false, null, AudioTybe.Sound);
                if (!leveledUp)
                {
                    MapGenerator.Instance.GridMap.initBuff(0, Unit.Position, Buff.Occupied);
                }
                Hide();
            });
            Button1.onClick.RemoveAllListeners();
            Button1.onClick.AddListener(() =>
            {
                if (Unit.UnitInfo.Unit.SKill.Contains(6))
                {
                    Game.Instance.AddGold(1, Unit.UnitInfo.Unit.Camp);
                }
                Game.Instance.SetAddResearchNumber(ResearchNumber, Unit.UnitInfo.Unit.Camp);
                MobileAttack.instance.OccupiedUiUp(Unit.Position, Unit, false);
                AudioManager.Instance.PlayNewSound("onetimeresources", false, false, null, AudioTybe.Sound);
                MapGenerator.Instance.GridMap.initBuff(0, Unit.Position, Buff.Occupied);
                Hide();
            });
        }
        // The resource point is cleared as soon as the page is filled, before any choice is made,
        // so the tile does not offer a reward again.
        MapGenerator.Instance.GridMap.Map[(int)Unit.Position.x * MapGenerator.Instance.width + (int)Unit.Position.y].MapInfo.ResourcePoint = ResourcePoint.DoesNotExist;
    }
    /// <summary>
    /// After hiding, a unit whose MovingForc is above 0 gets its unit page back; otherwise the unit
    /// page closes and the game menu opens.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        if (Unit.UnitInfo.Unit.MovingForc > 0)
        {
            TinyTeam.UI.TTUIPage.ShowPage<UIGameUnitPage>(Unit.UnitInfo);
        }
        else
        {
            TinyTeam.UI.TTUIPage.ClosePage<UIGameUnitPage>();
            TinyTeam.UI.TTUIPage.ShowPage<UIGameMenuPage>();
        }
    }
}
