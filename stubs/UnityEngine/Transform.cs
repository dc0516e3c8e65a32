// Stand-in for the Unity engine (not the engine): Transform hierarchy (no rotation) and RectTransform screen layout.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;

        internal Transform()
        {
        }

        internal List<Transform> Children => _children;

        // World position is the parent's world position plus the local offset (no rotation, scale not applied).
        public Vector3 position
        {
            get => _parent is null ? _localPosition : _parent.position + _localPosition;
            set => _localPosition = _parent is null ? value : value - _parent.position;
        }

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 lossyScale => _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Transform parent => _parent;

        public Transform root
        {
            get
            {
                Transform t = this;
                while (!(t._parent is null))
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                // Unity throws a UnityException here, so a catch written for that type does not
                // see this ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return _children[index];
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent is null || parent.IsDestroyed)
            {
                parent = null;
            }
            if (ReferenceEquals(parent, _parent))
            {
                return;
            }
            if (!(parent is null) && parent.IsChildOf(this))
            {
                Debug.LogError("SetParent: '" + name + "' cannot become a child of itself or of its own descendant.");
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (!(_parent is null))
            {
                // Leaving a hierarchy keeps the scene of the old root.
                gameObject.OwnScene = root.gameObject.OwnScene;
                _parent._children.Remove(this);
            }
            _parent = parent;
            if (!(parent is null))
            {
                parent._children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            bool nowActive = gameObject.activeInHierarchy;
            if (wasActive != nowActive)
            {
                EngineHost.OnHierarchyActiveChanged(gameObject, nowActive);
            }
        }

        // Direct children by name; "a/b" walks down the path.
        public Transform Find(string n)
        {
            if (n == null)
            {
                return null;
            }
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; !(t is null); t = t._parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        // Used when a RectTransform replaces this Transform on the same GameObject.
        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localScale = old._localScale;
            _parent = old._parent;
            if (!(_parent is null))
            {
                _parent._children[_parent._children.IndexOf(old)] = this;
            }
            foreach (Transform child in old._children)
            {
                child._parent = this;
                _children.Add(child);
            }
            old._children.Clear();
            old._parent = null;
        }

        internal void DetachFromParent()
        {
            if (!(_parent is null))
            {
                _parent._children.Remove(this);
                _parent = null;
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition { get; set; }

        // Local rectangle around the pivot.
        public Rect rect
        {
            get
            {
                Rect screen = GetScreenRect();
                Vector2 p = pivot;
                return new Rect(-screen.width * p.x, -screen.height * p.y, screen.width, screen.height);
            }
        }

        // Corners in screen space: bottom-left, top-left, top-right, bottom-right.
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            // Corners are always screen pixels, with no localScale applied, whereas Unity returns
            // world space, which equals screen pixels only under a Screen Space - Overlay canvas.
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("GetWorldCorners needs an array of 4 elements.");
                return;
            }
            Rect r = GetScreenRect();
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        // A RectTransform under a non-RectTransform parent (a root canvas) covers the screen.
        internal Rect GetScreenRect()
        {
            if (!(parent is RectTransform parentRect))
            {
                return new Rect(0f, 0f, Screen.width, Screen.height);
            }
            Rect parentScreen = parentRect.GetScreenRect();
            Vector2 parentMin = parentScreen.position;
            Vector2 parentSize = parentScreen.size;
            Vector2 anchorMinPos = parentMin + Vector2.Scale(parentSize, anchorMin);
            Vector2 anchorMaxPos = parentMin + Vector2.Scale(parentSize, anchorMax);
            Vector2 size = Vector2.Scale(anchorMax - anchorMin, parentSize) + sizeDelta;
            Vector2 pivotPos = anchorMinPos + Vector2.Scale(anchorMaxPos - anchorMinPos, pivot) + anchoredPosition;
            Vector2 min = pivotPos - Vector2.Scale(size, pivot);
            return new Rect(min, size);
        }
    }
}
