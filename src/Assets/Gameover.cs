/*
 * Fades a canvas group out and closes UIGameoverPage once it is nearly transparent. On first
 * enable in a single-player game, it also shows the opening speech page, or, when NoviceTeaching
 * is set, shows the novice click page after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.Rendering;

public class Gameover : MonoBehaviour
{
    public CanvasGroup CanvasGroup;
    public bool fading;

    public int Speed = 10;

    public void Init()
    {
        if (GameManager.Instance.Completefile.GameSettings.GameTybe == GameData.GameTybe.Single)
        {
            if (!GameManager.Instance.SettingsDate.NoviceTeaching)
            {
                TTUIPage.ShowPage<UIOpeningSpeechPage>();
            }
            else
            {
                StartCoroutine(novice());
            }
        }
        CanvasGroup = GetComponent<CanvasGroup>();
    }

    private void OnEnable()
    {
        // Init runs only while CanvasGroup is unset, so the page choice happens once per component
        // instance.
        if (CanvasGroup == null)
        {
            Init();
        }
        CanvasGroup.alpha = 1;
        fading = true;
    }

    public void Update()
    {
        if (fading)
        {
            // Alpha drops in proportion to itself, so the fade is exponential: starting from 1, it
            // falls below 0.1 after about 2.3 seconds.
            CanvasGroup.alpha -= Time.deltaTime * CanvasGroup.alpha;
            if (CanvasGroup.alpha < 0.1f)
            {
                fading = false;
                TTUIPage.ClosePage<UIGameoverPage>();
            }
        }
    }

    internal IEnumerator novice()
    {
        yield return new WaitForSeconds(0.5f);
        TTUIPage.ShowPage<UINoviceClickPage>();
    }
}
