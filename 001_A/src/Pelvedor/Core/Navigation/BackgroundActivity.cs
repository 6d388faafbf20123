using Android.App;
using Android.Views;

namespace Pelvedor.Core.Navigation
{
    /// <summary>
    /// An activity that an ActivityLoader runs inside a fragment: its id with the loader, the activity
    /// and the view it shows (its window's decor view), which the hosting fragment takes as its own.
    /// </summary>
    public class BackgroundActivity
    {
        internal BackgroundActivity(string id, Activity activity, View view)
        {
            Id = id;
            Activity = activity;
            View = view;
        }

        public string Id { get; private set; }

        public Activity Activity { get; private set; }

        public View View { get; private set; }
    }
}
