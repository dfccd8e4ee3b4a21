// Stand-in for the Unity player loop (not a Unity API): the live objects, the lifecycle calls and the frame loop used by
// the player program and the tests. Frame order: Start (new ones), Update, coroutines, LateUpdate, end-of-frame
// coroutines, deferred destroys, scene loads. A throwing message is logged (Debug.LogException) and the frame goes on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static string pendingScene, activeScene = "";
        internal static bool moved, inFrame, pastEndOfFrame;

        public static bool QuitRequested { get; internal set; }
        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
        public static string ScenesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets", "Scenes");

        // 场景中所有存活的物体（含未激活的），按场景顺序
        public static IEnumerable<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            void Add(GameObject go)
            {
                list.Add(go);
                foreach (Transform c in go.transform.children) Add(c.gameObject);
            }
            foreach (GameObject root in roots) Add(root);
            return list;
        }

        public static void Reset()
        {
            foreach (GameObject go in AllObjects()) MarkDestroyed(go);
            roots.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            sceneLoads.Clear();
            behaviours.Clear();
            pendingStart.Clear();
            (pendingScene, activeScene, moved, inFrame, pastEndOfFrame, QuitRequested) = (null, "", false, false, false, false);
            Time.Reset();
            Random.Reset();
            Input.ClearTouches();
            Resources.Clear();
            PlayerPrefs.Clear();
        }

        public static void LoadFirstScene(string name) => LoadSceneNow(name);

        public static void Step()
        {
            (inFrame, pastEndOfFrame, moved) = (true, false, false);
            Time.Advance();
            List<MonoBehaviour> starting = pendingStart;
            pendingStart = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in starting)
            {
                if (mb.destroyed) continue;
                if (!mb.awoken || !mb.isActiveAndEnabled) { pendingStart.Add(mb); continue; }
                mb.started = true;
                Call(mb.start);
            }
            behaviours.RemoveAll(b => b.destroyed);
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
                if (mb.update != null && mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb.update);
            foreach (Coroutine co in coroutines.ToArray())
                if (co.Ready) co.Advance();
            foreach (MonoBehaviour mb in all)
                if (mb.lateUpdate != null && mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb.lateUpdate);
            pastEndOfFrame = true;
            foreach (Coroutine co in coroutines.ToArray())
                if (co.ReadyAtEndOfFrame) co.Advance();
            // Destroys that are due run here, after the end-of-frame coroutines. In Unity they
            // complete after the Update loop and before rendering, so they come ahead of
            // WaitForEndOfFrame.
            var due = destroyQueue.Where(d => d.time <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
            foreach (AsyncOperation op in sceneLoads.ToArray())
            {
                if (op.progress < 0.9f) op.progress = 0.9f;
                else if (op.allowSceneActivation)
                {
                    sceneLoads.Remove(op);
                    LoadSceneNow(op.sceneName);
                    (op.progress, op.isDone) = (1, true);
                }
            }
            inFrame = false;
        }

        // 运行到空闲：没有协程在跑或等待、没有待加载的场景、没有待销毁的物体，且上一帧没有物体移动
        public static bool RunUntilIdle(int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                Step();
                if (QuitRequested) return true;
                if (!moved && coroutines.Count == 0 && pendingScene == null && sceneLoads.Count == 0 && destroyQueue.Count == 0
                    && !pendingStart.Any(mb => !mb.destroyed && mb.awoken && mb.isActiveAndEnabled)) return true;
            }
            return false;
        }

        public static void Wait(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / Time.unscaledDeltaTime - 1e-3); n > 0 && !QuitRequested; n--) Step();
        }

        internal static void LoadSceneNow(string name)
        {
            foreach (GameObject root in roots.ToArray())
                if (!root.keepOnLoad) DestroyNow(root);
            activeScene = name;
            Layout.LoadScene(name);
        }

        internal static void Register(MonoBehaviour mb)
        {
            if (mb.registered) return;
            mb.registered = true;
            mb.BindMessages();
            behaviours.Add(mb);
            pendingStart.Add(mb);
        }

        internal static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.registered || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb.awake);
            }
            if (mb.m_Enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                Call(mb.onEnable);
            }
        }

        // 物体在层级中变为激活：逐个组件 Awake（首次）与 OnEnable，再到子物体
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb) AwakeAndEnable(mb);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Disable(mb);
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        static void Disable(MonoBehaviour mb)
        {
            StopCoroutines(mb, c => true);
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Call(mb.onDisable);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.registered || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_Enabled) AwakeAndEnable(mb);
            else if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Call(mb.onDisable);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == owner && match(co)) co.Stop();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    CallOnDestroy(go);
                    go.transform.Detach();
                    MarkDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (c.gameObject.activeInHierarchy) Disable(mb);
                        if (mb.awoken) Call(mb.onDestroy);
                    }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, co => true);
                    if (mb.awoken && !mb.destroyed) Call(mb.onDestroy);
                }
            foreach (Transform child in go.transform.children.ToArray()) CallOnDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void Call(Action message)
        {
            if (message == null) return;
            try { message(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
