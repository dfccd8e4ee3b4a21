/*
 * Pops up a localized "your_turn" banner and replays its "DominatePlay" animation each time the
 * page is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TinyTeam.UI;

public class UIDominatePromptPage : TTUIPage
{
    public Text DominatePrompt;
    public Animation Animation;
    public UIDominatePromptPage()
        : base(UIType.PopUp, UIMode.DoNothing, UICollider.None) {
        uiPath = "Game/UIDominatePrompt";
    }

    public override void Awake(GameObject go) {
        // If an active object named "UIDominatePrompt(Clone)" is found under the parent, this
        // prompt is moved to the first sibling position.
        if (transform.parent.Find("UIDominatePrompt(Clone)").gameObject.activeSelf)
        {
            transform.SetAsFirstSibling();
        }
        Animation = transform.GetComponent<Animation>();
        DominatePrompt = transform.Find("DominatePrompt").GetComponent<Text>();
        DominatePrompt.text = LocalizationManager.Get("your_turn");
    }
    public override void Refresh() {
        Animation.Play("DominatePlay");
    }
}
