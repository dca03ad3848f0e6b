// Stand-in for Unity's GameObject: components, tag, activation with OnEnable/OnDisable, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        internal bool keep;
        bool active = true;

        public GameObject(string name) : this(name, false)
        {
        }

        // An asset object (prefab) is outside the scene and gets no messages.
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            components.Add(new Transform { go = this });
            if (!asset)
            {
                Engine.objects.Add(this);
            }
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.go.activeInHierarchy);

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var c = (Component)Serialization.Create(type);
            c.go = this;
            components.Add(c);
            if (!asset && c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy)
                {
                    Engine.Awaken(mb);
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default;
        }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public void SetActive(bool value)
        {
            if (active != value)
            {
                List<Transform> nodes = transform.Subtree();
                bool[] was = nodes.Select(n => n.go.activeInHierarchy).ToArray();
                active = value;
                Engine.ActivationChanged(nodes, was);
            }
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!asset && !destroyed && activeInHierarchy)
            {
                foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                {
                    // A message with no receiving method is dropped silently here; Unity's default
                    // RequireReceiver option logs an error.
                    Engine.Send(mb, methodName, value);
                }
            }
        }

        // Swaps the plain Transform for a RectTransform (before any child is added).
        internal void MakeRect()
        {
            Transform old = transform, parent = old.parentT;
            old.Attach(null);
            components[0] = new RectTransform { go = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            transform.Attach(parent);
        }
    }
}
