// Stand-in for Unity's GameObject: components, activity, AddComponent with Awake and [RequireComponent].
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;

        public bool activeSelf { get; internal set; } = true;

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.gameObjects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return !IsDead && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // No OnDisable or OnEnable is sent here, unlike Unity; deactivating only stops
            // coroutines of behaviours on this object or its descendants.
            activeSelf = value;
            if (!value)
            {
                Engine.StopCoroutinesUnder(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(System.Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null)
                {
                    AddComponent(r.type);
                }
            }
            var c = (Component)System.Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                // Awake runs at once even on an inactive GameObject; Unity waits for it to become
                // active before calling Awake.
                mb.Awake();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(System.Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            if (transform.parent != null)
            {
                transform.parent.children.Remove(transform);
            }
        }
    }
}
