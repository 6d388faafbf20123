/*
 * An empty activity deriving from AppCompatActivity; it adds no members or behavior.
 */
namespace Pelvedor
{
  using global::Android.Content.PM;
  using global::Android.OS;
  using global::Android.Runtime;
  using global::Android.Views;
  using Pelvedor;
  using global::Android.Support.V7.App;

  internal class ActionBarActivity : AppCompatActivity
  {
  }
}
