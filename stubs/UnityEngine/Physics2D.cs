// Stand-in for the Unity engine: 2D box colliders and Physics2D.OverlapPoint.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal virtual bool Contains(Vector2 p) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // A new box takes the size of the sprite on the same object.
        internal override void OnAdded()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null)
            {
                size = sr.sprite.unitSize;
            }
        }

        internal override bool Contains(Vector2 p)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y);
            float hw = System.Math.Abs(size.x * s.x) / 2, hh = System.Math.Abs(size.y * s.y) / 2;
            return p.x >= c.x - hw && p.x <= c.x + hw && p.y >= c.y - hh && p.y <= c.y + hh;
        }
    }

    public static class Physics2D
    {
        // Over enabled colliders on active objects; the lowest z wins.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D best = null;
            float bestZ = float.MaxValue;
            foreach (GameObject go in Engine.ActiveObjects())
            {
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.enabled && c.Contains(point) && go.transform.position.z < bestZ)
                    {
                        best = c;
                        bestZ = go.transform.position.z;
                    }
                }
            }
            return best;
        }
    }
}
