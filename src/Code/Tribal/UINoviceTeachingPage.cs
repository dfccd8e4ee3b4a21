/*
 * Shows the first tutorial hint with a skip button; skipping turns tutorial mode off, saves the
 * settings and hides the page.
 */
using TinyTeam.UI;
using UnityEngine.UI;

public class UINoviceTeachingPage : TTUIPage
{
    public UINoviceTeachingPage()
            : base(UIType.Normal, UIMode.DoNothing, UICollider.None)
    {
        uiPath = "MueUI/UINoviceTeaching";
    }

    public override void Active()
    {
        // Child 6 is the skip button and child 5 the hint text, the same layout Refresh relies on.
        transform.GetChild(6).GetComponent<Button>().onClick.AddListener(delegate
        {
            GameManager.Instance.SettingsDate.NoviceTeaching = false;
            GameManager.Instance.SaveSettings();
            Hide();
        });
    }

    public override void Refresh()
    {
        transform.GetChild(5).GetComponent<Text>().text = LocalizationManager.Get("guidance_0_1");
        transform.GetChild(6).GetChild(0).GetComponent<Text>().text = LocalizationManager.Get("guidance_skip");
    }
}
