/*
 * Tutorial popup loading Novice/NovicePage; hiding it calls the base Hide and writes a debug log
 * line.
 */
using UnityEngine;
using TinyTeam.UI;
public class UINovicePage : TTUIPage
{
	public UINovicePage() : base(UIType.PopUp, UIMode.HideOther, UICollider.Normal)
	{
        uiPath = "Novice/NovicePage";
    }
    public override void Hide()
    {
        base.Hide();
        Debug.Log("cc");
    }
}
