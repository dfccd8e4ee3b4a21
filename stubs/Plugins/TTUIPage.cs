// Stand-in for TinyTeam.UI.TTUIPage and TTUIRoot of the TTUIFramework (UGUI page manager): pages made once from
// Resources.Load(uiPath) under "UIRoot/FixedRoot|NormalRoot|PopupRoot", a back stack for NeedBack/HideOther pages.
// The enums UIType/UIMode/UICollider are in src/event_and_enumeration/UIEnumeration.cs. Also its GetOrAddComponent helper.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TinyTeam.UI
{
    public abstract class TTUIPage
    {
        public string name = string.Empty;
        public UIType type = UIType.Normal;
        public UIMode mode = UIMode.DoNothing;
        public UICollider collider = UICollider.None;
        public string uiPath = string.Empty;
        public GameObject gameObject;
        public Transform transform;

        private object m_data;
        public object data { get { return m_data; } }
        protected bool isActived;
        private int shownAt;

        private static Dictionary<string, TTUIPage> m_allPages;
        public static Dictionary<string, TTUIPage> allPages { get { return m_allPages; } }
        private static List<TTUIPage> m_currentPageNodes;
        private static int showCount;
        private static Transform uiRoot;

        public TTUIPage(UIType type, UIMode mod, UICollider col)
        {
            this.type = type;
            this.mode = mod;
            this.collider = col;
            this.name = GetType().ToString();
        }

        public virtual void Awake(GameObject go) { }

        public virtual void Refresh() { }

        public virtual void Active()
        {
            gameObject.SetActive(true);
            isActived = true;
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
            isActived = false;
            m_data = null;
        }

        public bool isActive()
        {
            return (gameObject != null && gameObject.activeSelf) || isActived;
        }

        // 页面对象随场景销毁后重新创建
        private void Show()
        {
            shownAt = ++showCount;
            if (gameObject == null)
            {
                isActived = false;
                GameObject go = Object.Instantiate(Resources.Load<GameObject>(uiPath), Root(type));
                gameObject = go;
                transform = go.transform;
                Awake(go);
            }
            Active();
            Refresh();
            PopNode(this);
        }

        private static Transform Root(UIType type)
        {
            if (uiRoot == null)
            {
                uiRoot = new GameObject("UIRoot", typeof(RectTransform), typeof(Canvas)).transform;
                foreach (string sub in new[] { "FixedRoot", "NormalRoot", "PopupRoot" })
                    new GameObject(sub, typeof(RectTransform)).transform.SetParent(uiRoot, false);
            }
            return uiRoot.GetChild(type == UIType.Fixed ? 0 : type == UIType.PopUp ? 2 : 1);
        }

        private bool CheckIfNeedBack()
        {
            if (type == UIType.Fixed || type == UIType.PopUp || type == UIType.None) return false;
            return mode != UIMode.NoNeedBack && mode != UIMode.DoNothing;
        }

        private static void PopNode(TTUIPage page)
        {
            if (m_currentPageNodes == null) m_currentPageNodes = new List<TTUIPage>();
            if (!page.CheckIfNeedBack()) return;
            m_currentPageNodes.Remove(page);
            m_currentPageNodes.Add(page);
            // HideOther：隐藏返回栈中较早的页面
            if (page.mode == UIMode.HideOther)
                for (int i = m_currentPageNodes.Count - 2; i >= 0; i--)
                    if (m_currentPageNodes[i].isActive()) m_currentPageNodes[i].Hide();
        }

        public static void ClearNodes()
        {
            m_currentPageNodes?.Clear();
        }

        private static void ShowPage(string pageName, TTUIPage instance, object pageData)
        {
            if (m_allPages == null) m_allPages = new Dictionary<string, TTUIPage>();
            if (!m_allPages.TryGetValue(pageName, out TTUIPage page)) m_allPages.Add(pageName, page = instance);
            page.m_data = pageData;
            page.Show();
        }

        public static void ShowPage<T>() where T : TTUIPage, new()
        {
            ShowPage<T>(null);
        }

        public static void ShowPage<T>(object pageData) where T : TTUIPage, new()
        {
            string pageName = typeof(T).ToString();
            ShowPage(pageName, m_allPages != null && m_allPages.ContainsKey(pageName) ? m_allPages[pageName] : new T(), pageData);
        }

        // 返回：关闭栈顶页面，重新显示上一个页面
        public static void ClosePage()
        {
            if (m_currentPageNodes == null || m_currentPageNodes.Count <= 1) return;
            TTUIPage closePage = m_currentPageNodes[m_currentPageNodes.Count - 1];
            m_currentPageNodes.RemoveAt(m_currentPageNodes.Count - 1);
            TTUIPage page = m_currentPageNodes[m_currentPageNodes.Count - 1];
            ShowPage(page.name, page, null);
            closePage.Hide();
        }

        private static void ClosePage(TTUIPage target)
        {
            if (!target.isActive())
            {
                m_currentPageNodes?.Remove(target);
                return;
            }
            if (m_currentPageNodes != null && m_currentPageNodes.Count > 1 && m_currentPageNodes[m_currentPageNodes.Count - 1] == target)
            {
                ClosePage();
                return;
            }
            m_currentPageNodes?.Remove(target);
            target.Hide();
        }

        // 未显示过的页面不做处理
        public static void ClosePage<T>() where T : TTUIPage
        {
            if (m_allPages != null && m_allPages.TryGetValue(typeof(T).ToString(), out TTUIPage page)) ClosePage(page);
        }

        // 播放器程序用：当前显示中的页面，按显示顺序
        public static IEnumerable<TTUIPage> OpenPages()
        {
            if (m_allPages == null) return Enumerable.Empty<TTUIPage>();
            return m_allPages.Values.Where(p => p.gameObject != null && p.gameObject.activeInHierarchy).OrderBy(p => p.shownAt).ToList();
        }

        protected static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Object.Instantiate(original, parent);
        }

        protected static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }

        protected static void DestroyImmediate(Object obj)
        {
            Object.DestroyImmediate(obj);
        }
    }

    public static class TTUIExtension
    {
        public static T GetOrAddComponent<T>(this Component c) where T : Component
        {
            T t = c.GetComponent<T>();
            return t != null ? t : c.gameObject.AddComponent<T>();
        }
    }
}
