/*
 * Builds the settings screen. Awake looks up buttons, sliders and labels by child name, wires
 * their click and change handlers, and paints the paired toggles from
 * GameManager.Instance.SettingsDate. Language, game tips and round-end check each use two buttons
 * as a radio pair. The chosen button is disabled, given the shared MuenUI button sprite and a
 * white tint; the other loses its sprite, gets a fixed tint and is re-enabled. Sliders and toggles
 * write straight into the shared SettingsDate, which is saved when Back is pressed or whenever
 * Refresh runs; Refresh also relabels the texts through LocalizationManager.
 */
using GameData;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Refresh writes to the Text fields that Awake fills, so Awake has to run before Refresh is
/// called.
/// </summary>
public class UISettingsPage : TTUIPage
{
    /// <summary>
    /// Awake fills each of these fields once from the page's child objects. In each Open/Close or
    /// CN/EN pair, the disabled button marks the current choice.
    /// </summary>
    private Button Back;
    private Button CN;
    private Button EN;
    private Button GameTipOpen;
    private Button GameTipClose;
    private Button RoundEndCheckOpen;
    private Button RoundEndCheckClose;
    private Slider MusicSlider;
    private Slider SoundSlider;

    /// <summary>
    /// The CN, EN and on/off labels are the first child of their button, not objects found by their
    /// own name.
    /// </summary>
    private Text UINameText;
    private Text LocalizationText;
    private Text CNText;
    private Text ENText;
    private Text MusicText;
    private Text SoundText;
    private Text GameTipsText;
    private Text GameTipOpenText;
    private Text GameTipCloseText;
    private Text RoundEndCheckText;
    private Text RoundEndCheckOpenText;
    private Text RoundEndCheckCloseText;

    private SettingsDate SettingsData;
    /// <summary>
    /// Passes the page's type, mode and collider choices to TTUIPage and records uiPath; no child
    /// lookup happens here.
    /// </summary>
    public UISettingsPage() : base(UIType.Normal, UIMode.HideOther, UICollider.Normal)
    {
        uiPath = "MueUI/UISettings";
    }

    public override void Awake(GameObject go)
    {
        // Each lookup uses an exact child name under this page's transform. Find returns null for
        // a missing or renamed child, and the chained GetComponent then throws, so the prefab's
        // names must match these strings.
        Back = transform.Find("Back").GetComponent<Button>();
        CN = transform.Find("CN").GetComponent<Button>();
        EN = transform.Find("EN").GetComponent<Button>();

        GameTipOpen = transform.Find("GameTipOpen").GetComponent<Button>();
        GameTipClose = transform.Find("GameTipClose").GetComponent<Button>();
        RoundEndCheckOpen = transform.Find("RoundEndCheckOpen").GetComponent<Button>();
        RoundEndCheckClose = transform.Find("RoundEndCheckClose").GetComponent<Button>();

        MusicSlider = transform.Find("MusicSlider").GetComponent<Slider>();
        SoundSlider = transform.Find("SoundSlider").GetComponent<Slider>();

        UINameText = transform.Find("UIName").GetComponent<Text>();
        LocalizationText = transform.Find("Language").GetComponent<Text>();
        // CN and EN are looked up twice: once above as a Button, and here through GetChild(0) for
        // the label, which must be the button's first child.
        CNText = transform.Find("CN").GetChild(0).GetComponent<Text>();
        ENText = transform.Find("EN").GetChild(0).GetComponent<Text>();

        MusicText = transform.Find("Music").GetComponent<Text>();
        SoundText = transform.Find("Sound").GetComponent<Text>();

        GameTipsText = transform.Find("GameTips").GetComponent<Text>();
        GameTipOpenText = transform.Find("GameTipOpen").GetChild(0).GetComponent<Text>();
        GameTipCloseText = transform.Find("GameTipClose").GetChild(0).GetComponent<Text>();

        RoundEndCheckText = transform.Find("RoundEndCheck").GetComponent<Text>();
        RoundEndCheckOpenText = transform.Find("RoundEndCheckOpen").GetChild(0).GetComponent<Text>();
        RoundEndCheckCloseText = transform.Find("RoundEndCheckClose").GetChild(0).GetComponent<Text>();


        // Saving before closing persists slider changes, which otherwise only touch SettingsDate
        // in memory.
        Back.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("cancel", false, false, null, AudioTybe.Sound);
            GameManager.Instance.SaveSettings();
            ClosePage();
        });

        // SetLanguage runs before Refresh, so the labels are fetched after the change, and Refresh
        // also saves, so a language pick is stored at once. Disabling the chosen Button stops it
        // from being clicked again until the other one is picked.
        CN.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, AudioTybe.Sound);
            GameManager.Instance.SetLanguage(languages.Chinese);
            CN.enabled = false;
            CN.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            CN.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            EN.GetComponent<Image>().sprite = null;
            // This is the unselected look: no sprite and a fixed opaque tint. The same colour
            // values recur in every handler and in the initial painting below, so a new look has
            // to be changed in all of them.
            EN.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
            EN.enabled = true;
            Refresh();
        });
        EN.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, AudioTybe.Sound);
            GameManager.Instance.SetLanguage(languages.English);
            EN.enabled = false;
            EN.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            EN.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            CN.GetComponent<Image>().sprite = null;
            CN.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
            CN.enabled = true;
            Refresh();
        });

        // Slider values go into SettingsDate without a save call; they are stored only when Back
        // or Refresh calls SaveSettings.
        MusicSlider.onValueChanged.AddListener((Value) =>
        {
            GameManager.Instance.SettingsDate.Music = Value;
        });
        SoundSlider.onValueChanged.AddListener((Value) =>
        {
            GameManager.Instance.SettingsDate.Sound = Value;
        });

        // The game-tip and round-end-check pairs follow the language pattern but set a bool and do
        // not call Refresh. Their change is saved only by Back or a later Refresh.
        GameTipOpen.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, AudioTybe.Sound);
            GameManager.Instance.SettingsDate.GameTips = true;
            GameTipOpen.enabled = false;
            GameTipOpen.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            GameTipOpen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            GameTipClose.GetComponent<Image>().sprite = null;
            GameTipClose.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
            GameTipClose.enabled = true;
        });
        GameTipClose.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, AudioTybe.Sound);
            GameManager.Instance.SettingsDate.GameTips = false;
            GameTipClose.enabled = false;
            GameTipClose.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            GameTipClose.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            GameTipOpen.GetComponent<Image>().sprite = null;
            GameTipOpen.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
            GameTipOpen.enabled = true;
        });

        RoundEndCheckOpen.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, AudioTybe.Sound);
            GameManager.Instance.SettingsDate.RoundEndCheck = true;
            RoundEndCheckOpen.enabled = false;
            RoundEndCheckOpen.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            RoundEndCheckOpen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            RoundEndCheckClose.GetComponent<Image>().sprite = null;
            RoundEndCheckClose.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
            RoundEndCheckClose.enabled = true;
        });
        RoundEndCheckClose.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, AudioTybe.Sound);
            GameManager.Instance.SettingsDate.RoundEndCheck = false;
            RoundEndCheckClose.enabled = false;
            RoundEndCheckClose.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            RoundEndCheckClose.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            RoundEndCheckOpen.GetComponent<Image>().sprite = null;
            RoundEndCheckOpen.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
            RoundEndCheckOpen.enabled = true;
        });
        // The initial painting repeats the click handlers without sounds or saves. A language
        // value other than Chinese or English matches no case and leaves both buttons as the
        // prefab has them.
        switch (GameManager.Instance.SettingsDate.language)
        {
            case languages.Chinese:
                CN.enabled = false;
                CN.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
                CN.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                EN.GetComponent<Image>().sprite = null;
                EN.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
                EN.enabled = true;
                break;
            case languages.English:
                EN.enabled = false;
                EN.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
                EN.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                CN.GetComponent<Image>().sprite = null;
                CN.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
                CN.enabled = true;
                break;
        }
        // GameTips true selects Open and false selects Close; RoundEndCheck below follows the same
        // rule.
        if (GameManager.Instance.SettingsDate.GameTips)
        {
            GameTipOpen.enabled = false;
            GameTipOpen.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            GameTipOpen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            GameTipClose.GetComponent<Image>().sprite = null;
            GameTipClose.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
            GameTipClose.enabled = true;
        }
        else
        {
            GameTipClose.enabled = false;
            GameTipClose.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            GameTipClose.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            GameTipOpen.GetComponent<Image>().sprite = null;
            GameTipOpen.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
            GameTipOpen.enabled = true;
        }
        if (GameManager.Instance.SettingsDate.RoundEndCheck)
        {
            RoundEndCheckOpen.enabled = false;
            RoundEndCheckOpen.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            RoundEndCheckOpen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            RoundEndCheckClose.GetComponent<Image>().sprite = null;
            RoundEndCheckClose.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
            RoundEndCheckClose.enabled = true;
        }
        else
        {
            RoundEndCheckClose.enabled = false;
            RoundEndCheckClose.GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.Button;
            RoundEndCheckClose.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            RoundEndCheckOpen.GetComponent<Image>().sprite = null;
            RoundEndCheckOpen.GetComponent<Image>().color = new Color(0 / 255.0f, 133 / 255.0f, 218 / 255.0f, 255 / 255.0f);
            RoundEndCheckOpen.enabled = true;
        }
        // Setting value clamps it to the slider's range and, if it differs from the slider's
        // current value, fires the listeners added above. SettingsDate then receives the same
        // value back, or the clamped one.
        MusicSlider.value = GameManager.Instance.SettingsDate.Music;
        SoundSlider.value = GameManager.Instance.SettingsDate.Sound;
    }

    /// <summary>
    /// Saves first, then reloads each label by key. CN and EN keep fixed text, so each language
    /// name reads in its own script whatever language is current. Both toggle pairs share the on
    /// and off keys.
    /// </summary>
    public override void Refresh()
    {
        GameManager.Instance.SaveSettings();
        UINameText.text = LocalizationManager.Get("settings");
        LocalizationText.text = LocalizationManager.Get("language");
        CNText.text = "中文";
        ENText.text = "English";
        MusicText.text = LocalizationManager.Get("music");
        SoundText.text = LocalizationManager.Get("sound");
        GameTipsText.text = LocalizationManager.Get("suggestions");
        GameTipOpenText.text = LocalizationManager.Get("on");
        GameTipCloseText.text = LocalizationManager.Get("off");
        RoundEndCheckText.text = LocalizationManager.Get("confirm_turn");
        RoundEndCheckOpenText.text = LocalizationManager.Get("on");
        RoundEndCheckCloseText.text = LocalizationManager.Get("off");
    }
}
