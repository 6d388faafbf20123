/*
 * Sets the control's Visible flag from GAN.N of the bound value, both when the control is created
 * and after each value bind.
 */
using Pelvedor;

namespace A
{
  internal sealed class KAN : PAN
  {
    public KAN(Pelvedor.Scripting.ControlProxy control, WVN visibleBinding)
      : base(control, visibleBinding)
    {
    }

    public override void OnCreate(object context)
    {
      UpdateVisibility(context);
    }
    public override void OnPostBindValue(object context)
    {
      UpdateVisibility(context);
    }
    public void UpdateVisibility(object context)
    {
      O.Visible = GAN.N(gbs.G(context));
    }
  }

}
