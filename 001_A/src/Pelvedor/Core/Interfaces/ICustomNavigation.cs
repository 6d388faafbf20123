/*
 * Lets a type push or pop an ApplicationItem, with or without animation, and return a bool.
 */
namespace Pelvedor.Core.Interfaces
{
    internal interface ICustomNavigation
    {
        bool PopChild(ApplicationItem item, bool animated);

        bool NavigateToChild(ApplicationItem item, bool animated);
    }
}
