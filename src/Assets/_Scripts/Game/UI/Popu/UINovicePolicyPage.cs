/*
 * Guides the player through the policy screen in a tutorial popup. It opens the policy page,
 * points Click at one policy entry, then at an unlock control, and finally at a closing step. Each
 * stage rewires Click's listener, and the unlock stage writes directly into player 0's skill tree
 * save data before reopening the policy page. The text panel's Button stays hidden until the last
 * stage, then hides this page and hands control back to CameraController. When given data, Refresh
 * instead makes the panel click-through and lets a tap on child 0 dismiss the page.
 */
using UnityEngine;
using TinyTeam.UI;
using UnityEngine.UI;
public class UINovicePolicyPage : TTUIPage {
    public Text text;
    public Button Click;
    public Button Button;
    public UINovicePolicyPage() : base(UIType.PopUp, UIMode.HideOther, UICollider.Normal) {
        uiPath = "Novice/NovicePolicyPage";
    }
    public override void Awake(GameObject go) {
        text = transform.Find("Text/Text").GetComponent<Text>();
        Click = transform.Find("Click").GetComponent<Button>();
        Button = transform.Find("Text/Button").GetComponent<Button>();
        // The menu pages are closed and the policy page shown before the path lookups below, which
        // expect UIPolicy(Clone) under NormalRoot.
        TTUIPage.ClosePage<UIGameMenuInfoPage>();
        TTUIPage.ClosePage<UIGameMenuPage>();
        TTUIPage.ShowPage<UIPolicyPage>();
        text.text = LocalizationManager.Get("guidance_12");
        Click.onClick.AddListener(delegate () {
            TTUIPage.ShowPage<UIPolicyPage>(-1);
            Unlock();
        });
        Button.onClick.AddListener(delegate () {
            // Clears CameraController.Wait1 before hiding and asking CameraController for the next
            // UI; the introduce page's steps set Wait1 to true.
            CameraController.Instance.Wait1 = false;
            Hide();
            CameraController.Instance.initNextui();
        });
        Button.transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("Ok_Recover");
        Button.gameObject.SetActive(false);
        // Same alignment approach as elsewhere: a clone of the target is reparented under Click's
        // parent and supplies the world position Click copies, then the clone is destroyed.
        GameObject target = Instantiate(GameObject.Find("UIRoot/NormalRoot/UIPolicy(Clone)").transform.GetChild(2).GetChild(0).GetChild(7).gameObject, GameObject.Find("UIRoot/NormalRoot/UIPolicy(Clone)").transform.GetChild(2).GetChild(0).GetChild(7).transform.parent);
        target.transform.parent = Click.transform.parent;
        Click.transform.position = target.transform.position;
        Destroy(target);
    }  
    /// <summary>
    /// Rebinds Click as a two-press chain. The first press unlocks the first skill and reopens the
    /// policy page; the second closes it and reveals Button.
    /// </summary>
    public void  Unlock()
    {        
        text.text = LocalizationManager.Get("guidance_13");
        transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 300);
        GameObject target =Instantiate (GameObject.Find("UIRoot/NormalRoot/UIPolicy(Clone)").transform.GetChild(12).GetChild(1).GetChild(2).gameObject, GameObject.Find("UIRoot/NormalRoot/UIPolicy(Clone)").transform.GetChild(12).GetChild(1).GetChild(2).transform.parent);
        target.transform.parent = Click.transform.parent;
        Click.transform.position = target.transform.position;
        Destroy(target);
        Click.onClick.RemoveAllListeners();
        Click.onClick.AddListener(delegate () {
            // Zeroing NotAssigned and setting Skil_1[0] edits player 0's saved skill tree
            // directly; the policy page is shown again after the change.
            GameManager.Instance.Completefile.Playeinfo[0].SkillTree.NotAssigned =0;
            GameManager.Instance.Completefile.Playeinfo[0].SkillTree.Skil_1[0] = true;
            TTUIPage.ShowPage<UIPolicyPage>();
           transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 52);
            text.text =  LocalizationManager.Get("guidance_14");
           target = Instantiate(GameObject.Find("UIRoot/NormalRoot/UIPolicy(Clone)").transform.GetChild(6).gameObject,GameObject.Find("UIRoot/NormalRoot/UIPolicy(Clone)").transform.GetChild(9).transform.parent);
            target.transform.parent = Click.transform.parent;
            Click.transform.position = target.transform.position;
            Destroy(target);
            Click.onClick.RemoveAllListeners();
            Click.onClick.AddListener(delegate () {                
                TTUIPage.ClosePage<UIPolicyPage>();
                transform.Find("Text").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 340);
                text.text = LocalizationManager.Get("guidance_15").Replace("\\n", "\n");
                Click.GetComponent<RectTransform>().anchoredPosition = new Vector2(181, 91);
                Button.gameObject.SetActive(true);
                CameraController.Instance.PolicyEnd();
            });
        });
    }
    public override void Refresh()
    {
        if (data != null)
        {
            transform.GetChild(0).GetOrAddComponent<Button>().onClick.AddListener(delegate () {
                Hide();
                CameraController.Instance.initNextui();
            });
            transform.GetChild(1).GetComponent<Image>().raycastTarget = false;
            transform.GetChild(2).GetChild(0).GetComponent<Image>().raycastTarget = false;
            transform.GetChild(2).GetChild(1).GetComponent<Image>().raycastTarget = false;
            transform.GetChild(2).GetChild(2).GetComponent<Text>().raycastTarget = false;
            transform.GetChild(2).GetChild(3).GetComponent<Image>().raycastTarget = false;
        }
    }
}
