using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What a loaded scene file would give the scripts: objects carrying a renderer, a collider and an
    /// audio source, and every serialized field of an engine object type filled with a blank object
    /// named after the field, placed under its owner (position markers of type Transform beside it).
    /// </summary>
    public static class Scenery
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = null, bool collider = true)
        {
            var go = new GameObject(name);
            go.AddComponent<MeshRenderer>();
            if (collider) go.AddComponent<BoxCollider>();
            go.AddComponent<AudioSource>();
            if (tag != null) go.tag = tag;
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>An object with the script, its serialized fields filled.</summary>
        public static T Script<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = null, Action<T> set = null) where T : Component
        {
            T c = Obj(name, parent, x, y, z, tag).AddComponent<T>();
            set?.Invoke(c);
            Fill(c);
            return c;
        }

        public static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);
        public static object Get(object target, string field) => Field(target, field).GetValue(target);

        // A field of the object's class or of a base class, private ones too.
        static FieldInfo Field(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                if (t.GetField(field, Fields) is FieldInfo f) return f;
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>A prefab: an object out of the scene holding an animated model as child 0.</summary>
        public static GameObject CharacterPrefab(string name)
        {
            GameObject prefab = Obj(name);
            Obj("Model", prefab.transform).AddComponent<Animation>();
            Engine.MakePrefab(prefab);
            return prefab;
        }

        // The sizes the code indexes; any other array gets four.
        static int Size(string field) =>
            field == "storyboards" ? 10 : field == "tutorialTex" || field == "instructionTexs" ? 12 :
            field == "countDownNums" || field == "trophyTexs" ? 3 : 4;

        /// <summary>Fills the empty serialized fields; the objects go under the owner, or under the given layer.</summary>
        public static void Fill(Component owner, Transform layer = null)
        {
            if (!(owner is MonoBehaviour)) return;
            for (Type t = owner.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.IsNotSerialized) continue;
                    Type ft = f.FieldType;
                    if (Fillable(ft))
                    {
                        if (!(f.GetValue(owner) as UnityEngine.Object)) f.SetValue(owner, Make(ft, f.Name, owner, 0, layer));
                    }
                    else if (ft.IsArray && Fillable(ft.GetElementType()) && f.GetValue(owner) == null)
                    {
                        var a = Array.CreateInstance(ft.GetElementType(), Size(f.Name));
                        for (int i = 0; i < a.Length; i++) a.SetValue(Make(ft.GetElementType(), f.Name + i, owner, i, layer), i);
                        f.SetValue(owner, a);
                    }
                }
        }

        static bool Fillable(Type t) => typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || t == typeof(Texture) ||
            t == typeof(Texture2D) || t == typeof(Material) || t == typeof(AudioClip) || t == typeof(Font) || t == typeof(GUISkin) || t == typeof(TextAsset);

        static UnityEngine.Object Make(Type type, string name, Component owner, int index, Transform layer)
        {
            Transform at = layer ?? owner.transform;
            if (type == typeof(GameObject)) return Obj(name, at);
            if (type == typeof(Transform))
                return layer != null ? Obj(name, layer, 0, -50).transform
                    : Obj(name, at.parent, at.localPosition.x, at.localPosition.y - 50, at.localPosition.z).transform;
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = Obj(name, at, collider: !typeof(Collider).IsAssignableFrom(type));
                Component c = go.GetComponent(type) ?? go.AddComponent(type);
                Fill(c);
                return c;
            }
            UnityEngine.Object asset = type == typeof(Texture) || type == typeof(Texture2D)
                ? new Texture2D(64 + 16 * index, 48 + 8 * index)
                : (UnityEngine.Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
