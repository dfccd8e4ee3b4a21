/*
 * Shows queued achievements one at a time by taking the front entry of Game.Instance.achievements,
 * setting its sprite and localized caption, and playing the "imagePOS" animation. OnUp shows the
 * next entry if any are queued, or clears showing when the queue is empty. Onbutton re-enables the
 * button. A click or OnClike plays "imagePOS1".
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementDisplay : MonoBehaviour
{
    public bool showing;
    public Text text;
    public Button Button;
    public Image Image;
    public bool clicked;

    public void Init()
    {
        // Setting clicked and disabling the button makes a single press start "imagePOS1" once,
        // and stops OnClike from starting it a second time.
        Button.onClick.AddListener(delegate
        {
            clicked = true;
            Button.enabled = false;
            GetComponent<Animation>().Play("imagePOS1");
        });
    }

    internal void Display()
    {
        if (Game.Instance.achievements.Count > 0)
        {
            clicked =false;
            showing = true;
            Debug.Log(Game.Instance.achievements[0]);
            Image.sprite = GameHelper.Instance.GameSprites.UI.Achievement[Game.Instance.achievements[0]];
            // The list holds zero-based indices but the localization keys are one-based, so index
            // 0 reads "achievement_1".
            text.text = LocalizationManager.Get("achievementreached") + ":" + LocalizationManager.Get("achievement_" + (Game.Instance.achievements[0] + 1));
            // Removing the front entry after reading it means each call uses up exactly one queued
            // achievement.
            Game.Instance.achievements.RemoveAt(0);
            // The button stays disabled until Onbutton is called.
            Button.enabled = false;
            GetComponent<Animation>().Play("imagePOS");
        }
    }

    public void OnUp()
    {
        if (Game.Instance.achievements.Count > 0)
        {
            Display();
        }
        else
        {
            showing = false;
        }
    }

    public void Onbutton()
    {
        Button.enabled = true;
    }


    public void OnClike()
    {
        // If the player already clicked, the listener has already started "imagePOS1", so it is
        // not played again.
        if (!clicked)
        {
            Button.enabled = false;
            GetComponent<Animation>().Play("imagePOS1");
        }
    }
}
