/*
 * Init looks up six child Text objects by name, and Show then writes one Rankings entry and its
 * rank into them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 排行榜中的一行：名次、难度、玩家、回合、分数、部落（与表头各列对应）
/// </summary>
public class RankingItem : MonoBehaviour
{
    public Text Ranking, Defficulty, Name, TheNumberOf, Rounds, Score;

    public void Init()
    {
        Ranking = transform.Find("Ranking").GetComponent<Text>();
        Defficulty = transform.Find("Defficulty").GetComponent<Text>();
        Name = transform.Find("Name").GetComponent<Text>();
        TheNumberOf = transform.Find("TheNumberOf").GetComponent<Text>();
        Rounds = transform.Find("Rounds").GetComponent<Text>();
        Score = transform.Find("Score").GetComponent<Text>();
    }

    public void Show(GameData.Rankings Rankings, int rank)
    {
        Ranking.text = rank.ToString();
        Defficulty.text = Rankings.Defficulty;
        Name.text = Rankings.Name;
        // Values go into fields with other names: TheNumberOf shows Rounds, Rounds shows Score,
        // and Score shows the localized camp_ text for TheNumberOf.
        TheNumberOf.text = Rankings.Rounds.ToString();
        Rounds.text = Rankings.Score.ToString();
        Score.text = LocalizationManager.Get("camp_" + Rankings.TheNumberOf);
    }
}
