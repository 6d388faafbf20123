/*
 * Shows a single zoomable image whose URL comes from the screen's stored values, with zoom allowed
 * up to four times once the layout's image view is found.
 */
namespace A {
    using System.Runtime.CompilerServices;
    using Android.Views;
    using Pelvedor;
    
    [MQF("Floorplan")]
    internal sealed class GHF : PS {
        public GHF() : 
                base(2130903101, 2131427434) {
        }
        
        protected override void JF() {
            base.JF();
            DWImageView DWImageView = this.FindView<DWImageView>(2131427566);
            // Increase max image max zoom
            DWImageView.SetMaxZoom(4f);
            DWImageView.EnableZoom();
            DWImageView.ImageUrl = this[IPC.D(87101)];
        }
    }
}
