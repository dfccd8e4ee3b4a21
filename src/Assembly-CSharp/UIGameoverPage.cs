/*
 * Pop-up page loaded from Game/Gameover that adds a Gameover component to itself on Awake.
 */
using TinyTeam.UI;
using UnityEngine;

public class UIGameoverPage : TTUIPage
{
    public UIGameoverPage() : base(UIType.PopUp, UIMode.DoNothing, UICollider.None) {uiPath="Game/Gameover";}

    public override void Awake(GameObject go)
    {
        transform.gameObject.AddComponent<Gameover>();

    }
}
