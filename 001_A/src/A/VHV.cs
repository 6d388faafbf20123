/*
 * Exposes four read-only NineOldAndroids Animator instances, one for each pairing of forward or
 * backward with in or out.
 */
using Android.Content;

namespace A {
  internal interface VHV
  {
    global::Com.NineOldAndroids.Animations.Animator ForwardIn { get;}
    global::Com.NineOldAndroids.Animations.Animator ForwardOut { get;}
    global::Com.NineOldAndroids.Animations.Animator BackwardIn { get;}
    global::Com.NineOldAndroids.Animations.Animator BackwardOut { get;}
  }
}
