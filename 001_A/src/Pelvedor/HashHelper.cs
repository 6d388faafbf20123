namespace Pelvedor
{
    internal static partial class HashHelper
    {
        /*
         Specs about adding a hash code
         1. Your implementation of the method GetHashCode must never throw
         2. Two objects that are equal have the same hash code
         3. Two objects with the same hash code need not be equal
         4. Ideally, two unequal objects will have two unequal hash codes
         5. Ideally, that hash code will be well distributed across the space of all integers
         6. Ideally, that hash code will be mostly stable.
         7. It should not be trivial to control the value of GetHashCode on an attacker-controlled object.
        */

        /// <summary>
        /// http://stackoverflow.com/a/264933
        /// </summary>
        /// <param name="hashCodes">The hash codes.</param>
        /// <returns>The combined hash code.</returns>
        public static int CombineHash(params int[] hashCodes)
        {
            // http://www.ugrad.cs.ubc.ca/~cs314/Vjan2012/Lectures/lec14_12jan-handout.pdf
            int hash = 5381;
            // This is the djb2 step: hash * 33 XOR code, starting from 5381. Overflow wraps
            // silently in an unchecked context. Example with one code 1: 5381*33 = 177573, and
            // 177573 ^ 1 = 177572.
            foreach (int code in hashCodes)
            {
                hash = ((hash << 5) + hash) ^ code;
            }
            // Negating int.MinValue overflows back to int.MinValue, so the result can still be
            // negative. The result also discards sign information, so hashes equal in magnitude
            // collide.
            if (hash < 0)
                hash *= -1;
            return hash;
        }
    }
}
