/*
 * Writes the bound value into the control as text, but only while the control is visible, both
 * when it is created and after each value bind.
 */
namespace A
{
  internal sealed class TAN : PAN
  {
    public TAN(Pelvedor.Scripting.ControlProxy control, WVN visibleBinding)
      : base(control, visibleBinding)
    {
    }

    public override void OnPostBindValue(object context)
    {
      if (O.Visible)
        Update(context, false);
    }
    public override void OnCreate(object context)
    {
      if (O.Visible)
        Update(context, true);
    }
    public void Update(object context, bool force)
    {
      Pelvedor.Scripting.ControlProxy cp = O;
      if (cp == null) return;
      object o = gbs.G(context);
      System.Collections.IList l = o as System.Collections.IList;
      if (l != null)
      {
        // For a list, only its first item is shown, and an empty list shows an empty string.
        o = l.Count > 0 ? l[0] : string.Empty;
      }
      // Null also becomes an empty string, so Value always receives text.
      cp.Value = o == null ? string.Empty : o.ToString();
    }
  }


}
