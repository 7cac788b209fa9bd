/*
 * One operation's contract: it maps a request of type T to a result of type R.
 */
namespace Framework.Interfaces
{
    public interface IOperationsBase<T, R>
    {
        R ExecuteOperation(T request);
    }
}
