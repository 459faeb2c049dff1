/*
 * Declares Action delegates that return nothing and Func delegates whose last type parameter is
 * the result, inside the System namespace, taking up to four arguments.
 */
namespace System
{
    public delegate void Action();
    public delegate void Action<T, U>(T arg1, U arg2);
    public delegate void Action<T, U, V>(T arg1, U arg2, V arg3);
    public delegate void Action<T, U, V, W>(T arg1, U arg2, V arg3, W arg4);
    public delegate T Func<T>();
    public delegate U Func<T, U>(T arg1);
    public delegate V Func<T, U, V>(T arg1, U arg2);
    public delegate W Func<T, U, V, W>(T arg1, U arg2, V arg3);
    /// <summary>
    /// The four argument types take T, U, V and W, so the result type parameter is named T4.
    /// </summary>
    public delegate T4 Func<T, U, V, W, T4>(T arg1, U arg2, V arg3, W arg4);
}
