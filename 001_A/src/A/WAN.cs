/*
 * Implements EMN. The title-and-location overloads fill in GMN.T as the start and 2000 as the
 * duration, and the four-argument overload hands the title and location to NS.Q. The overload with
 * a callback passes the XML input, the XSLT template, its args and the callback to J on the
 * resolved LXN, with false as the last argument.
 */
using System;

using Pelvedor;
using Pelvedor.IoC;

namespace A
{
    [JNN(typeof(EMN), RegistrationType.Singleton, null)]
    [BK(AllMembers = true)]
    internal sealed class WAN : EMN
    {
        public WAN()
            : base()
        {
        }

        #region Event Delegates

        public void Q(string eventTitle, string location) { this.Q(eventTitle, location, GMN.T); }

        public void Q(string eventTitle, string location, GMN start) { this.Q(eventTitle, location, start, 2000); }

        public void Q(string eventTitle, string location, int durationSeconds) { this.Q(eventTitle, location, GMN.T, durationSeconds); }

        public void Q(string eventTitle, string location, GMN start, int durationSeconds) { NS.Q(eventTitle, location); }

        public void Q(string xmlInputData, string xsltTemplate, Action<int> onEntryReceived, params string[] args)
        {
            Pelvedor.IoC.ServiceLocator.Default.Resolve<LXN>().J(xmlInputData, xsltTemplate, args, onEntryReceived, false);
        }
        #endregion
    }
}
