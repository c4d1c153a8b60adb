/*
 * Delegate types for an action with no arguments and functions taking zero to two arguments.
 */
namespace Quaratia.Linq
{
    public delegate void AxAction();

    public delegate TResult AxFunc<TResult>();

    public delegate TResult AxFunc<T, TResult>(T arg);

    public delegate TResult AxFunc<T1, T2, TResult>(T1 arg1, T2 arg2);
}
