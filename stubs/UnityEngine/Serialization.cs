// Stand-in for the Unity engine's serialization: fills serialized fields as a scene/prefab load would, and copies objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Fills the serialized fields of a new component as Unity's deserializer would leave them.</summary>
    internal static class Filler
    {
        internal enum Mode { Basic, Scene }

        // Elements given in scene mode to a serialized array/list of components, GameObjects, assets or [Serializable] objects.
        // The game indexes such arrays at fixed positions up to 2 (ImageHeart[0..2], EffectLevelImages[i < MAX_EFFECT_LEVEL = 3],
        // EffectList[i] for the 3 entries of CharacterEffectOrder, DetailEffectComponents[0/1], SpriteRenderers[0/1]) and by star
        // counts of at most 5 (ImageStar[starCount], ImageStars[i]); BundleItem.Effects[row] by effect rows. Five elements cover all
        // of these while keeping placeholder trees small; loops over Length see five blank entries.
        internal const int PlaceholderArrayLength = 5;
        const int MaxDepth = 4;

        static int _depth;
        static readonly List<Type> _filling = new List<Type>();
        static readonly List<(object target, FieldInfo field)> _pendingSingletons = new List<(object, FieldInfo)>();
        static readonly Dictionary<Type, Component> _singletons = new Dictionary<Type, Component>();

        internal static void ResetScene()
        {
            _pendingSingletons.Clear();
            _singletons.Clear();
            _filling.Clear();
            _depth = 0;
        }

        internal static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        /// <summary>Instance fields Unity would serialize: public or [SerializeField], not [NonSerialized], not readonly, of a serializable type.</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsValueType) return IsEngineType(t) || t.IsSerializable;
            return t.IsSerializable && !IsEngineType(t);
        }

        static bool IsPlainSerializable(Type t) => t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
            && !(t.IsGenericType) && t.IsSerializable && !t.IsAbstract && !IsEngineType(t) && !typeof(Delegate).IsAssignableFrom(t);

        /// <summary>Serialized fields declared by game (non-engine) classes of the object's type hierarchy.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        internal static void Fill(Component comp, Mode mode)
        {
            if (IsEngineType(comp.GetType())) return;
            if (_filling.Count(t => t == comp.GetType()) > 1) mode = Mode.Basic;
            _filling.Add(comp.GetType());
            try { FillObject(comp, comp.transform, mode, 0); }
            finally { _filling.RemoveAt(_filling.Count - 1); }
        }

        static void FillObject(object target, Transform owner, Mode mode, int plainDepth)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                var t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray)
                {
                    var et = t.GetElementType();
                    var items = mode == Mode.Scene ? Placeholders(et, f.Name, owner, plainDepth) : new List<object>();
                    var arr = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    value = arr;
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var et = t.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(t);
                    if (mode == Mode.Scene) foreach (var item in Placeholders(et, f.Name, owner, plainDepth)) list.Add(item);
                    value = list;
                }
                else if (IsPlainSerializable(t))
                {
                    value = NewPlain(t, owner, mode, plainDepth);
                }
                else if (mode == Mode.Scene && typeof(Object).IsAssignableFrom(t))
                {
                    if (IsSingletonType(t) && typeof(Component).IsAssignableFrom(t))
                    {
                        if (Engine._building) _pendingSingletons.Add((target, f));
                        else value = Singleton(t);
                    }
                    else value = Placeholder(t, f.Name, owner);
                }
                if (value != null) f.SetValue(target, value);
            }
        }

        static bool IsReference(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || IsAsset(t);
        static bool IsAsset(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject);

        /// <summary>A new [Serializable] plain object (parameterless constructor) with its own fields filled.</summary>
        static object NewPlain(Type t, Transform owner, Mode mode, int plainDepth)
        {
            if (plainDepth >= 6 || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var value = Activator.CreateInstance(t, true);
            FillObject(value, owner, mode, plainDepth + 1);
            return value;
        }

        /// <summary>Elements of a serialized array/list in scene mode: placeholders for references and [Serializable] objects, none for values.</summary>
        static List<object> Placeholders(Type et, string name, Transform owner, int plainDepth)
        {
            var list = new List<object>();
            if (IsSingletonType(et) || !IsReference(et) && !IsPlainSerializable(et)) return list;
            for (int i = 0; i < PlaceholderArrayLength; i++)
            {
                var p = IsPlainSerializable(et) ? NewPlain(et, owner, Mode.Scene, plainDepth) : Placeholder(et, name + i, owner);
                if (p == null) break;
                list.Add(p);
            }
            return list;
        }

        /// <summary>
        /// A blank stand-in for a serialized reference: an asset (Sprite, AudioClip...) named after the field, or a placeholder child
        /// GameObject (with the component asked for). A field whose name says "Prefab" points to an asset in Unity, so it gets a prefab
        /// placeholder that is not part of the scene.
        /// </summary>
        static Object Placeholder(Type t, string name, Transform owner)
        {
            if (IsAsset(t)) return t.IsAbstract ? null : CreateAsset(t, name);
            var ct = t == typeof(GameObject) ? null : ConcreteComponentType(t);
            if (t != typeof(GameObject) && ct == null) return null;
            if (_depth >= MaxDepth) return null;
            bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
            _depth++;
            try
            {
                var go = new GameObject(name, prefab || owner._gameObject._isAsset);
                go._placeholder = true;
                if (!prefab) go.transform.SetParent(owner, false);
                if (ct == null) return go;
                return go.GetComponent(ct);
            }
            finally { _depth--; }
        }

        internal static Object CreateAsset(Type t, string name)
        {
            var a = (Object)Activator.CreateInstance(t, true);
            a.name = name;
            return a;
        }

        /// <summary>The component a placeholder gets for a field type: the type itself; for an abstract one (Graphic, LayoutGroup...) an Image
        /// where that fits, else its first concrete subclass by name.</summary>
        static Type ConcreteComponentType(Type t)
        {
            if (!t.IsAbstract) return t;
            if (t.IsAssignableFrom(typeof(UI.Image))) return typeof(UI.Image);
            return t.Assembly.GetTypes().Where(x => t.IsAssignableFrom(x) && !x.IsAbstract).OrderBy(x => x.FullName).FirstOrDefault();
        }

        /// <summary>Views (DefaultView subclasses) and *Manager types exist once in the scene; a field of such a type gets that object.</summary>
        internal static bool IsSingletonType(Type t)
        {
            if (t.Name.EndsWith("Manager")) return true;
            for (var b = t; b != null; b = b.BaseType) if (b.Name == "DefaultView") return true;
            return false;
        }

        static Component Singleton(Type t)
        {
            if (_singletons.TryGetValue(t, out var c) && c != null) return c;
            var all = Engine.SceneObjects().SelectMany(go => go._components).Where(x => !x._destroyed).ToList();
            c = all.FirstOrDefault(x => x.GetType() == t) ?? all.FirstOrDefault(x => t.IsInstanceOfType(x));
            if (c == null && !t.IsAbstract)
            {
                var go = new GameObject(t.Name);
                go._placeholder = true;
                c = go.AddComponent(t);
            }
            if (c != null) _singletons[t] = c;
            return c;
        }

        /// <summary>At the end of a scene build: view/manager fields get the one scene instance (found, else made once).</summary>
        internal static void ResolveSingletons()
        {
            while (_pendingSingletons.Count > 0)
            {
                var pending = _pendingSingletons.ToArray();
                _pendingSingletons.Clear();
                foreach (var (target, f) in pending)
                    if (f.GetValue(target) == null) f.SetValue(target, Singleton(f.FieldType));
            }
        }
    }

    /// <summary>Instantiate: a copy of a GameObject hierarchy with its components, references inside the copy pointing to the copy.</summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, (Vector3 pos, Quaternion rot)? place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                Copy(comp.gameObject, place, out var map);
                return map[comp];
            }
            return Copy((GameObject)original, place, out _);
        }

        static GameObject Copy(GameObject src, (Vector3 pos, Quaternion rot)? place, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var created = new List<GameObject>();
            var root = CopyTree(src, null, map, pairs, created);
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            root.name = src.name + "(Clone)";
            foreach (var go in created) Engine.Register(go);
            if (place != null) root.transform.SetPositionAndRotation(place.Value.pos, place.Value.rot);
            if (!Engine._building && root.activeInHierarchy) Engine.HierarchyActiveChanged(root, true);
            return root;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs, List<GameObject> created)
        {
            var go = new GameObject(src.name, true) { layer = src.layer, tag = src.tag };
            go._isAsset = false;
            go._activeSelf = src._activeSelf;
            go._placeholder = src._placeholder;
            created.Add(go);
            map[src] = go;
            foreach (var c in src._components)
            {
                if (c._destroyed) continue;
                Component d;
                if (c is Transform) d = go._transform;
                else
                {
                    d = (Component)Activator.CreateInstance(c.GetType(), true);
                    d._gameObject = go;
                    go._components.Add(d);
                }
                map[c] = d;
                pairs.Add((c, d));
            }
            if (parent != null)
            {
                go._transform._parent = parent;
                parent._children.Add(go._transform);
            }
            foreach (var child in src._transform._children) CopyTree(child._gameObject, go._transform, map, pairs, created);
            return go;
        }

        /// <summary>Engine classes copy all their state fields; game classes copy their serialized fields (the rest keeps its initializer), as Unity does.</summary>
        static void CopyFields(object s, object d, Dictionary<Object, Object> map)
        {
            for (var t = s.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = Filler.IsEngineType(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (!engine && !Filler.IsSerialized(f)) continue;
                    f.SetValue(d, CopyValue(f.GetValue(s), map, engine, 0));
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, bool shallow, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a when !shallow:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, shallow, depth), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>) && !shallow:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(CopyValue(x, map, shallow, depth));
                    return list;
            }
            var t = v.GetType();
            if (!shallow && t.IsClass && t.IsSerializable && depth < 10)
            {
                var copy = Activator.CreateInstance(t, true);
                foreach (var f in Filler.SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map, false, depth + 1));
                return copy;
            }
            return v;
        }
    }
}
