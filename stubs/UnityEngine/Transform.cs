// Stand-in for UnityEngine.Transform: a position/rotation/scale hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0f, 0f, 1f); }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }

        /// <summary>World scale; rotations are not taken into account.</summary>
        internal Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Mul(parentT.lossyScale, localScale); } }

        /// <summary>
        /// TransformPoint and InverseTransformPoint are internal in this stub, while Unity's are
        /// public.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Mul(localScale, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentT == null ? p : parentT.InverseTransformPoint(p);
            return Vector3.Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
        }

        /// <summary>A direct child by name, or null.</summary>
        public Transform Find(string n) { return children.Find(c => c.name == n); }

        public void SetParent(Transform p) { SetParent(p, true); }

        /// <summary>With worldPositionStays the world position, rotation and scale are kept.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            // Unity refuses to parent a transform under itself or one of its own descendants, but
            // this stub makes no such check.
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            Engine.ChangeState(Engine.Behaviours(go), () =>
            {
                if (parentT != null)
                    parentT.children.Remove(this);
                parentT = p;
                if (p != null)
                    p.children.Add(this);
            });
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = p == null ? scale : Vector3.Div(scale, p.lossyScale);
            }
        }

        /// <summary>The direct children, in order.</summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }
}
