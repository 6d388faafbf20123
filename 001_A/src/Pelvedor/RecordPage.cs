/*
 * A generic holder for one page of records, kept in a public list.
 */
using System.Collections.Generic;

namespace PelveDor
{    
    sealed class RecordPage<TItem>
    {
        public IList<TItem> records;
    }
}
