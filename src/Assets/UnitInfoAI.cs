/*
 * Holds one unit's AI task state: the current task, a target position with a flag for whether it
 * is set, and confirm and stationed flags. Init resets everything except GoPos to its defaults.
 */
using UnityEngine;

public class UnitInfoAI : MonoBehaviour
{
    public GameData.Ai_Unit_Task ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
    public bool Confirm = false;
    public Vector3 GoPos = new Vector3();

    public bool HasGoPos = false;
    public bool Stationed = false;


    public void Init()
    {
        ai_Unit_Task = GameData.Ai_Unit_Task.Explore;
        Confirm = false;
        HasGoPos = false;
        Stationed = false;
    }
}
