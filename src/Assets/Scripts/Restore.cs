/*
 * Writes a value such as +3 to the label, then calls DestroyObject on the parent's
 * PoolDestroyObject, passing ShowTime; the parent must have that component.
 */
using UnityEngine;

/// <summary>
/// 恢复效果：在格子上显示恢复的生命值，显示结束后回收所在的 Buff
/// </summary>
public class Restore : MonoBehaviour
{
    public TextMesh HP;
    public float ShowTime = 1f;

    public void SetHp(int hp)
    {
        HP.text = "+" + hp;
        transform.parent.GetComponent<PoolDestroyObject>().DestroyObject(false, ShowTime);
    }
}
