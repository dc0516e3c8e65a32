// Stand-in for the Unity engine (not the engine): UnityEngine.Object with destroyed-object null semantics and object lookup.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FindObjectsInactive
    {
        Exclude = 0,
        Include = 1
    }

    public enum FindObjectsSortMode
    {
        None = 0
    }

    public class Object
    {
        private static int _nextInstanceId;

        private readonly int _instanceId;
        private string _name = "";

        public Object()
        {
            _instanceId = ++_nextInstanceId;
        }

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        // Set once the object has really been destroyed (end of frame); from then on it compares equal to null.
        internal bool IsDestroyed { get; set; }

        // Destroy was called and the object waits for the end of the frame.
        internal bool IsDestroyPending { get; set; }

        // Resource path the object was loaded from, if any (written back by JsonUtility).
        internal string ResourcePath { get; set; }

        internal virtual string GetName() => _name;

        internal virtual void SetName(string value)
        {
            _name = value ?? "";
        }

        public static void Destroy(Object obj)
        {
            EngineHost.ScheduleDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            EngineHost.MarkDontDestroyOnLoad(target);
        }

        public static T FindFirstObjectByType<T>() where T : Object
        {
            return FindFirstObjectByType<T>(FindObjectsInactive.Exclude);
        }

        public static T FindFirstObjectByType<T>(FindObjectsInactive findObjectsInactive) where T : Object
        {
            foreach (Object found in EngineHost.FindObjects(typeof(T), findObjectsInactive == FindObjectsInactive.Include))
            {
                return (T)found;
            }
            return null;
        }

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            var result = new List<T>();
            foreach (Object found in EngineHost.FindObjects(typeof(T), findObjectsInactive == FindObjectsInactive.Include))
            {
                result.Add((T)found);
            }
            return result.ToArray();
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.IsDestroyed;
            bool yNull = y is null || y.IsDestroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other)
        {
            if (other is null)
            {
                return IsDestroyed;
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode() => _instanceId;

        public override string ToString()
        {
            return IsDestroyed ? "null" : name + " (" + GetType().FullName + ")";
        }
    }
}
