/*
 * Holds one list of T0 items that callers read or replace whole through the internal Data
 * property.
 */
using System.Collections.Generic;
using System.Json;


namespace A
{
	sealed class IPC<T0>
	{
        List<T0> items;

        internal List<T0> Data
        {
            get
            {
                return items;
            }

            set
            {
                items = value;
            }
        }
    }
}
