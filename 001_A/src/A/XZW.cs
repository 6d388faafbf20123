using System;
namespace A
{
    internal interface XZW
    {
        void I(String I, String W);
        void I(String I, String W, UZW V);
        void I(String I, String W, int V);
        void I(String I, String W, UZW V, int J);
        /// <summary>
        /// The callback gets an int; J takes any number of strings.
        /// </summary>
        void I(String I, String W, Action<int> V, params string[] J);
    }
}
