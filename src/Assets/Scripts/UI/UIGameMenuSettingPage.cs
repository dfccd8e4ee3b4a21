/*
 * Builds the in-game settings popup. Awake first shifts child positions for the iPhoneX profile,
 * then looks up buttons, sliders and labels by child name and wires their handlers. It then paints
 * each on/off pair and the two sliders from GameManager.Instance.SettingsDate and fills the labels
 * through LocalizationManager. Sliders and toggles write straight into SettingsDate, and the
 * settings are saved only when Back, BaceUI or Quit calls SaveSettings. BaceUI and Quit do nothing
 * while CameraController.Instance.UseMode is true. Each on/off pair is kept mutually exclusive:
 * the chosen button is disabled and shows the UI.Button sprite in white, and its partner is
 * enabled with no sprite and the other colour.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static GameHelper;

public class UIGameMenuSettingPage : TTUIPage
{
	private Button Back;
	private Button BaceUI;
	private Button Quit;
	private Button GameTipOpen;
	private Button GameTipClose;
	private Button RoundEndCheckOpen;
	private Button RoundEndCheckClose;
	private Slider MusicSlider;
	private Slider SoundSlider;
	private Text UINameText;
	private Text BaceUIText;
	private Text QuitText;
	private Text MusicText;
	private Text SoundText;
	private Text GameTipsText;
	private Text GameTipOpenText;
	private Text GameTipCloseText;
	private Text RoundEndCheckText;
	private Text RoundEndCheckOpenText;
	private Text RoundEndCheckCloseText;
	/// <summary>
	/// Registers the page as a PopUp with UIMode.DoNothing and no collider, and sets uiPath.
	/// </summary>
	public UIGameMenuSettingPage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
    {
		uiPath = "Game/UIMenuSettings";
	}
	public override void Awake(GameObject go)
	{
		// This layout shift depends on child order. Children 0 and 1 get fixed positions, and
		// children 2 and 3 keep their x but move to y -360. Children 4 to 7 move down 60 and
		// children 11 to 13 move down 150; for example, a child at y -200 in the 4 to 7 group ends
		// at -260. Reordering children in the prefab moves different elements.
		if (GameManager.Instance.iPhone == GameData.IPhone.iPhoneX)
		{
			transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(100, -130);
			transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -180);
			transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(2).GetComponent<RectTransform>().anchoredPosition.x, -360);
			transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(3).GetComponent<RectTransform>().anchoredPosition.x, -360);
			transform.GetChild(4).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(4).GetComponent<RectTransform>().anchoredPosition.x, transform.GetChild(4).GetComponent<RectTransform>().anchoredPosition.y - 60);
			transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition.x, transform.GetChild(5).GetComponent<RectTransform>().anchoredPosition.y - 60);
			transform.GetChild(6).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(6).GetComponent<RectTransform>().anchoredPosition.x, transform.GetChild(6).GetComponent<RectTransform>().anchoredPosition.y - 60);
			transform.GetChild(7).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(7).GetComponent<RectTransform>().anchoredPosition.x, transform.GetChild(7).GetComponent<RectTransform>().anchoredPosition.y - 60);
			transform.GetChild(11).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(11).GetComponent<RectTransform>().anchoredPosition.x, transform.GetChild(11).GetComponent<RectTransform>().anchoredPosition.y - 150);
			transform.GetChild(12).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(12).GetComponent<RectTransform>().anchoredPosition.x, transform.GetChild(12).GetComponent<RectTransform>().anchoredPosition.y - 150);
			transform.GetChild(13).GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.GetChild(13).GetComponent<RectTransform>().anchoredPosition.x, transform.GetChild(13).GetComponent<RectTransform>().anchoredPosition.y - 150);
		}

		// If a named child is missing or renamed, the chained GetComponent call fails on the null
		// Transform. Each button's label is read from the button's first child.
		Back = transform.Find("Back").GetComponent<Button>();
		BaceUI = transform.Find("BaceUI").GetComponent<Button>();
		Quit = transform.Find("Quit").GetComponent<Button>();
		GameTipOpen = transform.Find("GameTipOpen").GetComponent<Button>();
		GameTipClose = transform.Find("GameTipClose").GetComponent<Button>();
		RoundEndCheckOpen = transform.Find("RoundEndCheckOpen").GetComponent<Button>();
		RoundEndCheckClose = transform.Find("RoundEndCheckClose").GetComponent<Button>();
		MusicSlider = transform.Find("MusicSlider").GetComponent<Slider>();
		SoundSlider = transform.Find("SoundSlider").GetComponent<Slider>();
		UINameText = transform.Find("UIName").GetComponent<Text>();
		BaceUIText = transform.Find("BaceUI").GetChild(0).GetComponent<Text>();
		QuitText = transform.Find("Quit").GetChild(0).GetComponent<Text>();
		MusicText = transform.Find("Music").GetComponent<Text>();
		SoundText = transform.Find("Sound").GetComponent<Text>();
		GameTipsText = transform.Find("GameTips").GetComponent<Text>();
		GameTipOpenText = transform.Find("GameTipOpen").GetChild(0).GetComponent<Text>();
		GameTipCloseText = transform.Find("GameTipClose").GetChild(0).GetComponent<Text>();
		RoundEndCheckText = transform.Find("RoundEndCheck").GetComponent<Text>();
		RoundEndCheckOpenText = transform.Find("RoundEndCheckOpen").GetChild(0).GetComponent<Text>();
		RoundEndCheckCloseText = transform.Find("RoundEndCheckClose").GetChild(0).GetComponent<Text>();

		// Back saves the settings before hiding, so changes made on this page are persisted
		// through this path or through BaceUI and Quit.
		Back.onClick.AddListener(() =>
		{
			AudioManager.Instance.PlayNewSound("cancel", false);
			GameManager.Instance.SaveSettings();
			Hide();
		});
		BaceUI.onClick.AddListener(() =>
		{
			// Both scene-leaving handlers are ignored while UseMode is set.
			if (CameraController.Instance.UseMode)
				return;
			// Saves the game file before leaving. If NoviceTeaching is still set, it is cleared
			// and CompleteNewbieGuide is marked true, and then the settings are saved.
			GameManager.Instance.SaveCompletefile();
			if (GameManager.Instance.SettingsDate.NoviceTeaching == true)
			{
				GameManager.Instance.SettingsDate.CompleteNewbieGuide = true;
				GameManager.Instance.SettingsDate.NoviceTeaching = false;
			}
			GameManager.Instance.SaveSettings();
			AudioManager.Instance.PlayNewSound("checked", false);
			// Requires an object named <Pooling> to exist, because it is destroyed before MuenUI
			// is loaded.
			Object.Destroy(GameObject.Find("<Pooling>").gameObject);
			SceneManager.LoadScene("MuenUI");
		});
		Quit.onClick.AddListener(() =>
		{
			if (CameraController.Instance.UseMode)
				return;
			// Unlike BaceUI, Quit clears NoviceTeaching without setting CompleteNewbieGuide. It
			// saves both files and opens UIQuitPage instead of changing the scene.
			if (GameManager.Instance.SettingsDate.NoviceTeaching == true)
				GameManager.Instance.SettingsDate.NoviceTeaching = false;
			AudioManager.Instance.PlayNewSound("checked", false);
			GameManager.Instance.SaveCompletefile();
			GameManager.Instance.SaveSettings();
			ShowPage<UIQuitPage>();
		});
		// Slider values are stored in SettingsDate as they are, and only the slider's own min and
		// max bound them.
		MusicSlider.onValueChanged.AddListener(delegate (float Value)
		{
			GameManager.Instance.SettingsDate.Music = Value;
		});
		SoundSlider.onValueChanged.AddListener(delegate (float Value)
		{
			GameManager.Instance.SettingsDate.Sound = Value;
		});
		// Selecting On disables GameTipOpen so it can't be pressed again and paints it as
		// selected. GameTipClose loses its sprite, takes the other colour and becomes clickable
		// again.
		GameTipOpen.onClick.AddListener(() =>
		{
			AudioManager.Instance.PlayNewSound("checked", false);
			GameManager.Instance.SettingsDate.GameTips = true;
			GameTipOpen.enabled = false;
			GameTipOpen.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Button;
			GameTipOpen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
			GameTipClose.GetComponent<Image>().sprite = null;
			GameTipClose.GetComponent<Image>().color = new Color(0, 0.522f, 0.855f, 1);
			GameTipClose.enabled = true;
		});
		// This is the mirror of the On handler: Off becomes the selected, disabled button.
		GameTipClose.onClick.AddListener(() =>
		{
			AudioManager.Instance.PlayNewSound("checked", false);
			GameManager.Instance.SettingsDate.GameTips = false;
			GameTipClose.enabled = false;
			GameTipClose.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Button;
			GameTipClose.GetComponent<Image>().color = new Color(1, 1, 1, 1);
			GameTipOpen.GetComponent<Image>().sprite = null;
			GameTipOpen.GetComponent<Image>().color = new Color(0, 0.522f, 0.855f, 1);
			GameTipOpen.enabled = true;

		});
		// RoundEndCheck uses the same selected and unselected pattern as GameTips.
		RoundEndCheckOpen.onClick.AddListener(() =>
		{
			AudioManager.Instance.PlayNewSound("checked", false);
			GameManager.Instance.SettingsDate.RoundEndCheck = true;
			RoundEndCheckOpen.enabled = false;
			RoundEndCheckOpen.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Button;
			RoundEndCheckOpen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
			RoundEndCheckClose.GetComponent<Image>().sprite = null;
			RoundEndCheckClose.GetComponent<Image>().color = new Color(0, 0.522f, 0.855f, 1);
			RoundEndCheckClose.enabled = true;
		});
		RoundEndCheckClose.onClick.AddListener(() =>
		{
			AudioManager.Instance.PlayNewSound("checked", false);
			GameManager.Instance.SettingsDate.RoundEndCheck = false;
			RoundEndCheckClose.enabled = false;
			RoundEndCheckClose.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Button;
			RoundEndCheckClose.GetComponent<Image>().color = new Color(1, 1, 1, 1);
			RoundEndCheckOpen.GetComponent<Image>().sprite = null;
			RoundEndCheckOpen.GetComponent<Image>().color = new Color(0, 0.522f, 0.855f, 1);
			RoundEndCheckOpen.enabled = true;
		});


		// The initial paint repeats the handler bodies so each pair shows the stored value when
		// the page is built. Changing enabled or sprites here does not fire onClick, so nothing is
		// saved or played.
		if (GameManager.Instance.SettingsDate.GameTips == true)
		{
			GameTipOpen.enabled = false;
			GameTipOpen.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Button;
			GameTipOpen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
			GameTipClose.GetComponent<Image>().sprite = null;
			GameTipClose.GetComponent<Image>().color = new Color(0, 0.522f, 0.855f, 1);
			GameTipClose.enabled = true;
		}
		else
		{
			GameTipClose.enabled = false;
			GameTipClose.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Button;
			GameTipClose.GetComponent<Image>().color = new Color(1, 1, 1, 1);
			GameTipOpen.GetComponent<Image>().sprite = null;
			GameTipOpen.GetComponent<Image>().color = new Color(0, 0.522f, 0.855f, 1);
			GameTipOpen.enabled = true;
		}
		if (GameManager.Instance.SettingsDate.RoundEndCheck == true)
		{
			RoundEndCheckOpen.enabled = false;
			RoundEndCheckOpen.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Button;
			RoundEndCheckOpen.GetComponent<Image>().color = new Color(1, 1, 1, 1);
			RoundEndCheckClose.GetComponent<Image>().sprite = null;
			RoundEndCheckClose.GetComponent<Image>().color = new Color(0, 0.522f, 0.855f, 1);
			RoundEndCheckClose.enabled = true;
		}
		else
		{
			RoundEndCheckClose.enabled = false;
			RoundEndCheckClose.GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.Button;
			RoundEndCheckClose.GetComponent<Image>().color = new Color(1, 1, 1, 1);
			RoundEndCheckOpen.GetComponent<Image>().sprite = null;
			RoundEndCheckOpen.GetComponent<Image>().color = new Color(0, 0.522f, 0.855f, 1);
			RoundEndCheckOpen.enabled = true;
		}




		// Assigning Slider.value fires onValueChanged when the value changes, which writes the
		// clamped value back into SettingsDate.
		MusicSlider.value = GameManager.Instance.SettingsDate.Music;
		SoundSlider.value = GameManager.Instance.SettingsDate.Sound;

		// The labels are filled once, here in Awake.
		UINameText.text = LocalizationManager.Get("game_sttings");
		BaceUIText.text = LocalizationManager.Get("main_menu");
		QuitText.text = LocalizationManager.Get("exit&save");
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
