/*
 * Panel for a locked camp. Refresh fills it with the camp's localized name, description and
 * sprites, and the Unlock1, Unlock2 and FailedPurchase callbacks close it. Each of these closes
 * refreshes the page registered as UIGameCampPage before destroying this object.
 */
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;

public class Unlock : MonoBehaviour
{

    public GameObject cmap1;
    public GameObject cmap2;
    public void Unlock2(int credits)
    {
        // Sets both the runtime flag and the saved settings flag, then saves, so the unlock
        // persists.
        GameManager.Instance.cmap2 = true;
        GameManager.Instance.SettingsDate.cmap2 = true;
        GameManager.Instance.SaveSettings();
        TTUIPage.allPages["UIGameCampPage"].Refresh();
        Destroy(gameObject);
    }

    public void Unlock1(int credits)
    {
        GameManager.Instance.cmap1 = true;
        GameManager.Instance.SettingsDate.cmap1 = true;
        GameManager.Instance.SaveSettings();
        TTUIPage.allPages["UIGameCampPage"].Refresh();
        Destroy(gameObject);
    }
    public void Refresh(int number)
    {

        transform.GetChild(0).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("camp_" + number);
        transform.GetChild(0).GetChild(6).GetComponent<Text>().text = LocalizationManager.Get("camp_Description_" + number);
        transform.GetChild(0).GetChild(1).GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.PlayerCampSprite[number];
        // Children 2 to 5 get the camp's four icon sprites, Sprite[0] to Sprite[3].
        for (int i = 1; i < 5; i++)
        {
            transform.GetChild(0).GetChild(1 + i).GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.CampSprite[number].Sprite[i - 1];
        }

        transform.GetChild(0).GetChild(9).GetComponent<Button>().onClick.AddListener(() =>
        {
            TTUIPage.allPages["UIGameCampPage"].Refresh();
            Destroy(gameObject);
        });
        transform.GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("cancel");

    }
    public void FailedPurchase()
    {
        TTUIPage.allPages["UIGameCampPage"].Refresh();
        // Destroy takes effect at the end of the frame, so the failed-purchase page still opens
        // after it.
        Destroy(gameObject);
        TTUIPage.ShowPage<UIFailedPurchasePage>();
    }

}
