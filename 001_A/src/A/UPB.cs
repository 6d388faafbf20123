namespace A
{
    using Pelvedor.Scripting;

    sealed partial class UPB : TPB
    {
        /// <summary>
        /// The base class keeps the latitude source, and this class keeps longitude and place name.
        /// </summary>
        public UPB(
            ControlProxy control,
            USB latitude,
            USB longitude,
            USB placeName) : base(control, latitude)
        {
            this.cxw = longitude;
            this.cxx = placeName;
        }

        /// <summary>
        /// This action does nothing.
        /// </summary>
        public override void B(object arg)
        {
        }

        public override void A(object arg)
        {
            // Nothing happens unless the control's view is a QK map.
            QK map = this.C.View as QK;
            if (map != null)
            {
                var latitude = GPB.hra(this.cxv.A(arg));
                var longitude = GPB.hra(this.cxw.A(arg));
                // If either coordinate fails to convert, no place is shown and no error is raised.
                if (latitude.HasValue && longitude.HasValue)
                {
                    var val = GPB.hqu(this.cxx.A(arg));
                    map.TH(latitude.Value, longitude.Value, UUB.A(val, string.Empty), string.Empty, true);
                }
            }
        }
    }
}
