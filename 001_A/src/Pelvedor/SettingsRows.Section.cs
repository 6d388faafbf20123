/*
 * A captioned group of settings rows; struct copies share the same Settings list.
 */
using System.Collections.Generic;

namespace Pelvedor
{
    internal struct SettingsRows
    {
        public string Caption;
        public List<SettingsRow> Settings;
    }
}
