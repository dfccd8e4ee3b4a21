/*
 * Shows the second tutorial screen with one localized text. Its button, child 1, marks the
 * tutorial as done, sets the next UI state to Loading, and loads the Loading scene.
 */
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UINoviceTeaching2Page : TTUIPage
{



    public UINoviceTeaching2Page() : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "MueUI/UINoviceTeaching2";
    }

    public override void Awake(GameObject go)
    {
        transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate ()
        {
       
            // Both settings are written before LoadScene, so the Loading scene starts with them
            // already set.
            GameManager.Instance.SettingsDate.NoviceTeaching = true;
            GameManager.Instance.UItybe = GameData.UItybe.Loading;
          
            SceneManager.LoadScene("Loading");
        });
    }

    public override void Refresh()
    {
        transform.GetChild(4).GetComponent<Text>().text =LocalizationManager.Get("guidance_0_2");
    }
}
