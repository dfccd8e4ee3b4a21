/*
 * Builds the single-player end-of-match popup from three child panels of the page root: a score
 * and ranking sheet (0), a defeat notice for the human player (1) and a notice that one camp has
 * fallen (2). Awake must run first, since it fills `panels` and hides every panel. Refresh then
 * picks one path from the saved game settings and which camp was defeated; for any game type other
 * than Single it shows nothing. The win paths total three score parts, add a ranking entry and
 * advance PlayerPrefs counters that grant achievements, and they set `win`. Quit is bound to each
 * panel's button; it reads `win`, removes the finished save and returns to the menu scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 游戏结束界面业务逻辑
/// </summary>
public class UIGameEndPage : TTUIPage
{
    /// <summary>
    /// 创建 UIGameEndPage 的新实例。
    /// 构造函数：设置窗口类型，显示类型和碰撞类型
    /// </summary>
    public UIGameEndPage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None)
    {
        // 设置界面资源路径
        uiPath = "Game/UIGameEnd";
    }

    /// <summary>
    /// Indexed by child order under the page root, filled in Awake: 0 is the score sheet, 1 the
    /// player-defeat panel, 2 the camp-fallen panel; the methods below assume this order.
    /// </summary>
    public GameObject[] panels=new GameObject[3];
    /// <summary>
    /// 页面组件初始化
    /// </summary>
    /// <param name="go"></param>
    public override void Awake(GameObject go)
    {
        // The root needs at least three children. All three start hidden so that only the panel
        // chosen later by Refresh becomes visible.
        for (int i = 0; i < 3; i++)
        {
            panels[i] = transform.GetChild(i).gameObject;
            panels[i].SetActive(false);
        }
    }
    /// <summary>
    /// Set to true by SingleTimeArrival when a human holds the top score, and always by
    /// SingleMode0Win; Quit reads it to add one to the saved win count.
    /// </summary>
    public bool win;

    /// <summary>
    /// 根据对局结果显示结束页面
    /// </summary>
    public override void Refresh()
    {
        // Clears the camp-fallen continue button before a branch is chosen, so handlers added by
        // an earlier Refresh do not run again.
        panels[2].transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            // Round one past the limit means the last allowed round has ended, so the match is
            // decided on points; for example Roundlimit 30 ends at Round 31.
            if (GameManager.Instance.Completefile.GameSettings.GameMode == GameData.GameMode.Dominate && GameManager.Instance.Completefile.GameSettings.Round == Game.Instance.Roundlimit + 1)
            {
                SingleTimeArrival();
                return;
            }
            // GetPlayerOfCamp turns the defeated camp into an index into Playeinfo; the AI flag of
            // that entry chooses between a rival falling and the human losing.
            if (GameManager.Instance.Completefile.Playeinfo[GameManager.Instance.GetPlayerOfCamp(Game.Instance.DefeatedCamp)].AI)
            {
                    // Counts the players that still hold at least one city; exactly one left means
                    // the match is over once the fallen camp is removed.
                    int playersWithCities = 0;
                    for (int i = 0; i < Game.Instance.Players.Count; i++)
                    {
                        if (Game.Instance.Players[i].City.Count > 0)
                        {
                            playersWithCities++;
                        }
                    }
                if (playersWithCities == 1)
                {
                    // Only one camp remains, so the notice's continue button leads on to the
                    // victory sheet.
                    transitionAI();
                }
                else
                {
                    AudioManager.Instance.PlayNewSound("cmapdeose", false, false, null, GameData.AudioTybe.Sound);
                    // Other camps are still active, so the notice only pauses the AI and the match
                    // goes on afterwards.
                    SingleAIFailure();
                }
            }
            else
            {
                // The defeated camp is human-controlled, so the match ends in a loss.
                Debug.LogError("支配失败");
                AudioManager.Instance.PlayNewSound("gameg", false, false, null, GameData.AudioTybe.Sound);
                SingleFailure();
            }
        }
       
    }

    /// <summary>
    /// 计时到处理
    /// </summary>
    public void SingleTimeArrival()
    {
        // Marks the match as ending before any panel is filled.
        Game.Instance.Ending = true;
        List<int> list = new List<int>();
        int maxPoints = 0;
        bool IsOurTeam = false;
        int Index = -1;
        // The sheet has six ranking rows, children 1 to 6 of child 3. Rows past the number of
        // players are hidden. `maxPoints` starts at 0 and keeps the highest victory points seen.
        for (int i = 0; i < 6; i++)
        {
            if (i <= GameManager.Instance.Completefile.Playeinfo.Count - 1)
            {
                list.Add(GameManager.Instance.Completefile.Playeinfo[i].VictoryPoints);
                if (GameManager.Instance.Completefile.Playeinfo[i].VictoryPoints >= maxPoints)
                {
                    maxPoints = GameManager.Instance.Completefile.Playeinfo[i].VictoryPoints;
                }
                panels[0].transform.GetChild(3).GetChild(i + 1).gameObject.SetActive(true);
            }
            else
            {
                panels[0].transform.GetChild(3).GetChild(i + 1).gameObject.SetActive(false);
            }

        }
        // Sorts the scores from highest to lowest. Equal scores have no fixed order, which does
        // not matter because equal values are interchangeable here.
        list.Sort((a, b) =>
        {
            return a > b ? -1 : 1;
        });
        List<int> ranked = new List<int>();
        // Each sorted score is matched to the first player with that score who is not yet ranked,
        // so tied players each fill their own row. For example, points [5, 9, 5] sort to [9, 5, 5]
        // and fill rows with players 1, 0 and 2.
        for (int l = 0; l < list.Count; l++)
        {
            for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
            {
                if (list[l] == GameManager.Instance.Completefile.Playeinfo[i].VictoryPoints && (!ranked.Contains(i)))
                {
                    ranked.Add(i);
                    if (GameManager.Instance.Completefile.Playeinfo[i].AI)
                    {
                        panels[0].transform.GetChild(3).GetChild(l + 1).GetComponent<Text>().text = GameManager.Instance.Completefile.Playeinfo[i].Name + "(" + LocalizationManager.Get("computer") + ")" + "-----------" + GameManager.Instance.Completefile.Playeinfo[i].VictoryPoints.ToString();
                    }
                    else
                    {
                        panels[0].transform.GetChild(3).GetChild(l + 1).GetComponent<Text>().text = GameManager.Instance.Completefile.Playeinfo[i].Name + "-----------" + GameManager.Instance.Completefile.Playeinfo[i].VictoryPoints.ToString();
                    }
                    break;

                }

            }
        }
        // Rebuilds the list in Playeinfo order, so that an index in the list is again a player
        // index.
        list.Clear();
        for (int i = 0; i < 6; i++)
        {
            if (i <= GameManager.Instance.Completefile.Playeinfo.Count - 1)
            {
                list.Add(GameManager.Instance.Completefile.Playeinfo[i].VictoryPoints);
            }
        }
        // Scans from the last player to the first, so `Index` ends at the lowest index that holds
        // the top score. `IsOurTeam` is true if any tied leader is human. For example, points [9,
        // 4, 9] with player 2 human give IsOurTeam true and Index 0.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i] == maxPoints)
            {
                if (!GameManager.Instance.Completefile.Playeinfo[i].AI)
                {
                    IsOurTeam = true;
                }
                Index = i;
            }
        }
        if (IsOurTeam)
        {
            win = true;
            AudioManager.Instance.PlayNewSound("gamev", false, false, null, GameData.AudioTybe.Sound);
            // Victory layout: sprite END[0], win texts, and child 7 of the row block made visible.
            panels[0].transform.GetChild(0).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.END[0];
            panels[0].transform.GetChild(1).GetComponent<Text>().text = LocalizationManager.Get("win1");
            panels[0].transform.GetChild(2).GetComponent<Text>().text = LocalizationManager.Get("win2");
            panels[0].transform.GetChild(3).GetChild(7).gameObject.SetActive(true);
            panels[0].transform.GetChild(3).GetChild(8).GetComponent<Text>().text = LocalizationManager.Get("victory_score");
            int totalScore = 0;
            int score = 0;
            int ownPoints = 0;
            // `ownPoints` is taken from the last human entry. The points share is scaled to 90: 30
            // of 100 total points gives RoundToInt(0.3 × 90) = 27. A total of zero leaves the
            // score at 0.
            foreach (var item in GameManager.Instance.Completefile.Playeinfo)
            {
                if (!item.AI)
                {
                    ownPoints = item.VictoryPoints;
                }
                score += item.VictoryPoints;
            }
            if (score != 0)
            {
                score = Mathf.RoundToInt((float)ownPoints / score * 90);
            }
            totalScore += score;
            panels[0].transform.GetChild(3).GetChild(11).GetComponent<Text>().text = LocalizationManager.Get("turn_score_points") + score.ToString();
            score = 0;
            // Battle score is kills divided by losses times 10, capped at 60, and a player with no
            // losses gets the full 60. For example, 15 kills and 5 losses give 30. It is computed
            // for the leader at Index, who may be an AI if tied with a human.
            if (GameManager.Instance.Completefile.Playeinfo[Index].lossUnit != 0)
            {
                if (Mathf.RoundToInt((float)GameManager.Instance.Completefile.Playeinfo[Index].AnnihilatedUnit / GameManager.Instance.Completefile.Playeinfo[Index].lossUnit * 10f) > 60)
                {
                    score = 60;
                }
                else
                {
                    score = Mathf.RoundToInt((float)GameManager.Instance.Completefile.Playeinfo[Index].AnnihilatedUnit / GameManager.Instance.Completefile.Playeinfo[Index].lossUnit * 10f);
                }
            }
            else
            {
                score = 60;
            }
            panels[0].transform.GetChild(3).GetChild(9).GetComponent<Text>().text = LocalizationManager.Get("fight_score") + score.ToString();
            totalScore += score;
            score = 0;
            // Difficulty bonus for settings 0 to 4, from 5 up to 100; any other value adds
            // nothing.
            switch (GameManager.Instance.Completefile.GameSettings.GameDifficulty)
            {
                case 0:
                    score = 5;
                    break;
                case 1:
                    score = 15;
                    break;
                case 2:
                    score = 30;
                    break;
                case 3:
                    score = 60;
                    break;
                case 4:
                    score = 100;
                    break;

            }
            totalScore += score;
            panels[0].transform.GetChild(3).GetChild(10).GetComponent<Text>().text = LocalizationManager.Get("difficult_scores") + score.ToString();
            panels[0].transform.GetChild(3).GetChild(13).GetComponent<Text>().text = LocalizationManager.Get("total_score") + totalScore.ToString();
            // Shows rows 7 to 13, which hold the score breakdown and the total.
            for (int i = 7; i < 14; i++)
            {
                panels[0].transform.GetChild(3).GetChild(i).gameObject.SetActive(true);
            }
            GameData.Rankings rankings = new GameData.Rankings();
            rankings.Name = GameManager.Instance.Completefile.Playeinfo[Index].Name;
            rankings.Rounds = GameManager.Instance.Completefile.GameSettings.Round;
            // The difficulty label comes from the key "difficulty" plus the setting plus one;
            // setting 2 reads "difficulty3".
            rankings.Defficulty = LocalizationManager.Get("difficulty" + (GameManager.Instance.Completefile.GameSettings.GameDifficulty+1).ToString());
            rankings.TheNumberOf = GameManager.Instance.Completefile.Playeinfo[Index].Camp;
            // When the leader at Index is an AI (a tie with a human), the entry records the camp
            // of the last human in Playeinfo instead.
            if (GameManager.Instance.Completefile.Playeinfo[Index].AI)
            {
                for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
                {
                    if (!GameManager.Instance.Completefile.Playeinfo[i].AI)
                    {
                        rankings.TheNumberOf = GameManager.Instance.Completefile.Playeinfo[i].Camp;
                    }
                }
            }
            rankings.Score = totalScore;
            // The entry is added in memory; Quit writes rankings to storage only when it finds the
            // matching single-player archive.
            GameManager.Instance.GameRanking.DominateAndSingle.Add(rankings);
            {
                // Difficulty 2 and 3 each grant one achievement. At difficulty 4 the winner's camp
                // key "cmapN" is recorded, and achievement 5 is granted once cmap0, cmap1, cmap3
                // and cmap4 all exist; the else branch writes the same key again.
                if (GameManager.Instance.Completefile.GameSettings.GameDifficulty == 2)
                {
                    Game.Instance.AddAchievement(3);
                }
                else if (GameManager.Instance.Completefile.GameSettings.GameDifficulty == 3)
                {
                    Game.Instance.AddAchievement(4);
                }
                else if (GameManager.Instance.Completefile.GameSettings.GameDifficulty == 4)
                {
                    switch (GameManager.Instance.Completefile.Playeinfo[Index].Camp)
                    {
                        case 0:
                            PlayerPrefs.SetInt("cmap0", 0);
                            break;
                        case 1:
                            PlayerPrefs.SetInt("cmap1", 0);
                            break;
                        case 2:
                            PlayerPrefs.SetInt("cmap2", 0);
                            break;
                        case 3:
                            PlayerPrefs.SetInt("cmap3", 0);
                            break;
                        case 4:
                            PlayerPrefs.SetInt("cmap4", 0);
                            break;
                        case 5:
                            PlayerPrefs.SetInt("cmap5", 0);
                            break;

                    }
                    if (PlayerPrefs.HasKey("cmap0")&& PlayerPrefs.HasKey("cmap1")&& PlayerPrefs.HasKey("cmap3")&& PlayerPrefs.HasKey("cmap4"))
                    {
                        Game.Instance.AddAchievement(5);
                    }
                    else
                    {
                        switch (GameManager.Instance.Completefile.Playeinfo[Index].Camp)
                        {
                            case 0:
                                PlayerPrefs.SetInt("cmap0", 0);
                                break;
                            case 1:
                                PlayerPrefs.SetInt("cmap1", 0);
                                break;
                            case 2:
                                PlayerPrefs.SetInt("cmap2", 0);
                                break;
                            case 3:
                                PlayerPrefs.SetInt("cmap3", 0);
                                break;
                            case 4:
                                PlayerPrefs.SetInt("cmap4", 0);
                                break;
                            case 5:
                                PlayerPrefs.SetInt("cmap5", 0);
                                break;

                        }
                    }
                }
                // Counts Conquer-mode wins in PlayerPrefs. The first win creates the key with 1,
                // and achievement 1 is granted when the count reaches exactly 10. Refresh reaches
                // this method only in Dominate mode.
                if (GameManager.Instance.Completefile.GameSettings.GameMode == GameData.GameMode.Conquer)
                {
                    int Conquer = 0;
                    if (PlayerPrefs.HasKey("Conquer"))
                    {
                        Conquer = PlayerPrefs.GetInt("Conquer", 0);
                        Conquer++;
                        if (Conquer == 10)
                        {
                            Game.Instance.AddAchievement(1);
                        }
                        PlayerPrefs.SetInt("Conquer", Conquer);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("Conquer", 1);
                    }
                }
                // Lifetime win counter. Because the checks use equality, achievement 0 is granted
                // only at the third win and achievement 6 only at the ninety-ninth.
                if (PlayerPrefs.HasKey("win"))
                {
                    int win = PlayerPrefs.GetInt("win", 0);
                    win++;
                    if (win == 3)
                    {
                        Game.Instance.AddAchievement(0);
                    }
                    else if (win == 99)
                    {
                        Game.Instance.AddAchievement(6);
                    }
                    PlayerPrefs.SetInt("win", win);

                }
                else
                {
                    PlayerPrefs.SetInt("win", 1);
                }
            }
            // Tallies the leader's remaining units by unit ID, using the same index into
            // Game.Instance.Players as into Playeinfo. Achievement 9 requires that no unit with ID
            // 2 or 3 remains.
            int i1 = 0, i2 = 0, i3 = 0, i4 = 0;
            foreach (var item in Game.Instance.Players[Index].Unit)
            {
                switch (item.UnitInfo.Unit.ID)
                {
                    case 0:
                        i1++;
                        break;
                    case 1:
                        i2++;
                        break;
                    case 2:
                        i3++;
                        break;
                    case 3:
                        i4++;
                        break;
                }
            }
            if (i3 == 0 && i4 == 0)
            {
                Game.Instance.AddAchievement(9);
            }
        }
        else
        {
            // Loss layout: sprite END[1], failure texts, the score rows hidden, and achievement 2
            // granted.
            AudioManager.Instance.PlayNewSound("gameg", false, false, null, GameData.AudioTybe.Sound);
            panels[0].transform.GetChild(0).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.END[1];
            panels[0].transform.GetChild(1).GetComponent<Text>().text = LocalizationManager.Get("failure1");
            panels[0].transform.GetChild(2).GetComponent<Text>().text = LocalizationManager.Get("failure2");
            for (int i = 7; i < 14; i++)
            {
                panels[0].transform.GetChild(3).GetChild(i).gameObject.SetActive(false);
            }
            Game.Instance.AddAchievement(2);
        }
        // Both outcomes share these labels, the main-menu button bound to Quit, and showing the
        // sheet while the player-defeat panel stays hidden.
        panels[0].transform.GetChild(4).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("main_menu");
        panels[0].transform.GetChild(3).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("victory_points");
        panels[0].transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
        {
            Quit();
        });
        panels[0].gameObject.SetActive(true);
        panels[1].gameObject.SetActive(false);
    }
    /// <summary>
    /// 单机失败页
    /// </summary>
    public void SingleFailure()
    {
        // The localized text may hold a literal backslash-n sequence, which is turned into a real
        // line break. The image shows the defeated camp's city sprite; `win` is left unchanged, so
        // Quit adds no win.
        Game.Instance.Ending = true;
        panels[1].transform.GetChild(0).GetComponent<Text>().text=LocalizationManager.Get("failure4").Replace("\\n", "\n");
        panels[1].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("continue");
        panels[1].transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.City[Game.Instance.DefeatedCamp];
        panels[1].transform.GetChild(2).GetComponent<Button>().onClick.AddListener(()=> {
            Quit();
        });
        panels[1].SetActive(true);
        Game.Instance.AddAchievement(2);
        
    }
    /// <summary>
    /// 过渡AI
    /// </summary>
    public void transitionAI()
    {
        // Reached when the fallen AI camp leaves a single player with cities. Listeners are
        // cleared before one is added so that repeated calls do not stack handlers on the button.
        Game.Instance.Ending = true;
        panels[2].transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("camp_"+Game.Instance.DefeatedCamp) + LocalizationManager.Get("failure5");
        panels[2].transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.City[Game.Instance.DefeatedCamp];
        panels[2].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("continue");
        panels[2].transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        // On continue, the fallen camp is removed first and the notice hidden, and only then is
        // the victory sheet built.
        panels[2].transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
            Game.Instance.DestroyPlayer(Game.Instance.DefeatedCamp);
            panels[2].SetActive(false);
            SingleMode0Win();
        });
        panels[2].SetActive(true);
    }
    /// <summary>
    /// 单机模式0胜利处理
    /// </summary>
    public void SingleMode0Win()
    {
        AudioManager.Instance.PlayNewSound("gamev", false, false, null, GameData.AudioTybe.Sound);
        Debug.LogError("支配胜利");
        // Uses the last human entry in Playeinfo, or 0 if every entry is AI.
        int playerIndex = 0;
        for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
        {
            if (!GameManager.Instance.Completefile.Playeinfo[i].AI)
            {
                playerIndex = i;
            }
        }
        Game.Instance.Ending = true;
        panels[0].transform.GetChild(0).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.END[0];
        panels[0].transform.GetChild(1).GetComponent<Text>().text = LocalizationManager.Get("win1");
        panels[0].transform.GetChild(2).GetComponent<Text>().text = LocalizationManager.Get("win2");
        // Hides child 0 (the victory-points header) and the six ranking rows, because this sheet
        // shows only the score breakdown.
        for (int i = 0; i < 7; i++)
        {
            panels[0].transform.GetChild(3).GetChild(i).gameObject.SetActive(false);
        }
        panels[0].transform.GetChild(3).GetChild(8).GetComponent<Text>().text = LocalizationManager.Get("victory_score");
        int totalScore = 0;
        int score = 0;
        float Divisor = 0;
        // Turn-score base chosen by the NumberOfCamps setting, 0 to 4. Any other value leaves it
        // at 0, which makes the turn score 0.
        switch (GameManager.Instance.Completefile.GameSettings.NumberOfCamps)
        {
            case 0:
                Divisor = 15;
                break;
            case 1:
                Divisor = 22;
                break;
            case 2:
                Divisor = 30;
                break;
            case 3:
                Divisor = 40;
                break;
            case 4:
                Divisor = 50;
                break;
        }
        // A quicker win scores higher: base divided by rounds played, times 32, capped at 90. For
        // example, base 30 in round 20 gives 48, and in round 10 gives 96, which is capped to 90.
        score = Mathf.RoundToInt(Divisor / (GameManager.Instance.Completefile.GameSettings.Round) * 32);
        if (score > 90)
        {
            score = 90;
        }
        totalScore += score;
        panels[0].transform.GetChild(3).GetChild(11).GetComponent<Text>().text = LocalizationManager.Get("turn_score_points") + score.ToString();
        score = 0;
        // Same battle-score rule as in SingleTimeArrival but with a factor of 12: 10 kills and 4
        // losses give RoundToInt(2.5 × 12) = 30, again capped at 60.
        if (GameManager.Instance.Completefile.Playeinfo[playerIndex].lossUnit != 0)
        {
            if (Mathf.RoundToInt((float)GameManager.Instance.Completefile.Playeinfo[playerIndex].AnnihilatedUnit / GameManager.Instance.Completefile.Playeinfo[playerIndex].lossUnit * 12) > 60)
            {
                score = 60;
            }
            else
            {
                score = Mathf.RoundToInt((float)GameManager.Instance.Completefile.Playeinfo[playerIndex].AnnihilatedUnit / GameManager.Instance.Completefile.Playeinfo[playerIndex].lossUnit * 12);
            }
        }
        else
        {
            score = 60;
        }
        panels[0].transform.GetChild(3).GetChild(9).GetComponent<Text>().text = LocalizationManager.Get("fight_score") + score.ToString();
        totalScore += score;
        score = 0;
        switch (GameManager.Instance.Completefile.GameSettings.GameDifficulty)
        {
            case 0:
                score = 5;
                break;
            case 1:
                score = 15;
                break;
            case 2:
                score = 30;
                break;
            case 3:
                score = 60;
                break;
            case 4:
                score = 100;
                break;

        }
        totalScore += score;
        panels[0].transform.GetChild(3).GetChild(10).GetComponent<Text>().text = LocalizationManager.Get("difficult_scores") + score.ToString();
        panels[0].transform.GetChild(3).GetChild(13).GetComponent<Text>().text = LocalizationManager.Get("total_score") + totalScore.ToString();
        for (int i = 7; i < 14; i++)
        {
            panels[0].transform.GetChild(3).GetChild(i).gameObject.SetActive(true);
        }


        panels[0].transform.GetChild(4).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("main_menu");
        panels[0].transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() =>
        {
            Quit();
        });
        // Tutorial matches skip the ranking entry and every counter and achievement below; `win`
        // is still set after this block.
        if (!GameManager.Instance.SettingsDate.NoviceTeaching)
        {
            GameData.Rankings rankings = new GameData.Rankings();
            rankings.Name = GameManager.Instance.Completefile.Playeinfo[playerIndex].Name;
            rankings.Rounds = GameManager.Instance.Completefile.GameSettings.Round;
            rankings.Defficulty = LocalizationManager.Get("difficulty" + (GameManager.Instance.Completefile.GameSettings.GameDifficulty + 1).ToString());
            rankings.TheNumberOf = GameManager.Instance.Completefile.Playeinfo[playerIndex].Camp;
            if (GameManager.Instance.Completefile.Playeinfo[playerIndex].AI)
            {
                for (int i = 0; i < GameManager.Instance.Completefile.Playeinfo.Count; i++)
                {
                    if (!GameManager.Instance.Completefile.Playeinfo[i].AI)
                    {
                        rankings.TheNumberOf = GameManager.Instance.Completefile.Playeinfo[i].Camp;
                    }
                }
            }
            rankings.Score = totalScore;
            // Added to the conquest ranking list, not the dominate list used by SingleTimeArrival.
            GameManager.Instance.GameRanking.ConquerAndSingle.Add(rankings);
            if (GameManager.Instance.Completefile.GameSettings.GameDifficulty == 2)
            {
                Game.Instance.AddAchievement(3);
            }
            else if (GameManager.Instance.Completefile.GameSettings.GameDifficulty == 3)
            {
                Game.Instance.AddAchievement(4);
            }
            else if (GameManager.Instance.Completefile.GameSettings.GameDifficulty == 4)
            {
                switch (GameManager.Instance.Completefile.Playeinfo[playerIndex].Camp)
                {
                    case 0:
                        PlayerPrefs.SetInt("cmap0", 0);
                        break;
                    case 1:
                        PlayerPrefs.SetInt("cmap1", 0);
                        break;
                    case 2:
                        PlayerPrefs.SetInt("cmap2", 0);
                        break;
                    case 3:
                        PlayerPrefs.SetInt("cmap3", 0);
                        break;
                    case 4:
                        PlayerPrefs.SetInt("cmap4", 0);
                        break;
                    case 5:
                        PlayerPrefs.SetInt("cmap5", 0);
                        break;

                }
                if (PlayerPrefs.HasKey("cmap0") && PlayerPrefs.HasKey("cmap1") && PlayerPrefs.HasKey("cmap3") && PlayerPrefs.HasKey("cmap4"))
                {
                    Game.Instance.AddAchievement(5);
                }
                else
                {
                    Debug.Log(GameManager.Instance.Completefile.Playeinfo[playerIndex].Camp);
                    switch (GameManager.Instance.Completefile.Playeinfo[playerIndex].Camp)
                    {
                        case 0:
                            PlayerPrefs.SetInt("cmap0", 0);
                            break;
                        case 1:
                            PlayerPrefs.SetInt("cmap1", 0);
                            break;
                        case 2:
                            PlayerPrefs.SetInt("cmap2", 0);
                            break;
                        case 3:
                            PlayerPrefs.SetInt("cmap3", 0);
                            break;
                        case 4:
                            PlayerPrefs.SetInt("cmap4", 0);
                            break;
                        case 5:
                            PlayerPrefs.SetInt("cmap5", 0);
                            break;

                    }
                }
            }
            // Conquer mode always counts toward the conquest counter. Other modes count only when
            // the win came before the last rounds: Round + 1 < Roundlimit, so with limit 30, round
            // 28 counts and round 29 does not.
            if (GameManager.Instance.Completefile.GameSettings.GameMode == GameData.GameMode.Conquer)
            {
                int Conquer = 0;
                if (PlayerPrefs.HasKey("Conquer"))
                {
                    Conquer = PlayerPrefs.GetInt("Conquer", 0);
                    Conquer++;
                    if (Conquer == 10)
                    {
                        Game.Instance.AddAchievement(1);
                    }
                    PlayerPrefs.SetInt("Conquer", Conquer);
                }
                else
                {
                    PlayerPrefs.SetInt("Conquer", 1);
                }
            }
            else
            {
                if (GameManager.Instance.Completefile.GameSettings.Round + 1 < Game.Instance.Roundlimit)
                {
                    int Conquer = 0;
                    if (PlayerPrefs.HasKey("Conquer"))
                    {
                        Conquer = PlayerPrefs.GetInt("Conquer", 0);
                        Conquer++;
                        if (Conquer == 10)
                        {
                            Game.Instance.AddAchievement(1);
                        }
                        PlayerPrefs.SetInt("Conquer", Conquer);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("Conquer", 1);
                    }
                }
            }
            if (PlayerPrefs.HasKey("win"))
            {
                int win = PlayerPrefs.GetInt("win", 0);
                win++;
                if (win == 3)
                {
                    Game.Instance.AddAchievement(0);
                }
                else if (win == 99)
                {
                    Game.Instance.AddAchievement(6);
                }
                PlayerPrefs.SetInt("win", win);

            }
            else
            {
                PlayerPrefs.SetInt("win", 1);
            }
            // Same unit tally and achievement 9 rule as in SingleTimeArrival, applied to the human
            // player's units.
            int i1 = 0, i2 = 0, i3 = 0, i4 = 0;
            foreach (var item in Game.Instance.Players[playerIndex].Unit)
            {
                switch (item.UnitInfo.Unit.ID)
                {
                    case 0:
                        i1++;
                        break;
                    case 1:
                        i2++;
                        break;
                    case 2:
                        i3++;
                        break;
                    case 3:
                        i4++;
                        break;
                }
            }
            if (i3 == 0 && i4 == 0)
            {
                Game.Instance.AddAchievement(9);
            }
        }
        // Always a win on this path, including tutorial matches; Quit offsets those.
        win = true;
        panels[0].gameObject.SetActive(true);
        panels[1].gameObject.SetActive(false);

    }
    /// <summary>
    /// 弹出AI过渡窗口
    /// </summary>
    public void SingleAIFailure()
    {
        // Pauses the AI until the notice is closed. Unlike the other paths, this one does not set
        // Game.Instance.Ending, because play resumes.
        GameAI.Instance.CanContinue = false;
        panels[2].transform.GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("camp_" + Game.Instance.DefeatedCamp) + LocalizationManager.Get("failure5");
        panels[2].transform.GetChild(1).GetComponent<Image>().sprite = GameHelper.Instance.GameSprites.UI.City[Game.Instance.DefeatedCamp];
        panels[2].transform.GetChild(2).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("continue");
        panels[2].transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        // On continue, the fallen camp is removed, the AI resumes, DefeatShown is reset so a later
        // defeat can open this page again, and the whole page hides.
        panels[2].transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => {
            AudioManager.Instance.PlayNewSound("checked", false, false, null, GameData.AudioTybe.Sound);
            Game.Instance.DestroyPlayer(Game.Instance.DefeatedCamp);
            GameAI.Instance.CanContinue = true;
            Game.Instance.DefeatShown = false;
            panels[2].SetActive(false);
            Hide();
        });
        panels[2].SetActive(true);
    }

    public void Quit()
    {
        // Ending a tutorial clears its flag, marks the guide complete and takes one off Wins. A
        // tutorial win then adds it back, for a net change of 0.
        if (GameManager.Instance.SettingsDate.NoviceTeaching)
        {
            GameManager.Instance.SettingsDate.NoviceTeaching = false;
            GameManager.Instance.SettingsDate.Wins--;
            GameManager.Instance.SettingsDate.CompleteNewbieGuide = true;
            GameManager.Instance.SaveSettings();
        }
        if (win)
        {
            GameManager.Instance.SettingsDate.Wins += 1;
            GameManager.Instance.SaveSettings();
        }
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            // Single saves: every archive entry owned by this game's player is removed through
            // GameManager.Remove, and data and rankings are saved for each match.
            for (int i = 0; i < GameManager.Instance.GameData.Archive1.Count; i++)
            {
                if (GameManager.Instance.GameData.Archive1[i].Player == GameManager.Instance.Completefile.GameSettings.Player)
                {
                    GameManager.Instance.Remove(GameData.GameTybe.Single, i);
                  GameManager.Instance.SaveData();
                    GameManager.Instance.SaveRankings();
                   
                }

            }
        }
        else
        {
            // Other game types remove matching entries straight from Archive2, and nothing is
            // saved here.
            for (int i = 0; i < GameManager.Instance.GameData.Archive2.Count; i++)
            {
                if (GameManager.Instance.GameData.Archive2[i].Player == GameManager.Instance.Completefile.GameSettings.Player)
                {
                    GameManager.Instance.GameData.Archive2.RemoveAt(i);
                }

            }
        }
        // Cleared only after the archive loops, which read GameSettings from it. A scene object
        // named "<Pooling>" must exist, because Find returns null otherwise.
        GameManager.Instance.Completefile = null;
        UnityEngine.Object.Destroy(GameObject.Find("<Pooling>").gameObject);
        // Loads the menu scene by name, so "MuenUI" must be in the build's scene list.
        SceneManager.LoadScene("MuenUI");
    }
}
