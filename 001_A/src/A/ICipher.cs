/*
 * Contract for encrypting and decrypting values of T under a settable or generated key.
 */
namespace A
{
    internal interface ICipher<T>
    {
        T Encrypt(T value);
        T Decrypt(T value);
        T Key { get; set; }
        int KeySize { get; }
        int BlockSize { get; }
        void GenerateKey();
    }
}
