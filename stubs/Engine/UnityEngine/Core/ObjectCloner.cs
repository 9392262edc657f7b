// Stand-in for Unity's Instantiate: copies a GameObject with its children and components (serialized fields as
// Unity's serializer sees them, references inside the copy pointing at the copy), or a ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class ObjectCloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) EngineLoop.Register(so);
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject clone;
            EngineLoop.suspendLifecycle++;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map, 0);
                clone.name = source.name + "(Clone)";
                Transform t = clone.transform;
                if (parent != null) t.SetParent(parent, worldPositionStays);
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            finally
            {
                EngineLoop.suspendLifecycle--;
            }
            EngineLoop.ActivateHierarchy(clone);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            Transform sourceTransform = source.transform;
            var transform = (Transform)Activator.CreateInstance(sourceTransform.GetType(), true);
            var clone = new GameObject(source.name, transform);
            map[source] = clone;
            map[sourceTransform] = transform;
            CopyFields(sourceTransform, transform, map, 0);
            clone.layer = source.layer;
            clone.tag = source.tag;
            if (!source.activeSelf) clone.SetActive(false);
            foreach (Component c in source.components)
            {
                if (c is Transform || !c) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in sourceTransform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map);
                childClone.transform.parentTransform = transform;
                transform.children.Add(childClone.transform);
            }
            return clone;
        }

        static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (field.DeclaringType.Assembly == typeof(ObjectCloner).Assembly) return !field.IsInitOnly;
            return !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo field in Fields(source.GetType()))
            {
                object value = field.GetValue(source);
                if (TryCopyValue(value, field.FieldType, map, depth, out object copy)) field.SetValue(target, copy);
            }
        }

        /// <summary>Copies a field's value the way Unity's serializer would; false where Unity would not keep it.</summary>
        static bool TryCopyValue(object value, Type type, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = value;
            // A null field stays null in the copy; Unity's serializer has no null for
            // [Serializable] class fields and gives the copy a fresh instance there.
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
            if (value is Object obj)
            {
                copy = map.TryGetValue(obj, out object mapped) ? mapped : obj;
                return true;
            }
            if (value is Delegate || depth > 10) return false;
            if (value is Array array)
            {
                Type element = type.GetElementType() ?? typeof(object);
                var result = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopyValue(array.GetValue(i), element, map, depth + 1, out object item)) result.SetValue(item, i);
                copy = result;
                return true;
            }
            Type valueType = value.GetType();
            if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = valueType.GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(valueType);
                foreach (object item in (IList)value)
                    result.Add(TryCopyValue(item, element, map, depth + 1, out object itemCopy) ? itemCopy : null);
                copy = result;
                return true;
            }
            if (valueType.IsValueType && valueType.Assembly == typeof(ObjectCloner).Assembly) return true;
            if (valueType.Namespace != null && valueType.Namespace.StartsWith("System")) return valueType.IsValueType;
            if (!valueType.IsDefined(typeof(SerializableAttribute), false)) return false;
            // The copy takes the value's runtime type; Unity serializes such a field by its
            // declared type, so a derived instance there comes out as the base type.
            object instance = Activator.CreateInstance(valueType, true);
            CopyFields(value, instance, map, depth + 1);
            copy = instance;
            return true;
        }
    }
}
