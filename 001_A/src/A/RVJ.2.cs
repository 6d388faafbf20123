/*
 * Binding that reads two numeric values and a label from a data context and passes them to a GY
 * view through MH. The second and label bindings come from the constructor, and the first is read
 * through the inherited gbk.
 */
namespace A
{
    internal sealed class RVJ : CVJ
    {
        public RVJ(Pelvedor.Scripting.ControlProxy control, RRJ binding, RRJ secondBinding, RRJ labelBinding) : base(control, binding)
        {
            this.gbl = secondBinding;
            this.gbm = labelBinding;
        }

        public override void J(object dataContext)
        {
        }

        public override void O(object dataContext)
        {
            // A view of any other type, or a null view, is skipped without error.
            GY view = this.V.View as GY;
            if (view != null)
            {
                double? first = UJJ.jvm(this.gbk.O(dataContext));
                double? second = UJJ.jvm(this.gbl.O(dataContext));
                // Nothing is pushed unless both numbers are present. For example, first 1.5 with
                // second null returns early, so the view keeps its previous state.
                if (!first.HasValue || !second.HasValue)
                {
                    return;
                }

                view.MH(first.Value, second.Value, ILJ.O(UJJ.jvg(this.gbm.O(dataContext)), string.Empty), string.Empty, true);
            }
        }
    }
}
