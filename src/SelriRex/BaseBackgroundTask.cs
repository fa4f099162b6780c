/*
 * Abstract BaseTask subclass with no members of its own; PrintInBackgroundTask derives from it.
 */
namespace SelriRex
{
	public abstract class BaseBackgroundTask : BaseTask
	{
		protected BaseBackgroundTask()
		{}
	}
}
