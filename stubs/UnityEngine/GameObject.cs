// Stand-in for the engine's GameObject: components, active state, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (inScene) Engine.roots.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => !isAsset && !destroyed && activeSelfField && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy)
            {
                if (was) Engine.Deactivate(this); else Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy && !Engine.building) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        /// <summary>Calls METHOD on every MonoBehaviour of this object, enabled or not, whatever its access.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            List<(MonoBehaviour, MethodInfo)> targets = null;
            foreach (Component c in components)
                if (c is MonoBehaviour b && Engine.FindMethod(b.GetType(), methodName) is MethodInfo found)
                    (targets ??= new List<(MonoBehaviour, MethodInfo)>()).Add((b, found));
            // When no behaviour has the method, this returns silently, where Unity's default
            // option logs an error that the message has no receiver.
            if (targets == null) return;
            foreach (var (mb, m) in targets)
            {
                Type p = Engine.ParameterType(m);
                // A value of another type is converted to the parameter type here (parsed from its
                // text for bool, enums and other convertible types), whereas Unity passes it
                // unchanged.
                object[] args = p == null ? null : new[] { Engine.Convert(value, p) };
                Engine.Call(() => m.Invoke(mb, args));
            }
        }

        /// <summary>The active object with this name, or at this path of names.</summary>
        public static GameObject Find(string name) => Engine.Find(name, activeOnly: true);
    }
}
