/*
 * Shows one achievement entry. Init caches the icon, progress and description components from the
 * object's first three children, and Display then fills them for the stored ID. Display reads the
 * unlocked flag from GameManager's achievement list: when set it shows a full-progress label and
 * the unlocked sprite, otherwise a live count from PlayerPrefs and the locked sprite. It then
 * writes the localized title and description and activates the object. Init must run before
 * Display, because Display uses the cached references.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementList : MonoBehaviour {
    public int ID;
    public Image image;
    public Text ProgressText;
    public Text DescriptionText;

    public void Init(int id)
    {
        ID = id;
        // Child order matters: index 0 must hold the Image, 1 the progress Text and 2 the
        // description Text.
        image = transform.GetChild(0).GetComponent<Image>();
        ProgressText = transform.GetChild(1).GetComponent<Text>();
        DescriptionText = transform.GetChild(2).GetComponent<Text>();
    }
    public void Display()
    {
        switch (ID)
        {
            // Progress is the value stored under the "win" key, out of three. Once unlocked, the
            // label is fixed at (3/3) whatever the stored value is.
            case 0:
               if (GameManager.Instance.GameAchievements.achievementlist[ID])
                {
                    ProgressText.text = "(3/3)";
                    image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Achievement[ID];
                }else
                {
                    ProgressText.text = "(" + PlayerPrefs.GetInt("win", 0) + "/3)";
                    image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.NoAchievement[ID];
                }
                break;
            case 1:
                if (GameManager.Instance.GameAchievements.achievementlist[ID])
                {
                    ProgressText.text = "(10/10)";
                    image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Achievement[ID];
                }else
                {
                    ProgressText.text = "(" +  PlayerPrefs.GetInt("Conquer",0) + "/10)";
                    image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.NoAchievement[ID];
                }
                break;
            // Progress counts how many of the keys cmap0, cmap1, cmap3 and cmap4 exist in
            // PlayerPrefs. Their values are ignored, so two present keys give (2/4).
            case 5:
                if (GameManager.Instance.GameAchievements.achievementlist[ID])
                {
                    ProgressText.text = "(4/4)";
                    image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Achievement[ID];
                }
                else
                {
                    int i = 0;
                    if (PlayerPrefs.HasKey("cmap0"))
                    {
                        i++;
                    }
                    if (PlayerPrefs.HasKey("cmap1"))
                    {
                        i++;
                    }
                    if (PlayerPrefs.HasKey("cmap3"))
                    {
                        i++;
                    }
                    if (PlayerPrefs.HasKey("cmap4"))
                    {
                        i++;
                    }
                    ProgressText.text = "(" + i + "/4)";
                    image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.NoAchievement[ID];
                }
                break;
            // Reads the same "win" counter as case 0, but against a total of 99.
            case 6:
                if (GameManager.Instance.GameAchievements.achievementlist[ID])
                {
                    ProgressText.text = "(99/99)";
                    image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Achievement[ID];
                }
                else
                {
                    ProgressText.text = "(" + PlayerPrefs.GetInt("win", 0) + "/99)";
                    image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.NoAchievement[ID];
                }
                break;
            // These IDs are one-step achievements, shown only as (0/1) or (1/1).
            case 2:
            case 3:
            case 4:
            case 7:
            case 8:
            case 9:
            case 10:
                if (GameManager.Instance.GameAchievements.achievementlist[ID])
                {
                    ProgressText.text = "(1/1)";
                    image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Achievement[ID];
                }
                else
                {
                    ProgressText.text = "(0/1)";
                    image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.NoAchievement[ID];
                }
                break;
            // Any other ID leaves the progress text and sprite as they were, but the description
            // below is still written.
            default:
                break;
        }
        // Localization keys are one-based: ID 0 reads achievement_1 and achievement_describe_1,
        // joined by a newline.
        DescriptionText.text = LocalizationManager.Get("achievement_"+(ID+1).ToString()) + "\n"
            + LocalizationManager.Get("achievement_describe_"+ (ID + 1).ToString());
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }
}
