using System;
using Android.Media;
using Pelvedor.Services;
using Newtonsoft.Json;

namespace A
{
    /// <summary>
    /// Extends OQT and also exposes a separate OQT through DC.
    /// </summary>
    internal interface PNC : OQT
    {
        /// <summary>
        /// The only settable member, and it can also be supplied through ZC.
        /// </summary>
        ZNC LC { get; set; }

        OQT DC { get; }

        IQT GC { get; }

        IQT YC { get; }

        string DF { get; }
        
        string NC { get; }

        bool XC { get; }

        bool WC { get; }

        bool UC { get; }

        bool MC { get; }

        bool CF { get; }

        string TF { get; }

        event EventHandler<CurrentAudioSourceChangedEventArgs> T;

        /// <summary>
        /// Takes an IQT and a ZNC together.
        /// </summary>
        void ZC(IQT T, ZNC C);

        void FF();

        void LF();

        void VC();

        void RC();

        void BF();
    }
}
