/*
 * Declares two methods, each taking an ApplicationItem and a bool and returning a bool.
 */
namespace A
{
    interface YSC
    {
        bool RTC(Pelvedor.ApplicationItem T, bool C);

        bool BCC(Pelvedor.ApplicationItem T, bool C);
    }
}
