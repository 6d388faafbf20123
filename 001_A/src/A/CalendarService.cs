/*
 * Builds a calendar-insert intent from a keyed item and starts it on YV.SB.G. The class is the
 * singleton registered for FVU. N forwards to AddToCalendar, which reads every field from the item
 * by key.
 */
using System;
using Android.Content;
using Pelvedor.IoC;

namespace A
{
    [Pelvedor.IoC.ServiceRegistration(typeof(FVU), RegistrationType.Singleton)]
    sealed class CalendarService : FVU
    {
        public CalendarService() { }
        public void N(SWI item)
        {
            AddToCalendar(item);
        }

        void AddToCalendar(SWI N)
        {
            // Without a value under this first key, nothing is started and the case is only
            // logged.
            if (string.IsNullOrEmpty(N[WEB.U(124902)]))
            {
                ZWI.IU(WEB.U(149522));
                return;
            }

            Intent intent = new Intent(WEB.U(149581))
                        .SetType(WEB.U(149634));

            if (!string.IsNullOrEmpty(N[WEB.U(124902)]))
                intent.PutExtra(WEB.U(83940), N[WEB.U(124902)]);

            if (!string.IsNullOrEmpty(N[WEB.U(149693)]) ||
                !string.IsNullOrEmpty(N[WEB.U(125085)]))
            {

                // Street comes first, then the separator, then the address. If only one of them is
                // present, it is used alone without a separator.
                string Address = N[WEB.U(149693)];
                string Streed = N[WEB.U(125085)];
                string Location = string.Empty;

                if (!HBU.I(Streed))
                    Location = Streed;

                if (!HBU.I(Address))
                {
                    if (Location != string.Empty)
                        Location += WEB.U(149716);

                    Location += Address;
                }
                intent.PutExtra(WEB.U(85085), Location);
            }

            // The end date is considered only when a start exists. If the end is missing or
            // DateTime.MinValue, the start is written again along with a boolean flag set to true,
            // instead of an end.
            DateTime? startDate = ZRI.anf(N[WEB.U(124925)]);
            if (startDate.HasValue && startDate.GetValueOrDefault() != DateTime.MinValue)
            {
                intent.PutExtra(WEB.U(149721), WDI.apq(startDate.Value).Time);
                DateTime? endDate = ZRI.anf(N[WEB.U(124999)]);
                if (endDate.HasValue && endDate.GetValueOrDefault() != DateTime.MinValue)
                {
                    intent.PutExtra(WEB.U(149740), WDI.apq(endDate.Value).Time);
                }
                else
                {
                    intent.PutExtra(WEB.U(149721), WDI.apq(startDate.Value).Time)
                        .PutExtra(WEB.U(149755), true);
                }
            }

            if (!string.IsNullOrEmpty(N[WEB.U(125045)]))
            {
                intent.PutExtra(WEB.U(149768), N[WEB.U(125045)]);
            }

            YV.SB.G.StartActivity(intent);
        }
    }
}
