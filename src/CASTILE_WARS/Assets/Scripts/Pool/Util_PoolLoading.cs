/*
 * Replaces any earlier pool object with a new persistent one and fills its
 * Util_PoolManagerDatabase with one prefab key per frame. Loading.instance.schedule goes up after
 * each key and once more at the end.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 加载界面中生成对象池：每生成完一类对象推进一次加载进度，全部完成时进度为 11，加载界面随即进入游戏
/// </summary>
public class Util_PoolLoading : MonoBehaviour
{
    //常驻的对象池物体
    static GameObject pooling;

    /// <summary>
    /// 开始生成对象池（新手教学时参数全为 0，对象在使用时生成）
    /// </summary>
    /// <param name="width">地图宽</param>
    /// <param name="height">地图高</param>
    /// <param name="City">城市数量</param>
    /// <param name="Resource">有旗帜的资源点数量</param>
    /// <param name="AllResources">全部资源点数量</param>
    public void OnPoolAwake(int width, int height, int City, int Resource, int AllResources)
    {
        //上一局的对象池（对象已随游戏场景销毁或留有旧状态）不再使用
        if (pooling != null)
        {
            Destroy(pooling);
        }
        pooling = new GameObject("<Pooling>");
        DontDestroyOnLoad(pooling);
        Util_PoolManagerDatabase database = pooling.AddComponent<Util_PoolManagerDatabase>();
        StartCoroutine(Fill(database, new string[] { "Prefab/Map", "Prefab/Banner", "Prefab/City", "Prefab/Unit", "Prefab/Bubble",
            "Prefab/Display", "Prefab/Buff", "Prefab/Attack", "Prefab/Fog", "Prefab/AttackParticles" },
            new int[] { width * height, Resource, City, City * 2, AllResources, 10, 10, 30, 25, 5 }));
    }

    IEnumerator Fill(Util_PoolManagerDatabase database, string[] keys, int[] counts)
    {
        for (int i = 0; i < keys.Length; i++)
        {
            database.Fill(keys[i], counts[i]);
            Loading.instance.schedule++;
            // Filling one key per frame lets the loading screen redraw between fills.
            yield return null;
        }
        Loading.instance.schedule++;
        //等加载界面看到进度 11 后再结束
        yield return null;
    }
}
