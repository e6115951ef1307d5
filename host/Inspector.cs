using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Sets the references a component's inspector holds in a scene: each unset object field
/// (public or [SerializeField]) gets a child named after the field, with the component the field's
/// type asks for (a GameObject gets a CanvasGroup, as the game's panels have), or the scene's object
/// named after a game component's type, where there is one. Unset lists become empty.
/// </summary>
public static class Inspector
{
    public static T Wire<T>(T component, int depth = 2) where T : Component
    {
        for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))))
            {
                object value = field.GetValue(component);
                if (value != null && (!(value is Object) || (Object)value))
                {
                    continue;
                }
                Type t = field.FieldType;
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    field.SetValue(component, (IList)Activator.CreateInstance(t));
                }
                else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                {
                    field.SetValue(component, Reference(component, field.Name, t, depth));
                }
            }
        }
        return component;
    }

    private static object Reference(Component owner, string name, Type type, int depth)
    {
        bool gameType = type.Assembly != typeof(Object).Assembly && type != typeof(GameObject);
        Component existing = gameType ? GameObject.Find(type.Name)?.GetComponent(type) : null;
        if (existing != null)
        {
            return existing;
        }
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(owner.transform);
        if (type == typeof(GameObject))
        {
            go.AddComponent<CanvasGroup>();
            return go;
        }
        Component added = go.GetComponent(type) ?? go.AddComponent(type);
        return gameType && depth > 0 ? Wire(added, depth - 1) : added;
    }
}
