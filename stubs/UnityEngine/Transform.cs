// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local/world transforms).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        internal virtual void CopyFrom(Transform t)
        {
            localPos = t.localPos;
            localRot = t.localRot;
            localScl = t.localScl;
            parentT = t.parentT;
            if (parentT != null)
            {
                parentT.children[parentT.children.IndexOf(t)] = this;
            }
            children.AddRange(t.children);
            foreach (Transform c in children)
            {
                c.parentT = this;
            }
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentT == null ? p : parentT.InverseTransformPoint(p);
            v = Quaternion.Inverse(localRot) * (v - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public void Rotate(Vector3 axis, float angle) => localRot = localRot * Quaternion.AngleAxis(angle, axis);

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return children[index];
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here; in Unity the call also reorders the scene's
            // root objects.
            if (parentT == null)
            {
                return;
            }
            List<Transform> list = parentT.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT)
            {
                return;
            }
            for (Transform t = p; t != null; t = t.parentT)
            {
                if (t == this)
                {
                    return;
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (p != null)
            {
                // A scene object moved under a kept root is kept with it; a kept root moved
                // under a scene object is not.
                gameObject.kept = false;
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool isActive = gameObject.activeInHierarchy;
            if (!wasActive && isActive)
            {
                Engine.Activated(gameObject);
            }
            else if (wasActive && !isActive)
            {
                Engine.Deactivated(gameObject);
            }
        }

        // Raw attach for building trees (clones, prefabs): no world-position or activation work.
        internal void Attach(Transform p)
        {
            parentT = p;
            p.children.Add(this);
        }

        internal void Detach()
        {
            parentT?.children.Remove(this);
            parentT = null;
        }

        // Path relative to this transform, segment by segment through direct children,
        // inactive ones included.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string seg in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (!c.destroyed && c.gameObject.name == seg)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                pivot = r.pivot;
            }
        }

        /// <summary>
        /// The rect comes from sizeDelta and pivot alone here, so anchors play no part; in Unity,
        /// stretched anchors add part of the parent's size.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        // Bottom-left, top-left, top-right, bottom-right, in world space.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0));
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
