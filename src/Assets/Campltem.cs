/*
 * Sets one camp entry's icon and localized name for a camp number. Refresh uses the unlocked
 * sprite set and RefreshNotUnlocked the locked set. Both put the icon in child 0 and the label in
 * child 1, and both store the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class Campltem : MonoBehaviour
{
    public int number;

    public void Refresh(int number)
    {
        this.number = number;
        transform.GetChild(0).GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.PlayerCampSprite[number];
        transform.GetChild(1).GetComponent<Text>().text = LocalizationManager.Get("camp_" + number);
    }

    public void RefreshNotUnlocked(int number)
    {
        this.number = number;
        transform.GetChild(0).GetComponent<Image>().sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.PlayerNoCampSprite[number];
        transform.GetChild(1).GetComponent<Text>().text = LocalizationManager.Get("camp_" + number);
    }
}
