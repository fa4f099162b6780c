/*
 * Core button that collects a click check and click actions from its own components in Awake,
 * sorts the actions by ascending Priority and runs them in that order on Clicked. A click is
 * ignored while the InterfaceLock event holds the button locked, while the component is disabled,
 * or when the found ICheckToClick refuses it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEcButtonBase : MonoBehaviour, IButton {

	
	
	private ICheckToClick _checkToClick;
	public bool IsCheckForClick = true;
	
	private List<IDoLogic> _doLogic= new List<IDoLogic>();
	public bool IsDoLogic = true;


	
	private bool _lisen;
	
	public bool IsLockable = true;
	private bool _isLocked;



	/// <summary>
	/// Ascending order, so an action with PriorityOrder 1 runs before one with 10.
	/// </summary>
	public static int SortByPriority(IDoLogic a, IDoLogic b) {return a.Priority < b.Priority ? -1 : a.Priority > b.Priority ? 1 : 0;}

	void Awake(){

		Init();
	}

	protected virtual void Init(){

		if (IsCheckForClick)
		{

			_checkToClick=this.As<ICheckToClick>(false);
			if (_checkToClick==null)
			{
			
				Debug.LogError ("Not Found implementation ICheckToClick "+gameObject);
				
			}


		}

		if (IsDoLogic)
		{
			_doLogic =this.AsMass<IDoLogic>(false);
		
			if (_doLogic==null)
			{
				
				Debug.LogError ("Not Found implementation IDoLogic "+gameObject);
				
			}
			else
			{
				
				_doLogic.Sort(SortByPriority);
			}
		}


		if (IsLockable)
		{
			// Records the subscription so Destroy removes only a listener that was added.
			_lisen=true;
			
			Messenger.AddListener<bool>(GameEvents.InterfaceLock.ToString(),Lock);
		}
	}
	
	void OnDestroy() {
		Destroy ();
	}

	protected virtual void Destroy(){
	
		if (_lisen)
		{
		
			Messenger.RemoveListener<bool>(GameEvents.InterfaceLock.ToString(),Lock);
				
		}
	
	}
	
	public void Clicked() {
		if (_isLocked)
		{
			return;
		}
		if (!this.enabled)
		{
			return;
		}

		// With no check component found, every click passes this step.
		if (_checkToClick != null && !_checkToClick.MayIClick()) {
			return ;
		}
		
		if (_doLogic!=null)
		{
			foreach (IDoLogic logic in _doLogic) {
				
				logic.DoLogic ();
				
			}
		}
		
	}
	
	public virtual void Lock(bool state){
		
		_isLocked=state;
		
	}

}
