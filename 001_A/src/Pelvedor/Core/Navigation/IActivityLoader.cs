/*
 * Public holder of an ActivityLoader; the property shares its type's name.
 */
namespace Pelvedor.Core.Navigation
{
    public interface IActivityLoader
    {
        ActivityLoader ActivityLoader { get; set; }
    }
}
