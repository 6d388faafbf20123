/*
 * Declares members over Pelvedor.Subscription, and Z is overloaded to also accept any object.
 */
namespace A
{
    internal interface QNC
    {
        void W(Pelvedor.Subscription T);
        void U(Pelvedor.Subscription T);
        bool Z(Pelvedor.Subscription T);

        bool Z(object T);

        void H();
        void Q();
    }
}
