using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Type-less event trigger that works with the specified delegate.
/// </summary>

public class UIEventTriggerEc : MonoBehaviour, IDoLogic
{
	/// <summary>
	/// Current event that's being processed.
	/// </summary>

	static public UIEventTriggerEc Current;

	/// <summary>
	/// Notification triggered when the 'OnClick' message is received.
	/// </summary>

	public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>
    /// Returned through Priority. The settable property writes back to this field.
    /// </summary>
    public int PriorityOrder = 10;
	
	/// <summary>
	/// Whether the collider is enabled and the widget can be interacted with.
	/// </summary>

	public bool isColliderEnabled
	{
		get
		{
			// A 3D collider takes precedence. With no collider at all, the trigger counts as
			// disabled.
			Collider c = GetComponent<Collider>();
			if (c != null) return c.enabled;
			Collider2D b = GetComponent<Collider2D>();
			return (b != null && b.enabled);
		}
	}
	
    public void DoLogic()
	{
		// Current guards against re-entry. A trigger fired while another is executing is ignored.
		if (Current != null || !isColliderEnabled) return;
		Current = this;
		EventDelegate.Execute(onClick);
		// Current is cleared afterwards, so it is non-null only during Execute.
		Current = null;
	}

    public int Priority
    {
        get
        {
            return PriorityOrder;
        }
        set
        {
            PriorityOrder = value;
        }
    }
}
