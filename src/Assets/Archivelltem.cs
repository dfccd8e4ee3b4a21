/*
 * Binds one entry in the saved-game list. Init caches the child widgets by fixed positions in the
 * hierarchy. Refresh then fills them from a GameData.Archive with the camp icon, game name, mode,
 * player count and round count. Init must run before Refresh, or the fields are null.
 */
using UnityEngine;
using UnityEngine.UI;

public class Archivelltem : MonoBehaviour
{
    public int number;
    public Image Image;
    public Text GameName, Mode, NumberOfPeople, NumberOfRounds;

    public void Init()
    {
        // The child layout is fixed: child 0 is the icon, and the first child of child 1 holds
        // four texts in the order name, mode, people, rounds.
        Image = transform.GetChild(0).GetComponent<Image>();
        GameName = transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>();
        Mode = transform.GetChild(1).GetChild(0).GetChild(1).GetComponent<Text>();
        NumberOfPeople = transform.GetChild(1).GetChild(0).GetChild(2).GetComponent<Text>();
        NumberOfRounds = transform.GetChild(1).GetChild(0).GetChild(3).GetComponent<Text>();
    }

    public void Refresh(GameData.Archive Archive,int number)
    {
        this.number = number;
        Image.sprite = Camera.main.GetComponent<MuenUI>().MuenUISprites.PlayerCampSprite[Archive.PlayerCampID];
        // A null name leaves the label's earlier text in place.
        if (Archive.GameName != null)
        {
            GameName.text = Archive.GameName.ToString();
        }
        // Any mode other than Conquer and Dominate leaves the mode label unchanged.
        switch (Archive.GameMode)
        {
            case global::GameData.GameMode.Conquer:
                Mode.text = LocalizationManager.Get("conquer");
                break;
            case global::GameData.GameMode.Dominate:
                Mode.text = LocalizationManager.Get("dominate");
                break;
        }
        // The stored count is offset by two, so a NumberOfPeople of 0 shows "2" followed by the
        // localized word.
        NumberOfPeople.text = (Archive.NumberOfPeople + 2).ToString()+ LocalizationManager.Get("Player");
        NumberOfRounds.text = Archive.NumberOfRounds.ToString()+ LocalizationManager.Get("turns");
    }
}
