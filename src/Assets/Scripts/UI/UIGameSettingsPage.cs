/*
 * Builds the new-game settings screen: Awake wires the name field, three scrolling choice lists
 * (player count, game mode, difficulty), a mode-help panel and the back and start buttons, and
 * Refresh fills in localized labels and resets the choices. The OnPlayer, OnGameMode and
 * OnDefficulty handlers highlight the chosen entry, play one shared click sound only when the
 * choice changes, and store the choice in the private fields. StartGame then copies those fields
 * into a GameData.UIGameSettings and opens UIGameCampPage with it. Refresh also takes a GameTybe
 * from the page data, or an int list number that reapplies one list's centered entry.
 */
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;

public class UIGameSettingsPage : TTUIPage
{

	#region UI需要的數據
	private GameData.GameTybe GameTybe;//遊戲類型
	private string ArchiveName;//玩家姓名
	/// <summary>
	/// Holds the zero-based list index, not the count: the player labels show index + 2, so the
	/// default index 1 means three players.
	/// </summary>
	private int NumberOfCamps; //數量陣營
	private int GameMapTybe; //地圖類型
	private int GameDifficulty;//遊戲難度
	private GameData.GameMode GameMode;//遊戲模式
	#endregion
	#region Unity检视面板可访问
	public GameObject ModeTips;
	//音效
	public Sound CheckedSound;
	#endregion
	/// <summary>
	/// Reassigned in Awake to the scroll content that holds the input and the three lists, so any
	/// value set in the inspector is replaced.
	/// </summary>
	public Transform Content;

	InputField ArchiveInput;
	Button Back;
	Button StartGame;
	Button Tips;
	Text UINameText;
	Text GameNameText;
	Text StartGameText;
	Text PlayerText;
	Text GameModeText;
	Text DefficultyText;
	Text[] Player = new Text[5];
	Button[] PlayerButton = new Button[5];
	Text[] GameMode_ = new Text[2];
	Button[] GameMode_Button = new Button[2];
	public Text[] Defficulty = new Text[5];
	public Button[] DefficultyButton = new Button[5];
	/// <summary>
	/// Elements 0, 1 and 2 drive the player, mode and difficulty lists; their ListNumber values 3,
	/// 4 and 5 are the numbers Refresh switches on.
	/// </summary>
	ScrollRectCenter[] ScrollRectCenter = new ScrollRectCenter[3];

	public UIGameSettingsPage() : base(UIType.Normal, UIMode.HideOther, UICollider.Normal){uiPath = "MueUI/UIGameSettings";}

	public override void Awake (GameObject go)
	{
		Back = transform.Find ("Back").GetComponent<Button> ();
		Back.onClick.AddListener (delegate {
			AudioManager.Instance.PlayNewSound("cancel");
			ClosePage();
		});
		UINameText = transform.Find ("UIName").GetComponent<Text> ();
		Content = transform.Find ("ArchiveList/Viewport/Content");
		ModeTips = transform.Find ("Image").gameObject;
		// The help panel starts hidden; the Tips button shows it and the panel's own Button child
		// hides it again.
		ModeTips.gameObject.SetActive (false);
		GameNameText = Content.Find ("Input/GameName").GetComponent<Text> ();
		ArchiveInput = Content.Find ("Input/ArchiveInput").GetComponent<InputField> ();
		StartGame = transform.Find ("StartGame").GetComponent<Button> ();
		StartGameText = StartGame.transform.GetChild (0).GetComponent<Text> ();
		PlayerText = Content.Find ("Player/Txet").GetComponent<Text> ();
		GameModeText = Content.Find ("GameMode/Txet").GetComponent<Text> ();
		Tips = Content.Find ("GameMode/Button").GetComponent<Button> ();
		DefficultyText = Content.Find ("Defficulty/Txet").GetComponent<Text> ();
		ScrollRectCenter[0] = Content.Find ("Player/ArchiveList").gameObject.AddComponent<ScrollRectCenter> ();
		ScrollRectCenter[0].ListNumber = 3;
		ScrollRectCenter[1] = Content.Find ("GameMode/ArchiveList").gameObject.AddComponent<ScrollRectCenter> ();
		ScrollRectCenter[1].ListNumber = 4;
		ScrollRectCenter[2] = Content.Find ("Defficulty/ArchiveList").gameObject.AddComponent<ScrollRectCenter> ();
		ScrollRectCenter[2].ListNumber = 5;

		Tips.onClick.AddListener (delegate {
			ModeTips.SetActive(true);
		});
		ModeTips.transform.GetChild(1).GetComponent<Text>().text = LocalizationManager.Get("conquer_mode");
		ModeTips.transform.GetChild(2).GetComponent<Text>().text = LocalizationManager.Get("conquer_mode_explain");

		ModeTips.transform.GetChild(3).GetComponent<Text>().text = LocalizationManager.Get("dominate_mode");
		ModeTips.transform.GetChild(4).GetComponent<Text>().text = LocalizationManager.Get("dominate_mode_explain");


		ModeTips.transform.Find ("Button").GetComponent<Button> ().onClick.AddListener (delegate {
			ModeTips.gameObject.SetActive(false);
		});
		// Each handler reads its index from the ListItem local declared inside the loop, not from
		// i, because a lambda capturing the for variable would see its final value 5 in every
		// handler.
		for (int i = 0; i < 5; i++) {
			PlayerButton[i] = Content.Find("Player/ArchiveList/Viewport/Content").GetChild(i).GetComponent<Button>();
			ListItem _list = PlayerButton[i].gameObject.AddComponent <ListItem>();
			_list .Index = i ;
			PlayerButton[i].onClick.AddListener (delegate {
				Content.Find("Player/ArchiveList").gameObject.GetComponent<ScrollRectCenter>().On(_list .Index)	;
				OnPlayer(_list .Index);
			});
			// Entries start with a transparent background; the selection handler later makes only
			// the chosen one opaque.
			PlayerButton[i].GetComponent<Image>().color = new Color (0,0,0,0);
			Player[i] = Content.Find("Player/ArchiveList/Viewport/Content").GetChild(i).GetChild(0).GetComponent<Text>();
		}
		for (int i = 0; i < 2; i++) {
			GameMode_Button[i] = Content.Find("GameMode/ArchiveList/Viewport/Content").GetChild(i).GetComponent<Button>();
			ListItem _list = GameMode_Button[i].gameObject.AddComponent <ListItem>();
			_list .Index = i ;
			GameMode_Button[i].onClick.AddListener (delegate {
				Content.Find("GameMode/ArchiveList").gameObject.GetComponent<ScrollRectCenter>().On(_list .Index)	;
				OnGameMode(_list .Index);
			});
			GameMode_Button[i].GetComponent<Image>().color = new Color (0,0,0,0);
			GameMode_[i] = Content.Find("GameMode/ArchiveList/Viewport/Content").GetChild(i).GetChild(0).GetComponent<Text>();
		}
		for (int i = 0; i < 5; i++) {
			DefficultyButton[i] = Content.Find("Defficulty/ArchiveList/Viewport/Content").GetChild(i).GetComponent<Button>();
			ListItem _list = DefficultyButton[i].gameObject.AddComponent <ListItem>();
			_list .Index = i ;
			DefficultyButton[i].onClick.AddListener (delegate {
				Content.Find("Defficulty/ArchiveList").gameObject.GetComponent<ScrollRectCenter>().On(_list .Index)	;
				OnDefficulty(_list .Index);
			});
			DefficultyButton[i].GetComponent<Image>().color = new Color (0,0,0,0);
			Defficulty[i] = Content.Find("Defficulty/ArchiveList/Viewport/Content").GetChild(i).GetChild(0).GetComponent<Text>();
		}
		// ArchiveName follows every edit, including text set by code in Refresh, so StartGame
		// reads the field's current value.
		ArchiveInput.onValueChanged.AddListener (delegate(string input) { 
			ArchiveName = input;
		});
		StartGame.onClick.AddListener (delegate {
			// An empty name blocks the start with no sound and no page change.
			if (string.IsNullOrEmpty(ArchiveName))
				return;
			AudioManager.Instance.PlayNewSound("checked");
			GameData.UIGameSettings settings = new GameData.UIGameSettings ();
			settings.GameTybe = this.GameTybe;//遊戲類型
			settings.ArchiveName = this.ArchiveName;//存檔名稱
			settings.NumberOfCamps = this.NumberOfCamps;//陣營數量
			settings.GameDifficulty = this.GameDifficulty;//遊戲難度
			settings.GameMode = this.GameMode;//遊戲模式
			ShowPage<UIGameCampPage> (settings);
		});
		//初始化
		ArchiveInput.text = string.Empty;
	}


	public override void Refresh ()
	{
		// A GameTybe is stored, and the page then goes on to be fully relabeled and reset.
		if (data is GameData.GameTybe) {
			GameTybe = (GameData.GameTybe)data;
		} else if (data != null) {
			// Any other non-null data is unboxed as an int; 3, 4 and 5 reapply the centered child
			// of the player, mode or difficulty list, and the early return leaves the labels,
			// defaults and name untouched.
			switch ((int)data) {
			case 3:
				OnPlayer (ScrollRectCenter[0]._curCenterChildIndex);
				break;
			case 4:
				OnGameMode (ScrollRectCenter[1]._curCenterChildIndex);
				break;
			case 5:
				OnDefficulty (ScrollRectCenter[2]._curCenterChildIndex);
				break;
			}
			return;
		}
		// Chinese text keeps the normal style; every other language gets bold.
		if (GameManager.Instance.SettingsDate.language == GameData.languages.Chinese) {
			UINameText.fontStyle = FontStyle.Normal;
		} else {
			UINameText.fontStyle = FontStyle.Bold;
		}
		UINameText.text = LocalizationManager.Get ("setup");
		GameNameText.text = LocalizationManager.Get ("game_name");
		PlayerText.text = LocalizationManager.Get ("players");
		for (int i = 0; i < 5; i++) {
			// Labels read 2 to 6 for list indexes 0 to 4.
			Player [i].text = (i + 2).ToString();
		}
		GameModeText.text = LocalizationManager.Get ("game_mode");
		GameMode_[0].text = LocalizationManager.Get ("conquer");
		GameMode_[1].text = LocalizationManager.Get ("dominate");
		DefficultyText.text = LocalizationManager.Get ("difficulty");
		for (int i = 0; i < 5; i++) {
			// Keys run difficulty1 to difficulty5.
			Defficulty [i].text = LocalizationManager.Get ("difficulty" + (i + 1));
		}
		StartGameText.text = LocalizationManager.Get ("next");
		// Runs on every full refresh, so arriving again with a GameTybe resets all three choices.
		Default ();
		// The name is only filled when empty, so a typed name survives later refreshes; the
		// suggestion is the localized archive word followed by GameData.Player.
		if (ArchiveInput.text.Length == 0) {
			ArchiveInput.text = (LocalizationManager.Get ("archive") + GameManager.Instance.GameData.Player);
		}

	}

	public void OnPlayer(int index)
	{
		// The chosen entry gets an opaque white background and black text, and all others are
		// transparent with white text, so an index outside 0 to 4 leaves none highlighted.
		for (int i = 0; i < 5; i++) {
			if (i != index) {
				PlayerButton[i].image.color = new Color (0,0,0,0);
				Player[i].color = new Color (1,1,1,1);
			} else {
				PlayerButton[i].image.color = new Color (1,1,1,1);
				Player[i].color = new Color (0,0,0,1);
			}
		}

		//播放音效
		if (CheckedSound == null) {
			// With no sound played yet, the first selection from any list always plays one.
			CheckedSound = AudioManager.Instance.PlayNewSound("checked");
		}else{
			// Compares against NumberOfCamps before it is overwritten below, so clicking the
			// current entry, or clicking while the last sound is still playing, stays silent.
			if(NumberOfCamps != index  && CheckedSound.Playing == false){
				CheckedSound = AudioManager.Instance.PlayNewSound("checked");
			}
		}
		// Stored only after the sound check, which needs the old value.
		NumberOfCamps = index;
	}

	public void OnGameMode(int index)
	{
		for (int i = 0; i < 2; i++) {
			if (i != index) {
				GameMode_Button[i].image.color = new Color (0,0,0,0);
				GameMode_[i].color = new Color (1,1,1,1);
			} else {
				GameMode_Button[i].image.color = new Color (1,1,1,1);
				GameMode_[i].color = new Color (0,0,0,1);
			}
		}
		// GameMode is stored as an enum, so its previous list position is recovered here for the
		// change check; any other value gives -1 and counts as a change.
		int previousIndex = -1;
		switch (GameMode) {
		case GameData.GameMode.Conquer:
			previousIndex = 0;
			break;
		case GameData.GameMode.Dominate:
			previousIndex = 1;
			break;
		}

		// Indexes other than 0 and 1 leave GameMode unchanged.
		switch (index) {
		case 0:
			GameMode = GameData.GameMode.Conquer;
			break;
		case 1:
			GameMode = GameData.GameMode.Dominate;
			break;
		}

		//播放音效
		if (CheckedSound == null) {
			CheckedSound = AudioManager.Instance.PlayNewSound("checked");
		}else{
			if(previousIndex  != index  && CheckedSound.Playing == false){
				CheckedSound = AudioManager.Instance.PlayNewSound("checked");
			}
		}
	}

	public void OnDefficulty(int index)
	{
		for (int i = 0; i < 5; i++) {
			if (i != index) {
				DefficultyButton[i].image.color = new Color (0,0,0,0);
				Defficulty[i].color = new Color (1,1,1,1);
			} else {
				DefficultyButton[i].image.color = new Color (1,1,1,1);
				Defficulty[i].color = new Color (0,0,0,1);
			}
		}
		//播放音效
		if (CheckedSound == null) {
			CheckedSound = AudioManager.Instance.PlayNewSound("checked");
		}else{
			if(GameDifficulty != index && CheckedSound.Playing == false){
				CheckedSound = AudioManager.Instance.PlayNewSound("checked");
			}
		}
		GameDifficulty = index;
	}

	public void Default()
	{
		// Defaults are index 1 (three players), Conquer and difficulty index 2; only the player
		// and difficulty lists also get On calls.
		ScrollRectCenter [0].On (1);
		OnPlayer (1);
		OnGameMode (0);
		OnDefficulty (2);
		ScrollRectCenter[2].On (2);
	}
}
