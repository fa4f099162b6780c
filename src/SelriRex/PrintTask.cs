/*
 * Test task that logs a counter on each Tick and completes on its second Tick.
 */
namespace SelriRex
{
	public class PrintTask : BaseTask
	{
		int _count = 0;
		public PrintTask()
		{}
		
		public override void Tick()
		{
			// The check runs before the increment: tick one logs 1, and tick two sees 1, marks
			// Complete and logs 2.
			if(_count == 1)
				this.State = TaskState.Complete;
			
			_count++;
			UnityEngine.Debug.Log("[PrintTask] count: " + _count);
		}		
	}
}
