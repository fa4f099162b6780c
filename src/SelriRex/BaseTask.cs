/*
 * Holds the state that every task shares: its TaskState, an optional start Delay, a completion
 * callback and a NextTask to chain. TaskStarted resets the state, then either runs the task at
 * once or pauses it until a one-shot timer switches it to Running. TaskCompleted fires the
 * callback and queues NextTask with TaskManager unless the task was canceled. Subclasses supply
 * Tick.
 */
using System;
using System.Threading;

namespace SelriRex
{
	public abstract class BaseTask
	{
		public float Delay;
		public float ElapsedTime { get { return _elapsedTime; } }
		public BaseTask NextTask;
		public object UserInfo;
		public TaskState State = TaskState.NotRunning;
		public Action OnCompletionHandler;
		float _elapsedTime;
		Timer _delayTimer;

		protected BaseTask()
		{}

		public abstract void Tick();


		public virtual void ResetState()
		{
			_elapsedTime = 0.0f;
			State = TaskState.NotRunning;
		}

		public virtual void TaskStarted()
		{
			ResetState();
			if( Delay > 0.0f )
			{
				State = TaskState.Paused;
				// Delay is in seconds and the cast truncates: 0.25 s gives 250 ms, and 0.0004 s
				// gives 0 ms.
				var timerInMs = (int)(Delay * 1000.0f);
				// With Timeout.Infinite as the period the timer fires once, on a thread-pool
				// thread. Holding it in _delayTimer keeps it reachable until it fires.
				_delayTimer = new Timer( (obj) =>
				{
					lock( this )
					{
						State = TaskState.Running;
					}
				}, null, timerInMs, Timeout.Infinite );
			}
			else
			{
				State = TaskState.Running;
			}
		}
		
		
		public void TaskCompleted()
		{
			if( OnCompletionHandler != null )
				OnCompletionHandler();
			
			// A Canceled task still runs its completion handler but does not start NextTask.
			if( NextTask != null && State != TaskState.Canceled )
				TaskManager.Instance.AddTask( NextTask );
		}

		/// <summary>
		/// Cancels a task
		/// </summary>
		public void Cancel()
		{
			State = TaskState.Canceled;
		}
		
		/// <summary>
		/// Pauses a task
		/// </summary>
		public void Pause()
		{
			State = TaskState.Paused;
		}
		
		/// <summary>
		/// Sets the task running
		/// </summary>
		public void Unpause()
		{
			State = TaskState.Running;
		}
		
	}
}
