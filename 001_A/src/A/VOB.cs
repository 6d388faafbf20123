/*
 * Holds display zoom settings: the DWGuiZoomMode given at construction, which can't be changed
 * later, plus a zoom mode, a zoom factor and phone and tablet column counts that start at 1.
 */
namespace A
{
  internal sealed class VOB
  {
    public VOB(Pelvedor.DWGuiZoomMode settings)
    {
      PhoneColumns = 1;
      TabletColumns = 1;
      Settings = settings;
    }

    public Pelvedor.DWGuiZoomMode Settings { get; private set; }

    public Pelvedor.ZoomMode ZoomMode { get; set; }

    public float ZoomFactor { get; set; }

    public float PhoneColumns { get; set; }

    public float TabletColumns { get; set; }
  }
}
