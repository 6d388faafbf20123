/*
 * Defines a plain value type that pairs one string with a list of Pelvedor settings rows; both
 * fields are public and start null in a default instance.
 */
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace A
{
    internal struct AIO
    {
        public string H;
        
        public List<Pelvedor.SettingsRow> O;
    }
}
