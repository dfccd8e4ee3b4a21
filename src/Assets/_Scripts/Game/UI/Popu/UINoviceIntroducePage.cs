/*
 * Drives a scripted tutorial popup that walks the player through selecting their first city,
 * opening a unit page, training a unit and viewing game tips. A single Click button is reused for
 * every step. Each handler removes the button's listeners, does its step, moves Click over the
 * next UI element to press, and calls the next method to bind a new handler. The chain runs
 * Active, training, training1, Next and GameTips in that order. Refresh separately wires either
 * the text panel's Button or a tap overlay, depending on whether the page was shown with data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TinyTeam.UI;

public class UINoviceIntroducePage : TTUIPage {
    public Text text;
    public Button Click;
    public Button Button;
    /// <summary>
    /// Filled from the first UIUnitInfo under NormalRoot when a training step is pressed; training1
    /// reads it again rather than reusing the earlier value.
    /// </summary>
    private GameData.InitUnit initUnit;
	public UINoviceIntroducePage() : base(UIType.PopUp, UIMode.HideOther, UICollider.Normal) {
        uiPath = "Novice/IntroducePage";
	}

    public override void Active() {
        text = transform.Find("Text/Text").GetComponent<Text>();
        text.text=LocalizationManager.Get("guidance_4").Replace("\\n", "\n");
        Click = transform.Find("Click").GetComponent<Button>();
        Button = transform.Find("Text/Button").GetComponent<Button>();
        // Only the Default device setting moves Click2; other settings keep its prefab position.
        if (GameManager.Instance.iPhone == GameData.IPhone.Default){
            transform.Find("Click2").GetComponent<RectTransform>().anchoredPosition = new Vector2(90, -102);
        }       
        Click.onClick.AddListener(delegate() {
            // Clearing first keeps this handler from running again; training then binds the next
            // step.
            Click.onClick.RemoveAllListeners();
            AudioManager.Instance.PlayNewSound("checked");
            TTUIPage.ClosePage<UIGameMenuPage>();
            CameraController.Instance.Selected = Game.Instance.Players[0].City[0].gameObject;
            TTUIPage.ShowPage<UIGameCityPage>(Game.Instance.Players[0].City[0].GetComponent<CityInfo>());
            // The target is cloned beside the original and the clone is reparented under Click's
            // parent. That gives a point whose world position Click copies, putting Click over
            // that element; the clone is destroyed once read. The child-index path ties this to
            // the exact layout of the NormalRoot hierarchy.
            GameObject target = Instantiate(GameObject.Find("UIRoot/NormalRoot/").transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(1).gameObject, GameObject.Find("UIRoot/NormalRoot/").transform.GetChild(2).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(1).transform.parent);
            target.transform.parent = Click.transform.parent;
            Click.transform.position = target.transform.position;
            // The extra offset applied after alignment differs by device setting and is larger on
            // Default.
            if (GameManager.Instance.iPhone == GameData.IPhone.Default)
            {
                Click.GetComponent<RectTransform>().anchoredPosition +=new Vector2(94, 184);
            }
            else{
                Click.GetComponent<RectTransform>().anchoredPosition += new Vector2(94, 84);
            }
            Destroy(target);
            Click.GetComponent<Animation>().CrossFade("Scale2", 0f);
            training();
        });

    }
    public override void Refresh() {
        // With no data, the text panel's Button advances the tutorial. With data, a tap on child 1
        // does the same, after the panel under child 3 has been made click-through.
        if (data == null)
        {
            Button.gameObject.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("Ok_Recover");
            Button.onClick.AddListener(delegate() {
                transform.Find("Click2").gameObject.SetActive(false);
                AudioManager.Instance.PlayNewSound("checked");
                CameraController.Instance.NoviceStep(2);
                text.text = LocalizationManager.Get("guidance_6");
                transform.Find("Text").GetComponent<Animation>().Play("Moveup");
                CameraController.Instance.Wait1 = true;
            });
        }
        else
        {
             // Touches pass through these panel elements until child 1 is tapped; that handler
             // then removes the Button it was given and restores their raycasts.
             transform.GetChild(3).GetChild(0).GetComponent<Image>().raycastTarget = false;
             transform.GetChild(3).GetChild(2).GetComponent<LinkImageText>().raycastTarget = false;
             transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<Image>().raycastTarget = false;
             transform.GetChild(3).GetChild(2).GetChild(1).GetComponent<Image>().raycastTarget = false;
             transform.GetChild(3).GetChild(3).GetComponent<Image>().raycastTarget = false;
             transform.GetChild(1).GetOrAddComponent<Button>().onClick.AddListener(delegate () {
                 Destroy(transform.GetChild(1).GetComponent<Button>());
                 transform.GetChild(3).GetChild(0).GetComponent<Image>().raycastTarget = true;
                 transform.GetChild(3).GetChild(2).GetComponent<LinkImageText>().raycastTarget = true;
                 transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<Image>().raycastTarget = true;
                 transform.GetChild(3).GetChild(2).GetChild(1).GetComponent<Image>().raycastTarget = true;
                 transform.GetChild(3).GetChild(3).GetComponent<Image>().raycastTarget = true;
                 transform.Find("Click2").gameObject.SetActive(false);
                 AudioManager.Instance.PlayNewSound("checked");
                 CameraController.Instance.NoviceStep(2);
                 text.text = LocalizationManager.Get("guidance_6");
                 transform.Find("Text").GetComponent<Animation>().Play("Moveup");
                 CameraController.Instance.Wait1 = true;
             });
        }

    }
    /// <summary>
    /// Rebinds Click so the next press opens the unit page for the first UIUnitInfo found and moves
    /// Click onto that page's Training element.
    /// </summary>
    public void training() {
        text.text = LocalizationManager.Get("guidance_6").Replace("\\n", "\n");
        Click.onClick.RemoveAllListeners();
        Click.onClick.AddListener(delegate() {
            Click.GetComponent<Animation>().Play("Scale1");
            AudioManager.Instance.PlayNewSound("checked");
            transform.Find("Text").gameObject.SetActive(false);
            // GetComponentsInChildren returns an array, so with no UIUnitInfo under NormalRoot the
            // [0] index throws IndexOutOfRangeException.
            initUnit = transform.parent.parent.Find("NormalRoot").GetComponentsInChildren<UIUnitInfo>()[0].InitUnit;
            TTUIPage.ShowPage<UIUnitPage>(initUnit);
            Click.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.END[3];
            // The path names UI_6(Clone), so the unit page opened just above must already be in
            // the hierarchy when this lookup runs.
            GameObject target = Instantiate(GameObject.Find("UIRoot/NormalRoot/UI_6(Clone)/Image/Training").gameObject, GameObject.Find("UIRoot/NormalRoot/UI_6(Clone)/Image/Training").gameObject.transform.parent.transform);
            target.transform.parent = Click.transform.parent;
            Click.transform.position = target.transform.position;
            Destroy(target);
            training1();
        });
    }
    /// <summary>
    /// The next press passes the unit to GameUI.OnUiInitUnit, then points Click at child 4 of
    /// UI_1_Down(Clone).
    /// </summary>
    public void training1() {       
        Click.onClick.RemoveAllListeners();
        Click.onClick.AddListener(delegate() {
            AudioManager.Instance.PlayNewSound("checked");
            initUnit = transform.parent.parent.Find("NormalRoot").GetComponentsInChildren<UIUnitInfo>()[0].InitUnit;
            GameUI.Instance.OnUiInitUnit(initUnit);
            Click.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.END[2];
            GameObject target = Instantiate(GameObject.Find("UIRoot/NormalRoot/UI_1_Down(Clone)").transform.GetChild(4).gameObject, GameObject.Find("UIRoot/NormalRoot/UI_1_Down(Clone)").transform.GetChild(4).transform.parent);
            target.transform.parent = Click.transform.parent;
            Click.transform.position = target.transform.position;
            Destroy(target);
            Click.GetComponent<Animation>().CrossFade("Scale2", 0f);
            Next();
        });
    }
    /// <summary>
    /// Shows the text panel again after training's handler hid it. Binds a press that opens the
    /// tips page and moves Click onto that page's child 0/2 element.
    /// </summary>
    public void Next() {
        transform.Find("Text").gameObject.SetActive(true);
        text.text = LocalizationManager.Get("guidance_7");
        Click.onClick.RemoveAllListeners();
        Click.onClick.AddListener(delegate() {
            Click.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.END[3];
            text.text = LocalizationManager.Get("guidance_21");
            TTUIPage.ShowPage<UIGameTipsPage>();
            GameObject target = Instantiate(GameObject.Find("UIRoot/NormalRoot/UIGameTips(Clone)").transform.GetChild(0).GetChild(2).gameObject, GameObject.Find("UIRoot/NormalRoot/UIGameTips(Clone)").transform.GetChild(0).GetChild(2).transform.parent);
            target.transform.parent = Click.transform.parent;
            Destroy(target);
            Click.transform.position = target.transform.position;            
            GameTips();
        });
    }
    /// <summary>
    /// Last step: restores the sprite, hides the text and Click, closes the tips page, advances the
    /// game through Game.OnNext and hides this page.
    /// </summary>
    public void GameTips() {
        Click.onClick.RemoveAllListeners();
        Click.onClick.AddListener(delegate() {
            Click.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.END[2];
            transform.Find("Text").gameObject.SetActive(false);
            Click.gameObject.SetActive(false);
            TTUIPage.ClosePage<UIGameTipsPage>();
            Game.Instance.OnNext();
            Hide();
        });
    }
}
