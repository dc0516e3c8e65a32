// Stand-in for the Unity engine (not the engine): GameObject (activation, tags, layers, components, RequireComponent).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private Transform _transform;
        private bool _activeSelf = true;
        private string _tag = "Untagged";

        public GameObject(string name)
        {
            SetName(name);
            _transform = new Transform();
            _transform.Attach(this);
            _components.Add(_transform);
            EngineHost.RegisterGameObject(this);
            EngineHost.RegisterComponent(_transform);
        }

        // Components in the order they were added (the Transform first).
        internal List<Component> Components => _components;

        // Scene of this object when it is a root; children follow their root.
        internal SceneRecord OwnScene { get; set; }

        public Transform transform => _transform;

        public string tag
        {
            get => _tag;
            // Any non-empty string is stored, unlike Unity, which throws when the tag is not
            // defined in the project; null or empty becomes "Untagged" here.
            set => _tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        /// <summary>
        /// Any int is kept, unlike Unity, which rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; !(t is null); t = t.parent)
                {
                    if (!t.gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public Scene scene => new Scene(_transform.root.gameObject.OwnScene);

        public static GameObject Find(string name)
        {
            return EngineHost.FindGameObject(name);
        }

        public bool CompareTag(string tag) => _tag == tag;

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                EngineHost.OnHierarchyActiveChanged(this, !wasActive);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return AddComponent(typeof(T)) as T;
        }

        public Component AddComponent(Type componentType)
        {
            if (IsDestroyed)
            {
                Debug.LogError("AddComponent on a destroyed GameObject.");
                return null;
            }
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a Component type.");
                return null;
            }
            if (componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: cannot add the abstract type '" + componentType.Name + "'.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return AddTransform(componentType);
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true))
            {
                Component existing = FindComponent(componentType);
                if (!(existing is null))
                {
                    // The engine refuses a second copy; the stand-in hands back the existing one instead of null.
                    Debug.LogWarning("AddComponent: '" + componentType.Name + "' is already on '" + name + "' and disallows multiple copies.");
                    return existing;
                }
            }
            AddRequiredComponents(componentType);

            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(componentType, true);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            component.Attach(this);
            _components.Add(component);
            EngineHost.RegisterComponent(component);
            EngineHost.RefreshComponent(component);
            return component;
        }

        private void AddRequiredComponents(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type required = require.m_Type0;
                if (!(FindComponent(required) is null))
                {
                    continue;
                }
                if (required.IsAbstract)
                {
                    Debug.LogError("'" + componentType.Name + "' requires a '" + required.Name + "' on '" + name + "', which is abstract and cannot be added.");
                    continue;
                }
                AddComponent(required);
            }
        }

        private Component AddTransform(Type componentType)
        {
            if (componentType.IsInstanceOfType(_transform))
            {
                return _transform;
            }
            if (componentType == typeof(RectTransform))
            {
                var rect = new RectTransform();
                rect.Attach(this);
                Transform old = _transform;
                rect.TakeOver(old);
                _transform = rect;
                _components[_components.IndexOf(old)] = rect;
                EngineHost.ReplaceComponent(old, rect);
                return rect;
            }
            Debug.LogError("AddComponent: a GameObject has exactly one Transform.");
            return null;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c.IsDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (!c.IsDestroyed && c is T match)
                {
                    return match;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in _components)
            {
                if (!c.IsDestroyed && c is T match)
                {
                    result.Add(match);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = _transform; !(t is null); t = t.parent)
            {
                GameObject go = t.gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                T found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject go in EngineHost.Subtree(this))
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                T found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }
}
