// Stand-in for Unity's UnityEngine.Object: names, Unity's null semantics, Destroy, Instantiate and the object searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !x, yNull = !y;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return !this;
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                Engine.DestroyNow(obj);
            }
        }

        /// <summary>
        /// Unity only honours this for root GameObjects and warns otherwise, while this stub marks
        /// the root of whatever hierarchy the target sits in.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            // As in Unity, the array's element type is the type asked for, so it casts to that type's array.
            Object[] found = Engine.ActiveComponents().Where(type.IsInstanceOfType).ToArray();
            Object[] typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveComponents().OfType<T>().ToArray();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Clone(original, null);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return Activate(clone);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Activate(Clone(original, null));
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Activate(Clone(original, parent));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        private static Object Activate(Object clone)
        {
            GameObject go = clone as GameObject ?? (clone as Component)?.gameObject;
            if (go != null && go.activeInHierarchy)
            {
                Engine.ActivationChanged(go, true);
            }
            return clone;
        }

        // Unity copies the serialized state of the original and points references inside the copied
        // hierarchy at their copies; a clone starts inactive here and is activated by the caller.
        private static Object Clone(Object original, Transform parent)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                // MemberwiseClone makes a shallow copy, so reference fields, such as a Material's
                // dictionaries, are shared with the original, whereas Unity gives the copy state
                // of its own.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject cloneGo = CloneHierarchy(sourceGo, map);
            cloneGo.name = sourceGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields((Component)pair.Value, c, map);
                }
            }
            if (parent != null)
            {
                cloneGo.transform.AttachTo(parent, false);
            }
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.layer = source.layer;
            go.SetActiveQuietly(source.activeSelf);
            map[source] = go;
            Transform st = source.transform, ct = go.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            if (st is RectTransform srt)
            {
                ((RectTransform)ct).anchoredPosition = srt.anchoredPosition;
                ((RectTransform)ct).sizeDelta = srt.sizeDelta;
            }
            map[st] = ct;
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
            {
                CloneHierarchy(child.gameObject, map).transform.AttachTo(ct, false);
            }
            return go;
        }

        private static void CopyFields(Component target, Component source, Dictionary<Object, Object> map)
        {
            bool stubType = source.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = source.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // For stub types every instance field is copied, private ones included.
                    bool serialized = stubType || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly;
                    if (serialized)
                    {
                        // Only Objects, events, arrays and List<T> values are rebuilt by Remap, so
                        // a field holding a plain serializable class ends up shared between
                        // original and clone, where Unity would give the clone its own copy.
                        f.SetValue(target, Remap(f.GetValue(source), map));
                    }
                }
            }
            if (source is Behaviour b)
            {
                ((Behaviour)target).enabledFlag = b.enabledFlag;
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : value;
            }
            // Unity carries the event's persistent listeners over to the clone, whereas here each
            // clone gets an empty event.
            if (value is Events.UnityEventBase)
            {
                // Each copy gets an event of its own; listeners added at run time are not copied.
                return Activator.CreateInstance(value.GetType());
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
