/*
 * Builds a scrolling list of achievement rows by cloning one hidden template row. Each clone gets
 * an AchievementList component, initialised with its index. Awake runs Create once to build the
 * rows and the header texts. Refresh then only asks each existing row to redraw. The reached count
 * is read from GameManager's achievement flags when the rows are built.
 */
using System.Collections.Generic;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;


public class UIAchievementPage : TTUIPage
{
    Button Back;
    Text ReachedText;
    Text UINameText;

    /// <summary>
    /// This template row stays inactive and is only used as the source for clones.
    /// </summary>
    private GameObject Item;

    /// <summary>
    /// The list is filled once by Create, so Refresh can redraw the rows without creating
    /// duplicates.
    /// </summary>
    private List<AchievementList> achievementLists = new List<AchievementList>();

    public UIAchievementPage() : base(UIType.Normal, UIMode.HideOther, UICollider.Normal)
    {
        uiPath = "MueUI/UIAchievement";
    }

    public override void Awake(GameObject go)
    {
        Back = transform.Find("Back").GetComponent<Button>();
        ReachedText = transform.Find("ConquerOrDominate").GetComponent<Text>();
        UINameText = transform.Find("UIName").GetComponent<Text>();

        Item = transform.Find("RankingList/Viewport/Content/item").gameObject;
        Item.SetActive(false);

        Back.onClick.AddListener(delegate () {
            AudioManager.Instance.PlayNewSound("cancel");
            ClosePage();
        });

        Create();

    }

    public override void Refresh()
    {
        foreach (AchievementList item in achievementLists)
        {
            item.Display();
        }
    }

    public void Create()
    {
        int reachedCount = 0;
        // Indices 0 to 10 are the 11 achievements. Index 11 only adds an empty object with a
        // transparent Image as the last child of the content, filling one layout slot after the
        // rows.
        for (int i = 0; i < 12; i++)
        {
            if (i == 11)
            {
                var spacer = new GameObject("SS");
                spacer.transform.SetParent(Item.transform.parent, false);
                spacer.AddComponent<Image>();
                spacer.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            }
            else
            {
                // The count uses the flags as they stand when Create runs. Refresh redraws the
                // rows but does not recompute this number.
                if (GameManager.Instance.GameAchievements.achievementlist[i])
                    reachedCount++;
                AchievementList Achievementlist = Object.Instantiate(Item, Item.transform.parent).AddComponent<AchievementList>();
                achievementLists.Add(Achievementlist);
                Achievementlist.Init(i);
            }
        }

        UINameText.text = LocalizationManager.Get("achievement");
        // For example, with 7 flags set the text reads the localized "havereached" label followed
        // by "7/11".
        ReachedText.text = LocalizationManager.Get("havereached") + reachedCount + "/11";
    }

}
