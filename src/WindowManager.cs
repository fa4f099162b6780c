/*
 * Keeps a list of SimpleWindows and finds them by their WindowNameString, skipping entries whose
 * objects were destroyed. The WindowNames overloads pass the enum's name to the string overloads.
 * Windows open singly or close singly or by GroupID. Opening a window without toStack first closes
 * the other active windows of its group. LoadSceneAsync runs a coroutine that sends loading
 * progress through the Messenger while Unity loads the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Registry of the scene's SimpleWindows by name and group: opens and closes them, and loads
/// scenes behind the loading window.
/// </summary>
public class WindowManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null before any WindowManager wakes and again after that one is
    /// destroyed; a later Awake replaces it.
    /// </summary>
    public static WindowManager instance;

    private readonly List<SimpleWindow> _windows = new List<SimpleWindow>();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        // The check keeps a destroyed older manager from clearing a newer one that has already
        // taken its place.
        if (instance == this) instance = null;
    }

    public void AddWindowToList(SimpleWindow window)
    {
        // Destroyed Unity objects compare equal to null, so this prunes them; the Contains check
        // keeps one window from being listed twice.
        _windows.RemoveAll(w => w == null);
        if (!_windows.Contains(window)) _windows.Add(window);
    }

    public void RemoveWindowFromList(SimpleWindow window)
    {
        _windows.Remove(window);
    }

    public void DeleteWindowFromList(string windowName)
    {
        // Removes every window with that name, not just the first, along with any destroyed
        // entries.
        _windows.RemoveAll(w => w == null || w.WindowNameString == windowName);
    }

    public SimpleWindow GetWindowByName(WindowNames windowName)
    {
        return GetWindowByName(windowName.ToString());
    }

    public SimpleWindow GetWindowByName(string windowName)
    {
        // If two windows share a name, the first one added wins.
        return _windows.Find(w => w != null && w.WindowNameString == windowName);
    }

    public void OpenWindow(WindowNames windowName, bool toStack = true)
    {
        OpenWindow(windowName.ToString(), toStack);
    }

    public void OpenWindow(string windowName, bool toStack = true)
    {
        var window = GetWindowByName(windowName);
        if (window == null)
        {
            Debug.LogWarning("No window " + windowName);
            return;
        }
        OpenWindow(window, toStack);
    }

    /// <summary>
    /// Without toStack the other open windows of the same group close first; with it the window
    /// opens over them.
    /// </summary>
    public void OpenWindow(SimpleWindow window, bool toStack)
    {
        if (!toStack)
        {
            // Walks a copy, so the loop stays valid even if the list changes during a Deactivate.
            foreach (var w in _windows.ToArray())
                if (w != null && w != window && w.GroupID == window.GroupID && w.IsActive) w.Deactivate();
        }
        window.Activate();
    }

    public void CloseWindow(WindowNames windowName)
    {
        CloseWindow(windowName.ToString());
    }

    public void CloseWindow(string windowName)
    {
        var window = GetWindowByName(windowName);
        if (window != null) CloseWindow(window);
    }

    public void CloseWindow(SimpleWindow window)
    {
        window.Deactivate();
    }

    public void CloseGroup(int groupId)
    {
        foreach (var w in _windows.ToArray())
            if (w != null && w.GroupID == groupId) w.Deactivate();
    }

    public void LoadSceneAsync(SceneNames sceneName, float delay = 0f)
    {
        StartCoroutine(LoadScene(sceneName.ToString(), delay));
    }

    /// <summary>
    /// Waits the delay, then loads the scene, broadcasting its progress to the loading windows.
    /// </summary>
    private IEnumerator LoadScene(string sceneName, float delay)
    {
        Messenger.Broadcast(TormenexEvents.LoadingSceneProgress.ToString(), 0f);
        // Zero goes out before the wait, so listeners learn at once that a load has begun.
        if (delay > 0) yield return new WaitForSeconds(delay);
        var operation = SceneManager.LoadSceneAsync(sceneName);
        while (!operation.isDone)
        {
            // This is sent once per frame while loading. The frame on which isDone turns true
            // leaves the loop without sending, so the last value listeners get is the one from the
            // frame before.
            Messenger.Broadcast(TormenexEvents.LoadingSceneProgress.ToString(), operation.progress);
            yield return null;
        }
    }
}
