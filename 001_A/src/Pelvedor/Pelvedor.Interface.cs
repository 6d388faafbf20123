/*
 * Declares three internal contracts: a named beacon service that raises OnUpdated and can wire or
 * unwire its events, a queue for internal notifications, and a feature provider with prepare,
 * configure, startup, pause, resume and shutdown steps.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
    #region General
    interface IBeaconService
    {
        event EventHandler OnUpdated;

        string Name { get; set; }

        void FireUpdated();

        void WireEvents();
        void UnwireEvents();
    }

    interface IInternalNotificationService
    {
        void Queue(object data);
    }

    interface IFeatureProvider
    {
        void Prepare();
        bool Configure(IEnumerable<ApplicationItem> items);
        void Startup();
        void Pause();
        void Resume();
        void Shutdown();
    }
    #endregion
}
