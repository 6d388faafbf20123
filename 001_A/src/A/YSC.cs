namespace A
{
    interface YSC
    {
        /// <summary>
        /// Both take a VYT and a bool flag.
        /// </summary>
        bool RTC(VYT T, bool C);

        bool BCC(VYT T, bool C);
    }
}
