/*
 * Shows the damage as a minus-prefixed number, then asks the parent's PoolDestroyObject to recycle
 * the parent after ShowTime seconds.
 */
using UnityEngine;

/// <summary>
/// 受击效果：在格子上显示受到的伤害，显示结束后回收所在的 Buff
/// </summary>
public class BeAttacked : MonoBehaviour
{
    public TextMesh HP;
    public float ShowTime = 1f;

    public void SetHp(int hp)
    {
        HP.text = "-" + hp;
        transform.parent.GetComponent<PoolDestroyObject>().DestroyObject(false, ShowTime);
    }
}
