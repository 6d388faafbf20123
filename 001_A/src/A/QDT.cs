/*
 * Generic delegate mapping a file path string and a DGT<T> to a C.
 */
using System.Security.Cryptography;

namespace A
{
    internal delegate C QDT<T, C>(string filepath, DGT<T> request);
}
