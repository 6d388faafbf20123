/*
 * Contract for loading, saving and clearing user settings. It has change and load checks, the
 * current or a given ApplicationUser, and raw StoredValue entries by key.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;

namespace A
{
    internal interface IUserSettingsStore
    {
        bool IsLoaded();
        Dictionary<string, object> GetValues(Pelvedor.ApplicationItem context);
        bool HasChanges();
        /// <summary>
        /// Each further GetValue and SetValue overload adds one qualifier: first an ApplicationItem
        /// context, then an R scope.
        /// </summary>
        object GetValue(string key, object defaultValue);
        object GetValue(string key, object defaultValue, Pelvedor.ApplicationItem context);
        object GetValue(string key, object defaultValue, Pelvedor.ApplicationItem context, R scope);
        ApplicationUser GetUser();
        ApplicationUser GetUser(Guid userId);
        Dictionary<string, A.StoredValue> GetEntries();
        void Load();
        void Save();
        void Clear();
        void SetValue(string key, object value);
        void SetValue(string key, object value, Pelvedor.ApplicationItem context);
        void SetValue(string key, object value, Pelvedor.ApplicationItem context, R scope);
        void SetUser(ApplicationUser user);
    }
}
