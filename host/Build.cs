/*
 * What a scene file holds, made by code: plain objects, UI objects, prefabs, and the fields an
 * Inspector would set (private [SerializeField] ones included).
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds by code what a scene file would carry: plain and UI objects, their components, prefab
/// marks and Inspector-set fields. Obj and Ui create an object and optionally parent it, and their
/// generic forms add one component on top. Text, Image and Button build on Ui. A button is an Image
/// that also gets a Button, a UIButtonSound, an optional click listener and an optional caption
/// child. Field writes a field by reflection, and Prefab passes the object to Engine.Prefab and
/// returns the same component so calls can chain.
/// </summary>
static class Build
{
    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        // Unity's bool test on Object; with no parent the object stays a scene root. SetParent
        // with false keeps local values rather than world position.
        if (parent)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static T Obj<T>(string name, Transform parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static RectTransform Ui(string name, Transform parent, float width = 200, float height = 100)
    {
        // Passing typeof(RectTransform) to the constructor makes the transform a RectTransform,
        // which GetComponent then returns.
        RectTransform rt = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
        if (parent)
            rt.SetParent(parent, false);
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    public static T Ui<T>(string name, Transform parent, float width = 200, float height = 100) where T : Component
    {
        return Ui(name, parent, width, height).gameObject.AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text label = Ui<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Image Image(string name, Transform parent)
    {
        Image image = Ui<Image>(name, parent);
        image.sprite = new Sprite();
        return image;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick, string caption = null)
    {
        Button button = Image(name, parent).gameObject.AddComponent<Button>();
        // Every button built here carries a UIButtonSound.
        button.gameObject.AddComponent<UIButtonSound>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        if (caption != null)
            Text(name + "Text", button.transform, caption);
        return button;
    }

    /// <summary>A UI object with a ScrollRect whose content is a child object.</summary>
    public static ScrollRect Scroll(string name, Transform parent)
    {
        ScrollRect scroll = Ui<ScrollRect>(name, parent, 1000, 300);
        // The content is a child of the same 1000 by 300 size as the scroll view.
        scroll.content = Ui(name + "Content", scroll.transform, 1000, 300);
        return scroll;
    }

    /// <summary>Sets a field as the Inspector does, private serialized ones included.</summary>
    public static void Field(object target, string name, object value)
    {
        System.Type type = target.GetType();
        FieldInfo field = null;
        // Climbs from the runtime type to its base types, since GetField does not return private
        // fields declared in a base class. If no type has the field, field stays null and SetValue
        // throws.
        while (field == null && type != null)
        {
            field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            type = type.BaseType;
        }
        field.SetValue(target, value);
    }

    public static T Prefab<T>(T component) where T : Component
    {
        Engine.Prefab(component.gameObject);
        return component;
    }
}
