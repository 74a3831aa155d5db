// Stand-in for Unity's object model (Object, GameObject, Component, Transform, MonoBehaviour):
// names, active state, components, a 2D transform hierarchy, Instantiate and Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class Object
    {
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal Object CloneShallow() { return (Object)MemberwiseClone(); }

        /// <summary>Copies the object with its components and children, at the given world position.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied here: any other original fails this cast, where
            // Unity also clones a component's object and returns the copied component. The
            // rotation argument is ignored and the copy's z angle is set to zero.
            GameObject copy = ((GameObject)(Object)original).CloneTree(null);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localEulerAngles = Vector3.zero;
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj)
        {
            // Destruction takes effect during this call: the object leaves the scene list and the
            // frame loop at once, where Unity waits until the end of the current frame.
            GameObject go = obj as GameObject;
            if (go != null)
            {
                go.transform.parent = null;
                go.DestroyTree();
            }
            else if (obj is Component)
            {
                ((Component)obj).gameObject.RemoveComponent((Component)obj);
            }
        }

        /// <summary>Components of type T in the scene, in the order they were added.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in GameObject.all)
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is T) found.Add((T)c);
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        bool destroyed;
        public int layer;

        public GameObject() : this("New Game Object") { }

        /// <summary>A RectTransform among the types replaces the plain Transform, as in Unity.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
            AddComponentTo(rect ? new RectTransform() : new Transform());
            foreach (Type t in types)
            {
                if (t != typeof(RectTransform)) AddComponentTo((Component)Activator.CreateInstance(t));
            }
            all.Add(this);
        }

        /// <summary>A copy's shell: Instantiate fills in its components.</summary>
        GameObject(bool copy) { }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return active && !destroyed && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponentTo(new T());
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        Component AddComponentTo(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) FrameLoop.Register(mb);
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            components.Remove(c);
            if (c is MonoBehaviour) FrameLoop.Unregister((MonoBehaviour)c);
        }

        internal GameObject CloneTree(Transform parent)
        {
            GameObject copy = new GameObject(true);
            copy.name = name;
            copy.active = active;
            copy.layer = layer;
            foreach (Component c in components)
            {
                // MemberwiseClone is shallow, so reference fields of the copied component still
                // point at the original's objects unless its Cloned override replaces them, where
                // Unity copies serialized lists and points references into the cloned hierarchy.
                Component cc = (Component)c.CloneShallow();
                cc.gameObject = copy;
                cc.Cloned();
                copy.components.Add(cc);
            }
            all.Add(copy);
            if (parent != null) copy.transform.AttachTo(parent);
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(copy.transform);
            }
            foreach (Component c in copy.components)
            {
                if (c is MonoBehaviour) FrameLoop.Register((MonoBehaviour)c);
            }
            return copy;
        }

        internal void DestroyTree()
        {
            destroyed = true;
            all.Remove(this);
            foreach (Component c in components)
            {
                if (c is MonoBehaviour) FrameLoop.Unregister((MonoBehaviour)c);
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        /// <summary>Called on the copy that Instantiate makes, to part it from the original.</summary>
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Scripts: FrameLoop sends them Awake, Start, FixedUpdate and Update by name, private or
    /// public, and runs their Invoke calls and coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { FrameLoop.AddInvoke(this, methodName, time); }

        public void CancelInvoke(string methodName) { FrameLoop.CancelInvoke(this, methodName); }
    }

    /// <summary>
    /// Position, scale and rotation about z, relative to the parent: a child's world position turns
    /// and scales with its parent.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        float angle;

        public Vector3 localEulerAngles
        {
            get { return new Vector3(0, 0, angle); }
            set { angle = value.z; }
        }

        /// <summary>Setting the parent keeps the world position, as SetParent does.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = null;
            if (newParent != null) AttachTo(newParent);
            position = world;
        }

        public Transform GetChild(int index) { return children[index]; }

        internal void AttachTo(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }

        internal override void Cloned()
        {
            parentTransform = null;
            children = new List<Transform>();
        }

        internal float lossyScale
        {
            get
            {
                float s = Math.Max(Math.Abs(localScale.x), Math.Abs(localScale.y));
                return parentTransform == null ? s : s * parentTransform.lossyScale;
            }
        }

        Vector3 TransformPoint(Vector3 p)
        {
            float sx = p.x * localScale.x, sy = p.y * localScale.y;
            double a = angle * Math.PI / 180;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            Vector3 v = new Vector3(sx * cos - sy * sin + localPosition.x, sx * sin + sy * cos + localPosition.y, p.z + localPosition.z);
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 v = (parentTransform == null ? w : parentTransform.InverseTransformPoint(w)) - localPosition;
            double a = -angle * Math.PI / 180;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            float rx = v.x * cos - v.y * sin, ry = v.x * sin + v.y * cos;
            return new Vector3(localScale.x == 0 ? 0 : rx / localScale.x, localScale.y == 0 ? 0 : ry / localScale.y, v.z);
        }
    }
}
