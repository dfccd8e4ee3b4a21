// Stand-in for Unity's Transform: parent and ordered children, local position/rotation/scale with world values worked
// out through the parent chain (rotation kept as Euler angles, applied Z, X, Y as Unity does), Find by path.
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentT;
        Vector3 m_LocalPosition, m_LocalEuler, m_LocalScale = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        // 按名字或 "a/b/c" 路径查找子物体（含未激活的）
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part == "") continue;
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            for (Transform a = p; a != null; a = a.parentT)
                if (a == this) return;
            bool was = gameObject.activeInHierarchy;
            Reparent(p, worldPositionStays);
            bool now = gameObject.activeInHierarchy;
            if (was && !now) Engine.Deactivate(gameObject);
            else if (!was && now) Engine.Activate(gameObject);
        }
        internal void Reparent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, euler = eulerAngles, scale = lossyScale;
            Detach();
            Attach(p, -1);
            if (!worldPositionStays) return;
            Vector3 ps = p != null ? p.lossyScale : Vector3.one;
            m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            eulerAngles = euler;
            position = pos;
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        internal void Detach()
        {
            if (parentT != null) parentT.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentT = null;
        }
        internal void Attach(Transform p, int index)
        {
            parentT = p;
            if (p == null && gameObject.isAsset) return;
            IList list = p != null ? p.children : (IList)Engine.roots;
            object item = p != null ? this : gameObject;
            if (index < 0 || index > list.Count) list.Add(item); else list.Insert(index, item);
        }
        internal void CopyLocal(Transform t)
        {
            m_LocalPosition = t.m_LocalPosition;
            m_LocalEuler = t.m_LocalEuler;
            m_LocalScale = t.m_LocalScale;
            if (this is RectTransform r && t is RectTransform s) r.CopyRect(s);
        }

        public int GetSiblingIndex() => parentT != null ? parentT.children.IndexOf(this) : Engine.roots.IndexOf(gameObject);
        public void SetSiblingIndex(int index) { Transform p = parentT; Detach(); Attach(p, index); }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(-1);
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null, true); }

        public Vector3 localPosition { get => m_LocalPosition; set => Set(ref m_LocalPosition, value); }
        public Vector3 localScale { get => m_LocalScale; set => Set(ref m_LocalScale, value); }
        /// <summary>
        /// The angles are kept exactly as set, so 370 reads back as 370, unlike Unity, which stores
        /// a quaternion and hands back an equivalent triple in the range 0 to 360.
        /// </summary>
        public Vector3 localEulerAngles { get => m_LocalEuler; set => Set(ref m_LocalEuler, value); }
        /// <summary>
        /// Multiplies the local scales along the parent chain axis by axis, ignoring the skew that
        /// Unity's value takes into account when a rotated parent has non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale);
        public Vector3 position
        {
            get => parentT == null ? m_LocalPosition : parentT.TransformPoint(m_LocalPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles
        {
            get => ToEuler(WorldRotation());
            set => localEulerAngles = parentT == null ? value : ToEuler(Mul(Inverse(parentT.WorldRotation()), FromEuler(value)));
        }
        public void Translate(Vector3 translation) => position = position + Rotate(WorldRotation(), translation);

        // 变动时记下本帧有物体在动（RunUntilIdle 用）
        internal static void Set<T>(ref T field, T value) where T : struct
        {
            if (field.Equals(value)) return;
            field = value;
            Engine.moved = true;
        }

        public Vector3 TransformPoint(Vector3 p) => position + Rotate(WorldRotation(), Vector3.Scale(lossyScale, p));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Rotate(Inverse(WorldRotation()), p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        // 四元数 (x, y, z, w)，只在内部用来合成父子旋转
        (double x, double y, double z, double w) WorldRotation() =>
            parentT == null ? FromEuler(m_LocalEuler) : Mul(parentT.WorldRotation(), FromEuler(m_LocalEuler));
        static (double x, double y, double z, double w) FromEuler(Vector3 e)
        {
            const double r = Math.PI / 360;
            double cx = Math.Cos(e.x * r), sx = Math.Sin(e.x * r), cy = Math.Cos(e.y * r), sy = Math.Sin(e.y * r), cz = Math.Cos(e.z * r), sz = Math.Sin(e.z * r);
            return (cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
        }
        static Vector3 ToEuler((double x, double y, double z, double w) q)
        {
            if (q.x == 0 && q.y == 0) return new Vector3(0, 0, Deg(2 * Math.Atan2(q.z, q.w)));
            double sinX = Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1);
            return new Vector3(Deg(Math.Asin(sinX)), Deg(Math.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y))),
                Deg(Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z))));
        }
        static float Deg(double rad)
        {
            // World angles are rounded to four decimal places, which Unity does not do, and then
            // brought into the range 0 to 360, so -90 gives 270.
            double d = Math.Round(rad * 180 / Math.PI, 4) % 360;
            return (float)(d < 0 ? d + 360 : d);
        }
        static (double x, double y, double z, double w) Mul((double x, double y, double z, double w) a, (double x, double y, double z, double w) b) =>
            (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
             a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        static (double x, double y, double z, double w) Inverse((double x, double y, double z, double w) q) => (-q.x, -q.y, -q.z, q.w);
        static Vector3 Rotate((double x, double y, double z, double w) q, Vector3 v)
        {
            if (q.x == 0 && q.y == 0 && q.z == 0) return v;
            var r = Mul(Mul(q, (v.x, v.y, v.z, 0)), Inverse(q));
            return new Vector3((float)r.x, (float)r.y, (float)r.z);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
