/*
 * Supplies placeholder device values for IGQ: settings calls store nothing and read back null, the
 * screen size is reported as zero by zero, the device ID is a fixed string from MGB.Q, and both
 * folder properties resolve to the user's documents folder.
 */
namespace A {
    using Pelvedor;
    using System;
    using Android.OS;
    using System.Net.Sockets;

    internal sealed class VSC : IGQ {
        public VSC() { }

        public void C() {

        }
        public void N(string key, string value) {

        }
        public string G(string key) {
            return null;
        }
        public string G(string key, string fallback) {
            return null;
        }

        public string DeviceID { get { return MGB.Q(107919); } }
        /// <summary>
        /// Documents
        /// </summary>
        public string W { get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments); } }
        /// <summary>
        /// SpecialFolder.Personal and SpecialFolder.MyDocuments are the same enum value, so this
        /// returns the same path as W.
        /// </summary>
        public string Y { get { return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); } }

        public void V(out int width, out int height) {
            width = height = 0;
        }

        /// <summary>
        /// Look-up of a hidden string by its number; the number goes to <see cref="UXG.I"/>.
        /// </summary>
        internal static string A(int offset) {
            return UXG.I(offset);
        }
    }
}
