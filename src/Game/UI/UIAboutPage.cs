/*
 * Builds the About screen: it finds its buttons and text fields by fixed child positions in the
 * page's prefab, and it wires the social-link and mail buttons to open external addresses. Refresh
 * then fills every text from LocalizationManager. Awake must run before Refresh, because Refresh
 * writes into the Text references that Awake caches. The Back button plays a sound and closes the
 * page.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIAboutPage : TTUIPage
{
    public Button Back;
    public Button Facebook;
    public Button Email;
    public Text UIName;
    public Text About;
    public Text AboutFacebook;
    public Text AboutEmail;
    public Text About2;
    public Text AboutMusic;

    public UIAboutPage() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = "MueUI/UIAbout";
    }

    public override void Awake(GameObject go)
    {
        Back = transform.Find("Back").GetComponent<Button>();
        // The email row is child 5 and the social row is child 4. Each row's first child is an
        // inner button, and Awake gives both the row and its inner button the same listener, so a
        // tap on either one opens the link.
        Email = transform.GetChild(5).GetChild(0).GetComponent<Button>();
        Facebook = transform.GetChild(4).GetChild(0).GetComponent<Button>();
        // The icon comes from the MuenUI component on the main camera, at index 1 of its Icon
        // array. The main camera must carry that component or this line throws.
        Facebook.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Icon[1];
        Facebook.onClick.AddListener(delegate ()
        {
            Application.OpenURL("https://www.facebook.com/ExampleDevTeam/");
        });
        transform.GetChild(4).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Application.OpenURL("https://www.facebook.com/ExampleDevTeam/");
        });
        transform.GetChild(5).GetComponent<Button>().onClick.AddListener(delegate ()
        {
            Application.OpenURL("mailto:contact@devteam.example?subject=game&body=test");

        });
        Email.onClick.AddListener(delegate ()
        {
            Application.OpenURL("mailto:contact@devteam.example?subject=game&body=test");

        });

        // These lookups depend on the prefab's child order. If children are reordered or inserted,
        // each reference lands on the wrong object or finds no Text.
        UIName = transform.GetChild(1).GetComponent<Text>();
        About = transform.GetChild(3).GetComponent<Text>();
        AboutFacebook = transform.GetChild(4).GetChild(0).GetChild(0).GetComponent<Text>();
        AboutEmail = transform.GetChild(5).GetChild(0).GetChild(0).GetComponent<Text>();

        About2 = transform.GetChild(6).GetComponent<Text>();
        AboutMusic = transform.GetChild(7).GetComponent<Text>();
        Back.onClick.AddListener(delegate () {
            AudioManager.Instance.PlayNewSound("cancel");
            ClosePage();
        });
    }

    /// <summary>
    /// Texts are set on every refresh rather than once in Awake, so a language change shows up the
    /// next time the page is refreshed.
    /// </summary>
    public override void Refresh()
    {
         AboutFacebook.text=LocalizationManager.Get("about_facebook");
        UIName.text = LocalizationManager.Get("about");
        About.text = LocalizationManager.Get("about_text");
        AboutEmail.text = LocalizationManager.Get("about_email");
        // The credits are one newline-joined block: each heading is followed by its name. The
        // art-design heading is followed by two name lines, name3 and name4.
        About2.text = LocalizationManager.Get("about_design") + "\n" + LocalizationManager.Get("about_name1") + "\n" + LocalizationManager.Get("about_programming") + "\n" + LocalizationManager.Get("about_name2") + "\n" + LocalizationManager.Get("about_art_design") + "\n" + LocalizationManager.Get("about_name3") + "\n" + LocalizationManager.Get("about_name4");
        // No separator is added between name5 and the website string, so they render on the same
        // line.
        AboutMusic.text = LocalizationManager.Get("about_some_music") + "\n" + LocalizationManager.Get("about_name5")+ LocalizationManager.Get("about_music_website");
    }
}
