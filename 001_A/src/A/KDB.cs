/*
 * Extension method that returns the zero-based position of the first string equal to value under
 * the given comparison, ordinal and case-insensitive by default, or -1 when nothing matches or the
 * sequence is empty.
 */
namespace A
{
  using System;
  using System.Collections;
  using System.Collections.Generic;

  internal static class KDB
  {
    internal static int C(this System.Collections.Generic.IEnumerable<string> values, string value, System.StringComparison comparison = StringComparison.OrdinalIgnoreCase)
    {
      IEnumerator<string> enumerator = values.GetEnumerator();
      var t = ((IEnumerator)enumerator);
      if (t.MoveNext())
      {
        int num = 0;
        while (true)
        {
          // For ["a","B"] and "b", the first check fails, num becomes 1, and the second check
          // returns 1.
          if (enumerator.Current.Equals(value, comparison))
            return num;
          ++num;
          if (!t.MoveNext())
            break;
        }
      }
      return -1;
    }
  }
}
