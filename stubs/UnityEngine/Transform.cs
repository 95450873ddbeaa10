// Stand-in for Unity's Transform: 2D hierarchy (rotation about z) with Unity's world/local meanings.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal float la;
        internal Vector3 ls = Vector3.one;
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        /// <summary>
        /// Only the z angle is stored; x and y are dropped, unlike Unity, which keeps a full 3D
        /// rotation.
        /// </summary>
        public Vector3 localEulerAngles { get => new Quaternion(la).eulerAngles; set => la = value.z; }

        internal float WorldAngle => (p == null ? 0 : p.WorldAngle) + la;
        /// <summary>
        /// Setting rotation also keeps only the z angle, unlike Unity.
        /// </summary>
        public Quaternion rotation { get => new Quaternion(WorldAngle); set => la = value.angle - (p == null ? 0 : p.WorldAngle); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = new Quaternion(value.z); }

        public Vector3 position
        {
            get => p == null ? lp : p.TransformPoint(lp);
            set => lp = p == null ? value : p.InverseTransformPoint(value);
        }

        public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);

        public Vector3 right
        {
            get { float a = WorldAngle * Mathf.Deg2Rad; return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0); }
            set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg);
        }

        public Vector3 TransformPoint(Vector3 v)
        {
            var q = lp + new Quaternion(la) * Vector3.Scale(ls, v);
            return p == null ? q : p.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            var q = new Quaternion(-la) * ((p == null ? w : p.InverseTransformPoint(w)) - lp);
            return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => p; set => SetParent(value, true); }
        public Transform root => p == null ? this : p.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == p) return;
            Vector3 wp = position, wsc = lossyScale;
            float wa = WorldAngle;
            p?.children.Remove(this);
            p = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = new Quaternion(wa);
                var ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
            }
            Engine.Refresh(go);
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal virtual void CopyTo(Transform t)
        {
            t.lp = lp; t.la = la; t.ls = ls;
        }

        // Replaces this transform by 't' (AddComponent<RectTransform> on a plain object).
        internal void MoveTo(Transform t)
        {
            CopyTo(t);
            t.p = p;
            if (p != null) p.children[p.children.IndexOf(this)] = t;
            foreach (var c in children) { c.p = t; t.children.Add(c); }
            children.Clear();
        }
    }
}
