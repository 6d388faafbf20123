/*
 * Bridges runtime launch events to UI-thread callbacks. The constructor subscribes to
 * launch-failure, invalid-drawing-number and load-progress events. Progress reaches OnProgress as
 * a fraction, and any failure or a direct Done() call unsubscribes everything before OnDone runs.
 */
using System;

namespace Pelvedor.Designer
{
    class AppLaunchListener
    {
        public event Action OnDone;
        public Action<float> OnProgress;

        public AppLaunchListener(Action onDone) 
        {
            OnDone += onDone;
			Runtime.Instance.ApplicationLaunchFailed += Done;
            Runtime.Instance.InvalidDrawingNumber += Done;
            Runtime.Instance.ApplicationLoadProgressChanged += OnProgressChanged;
        }

        /// <summary>
        /// Percentage is on a 0–100 scale, so 50 becomes 0.5f. OnProgress is read inside the UI
        /// callback, so clearing it in Done also silences callbacks that are already queued.
        /// </summary>
        void OnProgressChanged(object sender, ProgressEventArgs e)
        {
            UIManager.Execute(() =>
            {
                if (OnProgress != null)
                    OnProgress(e.Percentage / (float)100.0);
            });
        }

		void Done(ApplicationInfo info)
		{
			Done();
		}

        void Done(string info)
        {
            Done();
        }

        public void Done()
        {
            try
            {
                Runtime.Instance.ApplicationLaunchFailed -= Done;
                Runtime.Instance.InvalidDrawingNumber -= Done;
                Runtime.Instance.ApplicationLoadProgressChanged -= OnProgressChanged;
                OnProgress = null;
            }
            catch (NullReferenceException)
            {
                Log.Info("Xamarin sdk 6.4.4.12+ throws nullrefs here.");
            }

            UIManager.Execute(() =>
            {
                if (OnDone != null)
                    OnDone();
            });
        }
    }
}
