using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace SelriRex
{
	/// <summary>
	/// Runs the tasks given to AddTask. A foreground task ticks once a frame in Update while Running; a
	/// BaseBackgroundTask ticks on a thread-pool thread. Either way TaskCompleted runs on the main thread, in the
	/// Update that finds the task Complete or Canceled. Made on first use when the scene holds none, and kept
	/// across scene loads.
	/// </summary>
	public class TaskManager : MonoBehaviour
	{
		static TaskManager _instance;
		readonly List<BaseTask> _tasks = new List<BaseTask>();
		readonly List<BaseTask> _finishedInBackground = new List<BaseTask>();

		public static TaskManager Instance
		{
			get
			{
				if (_instance == null)
				{
					new GameObject("TaskManager").AddComponent<TaskManager>();
				}
				return _instance;
			}
		}

		void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
				DontDestroyOnLoad(gameObject);
			}
			else if (_instance != this)
			{
				Destroy(gameObject);
			}
		}

		public void AddTask(BaseTask task)
		{
			task.TaskStarted();
			if (task is BaseBackgroundTask)
			{
				ThreadPool.QueueUserWorkItem(RunInBackground, task);
				return;
			}
			_tasks.Add(task);
		}

		void RunInBackground(object obj)
		{
			var task = (BaseTask)obj;
			while (true)
			{
				var state = StateOf(task);
				if (state == TaskState.Complete || state == TaskState.Canceled)
				{
					break;
				}
				// A task still Paused by its Delay waits for its timer.
				if (state != TaskState.Running)
				{
					Thread.Sleep(10);
					continue;
				}
				if (!SafeTick(task))
				{
					break;
				}
			}
			lock (_finishedInBackground)
			{
				_finishedInBackground.Add(task);
			}
		}

		void Update()
		{
			BaseTask[] finished;
			lock (_finishedInBackground)
			{
				finished = _finishedInBackground.ToArray();
				_finishedInBackground.Clear();
			}
			foreach (var task in finished)
			{
				task.TaskCompleted();
			}

			// A copy, because a completion handler may add tasks while the list is walked.
			foreach (var task in _tasks.ToArray())
			{
				if (StateOf(task) == TaskState.Running)
				{
					SafeTick(task);
				}
				var state = StateOf(task);
				if (state == TaskState.Complete || state == TaskState.Canceled)
				{
					_tasks.Remove(task);
					task.TaskCompleted();
				}
			}
		}

		static TaskState StateOf(BaseTask task)
		{
			lock (task)
			{
				return task.State;
			}
		}

		/// <summary>
		/// A task whose Tick throws is logged and canceled, so it cannot stop the others.
		/// </summary>
		static bool SafeTick(BaseTask task)
		{
			try
			{
				task.Tick();
				return true;
			}
			catch (Exception e)
			{
				Debug.LogError("[TaskManager] " + task.GetType().Name + " failed: " + e);
				task.Cancel();
				return false;
			}
		}
	}
}
