/*
 * Builds the main menu: Awake finds the menu buttons and their labels, moves some of them to fixed
 * positions for the default iPhone layout, and wires each button to play the "determine" sound and
 * open its page. NewGame and MultiplayerGames both open UINewGamePage, passing Single or HotSeat
 * as the game type. Refresh sets the localized texts, the font styles and the version label.
 */
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;
public class UIMainPage : TTUIPage
{
	public UIMainPage() : base(UIType.Normal, UIMode.HideOther, UICollider.None){uiPath = "MueUI/UIMain";}

	Button NewGame;
	Button MultiplayerGames;
	Button Settings;
	Button About;
	Button Ranking;
	Button Quit;
	Button Achievement;

	Text NewGameText;
	Text MultiplayerGamesText;
	Text SettingsText;
	Text AboutText;
	Text RankingText;
	Text GameText;
	Text Version;
	Text QuitText;
	Text AchievementText;

	public override void Awake(UnityEngine.GameObject go){
		Achievement = transform.Find ("Achievement").GetComponent<Button> ();
		NewGame = transform.Find ("NewGame").GetComponent<Button> ();
		MultiplayerGames = transform.Find ("MultiplayerGames").GetComponent<Button> ();
		Settings = transform.Find ("Settings").GetComponent<Button> ();
		About = transform.Find ("About").GetComponent<Button> ();
		Ranking = transform.Find ("Ranking").GetComponent<Button> ();
		Quit = transform.Find ("Quit").GetComponent<Button> ();

		NewGameText = NewGame.transform.GetChild(0).GetComponent<Text> ();
		MultiplayerGamesText = MultiplayerGames.transform.GetChild(0).GetComponent<Text>();
		RankingText = Ranking.transform.GetChild(0).GetComponent<Text> ();
		AchievementText = Achievement.transform.GetChild(0).GetComponent<Text> (); 
		// Settings, Quit and About keep their label at child 1, unlike the other buttons, whose
		// label is child 0.
		SettingsText = transform.Find ("Settings").GetChild(1).GetComponent<Text> ();
		QuitText = transform.Find ("Quit").GetChild(1).GetComponent<Text> ();
		AboutText = transform.Find ("About").GetChild(1).GetComponent<Text> ();

		Version = transform.Find ("Version").GetComponent<Text> ();

		// Only the Default iPhone value gets these hard-coded anchored positions; other values
		// keep the prefab layout.
		if (GameManager.Instance.iPhone == GameData.IPhone.Default) {
			transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new UnityEngine.Vector2 (0, 450);
			Achievement.GetComponent<RectTransform>().anchoredPosition = new UnityEngine.Vector2 (0, -220);
			Ranking.GetComponent<RectTransform>().anchoredPosition = new UnityEngine.Vector2 (0,-40);
			// The three bottom buttons are moved through their labels' parents, spaced 180 apart
			// on the same row at y -493.
			QuitText.transform.parent.GetComponent<RectTransform>().anchoredPosition =  new UnityEngine.Vector2 (180,-493);
			AboutText.transform.parent.GetComponent<RectTransform>().anchoredPosition =  new UnityEngine.Vector2 (0,-493);
			SettingsText.transform.parent.GetComponent<RectTransform>().anchoredPosition =  new UnityEngine.Vector2 (-180,-493);
			Version.GetComponent<RectTransform> ().anchoredPosition = new UnityEngine.Vector2 (-110 ,55);
		} 

		Achievement.onClick.AddListener(delegate{
			AudioManager.Instance.PlayNewSound("determine");
			ShowPage<UIAchievementPage>();
		});

		NewGame.onClick.AddListener(delegate{
			AudioManager.Instance.PlayNewSound("determine");
			// When the tutorial setting is on, the tutorial page is closed before the new-game
			// page opens.
			if(GameManager.Instance.SettingsDate.NoviceTeaching) {
				ClosePage<UINoviceTeachingPage> ();
			}
			// The game type goes to UINewGamePage as its page data, Single here and HotSeat for
			// the pass-and-play button.
			ShowPage<UINewGamePage>(GameData.GameTybe.Single);

		});
		MultiplayerGames.onClick.AddListener(delegate{
			AudioManager.Instance.PlayNewSound("determine");
			ShowPage<UINewGamePage>(GameData.GameTybe.HotSeat);
		});
		Settings.onClick.AddListener(delegate{
			AudioManager.Instance.PlayNewSound("determine");
			ShowPage<UISettingsPage>();
		});
		About.onClick.AddListener(delegate{
			AudioManager.Instance.PlayNewSound("determine");
			ShowPage<UIAboutPage>();
		});
		Ranking.onClick.AddListener(delegate{
			AudioManager.Instance.PlayNewSound("determine");
			ShowPage<UIRankingPage>();
		});

		Quit.onClick.AddListener(delegate{
			AudioManager.Instance.PlayNewSound("determine");
			ShowPage<UIQuitPage>();
		});

		// Runs after every listener is wired, so the tutorial page opens over a fully built menu
		// whenever the setting is on.
		if (GameManager.Instance.SettingsDate.NoviceTeaching) {
			ShowPage<UINoviceTeachingPage> ();
		}

	}
	public override void Refresh ()
	{

		QuitText.text = LocalizationManager.Get ("exit&save");
		// Chinese keeps the normal style, and other languages use bold for these three labels.
		if (GameManager.Instance.SettingsDate.language == GameData.languages.Chinese) {
			NewGameText.fontStyle = FontStyle.Normal;
			RankingText.fontStyle = FontStyle.Normal;
			AchievementText.fontStyle = FontStyle.Normal;
		} else {
			NewGameText.fontStyle = FontStyle.Bold;
			RankingText.fontStyle = FontStyle.Bold;
			AchievementText.fontStyle = FontStyle.Bold;
		}
		MultiplayerGamesText.text = LocalizationManager.Get("pass&play");
		SettingsText.text = LocalizationManager.Get ("settings");
		AboutText.text = LocalizationManager.Get ("about");
		RankingText.text = LocalizationManager.Get("high_scores");
		// The version text is not localized; it is the literal prefix alpha followed by
		// GameManager's Version.
		Version.text = "alpha"+GameManager.Instance.Version;
		NewGameText.text = LocalizationManager.Get ("single_player");
		AchievementText.text = LocalizationManager.Get ("achievement");
	}
}
