/*
 * Returns an object to its pool or destroys it, either at once or after a delay run as a
 * coroutine; OnEnable schedules the return by itself when LifeTime is positive. Before either, it
 * clears the three per-use lists and cancels every pending delayed return, so a recycled object
 * starts empty. When several delays are pending, the first to finish stops the others.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象回收：放回对象池（或销毁），并记录兵种的行动（位置、动作、格子编号）
/// </summary>
public class PoolDestroyObject : MonoBehaviour
{
    //所属对象池（预制体路径）
    public string PoolName;
    //大于 0 时，激活后经过该时间自动回收（特效）
    public float LifeTime;

    public List<Vector3> GoPos = new List<Vector3>();
    public List<string> Action = new List<string>();
    public List<int> PosId = new List<int>();

    void OnEnable()
    {
        if (LifeTime > 0)
        {
            DestroyObject(false, LifeTime);
        }
    }

    /// <summary>
    /// 回收
    /// </summary>
    /// <param name="destroy">真正销毁，不放回对象池</param>
    /// <param name="time">延迟时间</param>
    public void DestroyObject(bool destroy = false, float time = 0f)
    {
        if (time > 0)
        {
            // The coroutine calls back with time 0, so clearing and pooling happen only when the
            // delay ends; StartCoroutine needs the object to be active.
            StartCoroutine(Delay(destroy, time));
            return;
        }
        //取消还在等待的回收
        StopAllCoroutines();
        GoPos.Clear();
        Action.Clear();
        PosId.Clear();
        if (destroy)
        {
            Destroy(gameObject);
        }
        else
        {
            Util_PoolManagerDatabase.ReturnObject(this);
        }
    }

    IEnumerator Delay(bool destroy, float time)
    {
        yield return new WaitForSeconds(time);
        DestroyObject(destroy, 0f);
    }
}
