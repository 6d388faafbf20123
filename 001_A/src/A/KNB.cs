/*
 * Plain holder of public fields. The constructor sets every string field to empty, the three
 * doubles to zero and T to false, while the DateTime and int fields keep their defaults.
 */
#region

using System;

#endregion

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal sealed class KNB
    {
        public DateTime N;
        public DateTime U;
        public int I;
        public double R;
        public double Q;
        public double V;
        public string G;
        public string D;
        public string Z;
        public string Y;
        public bool T;
        public string O;

        public KNB()
        {
            this.G = this.D = this.Z = this.Y = this.O = string.Empty;
            this.R = this.Q = this.V = 0;
            this.T = false;
        }
    }
}
