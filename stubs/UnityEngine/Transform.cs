// Stand-in for the game engine: the transform tree (positions are plain offsets, no rotation).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        [SerializeField]
        private Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;
        [SerializeField]
        private Vector3 m_LocalEulerAngles = Vector3.zero;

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
            // An index out of range throws ArgumentOutOfRangeException from the list; Unity throws
            // a UnityException.
            return children[index];
        }

        // Direct child by name, else null.
        public Transform Find(string childName)
        {
            // Only direct children match here; Unity also accepts a slash-separated path and
            // descends through it.
            foreach (Transform c in children)
            {
                if (c.gameObject.name == childName)
                {
                    return c;
                }
            }
            return null;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        // Null detaches (the object becomes a scene root). Children keep the order they were added in.
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            EngineCore.Reparent(this, newParent, worldPositionStays);
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == other)
                {
                    return true;
                }
            }
            return false;
        }

        // World position = parent's world position + local position.
        public Vector3 position
        {
            // Parent scale and rotation play no part here; Unity applies both.
            get
            {
                return parentTransform == null ? m_LocalPosition : parentTransform.position + m_LocalPosition;
            }
            set
            {
                m_LocalPosition = parentTransform == null ? value : value - parentTransform.position;
            }
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        /// <summary>
        /// Only stored here; Unity returns these angles normalised to 0..360, and they rotate the
        /// object.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return m_LocalEulerAngles; }
            set { m_LocalEulerAngles = value; }
        }
    }

    // Every GameObject's transform is one of these, so GetComponent<RectTransform>() always works.
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_AnchoredPosition = Vector2.zero;

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }
    }
}
