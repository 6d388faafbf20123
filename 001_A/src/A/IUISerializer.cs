/*
 * Declares serialization of a Style.
 */
using Pelvedor;
namespace A
{
    interface IUISerializer
    {
        void Serialize(Style style);
    }
}
