// Stand-in for NGUI's NGUITools (NGUI UI library): helpers for adding children and components, turning
// objects on and off, and layers.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // A new empty child of parent, on the parent's layer, at the parent's origin.
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject();
        Attach(parent, go);
        return go;
    }

    // A copy of prefab as a child of parent, on the parent's layer, at the parent's origin.
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        if (prefab != null) go.name = prefab.name;
        Attach(parent, go);
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        var go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return;
        var t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        var comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }

    public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }

    public static bool GetActive(Behaviour mb) { return mb && mb.enabled && mb.gameObject.activeInHierarchy; }

    public static void SetActive(GameObject go, bool state)
    {
        if (go) go.SetActive(state);
    }

    // Every active component of type T.
    public static T[] FindActive<T>() where T : Component
    {
        var found = new List<T>();
        foreach (var comp in Object.FindObjectsOfType<T>())
        {
            var b = comp as Behaviour;
            if (comp.gameObject.activeInHierarchy && (b == null || b.enabled)) found.Add(comp);
        }
        return found.ToArray();
    }

    // Puts go and everything below it on the layer.
    public static void SetLayer(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;
        var t = go.transform;
        for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
    }

    // The object's path from the root, e.g. "Root/Panel/Label".
    public static string GetHierarchy(GameObject obj)
    {
        if (obj == null) return "";
        string path = obj.name;
        for (var t = obj.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    // The colour with alpha multiplied into red, green and blue.
    public static Color ApplyPMA(Color c)
    {
        if (c.a != 1f)
        {
            c.r *= c.a;
            c.g *= c.a;
            c.b *= c.a;
        }
        return c;
    }
}
