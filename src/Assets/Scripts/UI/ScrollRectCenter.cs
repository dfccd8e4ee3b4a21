/*
 * Centres a child by shifting Viewport/Content along x only.
 */
using UnityEngine;

/// <summary>
/// 滑动列表居中：把选中的子项移到列表中间（新游戏设置界面的玩家数、模式、难度列表）
/// </summary>
public class ScrollRectCenter : MonoBehaviour
{
    //设置界面中的列表编号（3 玩家数，4 模式，5 难度）
    public int ListNumber;
    //当前居中的子项
    public int _curCenterChildIndex;

    public void On(int index)
    {
        _curCenterChildIndex = index;
        RectTransform content = transform.Find("Viewport/Content").GetComponent<RectTransform>();
        RectTransform child = content.GetChild(index).GetComponent<RectTransform>();
        // A child at x 300 moves the content to x -300 and leaves y unchanged; an index past the
        // last child throws from GetChild.
        content.anchoredPosition = new Vector2(-child.anchoredPosition.x, content.anchoredPosition.y);
    }
}
