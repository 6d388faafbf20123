using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Pelvedor.Core.Navigation
{
    /// <summary>
    /// Runs activities inside the host activity (through a LocalActivityManager in single mode), so that an
    /// activity-based widget can be shown by an IntentFragment. Each loaded activity has an id; the fragment
    /// passes its own lifecycle on by that id: the resumed one becomes the current one, the others are paused.
    /// </summary>
    public class ActivityLoader
    {
        private readonly LocalActivityManager _manager;
        private readonly Dictionary<string, Intent> _intents = new Dictionary<string, Intent>();

        public ActivityLoader(Activity host)
        {
            _manager = new LocalActivityManager(host, true);
        }

        /// <summary>
        /// Starts the activity of the intent under the id (a new one when none is given) and returns it
        /// with its view.
        /// </summary>
        internal BackgroundActivity Load(Intent intent, string id = null)
        {
            id = id ?? Guid.NewGuid().ToString("N");
            var window = _manager.StartActivity(id, intent);
            _intents[id] = intent;
            return new BackgroundActivity(id, _manager.GetActivity(id), window.DecorView);
        }

        internal void OnResume(string id)
        {
            Intent intent;
            if (id == null || !_intents.TryGetValue(id, out intent))
            {
                return;
            }
            // Starting it again under its id makes it the current one, and pauses the one before.
            _manager.StartActivity(id, intent);
            _manager.DispatchResume();
        }

        internal void OnPause(string id, bool finishing)
        {
            if (id != null && id == _manager.CurrentId)
            {
                _manager.DispatchPause(finishing);
            }
        }

        internal void OnStop(string id)
        {
            if (id != null && id == _manager.CurrentId)
            {
                _manager.DispatchStop();
            }
        }

        internal void OnDestroy(string id, bool finishing)
        {
            if (id != null && _intents.Remove(id))
            {
                _manager.DestroyActivity(id, finishing);
            }
        }
    }
}
