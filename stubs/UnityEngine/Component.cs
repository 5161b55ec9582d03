// Stand-in for Unity's Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal int seq;

        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set { if (go != null) go.name = value; else base.name = value; }
        }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.tf; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        // Called when the object becomes active in the hierarchy, or stops being so (engine-side parts use these).
        internal virtual void EngineActivated() { }
        internal virtual void EngineDeactivated() { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        /// <summary>
        /// Only sets the flag: no OnEnable or OnDisable is sent, unlike Unity, which sends them
        /// when a script's enabled state changes on an active object.
        /// </summary>
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal Messages msgs;
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() { Engine.RegisterAsset(this); }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }
}
