/*
 * Keeps one queue of inactive instances per Resources prefab path behind a static instance;
 * GetObject dequeues or instantiates, and ReturnObject, reached through PoolDestroyObject,
 * deactivates, reparents and enqueues. Each created instance carries a PoolDestroyObject whose
 * PoolName records its path, which is how a returned object finds its queue. Awake must have run
 * before any static call, since both static methods go through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池：按预制体路径（Resources 下）存放隐藏的对象，GetObject 取出，PoolDestroyObject 放回
/// </summary>
public class Util_PoolManagerDatabase : MonoBehaviour
{
    private static Util_PoolManagerDatabase Instance;
    private Dictionary<string, Queue<GameObject>> Pools = new Dictionary<string, Queue<GameObject>>();

    void Awake()
    {
        Instance = this;
    }

    Queue<GameObject> Pool(string key)
    {
        Queue<GameObject> pool;
        if (!Pools.TryGetValue(key, out pool))
        {
            pool = new Queue<GameObject>();
            Pools.Add(key, pool);
        }
        return pool;
    }

    GameObject Create(string key)
    {
        // A path with no prefab makes Resources.Load give null and Instantiate throw.
        GameObject go = Instantiate(Resources.Load<GameObject>(key), transform);
        go.SetActive(false);
        PoolDestroyObject destroyObject = go.GetComponent<PoolDestroyObject>();
        if (destroyObject == null)
        {
            destroyObject = go.AddComponent<PoolDestroyObject>();
        }
        destroyObject.PoolName = key;
        return go;
    }

    /// <summary>
    /// 预先生成对象
    /// </summary>
    public void Fill(string key, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Pool(key).Enqueue(Create(key));
        }
    }

    /// <summary>
    /// 取出一个未激活的对象，由调用者设置后激活
    /// </summary>
    /// <param name="key">预制体路径</param>
    /// <param name="isAutoCreate">池中没有时新建</param>
    public static GameObject GetObject(string key, bool isAutoCreate)
    {
        Queue<GameObject> pool = Instance.Pool(key);
        if (pool.Count > 0)
        {
            return pool.Dequeue();
        }
        // With an empty queue and isAutoCreate false, the caller gets null.
        return isAutoCreate ? Instance.Create(key) : null;
    }

    /// <summary>
    /// 放回对象池
    /// </summary>
    public static void ReturnObject(PoolDestroyObject destroyObject)
    {
        Queue<GameObject> pool = Instance.Pool(destroyObject.PoolName);
        // Returning the same object twice is ignored, so it never sits in the queue twice;
        // Contains scans the whole queue.
        if (pool.Contains(destroyObject.gameObject))
        {
            return;
        }
        destroyObject.gameObject.SetActive(false);
        destroyObject.transform.SetParent(Instance.transform);
        pool.Enqueue(destroyObject.gameObject);
    }
}
