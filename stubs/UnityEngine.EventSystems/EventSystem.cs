// Stand-in for the Unity engine (not the engine): EventSystem (graphic raycasts and pointer events).
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    [DefaultExecutionOrder(-1000)]
    [DisallowMultipleComponent]
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        private readonly List<RaycastResult> _results = new List<RaycastResult>();
        private readonly List<GameObject> _hovered = new List<GameObject>();
        private PointerEventData _pointer;
        private GameObject _click;
        private bool _eligibleForClick;

        public static EventSystem current
        {
            get
            {
                s_Enabled.RemoveAll(e => e == null);
                return s_Enabled.Count > 0 ? s_Enabled[0] : null;
            }
        }

        // Hits of every raycast target under eventData.position, topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GraphicRaycasts.Collect(eventData.position, raycastResults);
        }

        protected virtual void OnEnable()
        {
            if (!s_Enabled.Contains(this))
            {
                s_Enabled.Add(this);
            }
        }

        protected virtual void OnDisable()
        {
            s_Enabled.Remove(this);
        }

        /// <summary>
        /// Unity's EventSystem hands input to an input module component; this stub has none and
        /// reads Mouse.current itself, sending only enter, exit and left-button click events, with
        /// no pointer down/up, drag, scroll or selection.
        /// </summary>
        protected virtual void Update()
        {
            if (current != this)
            {
                return;
            }
            Mouse mouse = Mouse.current;
            if (mouse == null)
            {
                return;
            }

            if (_pointer == null)
            {
                _pointer = new PointerEventData(this) { button = PointerEventData.InputButton.Left };
            }
            _pointer.position = mouse.position.ReadValue();

            RaycastAll(_pointer, _results);
            GameObject over = _results.Count > 0 ? _results[0].gameObject : null;

            HandleEnterExit(_pointer, over);

            ButtonControl control = mouse.leftButton;
            bool pressed = control.wasPressedThisFrame;
            bool released = control.wasReleasedThisFrame;
            if (pressed && released && control.isPressed)
            {
                // Released, then pressed again since the previous frame.
                Release(over);
                Press(over);
                return;
            }
            if (pressed)
            {
                Press(over);
            }
            if (released)
            {
                Release(over);
            }
        }

        private void HandleEnterExit(PointerEventData data, GameObject target)
        {
            List<GameObject> chain = EventDispatch.Chain(target);
            GameObject[] previous = _hovered.ToArray();

            foreach (GameObject old in previous)
            {
                if (old != null && !chain.Contains(old))
                {
                    EventDispatch.Execute<IPointerExitHandler>(old, h => h.OnPointerExit(data));
                }
            }

            _hovered.Clear();
            _hovered.AddRange(chain);

            foreach (GameObject entered in chain)
            {
                if (entered != null && Array.IndexOf(previous, entered) < 0)
                {
                    EventDispatch.Execute<IPointerEnterHandler>(entered, h => h.OnPointerEnter(data));
                }
            }
        }

        private void Press(GameObject over)
        {
            _eligibleForClick = true;
            _click = EventDispatch.GetEventHandler<IPointerClickHandler>(over);
        }

        // A click goes to the click handler of the press when the release is over it too.
        private void Release(GameObject over)
        {
            GameObject click = _click;
            if (click != null && _eligibleForClick && EventDispatch.GetEventHandler<IPointerClickHandler>(over) == click)
            {
                EventDispatch.Execute<IPointerClickHandler>(click, h => h.OnPointerClick(_pointer));
            }
            _eligibleForClick = false;
            _click = null;
        }
    }

    // Sends events to the enabled handlers of a GameObject, like the engine's ExecuteEvents.
    internal static class EventDispatch
    {
        internal static List<GameObject> Chain(GameObject target)
        {
            var chain = new List<GameObject>();
            Transform t = target != null ? target.transform : null;
            while (t != null)
            {
                chain.Add(t.gameObject);
                t = t.parent;
            }
            return chain;
        }

        internal static void Execute<T>(GameObject target, Action<T> send) where T : class
        {
            foreach (T handler in Handlers<T>(target))
            {
                try
                {
                    send(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static GameObject GetEventHandler<T>(GameObject root) where T : class
        {
            foreach (GameObject go in Chain(root))
            {
                if (Handlers<T>(go).Count > 0)
                {
                    return go;
                }
            }
            return null;
        }

        private static List<T> Handlers<T>(GameObject target) where T : class
        {
            var handlers = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return handlers;
            }
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    handlers.Add(handler);
                }
            }
            return handlers;
        }
    }

    // The graphic raycast: enabled raycast-target Graphics under an enabled Canvas whose screen rect holds the point.
    internal static class GraphicRaycasts
    {
        /// <summary>
        /// Unity raycasts only canvases that carry a GraphicRaycaster; here every active root
        /// canvas is hit-tested, and nested canvases are walked as part of their root with their
        /// own sortingOrder ignored.
        /// </summary>
        internal static void Collect(Vector2 point, List<RaycastResult> results)
        {
            Canvas[] canvases = Object.FindObjectsByType<Canvas>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
            var roots = new List<(Canvas canvas, int order)>();
            for (int i = 0; i < canvases.Length; i++)
            {
                if (canvases[i] != null && IsRoot(canvases[i]))
                {
                    roots.Add((canvases[i], i));
                }
            }
            // Higher sortingOrder on top; equal ones: the later created root canvas on top.
            roots.Sort((a, b) => a.canvas.sortingOrder != b.canvas.sortingOrder
                ? b.canvas.sortingOrder.CompareTo(a.canvas.sortingOrder)
                : b.order.CompareTo(a.order));

            var hits = new List<Graphic>();
            foreach (var root in roots)
            {
                hits.Clear();
                Walk(root.canvas.transform, point, hits);
                for (int i = hits.Count - 1; i >= 0; i--)
                {
                    results.Add(new RaycastResult { gameObject = hits[i].gameObject });
                }
            }
        }

        private static bool IsRoot(Canvas canvas)
        {
            for (Transform t = canvas.transform.parent; t != null; t = t.parent)
            {
                if (t.GetComponent<Canvas>() != null)
                {
                    return false;
                }
            }
            return true;
        }

        // Depth-first pre-order; hits are appended in drawing order (later = drawn over earlier).
        private static void Walk(Transform node, Vector2 point, List<Graphic> hits)
        {
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }
            CanvasGroup group = node.GetComponent<CanvasGroup>();
            // Only CanvasGroup.blocksRaycasts filters hits here; Mask, RectMask2D and alpha hit
            // testing do not clip hits as they do in Unity.
            if (group != null && !group.blocksRaycasts)
            {
                return;
            }
            foreach (Graphic graphic in node.GetComponents<Graphic>())
            {
                RectTransform rect = graphic.rectTransform;
                if (graphic.isActiveAndEnabled && graphic.raycastTarget && rect != null && rect.GetScreenRect().Contains(point))
                {
                    hits.Add(graphic);
                }
            }
            for (int i = 0; i < node.childCount; i++)
            {
                Walk(node.GetChild(i), point, hits);
            }
        }
    }
}
