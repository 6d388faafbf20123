/*
 * Builds an intent from the fields of a FOL record and starts it through the context held by
 * JM.EN.Y; the intent's action and MIME type come from OJK.N lookups. Q hands the record straight
 * to SendToBackground. SendToBackground fills recipient, copy, time and text extras in that order.
 * The JNN attribute ties the class to CMN with singleton registration.
 */
using System;

using Android.Content;
using Pelvedor.IoC;

namespace A
{
    [JNN(typeof(CMN), RegistrationType.Singleton, null)]
    internal sealed class SAN : CMN
    {
        public SAN()
            : base()
        {
        }

        #region connector functions

        public void Q(FOL s)
        {
            SendToBackground(s);
        }

        #endregion

        #region private methods

        // see https://developer.android.com/guide/components/intents-common.html#Email
        private void SendToBackground(FOL email)
        {
            // Without the 202435 field, only a YK.QL log is written and no activity is started.
            if (string.IsNullOrEmpty(email[OJK.N(202435)]))
            {
                YK.QL(OJK.N(202458));
                return;
            }

            Intent emailIntent = new Intent(OJK.N(202517));
            emailIntent.SetType(OJK.N(202570));
            if (!string.IsNullOrEmpty(email[OJK.N(202435)]))
            {
                emailIntent.PutExtra(OJK.N(16336), email[OJK.N(202435)]);
            }

            if (!string.IsNullOrEmpty(email[OJK.N(202629)]) || !string.IsNullOrEmpty(email[OJK.N(202652)]))
            {
                string cc = email[OJK.N(202629)];
                string bcc = email[OJK.N(202652)];
                // bcc comes first, then the OJK.N(202671) separator, then cc, all in one extra.
                // With bcc "a" and cc "b", the value is "a", the separator, then "b". When WG.T
                // rejects one of them, only the other is used.
                string bccAndCC = string.Empty;
                if (!WG.T(bcc))
                {
                    bccAndCC = bcc;
                }
                if (!WG.T(cc))
                {
                    if (bccAndCC != string.Empty)
                    {
                        bccAndCC += OJK.N(202671);
                    }
                    bccAndCC += cc;
                }
                emailIntent.PutExtra(OJK.N(17463), bccAndCC);
            }

            #region Date/time machine

            var eventDateTime = BN.aex(email[OJK.N(202676)]);
            // The event extras are added only when BN.aex yields a start other than null or
            // DateTime.MinValue. Without a usable end time, the start is written again and a true
            // flag is put under 202753.
            if (eventDateTime != null && eventDateTime != DateTime.MinValue)
            {
                // add extra keys for event info
                emailIntent.PutExtra(OJK.N(202707), NDL.aov(eventDateTime.Value).Time);

                var endDateTime = BN.aex(email[OJK.N(202726)]);

                if (endDateTime != null && endDateTime != DateTime.MinValue)
                {
                    emailIntent.PutExtra(OJK.N(190308), NDL.aov(endDateTime.Value).Time);
                }
                else
                {
                    emailIntent.PutExtra(OJK.N(202707), NDL.aov(eventDateTime.Value).Time);
                    emailIntent.PutExtra(OJK.N(202753), true);
                }
            }
            #endregion

            if (!string.IsNullOrEmpty(email[OJK.N(202766)]))
            {
                emailIntent.PutExtra(OJK.N(202795), email[OJK.N(202766)]);
            }
            ((Context)JM.EN.Y).StartActivity(emailIntent);
        }

        #endregion
    }
}
