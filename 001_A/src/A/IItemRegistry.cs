/*
 * Registry of ZMN items with membership checks, clearing and NotifyAll; IsRegistered also accepts
 * any object.
 */
namespace A
{
    internal interface IItemRegistry
    {
        void Register(ZMN item);
        void Unregister(ZMN item);
        bool IsRegistered(ZMN item);
        bool IsRegistered(object item);
        void Clear();
        void NotifyAll();
    }
}
