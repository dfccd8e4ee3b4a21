/*
 * Sets up the menu scene on load. It clears the stored Completefile, swaps the canvas background
 * sprite on iPhoneX and marks the UI state, restarting music only when coming back from a game. It
 * then either spawns the opening animation or resets the page stack, shows the main page with a
 * one-second Delay overlay, and may show the comment popup. CloseCampPage lets scene objects close
 * the camp page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;

public class MuenUI : MonoBehaviour
{
    public MuenUISprites MuenUISprites;
    public GameObject Delay;

    void Awake()
    {

        GameManager.Instance.Completefile = null;

        if (GameManager.Instance.iPhone == GameData.IPhone.iPhoneX)
        {
            GameObject.Find("Canvas").transform.GetChild(0).GetComponent<Image>().sprite = MuenUISprites.Icon[2];
        }

        //背景音乐处理
        if (GameManager.Instance.UItybe == GameData.UItybe.Game)
        {
            // The state is switched to UI before UpMusic runs, so UpMusic sees the new state.
            // Entering from any other state changes the state without touching the music.
            GameManager.Instance.UItybe = GameData.UItybe.UI;
            GameManager.Instance.UpMusic();
        }
        else
        {
            GameManager.Instance.UItybe = GameData.UItybe.UI;
        }

        if (GameManager.Instance.SettingsDate.AnimOpening)
        {
            // With the opening animation on, none of the else branch runs here: no main page, no
            // Delay overlay and no popup.
            GameObject  opening = Instantiate(MuenUISprites.AnimOpening);
            opening.transform.SetAsLastSibling();
            opening.SetActive(true);
        }
        else
        {
            // Empties the static page list and nodes before showing the main page. This is skipped
            // when allPages has never been created.
            if (TTUIPage.allPages != null)
            {
                TTUIPage.allPages.Clear();
                TTUIPage.ClearNodes();
            }

            TTUIPage.ShowPage<UIMainPage>();
            StartCoroutine(delay());

            if (GameManager.Instance.SettingsDate.PopupComment)
            {

                // There is no break, so a win count listed twice in wins calls ShowPage once per
                // match.
                foreach (var winCount in MuenUISprites.wins)
                {
                    if (winCount == GameManager.Instance.SettingsDate.Wins)
                    {
                        TTUIPage.ShowPage<UIPopupCommenPage>();
                    }
                }
            }
        }
    }

    public IEnumerator delay()
    {
        // Moved to last sibling so the overlay draws above the other children for its one second.
        Delay.transform.SetAsLastSibling();
        Delay.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        Delay.gameObject.SetActive(false);
    }

    public void CloseCampPage()
    {
        TTUIPage.ClosePage<UIGameCampPage>();
    }

}
