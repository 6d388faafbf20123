using System;
using Android.Media;
using Pelvedor;
using Pelvedor.Services;
using Newtonsoft.Json;

namespace A
{
    /// <summary>
    /// Extends IAudioSource and also exposes a separate IAudioSource through DC.
    /// </summary>
    internal interface PNC : IAudioSource
    {
        /// <summary>
        /// The only settable member, and it can also be supplied through ZC.
        /// </summary>
        AudioSource LC { get; set; }

        IAudioSource DC { get; }

        DWTrack GC { get; }

        DWTrack YC { get; }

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
        /// Takes an DWTrack and a AudioSource together.
        /// </summary>
        void ZC(DWTrack T, AudioSource C);

        void FF();

        void LF();

        void VC();

        void RC();

        void BF();
    }
}
