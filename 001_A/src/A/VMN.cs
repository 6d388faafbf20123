/*
 * Plain data record of a timestamped position fix with coordinates, satellite count and text
 * readings; the constructor leaves no string field null.
 */
using System;

namespace A
{
    [Pelvedor.Preserve(AllMembers = true)]
    internal sealed class VMN
    {
        public DateTime EntryDate_UTC;
        public DateTime FixDate_UTC;
        public int Satellites;
        public double Latitude;
        public double Longitude;
        public double Altitude;
        public string Speed;
        public string Direction;
        public string Odometer;
        public string MileageSensor;
        public bool PowerPlugLost;
        public string StateFlags;

        public VMN()
        {
            // One chained assignment sets all five string fields to the same empty string, so a
            // new instance holds no null text.
            this.Speed = this.Direction = this.Odometer = this.MileageSensor = this.StateFlags = string.Empty;
            this.Latitude = this.Longitude = this.Altitude = 0;
            this.PowerPlugLost = false;
        }
    }
}
