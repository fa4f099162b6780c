/*
 * Base for UI windows that show and hide an NGUI panel by moving it and toggling its direct
 * children, rather than by disabling the object. Each window registers itself with WindowManager
 * in Awake and again on level load, and unregisters in OnDestroy. ActivateThis and DeactivateThis
 * hand opening and closing to the manager, while Activate and Deactivate do the panel work and
 * then call the Cutsom hooks. Subclasses hook in through Init (at the end of Awake),
 * ExtendedStart, CutsomActivate, CutsomDeActivate and Destroyed. The window's name comes from the
 * WindowName enum unless that is None, and it is written into the GameObject's name.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using SelriRex;
using UnityEngine;

public class SimpleWindow : MonoBehaviour
{
    public WindowNames WindowName;
    /// <summary>
    /// Setting the name renames the GameObject at once through NameReWrite.
    /// </summary>
    public string WindowNameString
    {
        get
        {
            return _windowNameString;
        }
        set
        {
            _windowNameString = value;
            NameReWrite();
        }
    }
    public bool IsActive;
    public int GroupID = 0;
    public int Priority = 1;
    public UIPanel PanelUI;

    /// <summary>
    /// The hidden panel goes back to this position; Awake records the panel's editor position only
    /// for windows that start inactive.
    /// </summary>
    public Vector3 DeactivatePostionInEditor;

    private string _windowNameString = string.Empty;
    /// <summary>
    /// When true, ChildrenSetView keeps the children active while the window is hidden, so hiding
    /// only moves the panel.
    /// </summary>
    public bool AlwaysEnable;

    protected virtual void OnEnable()
    {

    }

    protected virtual void OnDisable()
    {

    }


    void OnLevelWasLoaded()
    {
        WindowManager.instance.AddWindowToList(this);
    }

    public void DeactivateThis()
    {
        WindowManager.instance.CloseWindow(this);
    }

    public void ActivateThis(bool toStack = false)
    {
        WindowManager.instance.OpenWindow(this, toStack);
    }

    public void Activate()
    {
        ManagePanel(true);
        IsActive = true;
        CutsomActivate();
    }

    public void Deactivate()
    {
        // The guard keeps CutsomDeActivate from running for a window that is already hidden;
        // Activate has no such check and reruns CutsomActivate on each call.
        if (!IsActive)
        {
            return;
        }
        ManagePanel(false);
        IsActive = false;
        CutsomDeActivate();
    }

    void Start()
    {
        if (IsActive)
        {
            // Start runs after Awake, so the window is already registered when the manager is
            // asked to open it by name.
            WindowManager.instance.OpenWindow(WindowNameString, false);
        }

        ExtendedStart();
    }

    void Awake()
    {
        if (PanelUI == null)
        {
            PanelUI = gameObject.GetComponent<UIPanel>();
        }
        if (PanelUI == null)
        {
            Debug.LogError("We have not PanelUI");
            // Without a panel the window neither registers with the manager nor runs Init.
            return;
        }
        if (!IsActive)
        {
            DeactivatePostionInEditor = PanelUI.transform.localPosition;
        }
        
        NameReWrite();
        WindowManager.instance.AddWindowToList(this);

        Init();
    }

    public void NameReWrite()
    {
        // With WindowName set, the enum name wins over any string set earlier; with None, the
        // string is used as given.
        if (WindowName != WindowNames.None)
        {
            if (WindowNameString != WindowName.ToString())
            {
                // Assigning through the property calls NameReWrite again; on that pass the strings
                // match, so the recursion ends after one extra step.
                WindowNameString = WindowName.ToString();
            }
        }

        // Example: with WindowName None, WindowNameString "Promo" and GroupID 2, the object is
        // named "WINDOW Promo Group 2".
        gameObject.name = "WINDOW " + WindowNameString + " Group " + GroupID;
    }

    protected virtual void Init()
    {

    }

    protected virtual void ExtendedStart()
    {

    }

    void ManagePanel(bool newState)
    {

        // A shown panel sits at the local origin; a hidden one goes back to the recorded position.
        PanelUI.transform.localPosition = newState ? Vector3.zero : DeactivatePostionInEditor;
        ChildrenSetView(newState, PanelUI.gameObject);
    }
    
    public void ChildrenSetView(bool view, GameObject parent)
    {
        // Only direct children are toggled; deeper objects follow their parent's active state.
        for (var i = 0; i < parent.transform.childCount; i++)
        {
            GameObject childGameObject = parent.transform.GetChild(i).gameObject;

            if (childGameObject != null)
            {
                childGameObject.SetActive(view || AlwaysEnable);
            }
        }
    }


    protected virtual void CutsomDeActivate()
    {
        
    }

    protected virtual void CutsomActivate()
    {

    }

    void OnDestroy()
    {
        // The null check skips unregistering when no manager instance exists.
        if (WindowManager.instance != null)
        {
            WindowManager.instance.RemoveWindowFromList(this);
        }
        Destroyed();
    }

    protected virtual void Destroyed()
    {
    }
    #region override
    public override string ToString()
    {
        // Falls back to the enum name when no string name is set.
        return String.IsNullOrEmpty(WindowNameString) ? WindowName.ToString() : WindowNameString;
    }
    #endregion
}
