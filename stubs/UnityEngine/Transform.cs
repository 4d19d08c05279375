// Part of the engine stand-in (stubs/UnityEngine): the transform hierarchy; world values are worked out
// through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Quaternion localRot = Quaternion.identity;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        internal Transform() { }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value.Normalized(); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        // Sets the parent and keeps the world pose.
        public void SetParent(Transform p)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Attach(p);
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            Host.SyncTree(gameObject);
        }

        internal void Attach(Transform p)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null)
                p.children.Add(this);
        }

        // Puts another transform (a RectTransform) in this one's place.
        internal void ReplaceWith(Transform t)
        {
            t.localPosition = localPosition;
            t.localRot = localRot;
            t.localScale = localScale;
            t.gameObject = gameObject;
            gameObject.components[0] = t;
            if (parentTransform != null)
                parentTransform.children[parentTransform.children.IndexOf(this)] = t;
            t.parentTransform = parentTransform;
            t.children = children;
            foreach (Transform c in children)
                c.parentTransform = t;
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public int childCount { get { return children.Count; } }
        public int GetChildCount() { return children.Count; }
        /// <summary>
        /// An index out of range throws the List's ArgumentOutOfRangeException, where Unity throws
        /// its own out-of-bounds exception.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null)
                    return null;
                t = found;
            }
            return t;
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set
            {
                Quaternion q = value.Normalized();
                localRot = parentTransform == null ? q : (Quaternion.Inverse(parentTransform.rotation) * q).Normalized();
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        public void Translate(Vector3 v) { Translate(v, Space.Self); }

        public void Translate(Vector3 v, Space space)
        {
            position += space == Space.Self ? rotation * v : v;
        }

        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            rotation = space == Space.Self ? rotation * q : q * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        public void LookAt(Vector3 point)
        {
            Vector3 dir = point - position;
            if (dir != Vector3.zero)
                rotation = Quaternion.LookRotation(dir);
        }
    }

    /// <summary>
    /// This has none of Unity's layout members (anchors, pivot, size); here it only marks a UI
    /// object's transform, put in place through ReplaceWith.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
