// Stand-in for the Unity engine (not the engine): EventSystem (graphic raycasts, pointer and selection events).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    [DefaultExecutionOrder(-1000)]
    [DisallowMultipleComponent]
    public class EventSystem : UIBehaviour
    {
        private const float DoubleClickTime = 0.3f;

        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        private readonly ButtonState[] _buttons =
        {
            new ButtonState(PointerEventData.InputButton.Left, MouseButton.Left),
            new ButtonState(PointerEventData.InputButton.Right, MouseButton.Right),
            new ButtonState(PointerEventData.InputButton.Middle, MouseButton.Middle)
        };
        private readonly List<RaycastResult> _results = new List<RaycastResult>();
        private readonly List<GameObject> _hovered = new List<GameObject>();
        private GameObject _selected;
        private bool _selecting;
        private bool _hasPosition;
        private Vector2 _lastPosition;

        private sealed class ButtonState
        {
            public readonly PointerEventData.InputButton Button;
            public readonly MouseButton Mouse;
            public PointerEventData Data;
            public GameObject LastPress;

            public ButtonState(PointerEventData.InputButton button, MouseButton mouse)
            {
                Button = button;
                Mouse = mouse;
            }
        }

        public static EventSystem current
        {
            get
            {
                s_Enabled.RemoveAll(e => e == null);
                return s_Enabled.Count > 0 ? s_Enabled[0] : null;
            }
            set
            {
                if (value != null && s_Enabled.Remove(value))
                {
                    s_Enabled.Insert(0, value);
                }
            }
        }

        public GameObject currentSelectedGameObject => _selected != null ? _selected : null;

        public bool alreadySelecting => _selecting;

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == currentSelectedGameObject)
            {
                return;
            }
            _selecting = true;
            try
            {
                EventDispatch.Execute<IDeselectHandler>(currentSelectedGameObject, h => h.OnDeselect(pointer));
                _selected = selected;
                EventDispatch.Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
            }
            finally
            {
                _selecting = false;
            }
        }

        // Hits of every raycast target under eventData.position, topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            GraphicRaycasts.Collect(eventData.position, raycastResults);
            for (int i = 0; i < raycastResults.Count; i++)
            {
                RaycastResult result = raycastResults[i];
                result.index = i;
                raycastResults[i] = result;
            }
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
            _hovered.Clear();
            foreach (ButtonState state in _buttons)
            {
                state.Data = null;
                state.LastPress = null;
            }
            _hasPosition = false;
        }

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

            Vector2 position = mouse.position.ReadValue();
            Vector2 delta = _hasPosition ? position - _lastPosition : Vector2.zero;
            _lastPosition = position;
            _hasPosition = true;

            foreach (ButtonState state in _buttons)
            {
                if (state.Data == null)
                {
                    state.Data = new PointerEventData(this) { button = state.Button };
                }
                state.Data.position = position;
                state.Data.delta = delta;
                state.Data.scrollDelta = mouse.scroll.ReadValue();
            }

            RaycastAll(_buttons[0].Data, _results);
            RaycastResult hit = _results.Count > 0 ? _results[0] : default;
            foreach (ButtonState state in _buttons)
            {
                state.Data.pointerCurrentRaycast = hit;
            }

            HandleEnterExit(_buttons[0].Data, hit.gameObject);

            foreach (ButtonState state in _buttons)
            {
                ButtonControl control = mouse.GetButton(state.Mouse);
                bool pressed = control.wasPressedThisFrame;
                bool released = control.wasReleasedThisFrame;
                if (pressed && released && control.isPressed)
                {
                    // Released, then pressed again since the previous frame.
                    Release(state, hit.gameObject);
                    Press(state, hit);
                    continue;
                }
                if (pressed)
                {
                    Press(state, hit);
                }
                if (released)
                {
                    Release(state, hit.gameObject);
                }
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
            data.hovered.Clear();
            data.hovered.AddRange(chain);
            data.pointerEnter = target;

            foreach (GameObject entered in chain)
            {
                if (entered != null && Array.IndexOf(previous, entered) < 0)
                {
                    EventDispatch.Execute<IPointerEnterHandler>(entered, h => h.OnPointerEnter(data));
                }
            }
        }

        private void Press(ButtonState state, RaycastResult hit)
        {
            PointerEventData data = state.Data;
            GameObject over = hit.gameObject;
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.pressPosition = data.position;
            data.pointerPressRaycast = hit;

            if (EventDispatch.GetEventHandler<ISelectHandler>(over) != currentSelectedGameObject)
            {
                SetSelectedGameObject(null, data);
            }

            GameObject pressed = EventDispatch.ExecuteHierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(data));
            GameObject click = EventDispatch.GetEventHandler<IPointerClickHandler>(over);
            if (pressed == null)
            {
                pressed = click;
            }

            float time = Time.unscaledTime;
            if (pressed != null && pressed == state.LastPress && time - data.clickTime < DoubleClickTime)
            {
                data.clickCount++;
            }
            else
            {
                data.clickCount = 1;
            }
            data.clickTime = time;

            data.pointerPress = pressed;
            data.pointerClick = click;
            data.rawPointerPress = over;
        }

        private void Release(ButtonState state, GameObject over)
        {
            PointerEventData data = state.Data;
            GameObject pressed = data.pointerPress;
            GameObject click = data.pointerClick;

            EventDispatch.Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(data));
            if (click != null && data.eligibleForClick && EventDispatch.GetEventHandler<IPointerClickHandler>(over) == click)
            {
                EventDispatch.Execute<IPointerClickHandler>(click, h => h.OnPointerClick(data));
            }

            data.eligibleForClick = false;
            state.LastPress = pressed;
            data.pointerPress = null;
            data.pointerClick = null;
            data.rawPointerPress = null;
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

        internal static bool Execute<T>(GameObject target, Action<T> send) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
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
            return handlers.Count > 0;
        }

        internal static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> send) where T : class, IEventSystemHandler
        {
            foreach (GameObject go in Chain(root))
            {
                if (Execute(go, send))
                {
                    return go;
                }
            }
            return null;
        }

        internal static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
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

        private static List<T> Handlers<T>(GameObject target) where T : class, IEventSystemHandler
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
        internal static void Collect(Vector2 point, List<RaycastResult> results)
        {
            Canvas[] canvases = Object.FindObjectsByType<Canvas>(FindObjectsSortMode.None);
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
                Walk(root.canvas.transform, point, true, hits);
                for (int i = hits.Count - 1; i >= 0; i--)
                {
                    results.Add(new RaycastResult
                    {
                        gameObject = hits[i].gameObject,
                        distance = 0f,
                        depth = i,
                        sortingOrder = root.canvas.sortingOrder,
                        screenPosition = point
                    });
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
        private static void Walk(Transform node, Vector2 point, bool canvasEnabled, List<Graphic> hits)
        {
            if (!node.gameObject.activeInHierarchy)
            {
                return;
            }
            Canvas canvas = node.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvasEnabled = canvas.enabled;
            }
            CanvasGroup group = node.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && !group.blocksRaycasts)
            {
                return;
            }
            if (canvasEnabled)
            {
                foreach (Graphic graphic in node.GetComponents<Graphic>())
                {
                    RectTransform rect = graphic.rectTransform;
                    if (graphic.isActiveAndEnabled && graphic.raycastTarget && rect != null && rect.GetScreenRect().Contains(point))
                    {
                        hits.Add(graphic);
                    }
                }
            }
            for (int i = 0; i < node.childCount; i++)
            {
                Walk(node.GetChild(i), point, canvasEnabled, hits);
            }
        }
    }
}
