/*
 * Runs the tutorial stage where the player selects a unit on tile (5, 6), then the city on the
 * same tile, then opens a building page and builds. Click is moved and rebound after every press,
 * with the later stages nested as handlers inside Click2. The stage ends by calling
 * CameraController.NoviceEnd and showing the text panel's Button, which clears Wait1 and hides the
 * page. When the data flag is true, Refresh makes the panel click-through and lets a tap on child
 * 0 hide the page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TinyTeam.UI;
public class UINoviceputupPage : TTUIPage
{
    public Text text;
    public Button Click;
    public Button Button;
    public UINoviceputupPage() : base(UIType.PopUp, UIMode.HideOther, UICollider.Normal)
    {
        uiPath = "Novice/NoviceputupPage";
    }

    public override void Awake(GameObject go)
    {
        text = transform.Find("Text/Text").GetComponent<Text>();
        text.text = LocalizationManager.Get("guidance_16").Replace("\\n", "\n");
        Click = transform.Find("Click").GetComponent<Button>();
        Button = transform.Find("Text/Button").GetComponent<Button>();
        TTUIPage.ShowPage<UIGameMenuPage>();
        TTUIPage.ClosePage<UIGameCityPage>();
        Click.GetComponent<RectTransform>().anchoredPosition = new Vector2(181, 82);
        Click.onClick.AddListener(delegate () {
            text.text = LocalizationManager.Get("guidance_17");
            // Switches CameraController's stratification to Unit before the unit page opens; the
            // city press later sets it to IsUnit.
            CameraController.Instance.stratification = GameData.Stratification.Unit;
            TTUIPage.ClosePage<UIGameMenuPage>();
            TTUIPage.ClosePage<UIGameMapinfoPage>();
            TTUIPage.ClosePage<UIGameCityPage>();
            AudioManager.Instance.PlayNewSound("checked");
            // Every unit of player 0 at x 5, y 6 opens its unit page and becomes the selection, so
            // if several share the tile the last one stays selected.
            foreach (var item in Game.Instance.Players[0].Unit)
            {
                Debug.Log(item.Position);
                if (item.Position.x==5&& item.Position.y == 6)
                {
                    TTUIPage.ShowPage<UIGameUnitPage>(item.UnitInfo);
                    CameraController.Instance.Selected = item.gameObject;
                }
            }
            Click2();
        });
        Button.gameObject.SetActive(false);
    }
    public void Click2()
    {
        Click.onClick.RemoveAllListeners();
        Click.onClick.AddListener(delegate () {
            for (int i = 0; i < Game.Instance.Players[0].City.Count; i++)
            {
                // Vector3 equality in Unity is approximate, so a position within a tiny distance
                // of (5, 6, 0) also matches.
                if (Game.Instance.Players[0].City[i].Position == new Vector3(5, 6, 0))
                {
                    TTUIPage.ShowPage<UIGameCityPage>(Game.Instance.Players[0].City[i].GetComponent<CityInfo>());
                    TTUIPage.ClosePage<UIGameUnitPage>();
                    TTUIPage.ClosePage<UIGameMenuPage>();
                    AudioManager.Instance.PlayNewSound("checked");
                    TTUIPage.ShowPage<UIGameCityPage>(Game.Instance.Players[0].City[i].GetComponent<CityInfo>());
                    CameraController.Instance.Selected = Game.Instance.Players[0].City[i].gameObject;
                    CameraController.Instance.stratification = GameData.Stratification.IsUnit;
                }
            }
            text.text = LocalizationManager.Get("guidance_18").Replace("\\n", "\n");
            Click.GetComponent<Animation>().CrossFade("Scale2", 0f);
            if (GameManager.Instance.iPhone == GameData.IPhone.Default)
            {
                Click.GetComponent<RectTransform>().anchoredPosition = new Vector2(90, -567);
            }
            else
            {
                // On non-Default devices Click is shifted down by a share of the extra screen
                // height. A 2001-pixel screen gives Ss 1.5, an offset of 25 and a position of (94,
                // -592), while 1334 gives (94, -567). Screens of about 2535 pixels or more fail
                // the 1.9 check, and Click stays where it was.
                float Ss = (float)Screen.height / 1334;                
                Debug.Log(Ss);
                if (Ss < 1.9)
                {
                    Ss = ((((float)Screen.height / 1334) - 1) * 50f);
                    Debug.Log(Ss);
                    Click.GetComponent<RectTransform>().anchoredPosition = new Vector2(94, -567 - Ss);
                }
                
            }
            Click.onClick.RemoveAllListeners();
            Click.onClick.AddListener(delegate () {                
                Click.GetComponent<Animation>().CrossFade("Scale1", 0f);
                text.text= LocalizationManager.Get("guidance_19").Replace("\\n", "\n");
                // Uses the first BuildingInfo under NormalRoot, and the [0] index throws if there
                // is none. The nested handler later passes this same IniuBuilding to
                // GameUI.OnUiInitBuilding.
                GameData.IniuBuilding IniuBuilding = transform.parent.parent.Find("NormalRoot").GetComponentsInChildren<BuildingInfo>()[0].IniuBuilding;
                TTUIPage.ShowPage<UIBuildingPage>(IniuBuilding);
                Click.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.END[3];
                GameObject target =Instantiate(GameObject.Find("UIRoot/NormalRoot/UI_8(Clone)").transform.GetChild(0).GetChild(5).gameObject, GameObject.Find("UIRoot/NormalRoot/UI_8(Clone)").transform.GetChild(0).GetChild(5).transform.parent);
                target.transform.parent = Click.transform.parent;
                Click.transform.position = target.transform.position;
                Destroy(target);
                transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -476);
                Click.onClick.RemoveAllListeners();
                Click.onClick.AddListener(delegate () {
                    text.text = LocalizationManager.Get("guidance_20").Replace("\\n", "\n");                    
                    // Click is hidden and its listeners cleared, leaving the text panel's Button,
                    // shown below, to close the stage.
                    Click.gameObject.SetActive(false);
                    Click.onClick.RemoveAllListeners();
                    GameUI.Instance.OnUiInitBuilding(IniuBuilding);
                    transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 340);
                    Button.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("Ok_Recover");
                    Button.gameObject.SetActive(true);
                    CameraController.Instance.NoviceEnd();
                });
                
            });
            // Registered once Click2's first handler runs; pressing it clears Wait1 and hides this
            // page.
            Button.onClick.AddListener(delegate () {
                CameraController.Instance.Wait1 = false;
                Hide();
            });
        });
    }
    public override void Refresh()
    {
        if (data != null )
        {
            // The cast requires data to be a bool, so any other non-null value throws
            // InvalidCastException; false leaves the page unchanged.
            if((bool)data==true)
            {
                transform.GetChild(2).GetChild(0).GetComponent<Image>().raycastTarget = false;
                transform.GetChild(2).GetChild(1).GetComponent<Image>().raycastTarget = false;
                transform.GetChild(2).GetChild(2).GetComponent<Text>().raycastTarget = false;
                transform.GetChild(2).GetChild(3).GetComponent<Image>().raycastTarget = false;
                transform.GetChild(0).GetOrAddComponent<Button>().onClick.AddListener(delegate () {
                    Hide();
                });
            }           
        }
    }
}
