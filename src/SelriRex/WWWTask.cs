/*
 * Task that starts a WWW download when the task starts and completes once the request reports
 * done; callers read the result through Request.
 */
using UnityEngine;

namespace SelriRex
{
	public class WWWTask : BaseTask
	{
		public WWW Request;
		string _url;
		
		public WWWTask(string url)
		{
			_url = url;
		}
		
		public override void TaskStarted()
		{
			// The base call runs first and may leave the task Paused for its Delay, but the
			// request is created at once either way.
			base.TaskStarted();
			Debug.Log("WWW task start");
			Request = new WWW(_url);
		}
		
		public override void Tick()
		{
			if(Request == null)
			{
				// With no request, the task completes on its first Tick.
				this.State = TaskState.Complete;
				return;
			}
			
			if(Request.isDone)
				this.State = TaskState.Complete;
		}		
	}
}
