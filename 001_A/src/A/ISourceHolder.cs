/*
 * Describes an object that exposes a settable ServiceProvider as its source.
 */
namespace A
{
    internal interface ISourceHolder
    {
        Pelvedor.ServiceProvider Source { get; set; }
    }
}
