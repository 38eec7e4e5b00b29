// Stand-in for Unity's UnityEngine.Object: a destroyed object equals null, Instantiate clones, Destroy.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool IsDead
        {
            get { return destroyed; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.IsDead;
            bool bNull = (object)b == null || b.IsDead;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsDead;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if ((object)obj != null)
            {
                obj.destroyed = true;
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.gameObjects)
            {
                if (go.activeInHierarchy && go.GetComponent<T>() is T c)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go)
            {
                return (T)(Object)Clone(go);
            }
            if (original is Component c)
            {
                GameObject clone = Clone(c.gameObject);
                return (T)(Object)clone.components[c.gameObject.components.IndexOf(c)];
            }
            T copy = (T)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(original, map, null);
            clone.name = original.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                if (o is Component c && !(c is Transform))
                {
                    for (System.Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (f.GetValue(c) is Object value && map.TryGetValue(value, out Object mapped))
                            {
                                f.SetValue(c, mapped);
                            }
                        }
                    }
                }
            }
            foreach (Object o in map.Values)
            {
                if (o is MonoBehaviour mb)
                {
                    mb.Awake();
                }
            }
            return clone;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject(original.name);
            go.activeSelf = original.activeSelf;
            go.transform.parent = parent;
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localScale = original.transform.localScale;
            go.transform.localEulerAngles = original.transform.localEulerAngles;
            map[original] = go;
            map[original.transform] = go.transform;
            foreach (Component c in original.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                copy.destroyed = false;
                go.components.Add(copy);
                map[c] = copy;
                if (copy is MonoBehaviour mb)
                {
                    mb.started = false;
                    Engine.behaviours.Add(mb);
                }
            }
            foreach (Transform child in original.transform.children.ToArray())
            {
                CloneTree(child.gameObject, map, go.transform);
            }
            return go;
        }
    }
}
