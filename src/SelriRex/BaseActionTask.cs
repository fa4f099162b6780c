/*
 * Wraps a Func<bool> as a task that calls the action on each Tick and completes the first time it
 * returns false. CreateAndStartTask builds such a task, attaches an optional completion handler
 * and registers it with TaskManager.Instance.
 */
using UnityEngine;
using System;

namespace SelriRex
{
	public class BaseActionTask : BaseTask
	{
		Func<bool> _action;
		
		public BaseActionTask( Func<bool> action )
		{
			_action = action;
		}
		
		public static BaseActionTask CreateAndStartTask( Func<bool> action )
		{
			return CreateAndStartTask( action, null );
		}
		
		
		public static BaseActionTask CreateAndStartTask( Func<bool> action, Action completionHandler )
		{
			var task = new BaseActionTask(action);
			// The one-argument overload passes null here, leaving no handler; TaskCompleted checks
			// for null before calling it.
			task.OnCompletionHandler = completionHandler;
			TaskManager.Instance.AddTask(task);
			
			return task;
		}
		
		
		public override void Tick()
		{
			// A true result keeps the task in its current state, so the action runs again on the
			// next Tick.
			if( !_action() )
				State = TaskState.Complete;
		}
	}
}
