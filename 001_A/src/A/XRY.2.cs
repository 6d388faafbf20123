/*
 * Loads a named property list into a shared name-to-value dictionary guarded by the gmr lock.
 * Y(listName) checks through KAY.jtr that the parameter list exists, fetches its table with up to
 * three attempts, and hands the table to V(listName, data). On failure it calls KAY.jts and
 * V(listName). V(listName, data) keeps only rows of type 3, moves empty-valued keys into gmu and
 * replaces gms with the rest. Y(name, value) records every write in gmv and adds to or removes
 * from gms, while V() returns the keys that had no value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace A
{
  internal static partial class XRY
  {
    internal sealed partial class HRY
    {
      /// <summary>
      /// Loads the property list with the given name.
      /// </summary>
      /// <param name="listName">Name of the property list.</param>
      public void Y(string listName)
      {
        // A blank or whitespace name falls back to a stored default list name.
        if (string.IsNullOrWhiteSpace(listName))
        {
          listName = ZQH.V(312797);
        }

        string serviceName = string.Format(
            ZQH.V(239962),
            listName);

        // The parameter list name is the formatted service name with a fixed suffix appended.
        string parameterListName = serviceName + ZQH.V(239979);

        bool hasParameterList = false;

        try
        {
          // If the check throws, the exception is logged and hasParameterList stays false, so the
          // warning branch runs.
          hasParameterList = KAY.jtr((Pelvedor.ApplicationInfo)null, parameterListName);
        }
        catch (Exception ex)
        {
          MSY error = MSY.V(ex);
        }

        if (!hasParameterList)
        {
          MSY warning = MSY.H(
              ZQH.V(454947), new object[] { listName });

          this.V(listName);

          return;
        }

        try
        {
          // A missing stored profile is replaced by one built from YTY.DeviceID.
          V profile = RQY.V.V<V>(ZQH.V(239554), null);

          if (profile == null)
          {
            profile = new V(YTY.DeviceID);
          }

          DataTable data = null;

          // The attempts go in order: with the profile, with RQY.V.Y, and then with the profile
          // again after YTY.V and jut. A third failure is logged and rethrown to the outer catch.
          try
          {
            data = KMY.MitaDex.V(parameterListName, profile, (Pelvedor.ApplicationInfo)null);
          }
          catch
          {
            try
            {
              if (data != null)
              {
                data.Dispose();
              }

              data = KMY.MitaDex.V(
                  parameterListName, RQY.V.Y, (Pelvedor.ApplicationInfo)null);
            }
            catch
            {
              if (data != null)
              {
                data.Dispose();
              }

              YTY.V(
                  new string[] { ZQH.V(239611) });

              KMY.MitaDex.V.jut();

              try
              {
                data = KMY.MitaDex.V(
                    parameterListName, profile, (Pelvedor.ApplicationInfo)null);
              }
              catch
              {
                MSY failure = MSY.Q(
                    ZQH.V(455095), new object[0]);

                throw;
              }
            }
          }

          // The finally disposes the table whether or not parsing throws.
          try
          {
            this.V(listName, data);
          }
          finally
          {
            if (data != null)
            {
              data.Dispose();
            }
          }
        }
        catch (Exception ex)
        {
          // Any failure while fetching or parsing ends with KAY.jts on the parameter list and a
          // call to V(listName).
          MSY errorLog = MSY.Y(ex);
          KAY.jts((Pelvedor.ApplicationInfo)null, parameterListName);
          this.V(listName);
        }
      }

      /// <summary>
      /// Reads the property values from the given table.
      /// </summary>
      /// <param name="listName">Name of the column holding the values.</param>
      /// <param name="data">Table with the property rows.</param>
      public void V(string listName, DataTable data)
      {
        XUY.Y(ZQH.V(455184), listName);
        XUY.V(
            ZQH.V(114586), data);

        // A table without a column for this list is logged and handed off to V(listName) instead.
        if (!data.Columns.Contains(listName))
        {
          MSY missingColumn = MSY.Y(
              ZQH.V(455201), new object[] { listName });

          this.V(listName);

          return;
        }

        Dictionary<string, string> values = new Dictionary<string, string>();

        // The query is lazy: each row of type 3 gives a key from one column and a value from the
        // list's own column.
        IEnumerable<AQH<string, string>> propertyPairs =
          data.Rows.Cast<DataRow>()
          .Where(
              (DataRow row) =>
                  BAY.jty(
                      row[ZQH.V(199040)]) == 3)

          .Select(
              (DataRow row) =>
                  new AQH<string, string>(
                      BAY.jtz(
                          row[ZQH.V(226347)]),
                      BAY.jtz(
                          row[listName])));

        // Count only runs the query. Each pair is written into values, and a later duplicate
        // overwrites an earlier one, so keys a, b, a leave a holding the second value.
        int count = propertyPairs.Count(
            (AQH<string, string> pair) =>
            {
              if (values.ContainsKey(pair.Key))
              {
                values[pair.Key] = pair.Value;
              }
              else
              {
                values.Add(pair.Key, pair.Value);
              }

              return true;
            });

        // With fewer than five distinct keys the method returns before taking the lock, so gms and
        // gmu keep their previous contents.
        if (values.Count < 5)
        {
          MSY tooFew = MSY.Y(
            ZQH.V(455519), new object[] { listName });

          return;
        }

        // Fifty or more empty values are only logged, and loading continues.
        if (values.Values.Count(
            (string value) =>
                String.IsNullOrEmpty(value)) >= 50)
        {
          MSY manyEmpty = MSY.Y(
              ZQH.V(455667), new object[] { listName });
        }

        bool isLocked = false;
        object lockObject = null;

        try
        {
          // Monitor.Enter with a ref flag lets the finally release the lock only if it was
          // actually taken.
          Monitor.Enter(lockObject = gmr, ref isLocked);

          // gmu is rebuilt from scratch, and All with a lambda that always returns true simply
          // adds every empty-valued key.
          gmu.Clear();

          bool allAdded =
          (
            from entry in values

            where
              System.String.IsNullOrEmpty(entry.Value)

            select entry).All(
                delegate (KeyValuePair<string, string> entry)
                {
                  gmu.Add(entry.Key);

                  return true;
                });

          // Removing those keys leaves only non-empty values, so six keys with two empty give two
          // names in gmu and four entries in gms.
          gmu.ForEach(
            (string key) =>
            {
              values.Remove(key);
            });

          // gms is replaced rather than merged, so values added earlier through Y(name, value) are
          // dropped.
          gms = values;
        }
        finally
        {
          if (isLocked)
          {
            Monitor.Exit(lockObject);
          }
        }
      }

      /// <summary>
      /// Saves a property value to the collection.
      /// </summary>
      /// <param name="name">Name of the property.</param>
      /// <param name="value">New value; empty removes the property.</param>
      public void Y(string name, string value)
      {
        bool isLocked = false;

        object lockObject = null;
        try
        {
          Monitor.Enter(lockObject = gmr, ref isLocked);

          // An empty value removes every gmv entry for that name and the gms entry, if one exists.
          if (string.IsNullOrEmpty(value))
          {
            gmv.RemoveAll(entry => entry.Item1.Equals(name));

            if (gms.ContainsKey(name))
            {
              gms.Remove(name);
            }

            return;
          }

          // Every non-empty write is appended to gmv, even when the name already exists.
          gmv.Add(
              new Tuple<string, string>(name, value));

          // An existing entry in gms is never overwritten here. For example, with gms["k"] = "1",
          // calling Y("k", "2") logs the change but leaves "1" in place.
          if (gms.ContainsKey(name))
          {
            if (gms[name] != value)
            {
              MSY changed = MSY.Y(
                  ZQH.V(455839), new object[] { name, gms[name], value });
            }
            else
            {
              MSY unchanged = MSY.Q(
                  ZQH.V(455928), new object[] { name });
            }

            return;
          }

          gms.Add(name, value);
        }
        finally
        {
          if (isLocked)
          {
            Monitor.Exit(lockObject);
          }
        }
      }

      /// <summary>
      /// Returns the names of properties that had no value.
      /// </summary>
      /// <returns></returns>
      public string[] V()
      {
        // Returns a new array, so callers cannot change gmu through it.
        return gmu.ToArray();
      }
    }
  }
}
