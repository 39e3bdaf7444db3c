// Stand-in for Unity's UnityEngine.Component: a part of a GameObject, with the GetComponent family.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(System.Type type) => gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);

        internal virtual void ResetState() { }

        /// <summary>
        /// Destroying a Transform is silently ignored here, whereas Unity logs an error, because a
        /// Transform can go only with its GameObject.
        /// </summary>
        internal override void DestroyNow()
        {
            if (this is Transform) return;
            if (this is MonoBehaviour mb) mb.Disable(true);
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }
}
