/*
 * Picks and applies the enter and exit animations between activities. GetTransition first uses and
 * clears a one-shot override in ForceNext. Otherwise it reads the item's "transition" value
 * through Theme.Transition and casts it to TransitionAnimationType, and a null item gives Default.
 * AnimateIn and AnimateOut map the type to a pair of animation resources for
 * OverridePendingTransition, which Android only honours right after starting or finishing an
 * activity. Default has no case, and neither does any number outside the enum, so those leave the
 * system animation in place.
 */
using Android.App;

namespace Pelvedor.Helpers
{
  class TransitionManager
  {
    internal enum TransitionAnimationType
    {
      None = -2, //Always set a 0 timeout transition, used while caching and showing second level progress
             Default = -1,  // inherit from the container
      SlideFromRight = 0,
      SlideFromLeft = 1,
      SlideFromBottom = 2,
      Fade = 3,
      Curl = 4,
      FlipVertical = 5,
      FlipHorizontal = 6,
      PopupCenter = 7,
    }
    /// <summary>
    /// Consumed by whichever of AnimateIn or AnimateOut runs next, so setting it affects exactly
    /// one transition.
    /// </summary>
    internal static TransitionAnimationType? ForceNext { get; set; }
    static TransitionAnimationType GetTransition (Activity activity, ApplicationItem item)
    {
      if (ForceNext != null) {
        var type = ForceNext.Value;
        ForceNext = null;
        return type;
      }

      // The cast does not validate the number, so an undefined value simply matches no case in the
      // switches.
      return item == null
                         ? TransitionAnimationType.Default
                         : (TransitionAnimationType)Theme.Transition("transition", item);
    }
    public static void AnimateIn (Activity activity, ApplicationItem item)
    {
      switch (GetTransition (activity, item)) {
      case TransitionAnimationType.None:
        activity.OverridePendingTransition (0, 0);
        break;
      case TransitionAnimationType.Fade:
        activity.OverridePendingTransition (Resource.Animation.fade_in, Resource.Animation.fade_out);
        break;
      case TransitionAnimationType.FlipHorizontal:
        activity.OverridePendingTransition (Resource.Animation.flipright_in, Resource.Animation.flipright_out);
        break;
      case TransitionAnimationType.FlipVertical:
        activity.OverridePendingTransition (Resource.Animation.flipdown_in, Resource.Animation.flipdown_out);
        break;
      case TransitionAnimationType.PopupCenter:
        activity.OverridePendingTransition (Resource.Animation.popup_show, Resource.Animation.hide);
        break;
      case TransitionAnimationType.SlideFromLeft:
        activity.OverridePendingTransition (Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        break;
      case TransitionAnimationType.SlideFromRight:
        activity.OverridePendingTransition (Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
        break;
      case TransitionAnimationType.SlideFromBottom:
        activity.OverridePendingTransition (Resource.Animation.slide_in_bottom, Resource.Animation.hide);
        break;
      }
    }

    /// <summary>
    /// Uses mirrored pairs for leaving an activity. SlideFromRight enters with slide_in_right and
    /// slide_out_left, but exits with slide_in_left and slide_out_right. PopupCenter and
    /// SlideFromBottom animate only the outgoing activity, passing 0 for the enter animation.
    /// </summary>
    public static void AnimateOut (Activity activity, ApplicationItem item = null)

    {
      switch (GetTransition (activity, item)) {
      case TransitionAnimationType.None:
        activity.OverridePendingTransition (0, 0);
        break;
      case TransitionAnimationType.Fade:
        activity.OverridePendingTransition (Resource.Animation.fade_in, Resource.Animation.fade_out);
        break;
      case TransitionAnimationType.FlipHorizontal:
        activity.OverridePendingTransition (Resource.Animation.flipright_in, Resource.Animation.flipright_out);
        break;
      case TransitionAnimationType.FlipVertical:
        activity.OverridePendingTransition (Resource.Animation.flipdown_in, Resource.Animation.flipdown_out);
        break;
      case TransitionAnimationType.PopupCenter:
        activity.OverridePendingTransition (0, Resource.Animation.popup_hide);
        break;
      case TransitionAnimationType.SlideFromLeft:
        activity.OverridePendingTransition (Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
        break;
      case TransitionAnimationType.SlideFromRight:
        activity.OverridePendingTransition (Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        break;
      case TransitionAnimationType.SlideFromBottom:
        activity.OverridePendingTransition (0, Resource.Animation.slide_out_bottom);
        break;
      }
      }
  }
}
