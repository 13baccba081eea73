using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens windows from their prefabs, keeps the open ones (the latest is current_window) and shows a
/// queued list of windows one after another.
/// </summary>
public static class WindowManager
{
    static List<WindowData> open_windows = new List<WindowData>();
    static List<WindowData> show_list = new List<WindowData>();
    static bool list_showing;
    static System.Action on_list_closed;

    public static WindowData current_window
    {
        get { return open_windows.Count > 0 ? open_windows[open_windows.Count - 1] : null; }
    }

    /// <summary>
    /// Queued windows, counting the one the list is showing now.
    /// </summary>
    public static int WindowsCountInList
    {
        get { return show_list.Count + (list_showing ? 1 : 0); }
    }

    public static WindowData show_window(EGameWindow type, object init_params, System.Action<WindowData> on_close)
    {
        GameObject prefab = Resources.Load<GameObject>(type.ToString());
        if (prefab == null)
        {
            Debug.LogError("No window prefab " + type);
            return null;
        }

        GameObject go = Object.Instantiate(prefab);
        go.SetActive(true);

        WindowData data = new WindowData();
        data.type = type;
        data.init_params = init_params;
        data.windowBase = go.GetComponent<WindowBase>();
        open_windows.Add(data);

        data.windowBase.windowData = data;
        data.windowBase.OnWindowCloseAction = on_close;
        data.windowBase.Init(init_params);
        data.windowBase.show();
        return data;
    }

    public static void add_window_to_show_list(EGameWindow type, object init_params = null)
    {
        WindowData queued = new WindowData();
        queued.type = type;
        queued.init_params = init_params;
        show_list.Add(queued);
    }

    /// <summary>
    /// Shows the queued windows one after another, then calls on_all_closed. While the list is
    /// showing, a new call only replaces the callback.
    /// </summary>
    public static void show_windows_list(System.Action on_all_closed)
    {
        on_list_closed = on_all_closed;
        if (!list_showing)
            show_next_in_list();
    }

    static void show_next_in_list()
    {
        while (show_list.Count > 0)
        {
            WindowData next = show_list[0];
            show_list.RemoveAt(0);
            list_showing = true;
            if (show_window(next.type, next.init_params, on_list_window_closed) != null)
                return;
        }

        list_showing = false;
        System.Action callback = on_list_closed;
        on_list_closed = null;
        if (callback != null)
            callback();
    }

    static void on_list_window_closed(WindowData data)
    {
        show_next_in_list();
    }

    public static void OnWindowClose(WindowBase window)
    {
        open_windows.RemoveAll(data => ReferenceEquals(data.windowBase, window));
    }

    /// <summary>
    /// Forgets every open and queued window (the scene that held them is gone).
    /// </summary>
    public static void Reset()
    {
        open_windows.Clear();
        show_list.Clear();
        list_showing = false;
        on_list_closed = null;
    }
}
