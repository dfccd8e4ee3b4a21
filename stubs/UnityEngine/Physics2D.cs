// Stand-in for Unity's Camera (orthographic mapping) and 2D physics queries: Physics2D, RaycastHit2D, Collider2D,
// PolygonCollider2D, CircleCollider2D. Colliders are shapes around their transform's position; no simulation.
using System;
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        float UnitsPerPixel => 2 * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        internal abstract bool Contains(Vector2 p);
    }

    public class PolygonCollider2D : Collider2D
    {
        // An isometric tile (MapGenerator.tileSize 1x1 projected by Isometric.isoProjection): 2 wide, 1 high.
        public Vector2[] points = { new Vector2(1, 0), new Vector2(0, 0.5f), new Vector2(-1, 0), new Vector2(0, -0.5f) };
        internal override bool Contains(Vector2 p)
        {
            // Only the transform's position moves the points; unlike Unity, they are not scaled or
            // rotated with the transform.
            Vector2 o = transform.position;
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i] + o, b = points[j] + o;
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x) inside = !inside;
            }
            return inside;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Contains(Vector2 p)
        {
            // The radius is used as given; unlike Unity, it is not scaled by the transform.
            Vector2 d = p - (Vector2)transform.position;
            return d.x * d.x + d.y * d.y <= radius * radius;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector2 point { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // Point query: the top active, enabled collider holding the origin (highest SpriteRenderer sortingOrder, then last in scene order).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction argument is ignored. Unity casts a ray along it and reports the
            // nearest collider hit. Here only colliders that contain the origin count, and the
            // winner is chosen by sorting order rather than distance.
            Collider2D top = null;
            int topOrder = int.MinValue;
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy || !(go.GetComponent<Collider2D>() is Collider2D c) || !c.enabled || !c.Contains(origin)) continue;
                SpriteRenderer r = go.GetComponent<SpriteRenderer>();
                int order = r != null ? r.sortingOrder : 0;
                if (order >= topOrder) { top = c; topOrder = order; }
            }
            return new RaycastHit2D { collider = top, point = origin };
        }
    }
}
