/*
 * Generic contract exposing a read-write JH property that holds an REO request with the same type
 * argument.
 */
namespace A
{
    internal interface EIJ<T>
    {
        REO<T> JH
        {
            get;
            set;
        }
    }
}
