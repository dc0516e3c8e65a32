// Stand-in for the Unity engine (not the engine): ScriptableObject, textures, sprites, Resources and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // The game's assets have no Awake/OnEnable, so loading one only fills its fields.
    public class ScriptableObject : Object
    {
    }

    // Nothing reads a texture's size here.
    public class Texture2D : Object
    {
        /// <summary>
        /// Both sizes are dropped, unlike Unity, where this constructor allocates a texture of that
        /// size that width and height then report.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Rect rect { get; private set; }

        // In pixels from the rect's bottom-left corner.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        // Local bounds in world units: the rect's size / ppu, centred away from the pivot.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        /// <summary>
        /// The texture argument is neither checked nor kept, unlike Unity, where the sprite keeps
        /// it as its texture; the 0..1 pivot is stored in pixels, as Unity's Sprite.pivot reports
        /// it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite
            {
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit > 0f ? pixelsPerUnit : 100f
            };
        }
    }

    // Loads from <app base>/Resources: "<path>.json" for ScriptableObjects, "<path>.png" for textures.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || systemTypeInstance == null)
            {
                return null;
            }
            string key = systemTypeInstance.FullName + "|" + path;
            if (_cache.TryGetValue(key, out Object cached) && cached != null)
            {
                return cached;
            }
            Object loaded = LoadUncached(path, systemTypeInstance);
            if (loaded != null)
            {
                // The path is recorded so ObjectReferenceConverter can write this object back as
                // that path; Unity's Object has no such member, and an object made any other way
                // writes as null.
                loaded.ResourcePath = path;
                _cache[key] = loaded;
            }
            return loaded;
        }

        internal static void ClearCache()
        {
            _cache.Clear();
        }

        private static Object LoadUncached(string path, Type type)
        {
            string file = Path.Combine(Root, path.Replace('/', Path.DirectorySeparatorChar));
            string assetName = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return File.Exists(file + ".json") ? LoadScriptableObject(file + ".json", type, assetName) : null;
            }
            if (type.IsAssignableFrom(typeof(Texture2D)))
            {
                return LoadTexture(file + ".png", assetName);
            }
            return null;
        }

        private static ScriptableObject LoadScriptableObject(string file, Type type, string assetName)
        {
            if (type.IsAbstract)
            {
                return null;
            }
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            try
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Resources: cannot read '" + file + "': " + e.Message);
                return null;
            }
            asset.name = assetName;
            return asset;
        }

        // Only checks the PNG signature: nothing reads the size.
        private static Texture2D LoadTexture(string file, string assetName)
        {
            if (!File.Exists(file))
            {
                return null;
            }
            var header = new byte[24];
            using (FileStream stream = File.OpenRead(file))
            {
                // A file shorter than 24 bytes gives null with no error logged; the bytes after
                // the 8-byte signature are read but never looked at, and unlike Unity no image is
                // decoded.
                if (stream.Read(header, 0, header.Length) < header.Length)
                {
                    return null;
                }
            }
            byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
            for (int i = 0; i < signature.Length; i++)
            {
                if (header[i] != signature[i])
                {
                    Debug.LogError("Resources: '" + file + "' is not a PNG file.");
                    return null;
                }
            }
            return new Texture2D(0, 0) { name = assetName };
        }
    }

    // JSON through Newtonsoft.Json with JsonUtility's field rules.
    public static class JsonUtility
    {
        private static readonly JsonSerializer _serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new FieldContractResolver(),
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            DateParseHandling = DateParseHandling.None,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            Culture = CultureInfo.InvariantCulture,
            CheckAdditionalContent = true
        });

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            Type type = obj.GetType();
            if (type.IsPrimitive || type.IsEnum || obj is string || obj is IEnumerable)
            {
                return "{}";
            }
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (var json = new JsonTextWriter(writer))
                {
                    _serializer.Serialize(json, obj);
                }
                return writer.ToString();
            }
        }

        public static T FromJson<T>(string json)
        {
            if (typeof(Object).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return default;
            }
            RequireObject(json);
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    object result = _serializer.Deserialize(reader, typeof(T));
                    return result == null ? default : (T)result;
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }
            RequireObject(json);
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    _serializer.Populate(reader, objectToOverwrite);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private static void RequireObject(string json)
        {
            if (json.TrimStart()[0] != '{')
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
        }

        // Public fields and [SerializeField] fields (base classes first) of serializable field types; no properties.
        private sealed class FieldContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var levels = new List<List<MemberInfo>>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    var level = new List<MemberInfo>();
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool marked = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                        if (marked && !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && IsSerializableType(field.FieldType))
                        {
                            level.Add(field);
                        }
                    }
                    levels.Insert(0, level);
                }
                var members = new List<MemberInfo>();
                var names = new HashSet<string>();
                foreach (List<MemberInfo> level in levels)
                {
                    foreach (MemberInfo member in level)
                    {
                        if (names.Add(member.Name))
                        {
                            members.Add(member);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                Type type = ((FieldInfo)member).FieldType;
                property.PropertyName = member.Name;
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                property.ValueProvider = new EmptyInsteadOfNull(property.ValueProvider, type);
                if (typeof(Object).IsAssignableFrom(type))
                {
                    property.Converter = ObjectReferenceConverter.Instance;
                }
                else if (typeof(Object).IsAssignableFrom(ElementType(type) ?? typeof(object)))
                {
                    property.ItemConverter = ObjectReferenceConverter.Instance;
                }
                return property;
            }

            private static Type ElementType(Type type)
            {
                if (type.IsArray)
                {
                    return type.GetElementType();
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return type.GetGenericArguments()[0];
                }
                return null;
            }

            private static bool IsSerializableType(Type type)
            {
                Type element = ElementType(type);
                if (element != null)
                {
                    return (!type.IsArray || type.GetArrayRank() == 1) && ElementType(element) == null && IsSerializableType(element);
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                {
                    return type != typeof(IntPtr) && type != typeof(UIntPtr);
                }
                if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition || typeof(Delegate).IsAssignableFrom(type))
                {
                    return false;
                }
                if (type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal))
                {
                    return false;
                }
                return type.IsDefined(typeof(SerializableAttribute), false);
            }
        }

        // Writes "" / empty collections for null strings, arrays and lists, as JsonUtility does.
        private sealed class EmptyInsteadOfNull : IValueProvider
        {
            private readonly IValueProvider _inner;
            private readonly Type _type;

            public EmptyInsteadOfNull(IValueProvider inner, Type type)
            {
                _inner = inner;
                _type = type;
            }

            public object GetValue(object target)
            {
                object value = _inner.GetValue(target);
                if (value != null)
                {
                    return value;
                }
                if (_type == typeof(string))
                {
                    return "";
                }
                if (_type.IsArray)
                {
                    return Array.CreateInstance(_type.GetElementType(), 0);
                }
                if (_type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return Activator.CreateInstance(_type);
                }
                return null;
            }

            public void SetValue(object target, object value)
            {
                _inner.SetValue(target, value);
            }
        }

        // UnityEngine.Object fields hold resource paths: read through Resources.Load, written back as the path.
        private sealed class ObjectReferenceConverter : JsonConverter
        {
            public static readonly ObjectReferenceConverter Instance = new ObjectReferenceConverter();

            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Any token other than a string, including the instanceID object Unity's
                // JsonUtility writes, is skipped and reads as null.
                if (reader.TokenType == JsonToken.String)
                {
                    return Resources.Load((string)reader.Value, objectType);
                }
                reader.Skip();
                return null;
            }

            /// <summary>
            /// Unity's JsonUtility writes a UnityEngine.Object reference as an object holding its
            /// instanceID; here it is the resource path string or null, so the two formats do not
            /// read each other's references.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var obj = value as Object;
                if (obj == null || obj.ResourcePath == null)
                {
                    writer.WriteNull();
                    return;
                }
                writer.WriteValue(obj.ResourcePath);
            }
        }
    }
}
