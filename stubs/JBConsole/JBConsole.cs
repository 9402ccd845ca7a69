// Stand-in for the JBConsole Unity plug-in (an in-game debug console): it keeps the menu tree and
// the visibility flag; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class JBConsole : MonoBehaviour
{
    public static JBConsole instance { get; private set; }

    public event Action OnVisiblityChanged;

    public readonly JBConsoleMenu Menu = new JBConsoleMenu();

    private bool visible = true;

    public bool Visible
    {
        get { return visible; }
        set
        {
            if (visible != value)
            {
                visible = value;
                if (OnVisiblityChanged != null)
                {
                    OnVisiblityChanged();
                }
            }
        }
    }

    public static JBConsole Start(bool persistent)
    {
        if (!instance)
        {
            var go = new GameObject("JBConsole");
            if (persistent)
            {
                DontDestroyOnLoad(go);
            }
            instance = go.AddComponent<JBConsole>();
        }
        return instance;
    }

    /// <summary>
    /// Path parts are separated by '/'; the last part is the entry that runs the callback.
    /// </summary>
    public static void AddMenu(string path, Action callback)
    {
        if (instance)
        {
            instance.Menu.Add(path, callback);
        }
    }
}

public class JBConsoleMenu
{
    private readonly JBConsoleMenuNode root = new JBConsoleMenuNode("Menu");

    public void Add(string path, Action callback)
    {
        var node = root;
        var parts = path.Split('/');
        for (int i = 0; i < parts.Length; i++)
        {
            var child = node.Children.Find(c => c.Name == parts[i]);
            if (child == null)
            {
                child = new JBConsoleMenuNode(parts[i]);
                node.Children.Add(child);
            }
            node = child;
        }
        // The callback is only stored; with nothing drawn, no entry is ever picked, so it never
        // runs, unlike the plug-in's menu.
        node.Callback = callback;
    }
}

public class JBConsoleMenuNode
{
    public string Name;
    public Action Callback;
    public List<JBConsoleMenuNode> Children = new List<JBConsoleMenuNode>();

    public JBConsoleMenuNode(string name)
    {
        Name = name;
    }
}
