/*
 * Delegate that calls a method on a target of type T with variable arguments and returns TResult.
 */
namespace Newtonsoft.Json.Utilities
{
    internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
