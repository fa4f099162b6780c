/*
 * Test task that sleeps one second on its first Tick, logs whether the calling thread is a
 * background thread, and then completes.
 */
using System.Threading;

namespace SelriRex
{
	public class PrintInBackgroundTask : BaseBackgroundTask
	{
		int _count = 0;
		public PrintInBackgroundTask()
		{}
		
		public override void Tick()
		{
			Thread.Sleep(1000);
			UnityEngine.Debug.Log("[PrintInBackground] thread is bg? " + Thread.CurrentThread.IsBackground);
			this.State = TaskState.Complete;
		}
	}
}
