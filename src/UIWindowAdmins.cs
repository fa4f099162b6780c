using UnityEngine;

/// <summary>
/// Admin window whose activate and deactivate overrides only call the base versions.
/// </summary>
public class UIWindowAdmins : SimpleWindow
{
	public UIWindowAdmins () {}
	
	protected override void CutsomActivate()
	{
	    base.CutsomActivate();
	}

	protected override void CutsomDeActivate()
	{
        base.CutsomDeActivate();
	}

}
