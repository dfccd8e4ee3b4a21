/*
 * Drives a tutorial pop-up that leads the player from selecting their first unit through later
 * steps, changing the hint text and re-wiring one highlighted Click button at each step. Awake
 * finds the controls and wires the first step. That Click handler opens the unit page for player
 * 0's unit 0, then hands the next press to mobile. Later steps arrive through Refresh, whose int
 * data picks what Click shows and does, with CameraController.NoviceStep calls moving the tutorial
 * on between steps. Steps 2 and 3 end with Click hiding this page and opening the policy page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;

public class UINoviceUnoiActionPage : TTUIPage
{
    public Text text;
    public Button Click;
    public Button Button;
    public UINoviceUnoiActionPage()
        : base(UIType.PopUp, UIMode.HideOther, UICollider.Normal)
    {
        uiPath = "Novice/UnoiActionPage";
    }

    public override void Awake(GameObject go)
    {
        // Child paths are fixed to the prefab layout. If a path changes, Find returns null and the
        // GetComponent call on it throws.
        text = transform.Find("Text/Text").GetComponent<Text>();
        text.text = LocalizationManager.Get("guidance_22");
        Click = transform.Find("Click").GetComponent<Button>();
        Button = transform.Find("Text/Button").GetComponent<Button>();
        // First tutorial step. Index 0 on both Players and Unit means an empty list throws here.
        Click.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
            ClosePage<UIGameMenuPage>();
            CameraController.Instance.Selected = Game.Instance.Players[0].Unit[0].gameObject;
            ShowPage<UIGameUnitPage>(Game.Instance.Players[0].Unit[0].UnitInfo);

            // Moves Click to a device-specific spot for the next step: x 200 on iPhoneX, 165
            // otherwise, with y -10 in both cases.
            if (GameManager.Instance.iPhone == GameData.IPhone.iPhoneX)
            {
                Click.GetComponent<RectTransform>().anchoredPosition = new Vector2(200, -10);
            }
            else
            {
                Click.GetComponent<RectTransform>().anchoredPosition = new Vector2(165, -10);
            }

            CameraController.Instance.NoviceStep(4);
            // Click is hidden here and then re-wired by mobile. It stays hidden until Refresh(-1)
            // or a later step shows it again.
            Click.gameObject.SetActive(false);
            mobile();
        });
        // Button's label is its first child.
        Button.gameObject.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("Ok_Recover");
        // Button only appears in step 2. Pressing it moves Click onto the same marker that step
        // uses and turns Click into the exit to the policy page.
        Button.onClick.AddListener(() =>
        {
            CameraController.Instance.Wait1 = false;
            text.text = LocalizationManager.Get("guidance_11");
            Click.GetComponent<Animation>().CrossFade("Scale2", 0f);
            // Clones child 2 of the UI_1_Down page under that child's own parent, so the clone
            // sits at the element's world position. Assigning transform.parent keeps that world
            // position, which is then copied to Click before the clone is destroyed.
            var target = Instantiate(GameObject.Find("UIRoot/NormalRoot/UI_1_Down(Clone)").transform.GetChild(2).gameObject, GameObject.Find("UIRoot/NormalRoot/UI_1_Down(Clone)").transform.GetChild(2).transform.parent);
            target.transform.parent = Click.transform.parent;
            Click.transform.position = target.transform.position;
            Destroy(target);
            // RemoveAllListeners drops the earlier handlers, so Click now only performs the page
            // exit.
            Click.onClick.RemoveAllListeners();
            Click.onClick.AddListener(() =>
            {
                Hide();
                ShowPage<UINovicePolicyPage>();
            });
            Button.gameObject.SetActive(false);
            // Re-enables the Button component that step 2 disabled, so Click reacts to taps again.
            Click.GetComponent<Button>().enabled = true;
        });
        // On iPhoneX, Click starts at (198, 4) instead of the prefab's own anchor.
        if (GameManager.Instance.iPhone == GameData.IPhone.iPhoneX)
        {
            Click.GetComponent<RectTransform>().anchoredPosition = new Vector2(198, 4);
        }
        // Button stays hidden until Refresh step 2.
        Button.gameObject.SetActive(false);
    }
    /// <summary>
    /// Called after the first step. Shows the guidance_8 hint and makes the next Click press run
    /// NoviceStep(3) and hide Click.
    /// </summary>
    public void mobile()
    {

            text.text = LocalizationManager.Get("guidance_8");
            Click.onClick.RemoveAllListeners();
            Click.onClick.AddListener(() =>
            {
                CameraController.Instance.NoviceStep(3);
                Click.gameObject.SetActive(false);
            });
        
    }
    /// <summary>
    /// Applies a tutorial step from data. -1 re-shows Click, 1 and 2 re-wire or park it, and 3
    /// makes child 0 the tap target. Null, 0 or any other value changes nothing.
    /// </summary>
    public override void Refresh()
    {
        if (data != null)
        {
            int i = (int)data;
            switch (i)
            {

                // Re-shows Click with whatever handler it last had, for example the one set by
                // mobile.
                case -1:
                    Click.gameObject.SetActive(true);
                    break;
                // Step 1 moves Click to (81, 34) and makes it play the sound, run NoviceStep(5)
                // and hide itself.
                case 1:
                    text.text = LocalizationManager.Get("guidance_9");
                    Click.GetComponent<RectTransform>().anchoredPosition = new Vector2(81, 34);
                    Click.onClick.RemoveAllListeners();
                    Click.onClick.AddListener(()=>
                    {
                        AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
                        CameraController.Instance.NoviceStep(5);
                        Click.gameObject.SetActive(false);
                    });
                    

                    Click.gameObject.SetActive(true);
                    break;


                // Step 2 parks Click on the marker with the END[3] sprite but with its Button
                // disabled, so the player must press Button to continue.
                case 2:
                    text.text = LocalizationManager.Get("guidance_10");
                    var marker = Instantiate(GameObject.Find("UIRoot/NormalRoot/UI_1_Down(Clone)").transform.GetChild(2).gameObject, GameObject.Find("UIRoot/NormalRoot/UI_1_Down(Clone)").transform.GetChild(2).transform.parent);
                    marker.transform.parent = Click.transform.parent;
                    Click.transform.position = marker.transform.position;
                    Destroy(marker);
                    Click.GetComponent<Button>().enabled = false;
                    Click.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.END[3];
                    Click.gameObject.SetActive(true);
                    Click.GetComponent<Animation>().CrossFade("Scale2", 0f);
                    Button.gameObject.SetActive(true);
                    break;
                // Step 3 turns off raycast targets on these graphics so they stop catching taps.
                case 3:
                    transform.GetChild(1).GetComponent<Image>().raycastTarget = false;
                    transform.GetChild(2).GetChild(0).GetComponent<Image>().raycastTarget = false;
                    transform.GetChild(2).GetChild(1).GetComponent<Image>().raycastTarget = false;
                    transform.GetChild(2).GetChild(2).GetComponent<Text>().raycastTarget = false;
                    transform.GetChild(2).GetChild(3).GetComponent<Image>().raycastTarget = false;
                    transform.GetChild(2).GetChild(3).GetChild(0).GetComponent<Text>().raycastTarget = false;
                    // GetOrAddComponent puts a Button on child 0 if it has none. A tap on it
                    // restores the hint and most raycast targets, destroys that Button, and sets
                    // up Click the same way as Button's handler in Awake.
                    transform.GetChild(0).GetOrAddComponent<Button>().onClick.AddListener(() =>
                    {
                        text.text = LocalizationManager.Get("guidance_11");
                        Destroy(transform.GetChild(0).GetOrAddComponent<Button>());
                        transform.GetChild(1).GetComponent<Image>().raycastTarget = true;
                        transform.GetChild(2).GetChild(0).GetComponent<Image>().raycastTarget = true;
                        transform.GetChild(2).GetChild(2).GetComponent<Text>().raycastTarget = true;
                        transform.GetChild(2).GetChild(3).GetComponent<Image>().raycastTarget = true;
                        Click.GetComponent<Animation>().CrossFade("Scale2", 0f);
                        Click.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.END[3];
                        var target = Instantiate(GameObject.Find("UIRoot/NormalRoot/UI_1_Down(Clone)").transform.GetChild(2).gameObject, GameObject.Find("UIRoot/NormalRoot/UI_1_Down(Clone)").transform.GetChild(2).transform.parent);
                        target.transform.parent = Click.transform.parent;
                        Click.transform.position = target.transform.position;
                        Destroy(target);
                        Click.onClick.RemoveAllListeners();
                        Click.onClick.AddListener(() =>
                        {
                            Hide();
                            ShowPage<UINovicePolicyPage>();
                        });
                        Button.gameObject.SetActive(false);
                        Click.GetComponent<Button>().enabled = true;
                    });

                    break;
            }
        }

    }


}
