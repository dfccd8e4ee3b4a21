/*
 * Shows a skill's name and description, which are passed as a two-element string array. Back hides
 * this page and shows UIUnitPage again, which was closed when this page opened.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class UISkillDescriptionPage : TTUIPage
{

    public Button Back;
    public Text Name;
    public Text Description;
    public UISkillDescriptionPage() : base(UIType.Normal, UIMode.DoNothing, UICollider.Normal)
    {
        uiPath = "Game/UI_4";
    }

    public override void Awake(GameObject go)
    {
        Name = transform.GetChild(0).Find("Name").GetComponent<Text>();
        Description = transform.GetChild(0).Find("Description").GetComponent<Text>();
        Back = transform.GetChild(0).Find("Back").GetComponent<Button>();
        // UIUnitPage closes itself before showing this page, so Back must reopen it explicitly.
        Back.onClick.AddListener(delegate ()
        {
            AudioManager.Instance.PlayNewSound("checked");
            Hide();
            ShowPage<UIUnitPage>();

        });
        
    }

    public override void Refresh()
    {
        if (data != null)
        {
            // The order is index 0 = description and index 1 = name, matching the array that
            // UIUnitPage builds.
            string[] Strings = (string[])data;
            Name.text = Strings[1];
            Description.text = Strings[0];
        }

    }
   

}
