/*
 * Drives a tutorial sequence through one Click button. Each step sets the hint text from a
 * guidance key, moves the button over the next target and swaps its listener for the next step.
 * Awake targets grid cell (1,8), and pressing there opens the unit page for player 0's first unit.
 * Click then targets cell (2,7) and triggers the occupy click. ClickOccupiedPos targets a control
 * on the UI_2_3 page, and ClickOccupiedAction performs the occupy, then hides this page and shows
 * UINovicePage.
 */
using System.Collections.Generic;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class UINoviceClickPage : TTUIPage
{
    public Text text;
    public Button Button;
    public UINoviceClickPage() : base(UIType.PopUp, UIMode.HideOther, UICollider.Normal)
    {
        uiPath = "Novice/NoviceClickPage";
    }

    public override void Awake(GameObject go)
    {
        text = transform.Find("Text").GetComponent<Text>();
        text.text = LocalizationManager.Get("guidance_1");
        Button = transform.Find("Click").GetComponent<Button>();
        // Adding (0,20) places the button 20 units above the cell's converted UI point.
        Button.GetComponent<RectTransform>().anchoredPosition = GameManager.Instance.WorldToUIPoint(MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(1, 8)].transform) + new Vector2(0, 20);
        Button.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
            ClosePage<UIGameMenuPage>();
            ShowPage<UIGameUnitPage>(Game.Instance.Players[0].Unit[0].UnitInfo);
            CameraController.Instance.Selected = Game.Instance.Players[0].Unit[0].gameObject;
            CameraController.Instance.stratification = GameData.Stratification.Unit;
            Click();
        });
    }
    public void Click()
    {
        // Literal backslash-n pairs in the localized text become line breaks.
        text.text = LocalizationManager.Get("guidance_2").Replace("\\n", "\n");
        AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
        Button.GetComponent<RectTransform>().anchoredPosition = GameManager.Instance.WorldToUIPoint(MapGenerator.Instance.GridMap.Map[MapGenerator.Instance.GridMap.Get(2, 7)].transform) + new Vector2(0, 20);
        // Removing listeners first stops the earlier step from running again on the next press.
        Button.onClick.RemoveAllListeners();
        Button.onClick.AddListener(() =>
        {
            CameraController.Instance.ClickOccupied();
            ClickOccupiedPos();
        });
    }
    public void ClickOccupiedPos()
    {
        text.text = LocalizationManager.Get("guidance_3");
        AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
        // A copy of a control found by hierarchy path is moved under the button's parent only to
        // read its position, then destroyed. The button ends up (94,84) anchored units away from
        // that point.
        var target = Object.Instantiate(GameObject.Find("UIRoot/NormalRoot/UI_2_3(Clone)/").transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(1).gameObject, GameObject.Find("UIRoot/NormalRoot/UI_2_3(Clone)/").transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(1).transform.parent);
        target.transform.parent = Button.transform.parent;
        Button.transform.position = target.transform.position;
        Button.GetComponent<RectTransform>().anchoredPosition = Button.GetComponent<RectTransform>().anchoredPosition + new Vector2(94f,84f);
        Object.Destroy(target);
        Button.onClick.RemoveAllListeners();
        // A fade length of 0 switches straight to the Scale2 clip.
        Button.GetComponent<Animation>().CrossFade("Scale2", 0);
        Button.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
            ClickOccupiedAction();
        });
    }
    public void ClickOccupiedAction()
    {
        MobileAttack.instance.UIOccupied(Game.Instance.Players[0].Unit[0].Position);
        // While the first unit has MovingForc left, this page's Refresh runs; otherwise the unit
        // page gives way to the game menu.
        if (Game.Instance.Players[0].Unit[0].UnitInfo.Unit.MovingForc > 0) Refresh();
        else
        {
            ClosePage<UIGameUnitPage>();
            ShowPage<UIGameMenuPage>();
        }
        CameraController.Instance.Introduce();
        Hide();
        ShowPage<UINovicePage>();
    }
}
