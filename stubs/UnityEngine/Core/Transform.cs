// Stand-in for UnityEngine's Transform and RectTransform (working: parent/children, local and world
// position, rotation and scale with real math; RectTransform anchors, pivot, size and rect as Unity lays a
// rect out in its parent's rect; no layout components, no drawing).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only part of Unity's Transform is present here: there are no Euler angle properties, no
    /// TransformDirection or InverseTransformDirection, and no sibling index methods.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        public virtual Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(parentTransform, null) ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = ReferenceEquals(parentTransform, null) ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(parentTransform, null) ? localRot : parentTransform.rotation * localRot; }
            set { localRot = ReferenceEquals(parentTransform, null) ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        /// <summary>
        /// right is read-only here, while Unity's right also has a setter that rotates the
        /// transform so that its x axis points along the value.
        /// </summary>
        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        // Product of the scales up the hierarchy (exact without rotated, non-uniformly scaled parents).
        public Vector3 lossyScale
        {
            get { return ReferenceEquals(parentTransform, null) ? localScl : Mul(parentTransform.lossyScale, localScl); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the list's ArgumentOutOfRangeException here, where
            // Unity throws a UnityException.
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (IsNull(parent))
            {
                parent = null;
            }
            if (ReferenceEquals(parent, parentTransform))
            {
                return;
            }
            for (Transform t = parent; !ReferenceEquals(t, null); t = t.parentTransform)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of itself or of its own child.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject != null && gameObject.activeInHierarchy;
            if (!ReferenceEquals(parentTransform, null))
            {
                if (parent == null && gameObject != null)
                {
                    gameObject.scene = root.gameObject.scene;
                }
                parentTransform.children.Remove(this);
            }
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScl = parent == null ? worldScale : Div(worldScale, parent.lossyScale);
            }
            if (gameObject != null && wasActive != gameObject.activeInHierarchy)
            {
                if (wasActive)
                {
                    EngineLoop.Deactivate(gameObject);
                }
                else
                {
                    EngineLoop.Activate(gameObject);
                }
            }
        }

        /// <summary>
        /// root is internal here, while Unity's Transform.root is public.
        /// </summary>
        internal Transform root
        {
            get { return ReferenceEquals(parentTransform, null) ? this : parentTransform.root; }
        }

        // A child by name, or a path of names "a/b/c" through the children; inactive children included.
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        /// <summary>
        /// Only the local-space Euler overload exists here, while Unity's Rotate also takes a Space
        /// argument or an axis and angle.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            localRot = localRot * Quaternion.Euler(eulers);
        }

        /// <summary>
        /// Only the point overload exists here, while Unity's LookAt also takes a target Transform
        /// and a worldUp vector.
        /// </summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRot * Mul(localScl, p);
            return ReferenceEquals(parentTransform, null) ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = ReferenceEquals(parentTransform, null) ? p : parentTransform.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRot) * (inParent - localPosition), localScl);
        }

        // Children by index at the time of each step, as Unity enumerates them.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
            {
                yield return children[i];
            }
        }

        internal virtual void CopyLocalFrom(Transform source)
        {
            localPos = source.localPos;
            localRot = source.localRot;
            localScl = source.localScl;
        }

        internal static Vector3 Mul(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    // The rect of a RectTransform is laid out in its parent's rect (zero-sized when the parent is not a
    // RectTransform): anchors are fractions of the parent's rect, the anchored position is the pivot's offset from
    // the anchors' reference point, and the local position follows from it.
    public sealed class RectTransform : Transform
    {
        Vector2 anchored;

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>
        /// Only the 3D anchored position is exposed here, while Unity's RectTransform also has the
        /// 2D anchoredPosition.
        /// </summary>
        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchored.x, anchored.y, localPos.z); }
            set
            {
                anchored = new Vector2(value.x, value.y);
                localPos.z = value.z;
            }
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector3(anchored.x + reference.x, anchored.y + reference.y, localPos.z);
            }
            set
            {
                Vector2 reference = AnchorReference();
                anchored = new Vector2(value.x - reference.x, value.y - reference.y);
                localPos.z = value.z;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchored - Mul2(sizeDelta, pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchored += Mul2(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchored + Mul2(sizeDelta, Vector2.one - pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchored += Mul2(offset, pivot);
            }
        }

        Rect ParentRect()
        {
            RectTransform p = parentTransform as RectTransform;
            return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
        }

        Vector2 Size()
        {
            Rect p = ParentRect();
            return sizeDelta + Mul2(anchorMax - anchorMin, new Vector2(p.width, p.height));
        }

        Vector2 AnchorReference()
        {
            Rect p = ParentRect();
            Vector2 min = new Vector2(p.x + anchorMin.x * p.width, p.y + anchorMin.y * p.height);
            Vector2 max = new Vector2(p.x + anchorMax.x * p.width, p.y + anchorMax.y * p.height);
            return min + Mul2(max - min, pivot);
        }

        static Vector2 Mul2(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        internal override void CopyLocalFrom(Transform source)
        {
            base.CopyLocalFrom(source);
            RectTransform r = source as RectTransform;
            if (r != null)
            {
                anchored = r.anchored;
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
                sizeDelta = r.sizeDelta;
            }
        }

        // Takes the place of a GameObject's plain Transform (AddComponent<RectTransform>), keeping the hierarchy.
        internal void TakeOver(Transform old)
        {
            parentTransform = old.parentTransform;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            }
            foreach (Transform child in old.children)
            {
                child.parentTransform = this;
                children.Add(child);
            }
            localRot = old.localRot;
            localScl = old.localScl;
            localPosition = old.localPos;
            old.destroyed = true;
        }
    }
}
