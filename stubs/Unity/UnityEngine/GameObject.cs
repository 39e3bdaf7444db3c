// Stand-in for Unity's UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), scene membership.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal int sceneHandle;
        internal bool asset;
        bool _activeSelf = true;

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !asset && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal GameObject(bool shell) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneHandle = SceneManagement.SceneManager.creationHandle;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            EngineLoop.objects.Add(this);
            foreach (var type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        public GameObject() : this("New Game Object") { }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            if (type == typeof(RectTransform))
                return transform as RectTransform ?? ReplaceTransform();
            // No DisallowMultipleComponent check is made, so a second copy of such a component is
            // added; Unity refuses it.
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            InitSerializedFields(component);
            components.Add(component);
            if (component is MonoBehaviour mb) mb.Enable();
            return component;
        }

        RectTransform ReplaceTransform()
        {
            var old = transform;
            var rect = new RectTransform { gameObject = this, parentT = old.parentT, localPosition = old.localPosition, localScale = old.localScale };
            rect.children.AddRange(old.children);
            foreach (var child in rect.children) child.parentT = rect;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rect;
            components[components.IndexOf(old)] = rect;
            old.destroyed = true;
            transform = rect;
            return rect;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }

        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.components.OfType<T>());
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) Propagate(this);
        }

        internal static void Propagate(GameObject go)
        {
            if (go.activeInHierarchy) Activate(go);
            else Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.destroyed) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) mb.Enable();
            foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) mb.Disable(false);
            foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal override void DestroyNow()
        {
            foreach (var comp in components.ToArray())
                if (comp is MonoBehaviour mb) mb.Disable(true);
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var comp in components) comp.destroyed = true;
            transform.parentT?.children.Remove(transform);
            EngineLoop.objects.Remove(this);
            destroyed = true;
        }
    }
}
