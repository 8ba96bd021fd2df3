// Stand-in for UnityEngine.Object (Unity engine): names, destruction at the end of the frame, a destroyed
// object equal to null and false, and Instantiate copying a whole hierarchy with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool IsDestroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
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
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the bare name, whereas Unity's ToString adds the type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsDestroyed;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                Engine.ScheduleDestroy(obj, Time.time + t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            IsDestroyed = true;
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                // An object that is neither a GameObject nor a component is copied shallowly, so
                // its reference fields are shared with the original. Unity copies it through
                // serialization.
                var copy = (Object) original.MemberwiseClone();
                copy.IsDestroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneHierarchy(go, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            clone.name = go.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            clone.RefreshActivation();
            return (Object) map[original];
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T) Instantiate((Object) original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T) Instantiate((Object) original, parent);
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var clone = new GameObject(source.name, true);
            clone.ActiveSelfFlag = source.activeSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localRotation = source.transform.localRotation;
            clone.transform.localScale = source.transform.localScale;
            foreach (var component in source.Components)
            {
                if (component is Transform)
                {
                    continue;
                }
                var copy = (Component) Activator.CreateInstance(component.GetType(), true);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour) copy).EnabledFlag = behaviour.EnabledFlag;
                }
                clone.Attach(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (var type = source.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map));
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.GetCustomAttribute<NonSerializedAttribute>() != null || field.IsInitOnly || field.IsLiteral || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null))
            {
                return false;
            }
            var type = field.FieldType;
            return !typeof(Delegate).IsAssignableFrom(type) && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>));
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object)
            {
                return map.TryGetValue(value, out var mapped) ? mapped : value;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList) Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (value.GetType().IsClass && (value.GetType().Attributes & TypeAttributes.Serializable) != 0)
            {
                var copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map);
                return copy;
            }
            // A value of any other type that is not marked Serializable is shared by reference
            // with the original. Unity does not serialize such a field, so a Unity clone keeps the
            // value its constructor gives.
            return value;
        }
    }
}
