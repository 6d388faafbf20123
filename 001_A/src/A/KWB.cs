namespace A
{
  using Pelvedor;
  using Pelvedor.DataModel;
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.IO;
  using System.Linq;
  using System.Runtime.Serialization.Formatters.Binary;
  using System.Threading;

  internal sealed class KWB : EWB
  {
    /// <summary>
    /// Set only by the context constructor; the other constructor leaves it null and never
    /// subscribes to application changes.
    /// </summary>
    private readonly FYB _context;

    private static KWB _instance = null;

    private object _syncRoot;

    /// <summary>
    /// Set when the context reports a different application; nothing resets it, so IsAvailable
    /// stays false for the rest of this object's life.
    /// </summary>
    private bool _closed;

    private bool _loadFailed;

    private Lazy<Dictionary<string, ARC>> _items = null;

    private ApplicationInfo _application = null;

    /// <summary>
    /// Both ciphers are keyed by strings formatted from the application Id. The data cipher is
    /// passed along with the whole table blob, while the user cipher is applied only to selected
    /// values.
    /// </summary>
    private C _dataCipher = null;

    private C _userCipher = null;

    internal static KWB Instance
    {
      get
      {
        return KWB._instance;
      }
      private set
      {
        KWB._instance = value;
      }
    }

    public KWB(FYB context)
    {
      KWB.Instance = this;
      ILB.C(KOZ.Z(254682), context);
      this._syncRoot = new object();
      this._context = context;
      this._context.N += new EventHandler<KMB>(this.OnApplicationChanged);
      this._application = this._context.LC.ZM();
      this._dataCipher = new C(string.Format(KOZ.Z(508782), this._application.Id));
      this._userCipher = new C(string.Format(KOZ.Z(508839), this._application.Id));
      this._items = new Lazy<Dictionary<string, ARC>>(new Func<Dictionary<string, ARC>>(this.I));
    }

    public KWB(ApplicationInfo application)
    {
      ILB.C(KOZ.Z(254833), application);
      this._syncRoot = new object();
      this._application = application.ZM();
      this._dataCipher = new C(string.Format(KOZ.Z(508782), this._application.Id));
      this._userCipher = new C(string.Format(KOZ.Z(508839), this._application.Id));
      this._items = new Lazy<Dictionary<string, ARC>>(new Func<Dictionary<string, ARC>>(this.I));
    }

    private void OnApplicationChanged(object sender, KMB args)
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(_syncRoot, ref lockTaken);
        // Only a real switch closes the store; a notification carrying the same application is
        // ignored.
        if (args.NewApplication != args.OldApplication)
        {
          _closed = true;
          if (_application != null)
            FJB.ct_.W(typeof(EWB), _application.Id);
          // Unsubscribing here means an instance reacts to at most one application change.
          this._context.N -= new EventHandler<KMB>(OnApplicationChanged);
          if (this._items != null)
          {
            if (this._items.IsValueCreated)
              this._items.Value.Clear();
          }
          _application = null;
          _dataCipher = null;
        }
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(_syncRoot);
      }
    }

    private bool IsAvailable()
    {
      object lockObj = _syncRoot;
      bool lockTaken = false;

      bool result;
      try
      {
        Monitor.Enter(_syncRoot, ref lockTaken);
        if (_closed)
          return false;

        if (_application == null || _application == ApplicationInfo.Empty)
          return false;

        result = true;
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(lockObj);
      }

      return result;
    }

    public Dictionary<string, object> U(ApplicationItem applicationItem)
    {
      ILB.C(KOZ.Z(153652), applicationItem);
      Dictionary<string, object> dictionary;
      bool lockTaken = false;
      try
      {
        Monitor.Enter(this._syncRoot, ref lockTaken);
        // Only entries tagged with this item's Id are chosen. Each is read again through V by its
        // plain name, which rebuilds the item-scoped key. No cipher is passed, so values written
        // with a cipher come back undecrypted.
        dictionary = Enumerable.ToDictionary(Enumerable.Where(this._items.Value.Values, (ARC entry) => entry.ApplicationItemId != null && entry.ApplicationItemId.Value == applicationItem.Id), (ARC entry) => entry.Key, (ARC entry) => this.V(entry.Key, null, applicationItem));
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(this._syncRoot);
      }
      return dictionary;
    }

    public bool T()
    {
      object lockObj = _syncRoot;
      bool lockTaken = false;

      bool result;
      try
      {
        Monitor.Enter(_syncRoot, ref lockTaken);
        if (!IsAvailable())
          return false;

        // The flag lives under a fixed name and uses the user cipher. R overwrites it with an
        // empty string, and the result is true only when PHB.ams yields a value for what is
        // stored.
        result = PHB.ams(V(KOZ.Z(508192), null, null, _userCipher)).HasValue;
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(lockObj);
      }

      return result;
    }

    public void R()
    {
      CC(KOZ.Z(508192), string.Empty, null, _userCipher);
    }

    public bool X()
    {
      if (_application != null)
      {
        if (_application.ApplicationUserInstance != null)
        {
          // A live user instance overrides the stored flag and refreshes it: authorization level 1
          // or above stores and returns true.
          bool authorized = _application.ApplicationUserInstance.AuthorizationLevel >= 1;
          if (authorized)
          {
            CC(KOZ.Z(508231), true, null, _userCipher);
            return true;
          }
          else
          {
            // Below that level, only a user that requires login forces false. For example, level 0
            // with RequiresLogin false falls through to the flag stored earlier, which defaults to
            // false.
            if (_application.ApplicationUserInstance.RequiresLogin)
            {
              CC(KOZ.Z(508231), false, null, _userCipher);
              return false;
            }
          }
        }
      }

      return PHB.U(V(KOZ.Z(508231), false, null, _userCipher));
    }

    public Dictionary<string, ARC> I()
    {
      object lockObj = _syncRoot;
      bool lockTaken = false;

      try
      {
        Monitor.Enter(_syncRoot, ref lockTaken);

        if (!IsAvailable())
          return null;

        try
        {
          Dictionary<string, ARC> items = new Dictionary<string, ARC>();

          // If the blob does not exist, the empty dictionary is kept, so a first run starts with
          // no values.
          Pelvedor.FileManager.PerformOperation(delegate()
          {
            if (Pelvedor.FileManager.BlobExists(_application, KOZ.Z(244544)))
            {
              DataTable table = ESB.MitaDex.ZB(KOZ.Z(244544), _dataCipher, _application);

              if (table != null)
                items = global::MitaDex.DBHelper.ConvertTo<ARC>(table, null).ToDictionary(entry => entry.StorageKey, entry => entry);
            }
          });

          return items;
        }
        catch (Exception ex)
        {
          // Marking the failure stops FC from saving the empty dictionary returned below over the
          // stored data.
          _loadFailed = true;
          PJB log = PJB.R(ex);
        }
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(lockObj);
      }

      return new Dictionary<string, ARC>(StringComparer.OrdinalIgnoreCase);
    }

    public object V(string name, object defaultValue)
    {
      return V(name, defaultValue, null);
    }

    public object V(string name, object defaultValue, ApplicationItem applicationItem)
    {
      return V(name, defaultValue, applicationItem, null);
    }

    public object V(string name, object defaultValue, ApplicationItem applicationItem, C cipher)
    {
      object lockObj = _syncRoot;

      ILB.Z(KOZ.Z(138456), name);

      bool lockTaken = false;
      try
      {
        Monitor.Enter(_syncRoot, ref lockTaken);
        if (!IsAvailable())
          return null;

        // Plain names share one namespace. With an item, its Id is folded into the key through a
        // format string. The whole key is then upper-cased, so names that differ only in case
        // reach the same entry.
        string key = name.ToUpper();
        if (applicationItem != null)
          key = string.Format(KOZ.Z(508264), applicationItem.Id, name).ToUpper();

        // A missing key returns the caller's default, but an unavailable store returns null, so
        // callers must handle both.
        if (!_items.Value.ContainsKey(key))
        {
          PJB missingLog = PJB.FC(KOZ.Z(91197), KOZ.Z(508287), name);
          return defaultValue;
        }

        var item = _items.Value[key];
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        // An entry written with a null value holds null bytes and reads back as null, not as the
        // default.
        if (item.Value == null)
          return null;

        try
        {
          using (MemoryStream htmlMemStream = new MemoryStream(item.Value))
          {
            // With a cipher, the bytes are decrypted into a second stream and deserialized from
            // there. If that step throws, it is logged and the code falls through to deserializing
            // the stream over the stored bytes.
            if (cipher != null)
            {
              using (MemoryStream resultStream = new MemoryStream())
              {
                cipher.Y(htmlMemStream, resultStream);
                resultStream.Position = 0;
                try
                {
                  return binaryFormatter.Deserialize(resultStream);
                }
                catch (Exception ex)
                {
                  PJB decryptLog = PJB.FC(KOZ.Z(508346), ex.ToString());
                }
              }
            }

            return binaryFormatter.Deserialize(htmlMemStream);
          }
        }
        catch (Exception ex)
        {
          // Any other failure, including one during decryption, is logged, and the default is
          // returned below.
          PJB errorLog = PJB.R(ex);
        }
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(lockObj);
      }

      return defaultValue;
    }

    public void W()
    {
      bool lockTaken = false;
      object lockObj = _syncRoot;
      try
      {
        Monitor.Enter(_syncRoot, ref lockTaken);
        if (!IsAvailable())
          return;

        try
        {
          // An empty list yields a table with no rows, which replaces the stored blob and so
          // erases every saved value.
          var list = new List<ARC>();
          using (var table = global::MitaDex.DBHelper.ConvertToDataTable<ARC>(list, KOZ.Z(508445)))
            ESB.MitaDex.ZB(table, KOZ.Z(244544), _dataCipher, _application);
        }
        catch
        {
          if (ESB.JC)
          {
            PJB log = PJB.R(KOZ.Z(508462));
          }
        }

        // Clearing the flag and rebuilding the Lazy makes the next access reload from the now
        // empty blob.
        _loadFailed = false;
        _items = new Lazy<Dictionary<string, ARC>>(new Func<Dictionary<string, ARC>>(I));
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(lockObj);
      }
    }

    public void FC()
    {
      bool lockTaken = false;
      object lockObj = _syncRoot;
      try
      {
        Monitor.Enter(_syncRoot, ref lockTaken);
        if (!IsAvailable())
          return;

        // Saving is skipped when nothing was loaded, since nothing can have changed. It is also
        // skipped after a failed load, so the stored values survive.
        if (!_items.IsValueCreated || _loadFailed)
          return;

        try
        {
          using (var table = global::MitaDex.DBHelper.ConvertToDataTable<ARC>(_items.Value.Values.ToList(), KOZ.Z(508445)))
            ESB.MitaDex.ZB(table, KOZ.Z(244544), _dataCipher, _application);
        }
        catch (Exception exception)
        {
          PJB errorLog = PJB.FC(exception);
          if (ESB.JC)
          {
            PJB log = PJB.R(KOZ.Z(508549));
          }
        }
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(lockObj);
      }
    }

    public void CC(string name, object value)
    {
      CC(name, value, null);
    }

    public void CC(string name, object value, ApplicationItem applicationItem)
    {
      CC(name, value, applicationItem, null);
    }

    public void CC(string name, object value, ApplicationItem applicationItem, C cipher)
    {
      object lockObj = _syncRoot;

      ILB.Z(KOZ.Z(138456), name);

      bool lockTaken = false;
      try
      {
        Monitor.Enter(_syncRoot, ref lockTaken);
        if (!IsAvailable())
          return;

        string key = name.ToUpper();
        if (applicationItem != null)
          key = string.Format(KOZ.Z(508264), applicationItem.Id, name).ToUpper();

        var binaryFormatter = new BinaryFormatter();

        byte[] bytes = null;

        using (MemoryStream htmlMemStream = new MemoryStream())
        {
          // A null value leaves bytes null, which V later reports as null.
          if (value != null)
          {
            try
            {
              binaryFormatter.Serialize(htmlMemStream, value);
            }
            catch (Exception ex)
            {
              PJB serializeLog = PJB.FC(KOZ.Z(508626), ex.ToString());
            }

            htmlMemStream.Position = 0;
            // When a cipher is given, it encrypts the serialized bytes before they enter the
            // table.
            if (cipher != null)
            {
              using (MemoryStream resultStream = new MemoryStream())
              {
                cipher.O(htmlMemStream, resultStream);
                resultStream.Position = 0;
                bytes = resultStream.ToArray();
              }
            }
            else
            {
              bytes = htmlMemStream.ToArray();
            }
          }

          // Cache it into the result dictionary.
          var arc = new ARC() { Key = name, StorageKey = key, Value = bytes };
          // Tagging the entry with the item Id lets U find it later. Key keeps the caller's
          // original name, so U can pass it back to V.
          if (applicationItem != null)
            arc.ApplicationItemId = applicationItem.Id;

          this._items.Value[key] = arc;

          // Every write saves the entire table at once; FC re-enters the lock already held here.
          FC();
        }
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(lockObj);
      }
    }

    public Pelvedor.DataModel.ApplicationUser J()
    {
      return J(PHB.amr(_application.ApplicationUser));
    }

    public Pelvedor.DataModel.ApplicationUser J(Guid userId)
    {
      var user = new Pelvedor.DataModel.ApplicationUser() { Id = PHB.amr(userId), Token = _application.ApplicationUser };
      // If no user was stored, the newly built user with this Id and the application's token is
      // returned; an unavailable store gives null.
      return (Pelvedor.DataModel.ApplicationUser)V(KOZ.Z(508751), user, null, _userCipher);
    }

    public void BC(Pelvedor.DataModel.ApplicationUser user)
    {
      ILB.C(KOZ.Z(122887), user);
      CC(KOZ.Z(508751), user, null, _userCipher);

      // The authorization flag is kept in step with the saved user, so X can fall back to it when
      // no live user instance is present.
      if (user.AuthorizationLevel > 0)
        CC(KOZ.Z(508231), true, null, _userCipher);
      else
        CC(KOZ.Z(508231), false, null, _userCipher);
    }
  }
}
