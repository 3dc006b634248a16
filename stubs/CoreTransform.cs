// Stand-in for Unity's Transform and RectTransform: the hierarchy, local and world position/rotation/scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a tree of transforms with local position, rotation and scale, and derives world values
    /// by walking up the parents.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue = Vector3.zero;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }

        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Vector3 position
        {
            get => parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
            set => localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
            set => localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentValue; set => SetParent(value, true); }

        public Transform root => parentValue == null ? this : parentValue.root;

        /// <summary>
        /// Unity also changes local scale to keep world scale when worldPositionStays is true; this
        /// stub keeps only world position and rotation.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var s = localScaleValue;
            var local = localPositionValue + localRotationValue * new Vector3(point.x * s.x, point.y * s.y, point.z * s.z);
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var inParent = parentValue == null ? point : parentValue.InverseTransformPoint(point);
            var p = Quaternion.Inverse(localRotationValue) * (inParent - localPositionValue);
            var s = localScaleValue;
            return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
        }

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        /// <summary>
        /// Only a direct child whose whole name matches is found; Unity also takes a path such as
        /// "a/b".
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name && !c.destroyed);

        public Transform FindChild(string name) => Find(name);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal virtual void CopyFrom(Transform other)
        {
            localPositionValue = other.localPositionValue;
            localRotationValue = other.localRotationValue;
            localScaleValue = other.localScaleValue;
        }

        // AddComponent<RectTransform>() swaps the object's Transform for the new one, keeping its place.
        internal void ReplaceWith(Transform replacement)
        {
            replacement.owner = owner;
            replacement.CopyFrom(this);
            replacement.parentValue = parentValue;
            if (parentValue != null)
            {
                parentValue.children[parentValue.children.IndexOf(this)] = replacement;
            }
            foreach (var child in children)
            {
                child.parentValue = replacement;
                replacement.children.Add(child);
            }
            owner.components[0] = replacement;
            destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Just localPosition's x and y; Unity measures it from the anchors, which this stub
        /// ignores, as does rect.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            if (other is RectTransform r)
            {
                sizeDelta = r.sizeDelta;
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
            }
        }
    }
}
