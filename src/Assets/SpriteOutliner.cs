/*
 * Greys out the SpriteRenderer with a translucent tint; nothing here restores the original colour.
 */
using UnityEngine;

/// <summary>
/// 兵种遮罩：本回合不能再移动时把兵种显示为灰色
/// </summary>
public class SpriteOutliner : MonoBehaviour
{
    public Color NoMovingColor = new Color(0.35f, 0.35f, 0.35f, 0.7f);

    public void NoMoving()
    {
        GetComponent<SpriteRenderer>().color = NoMovingColor;
    }
}
