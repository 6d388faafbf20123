/*
 * Declares a proxy that executes a command given as a PropertyBag.
 */
namespace A
{
    interface ICommandProxy
    {
        void Execute(Pelvedor.PropertyBag command);
    }
}
