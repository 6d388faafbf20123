using System;
using System.Collections.Generic;
using System.Data;
using Pelvedor;
using Pelvedor.Services;
using Newtonsoft.Json.Linq;
using Pelvedor.DataModel;
using System.Net;

namespace A
{
    using CAKE = System.Action;
    /// <summary>
    /// Exposes a name lookup through I, in addition to its read-only properties.
    /// </summary>
    internal interface HSO
    {
        bool O
        {
            get;
        }
        string T
        {
            get;
        }
        int Z
        {
            get;
        }
        int R
        {
            get;
        }
        string J
        {
            get;
        }
        object I
        (
            string O
        )
        ;
    }
    /// <summary>
    /// Provides the caching functionality for all Pelvedor components.
    /// </summary>
    internal interface IQO
    {
		/// <summary>
		/// Determines whether the cache is saved when the app is paused.
		/// </summary>
		bool O()
		;
		/// <summary>
		/// Gets a dictionary copy of the current cache. Does not return null.
		/// </summary>
		Dictionary<string, object> T
		(
			EEB O
		)
		;
		/// <summary>
		/// Determines whether the cache is configured to keep the most recently changed application user.
		/// </summary>
		bool Z()
		;
		/// <summary>
		/// Gets the object specifies by <paramref name="O"/> from the cache, using the default app user.
		/// </summary>
		/// <param name="O">Key of the cached object.</param>
		/// <param name="T">The value to return if the key is not in the cache.</param>
		/// <returns>The object if found in the cache; otherwise; the default value.</returns>
		object R
		(
			string O,
			object T
		)
		;
		/// <summary>
		/// Gets the object specifies by <paramref name="O"/> from the cache, using
		/// the specified <paramref name="Z"/>.
		/// </summary>
		/// <param name="O">Key of the cached object.</param>
		/// <param name="Z">The user whose cache to query.</param>
		/// <returns>The value specified by <paramref name="O"/>.</returns>
		object R
		(
			string O,
			object T,
			EEB Z
		)
		;
		/// <summary>
		/// Gets the object specifies by <paramref name="O"/> from the cache, using
		/// the specified <paramref name="Z"/>.
		/// </summary>
		/// <param name="O">Key of the cached object.</param>
		/// <param name="Z">The user whose cache to query.</param>
		/// <param name="R">The preferred relationship between the calling application and application that owns the cache.</param>
		/// <returns>The value specified by <paramref name="O"/>.</returns>
		object R
		(
			string O,
			object T,
			EEB Z,
			O R
		) 
		;
		/// <summary>
		/// Gets the default application user.
		/// </summary>
		ApplicationUser J
		()
		;
		/// <summary>
		/// Gets the user specified by <paramref name="O"/>, or the default user if the specified user doesn't exist.
		/// </summary>
		/// <param name="O">The ApplicationID of the desired user.</param>
		/// <returns>The application user identified by the parameter provided.</returns>
		ApplicationUser J
		(
			System.Guid O
		)
		;
        /// <summary>
        /// Gets a dictionary of application users with caches in memory, keyed by ApplicationID.
        /// </summary>
        /// <returns>Dictionary(ApplicationUser).</returns>
        Dictionary<string, ZEB> I();
        /// <summary>
        /// Removes the cache.
        /// </summary>
        void Y
        (
        )
        ;
		/// <summary>
		/// Clears all objects from the cache, without triggering its save operation.
		/// Callers should typically call Save() at an appropriate time.
		/// </summary>
		void W
		(
		)
		;
        /// <summary>
        /// Saves the cache.
        /// </summary>
        void G
        (
        )
        ;
        /// <summary>
        /// Sets the object <paramref name="T"/> in the cache, using the value specified by
        /// <paramref name="O"/> as a key, using the current application user.
        /// </summary>
        /// <param name="O">The key to use for the cache entry.</param>
        /// <param name="T">The object to cache.</param>
        void N
        (
            string O,
            object T
        )
        ;

        /// <summary>
        ///  Sets the object <paramref name="T"/> in the cache, using the value specified by
		///  <paramref name="O"/> as a key, using the specified application user.
		/// </summary>
		/// <param name="O">The key to use for the cache entry.</param>
        /// <param name="T">The object to cache.</param>
		/// <param name="Z">The user's whose cache to use.</param>
        void N
        (
            string O,
			object T,
            EEB Z
        )
        ;
		/// <summary>
		///  Sets the object <paramref name="T"/> in the cache, using the value specified by
		///  <paramref name="O"/> as a key, using the specified application user.
		/// </summary>
		/// <param name="O">The key to use for the cache entry.</param>
        /// <param name="T">The object to cache.</param>
		/// <param name="Z">The user's whose cache to use.</param>
        /// <param name="R">The preferred relationship between the calling application and application that owns the cache.</param>
        void N
        (
            string O,
			object T,
            EEB Z,
			O R
        )
        ;
        /// <summary>
        ///  Caches the specified application user.
        /// </summary>
        /// <param name="O">The application user to cache.</param>
        void C
        (
            ApplicationUser O
        )
        ;
    }
    /// <summary>
    /// An object that initiates a queued HTTP request.
    /// </summary>
    internal interface RQO
    {
        string O
        {
            get;
        }
        bool T
        {
            get;
        }
        bool Z
        {
            get;
        }
        bool R
        {
            get;
        }

        /// <summary>
        /// J is overloaded to accept a string or a System.Uri as the second argument, with an
        /// optional third string. Passing a Uri skips any string-to-URI handling that the string
        /// overloads may do.
        /// </summary>
        void J
        (
            string O
        )
        ;
        void J
        (
            string O,
            string T
        )
        ;
        void J
        (
            string O,
            System.Uri T
        )
        ;
        void J
        (
            string O,
            string T,
            string Z
        )
        ;
		void J
        (
            string O,
            System.Uri T,
			string Z
        )
        ;
        bool I
        (
        )
        ;
        /// <summary>
        /// Y and G each come in three overloads that differ only by the target type. G adds a
        /// string argument, and every overload reports its result through an EventHandler of DSB.
        /// </summary>
        void Y
        (
            NFB O,
            EventHandler<DSB> T
        )
        ;
        void Y
        (
            CMSListContent O,
            EventHandler<DSB> T
        )
        ;
        void Y
        (
            EEB O,
            EventHandler<DSB> T
        )
        ;
        bool W
        (
        )
        ;
        void G
        (
            NFB O,
            string T,
            EventHandler<DSB> Z
        )
        ;
        void G
        (
            CMSListContent O,
            string T,
            EventHandler<DSB> Z
        )
        ;
        void G
        (
            EEB O,
            string T,
            EventHandler<DSB> Z
        )
        ;
        bool N
        (
        )
        ;
    }

    internal interface JQO
    {
        VTO O
        {
            get;
            set;
        }
    }

    internal interface QWB
    {
        void TI
		(
			EEB O,
			WHO T
		)
        ;
    }
	/// <summary>
	/// Defines a method for validating files gathered from a content definition 
	/// before the synchronization manager commits the content elements to the database.
	/// </summary>
	internal interface ZSO 
	{
		/// <summary>
		/// Appends the content elements in <paramref name="O"/> that refer to downloadable 
		/// media, such as images or videos, to <paramref name="T"/>.
		/// </summary>
		void O
		(
			DataSet O,
			DEB T,
			bool Z = true
		)
		;
		/// <summary>
		/// T, Z and R all build a DataSet for a content definition, from a JSON token, a string and
		/// an XML document respectively.
		/// </summary>
		DataSet T
		(
			DEB O,
			JToken T
		)
		;
		DataSet Z
		(
			DEB O,
			string T
		)
		;

		DataSet R
		(
			DEB O,
			System.Xml.Linq.XDocument T
		)
		;
		/// <summary>
		/// Deletes the specified content definition's cache.
		/// </summary>
		void J
		(
			DEB O
		)
		;
		/// <summary>
		/// Gets the DataSet object that represents the specified content's resource manifest. (Does not include cached media.)
		/// </summary>
		DataSet I
		(
			DEB O
		)
		;
		/// <summary>
		/// Gets the DataSet object that represents the specified content's resource manifest.
		/// </summary>
		/// <param name="T">A value indicating whether downloaded media (when applicable), such as images or videos, should be included in the resulting DataSet.</param>
		DataSet I
		(
			DEB O,
			bool T
		)
		;
		/// <summary>
		/// Y returns a DateTime for a content definition. Callers comparing it with UTC values such
		/// as MCO.GM should not assume any time zone that is not shown here.
		/// </summary>
		DateTime Y
		(
			DEB O
		)
		;
		string W
		(
			DEB O
		)
		;
		bool G
		(
			DEB O
		)
		;
	}
    
    /// <summary>
    /// A unit of work.
    /// </summary>
    internal interface MCO
    {
        /// <summary>
        /// Request and DataObject are both settable, so a controller's source and result can be
        /// replaced from outside.
        /// </summary>
        MQB Request
        {
            get;
            set;
        }
        object DataObject
        {
            get;
            set;
        }
        /// <summary>
        /// Gets a value indicating if the controller can refresh its parent <see cref="DataObject"/>.
        /// </summary>
        bool CanRefresh
        {
            get;
        }
        /// <summary>
        /// Gets the time in UTC that the controller's <see cref="DataObject"/> property was most recently
		/// updated.
        /// </summary>
        DateTime GM
        {
            get;
        }

        event HCO NM;
        /// <summary>
        /// The same event type, HDO, is also raised by FVO, so handlers can be shared between the
        /// two.
        /// </summary>
        event HDO CM;
        /// <summary>
        /// XM and DM carry no arguments, which matches the System.Action alias used in this file.
        /// </summary>
        event CAKE XM;
        event CAKE DM;

        /// <summary>
        /// Starts or restarts the backing content request.
        /// </summary>
        void PZ
		(
			bool O = false
		)
		;
        /// <summary>
        /// Gets the value of the controller's backing data as a collection of O.
        /// </summary>
        bool KM<O>(out IList<O> p0);
    }

    /// <summary>
    /// Defines a method that accepts an object implementing the runtime interface and
    /// returns a list of items from that object. The returned <c>IList(T)</c> is used by
    /// controllers to bind their contents to a view.
    /// </summary>
    /// <typeparam name="O">The source runtime type to cast the underlying <c>DataObject</c> parameter passed to the callback.</typeparam>
    /// <typeparam name="T">The target runtime type returned in the generic <c>IList(T)</c>.</typeparam>
    internal delegate IList<T> PCO<O, T>(O dataObject);

    /// <summary>
    /// O and T each take and return a T0 value, while Z is the only settable member.
    /// </summary>
    internal interface RHO<T0>
    {
        T0 O(T0 O);
        T0 T(T0 O);
        /// <summary>
        /// Z is the only writable member of this interface, so its state can be set directly.
        /// </summary>
        T0 Z
        {
            get;
            set;
        }
        int R
        {
            get;
        }
        int J
        {
            get;
        }
        void I();
    }

	/// <summary>
	/// Defines a method for handling exceptions that occur during operation.
	/// </summary>
    internal delegate void QUB(SUB sender, object exceptionObject, IQB request);
    internal static class YFO
    {
        /// <summary>
        /// This is a shared key name. Every place that reads or writes it must use this constant so
        /// the spelling stays identical.
        /// </summary>
        internal const string ikz = "__url";
    }

	/// <summary>
	/// Describes a component that injects user credentials into ajax requests made by
	/// web views hosted within the Pelvedor environment.
	/// </summary>
    internal interface UUO : AXO
    {
        /// <summary>
        /// Two overloads accept the same listener context, one taking raw text and one taking a
        /// parsed JSON token. Both return a bool, so the caller can tell whether anything was
        /// handled.
        /// </summary>
        bool O(string O, HttpListenerContext T);
        bool O(JToken O, HttpListenerContext T);
    }

    internal interface STO
    {
        bool O
        (
			DataSet O,
            ApplicationInfo T
        )
        ;
        bool T
        (
			DataSet O,
            ApplicationInfo T
        )
        ;
        void Z
        (
			ApplicationInfo O,
            CAKE T
        )
        ;
        /// <summary>
        /// R returns its result through an out parameter. Callers must always provide a variable,
        /// even when they ignore the value.
        /// </summary>
        void R
        (
			ApplicationInfo O,
            out BEB T
        )
        ;
    }

    internal interface QSO
    {
        void O
        (
            SSO O
        )
        ;
        void T
        (
            SSO O
        )
        ;
        /// <summary>
        /// Z has overloads for SSO and for object. A caller holding an SSO typed as object reaches
        /// the object overload, because overloads are resolved at compile time.
        /// </summary>
        bool Z
        (
            SSO O
        )
        ;
        /// <summary>
        /// This overload is chosen whenever the static type of the argument is not SSO.
        /// </summary>
        bool Z
        (
            object O
        )
        ;
        void R
        (
        )
        ;
        void J
        (
        )
        ;
    }

    /// <summary>
    /// Describes an application content view fragment. Associates Android Resource ID's with their content item.
    /// </summary>
    internal interface FAB : NN
    {
        VSO WB
        {
            get;
            set;
        }
        NN GB
        {
            get;
        }
        /// <summary>
        /// Get the list<c>ContentURLRecord</c> associated with the current web view resource.
        /// </summary>
        XPO BB
        {
            get;
        }
        XPO OB
        {
            get;
        }
        string NB
        {
            get;
        }
        string CB
        {
            get;
        }
        bool XB
        {
            get;
        }
        bool DB
        {
            get;
        }
        bool KB
        {
            get;
        }
        bool HB
        {
            get;
        }
        bool UB
        {
            get;
        }
        string VB
        {
            get;
        }
        event EventHandler<CurrentAudioSourceChangedEventArgs> PB;

        /// <summary>
        /// Initializes the fragment.
        /// </summary>
        void N
        (
            XPO O,
            VSO T
        )
        ;
        void QB
        (
        )
        ;
        void SB
        (
        )
        ;
		void EB
        (
        )
        ;
		void FB
        (
        )
        ;

		void LO
		(
		)
		;
    }

    internal interface NKO<O>
    {
        /// <summary>
        /// Gets or sets the control that serves a content item's list.
        /// </summary>
        EPB<O> TW
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Describes an object that owns a collection of <c>ContentURLRecord</c> objects.
    /// </summary>
    [RLB(AllMembers = true)]
    internal interface FVO<O> where O : APO
	{

        /// <summary>
        /// AW exposes the list itself, not a copy, so callers can change the collection that the
        /// owner holds.
        /// </summary>
        List<O> AW
        {
            get;
        }
        void PZ
		(
		)
		;

        event KDO NM;
        event HDO CM;
    }

    /// <summary>
    /// These enum values are explicit, so persisted or compared numbers stay stable if the members
    /// are reordered.
    /// </summary>
    internal enum PJO
    {
        O = 0,
        T = 1,
    }

    /// <summary>
    /// Describes an object that executes HTTP requests and caches the response to a file system path.
    /// </summary>
    internal delegate T NPB<O, T>(string filepath, EPB<O> request);

    /// <summary>
    /// Describes an object that executes HTTP requests with a specified input.
    /// </summary>
    internal delegate O WPB<O>(object input);

    /// <summary>
    /// Describes an object that executes HTTP requests with a specified byte[] as its input or result.
    /// </summary>
    internal delegate T GPB<O, T>(byte[] input, EPB<O> request, out byte[] compressed);

    internal delegate T MPB<O, T>(byte[] input, EPB<O> request);

    internal delegate void QPB<O>(SPB<O> completedHandler);

    internal delegate void VCO(object exception);

    internal delegate void HCO();

    /// <summary>
    /// The values run from 0 to 4 with no gaps, so range checks can use the bounds O and J.
    /// </summary>
    internal enum VRO
    {
        O = 0,
        T = 1,
        Z = 2,
        R = 3,
        J = 4,
    }

    #region Value converters

    /// <summary>
    /// Enumerates the string parser methods available to bind the data's value to an output texbox label.
    /// </summary>
    internal enum VSO
    {
        O = 0,
        T = 1,
        Z = 2,
    }
    #endregion

    internal enum UDO
    {
        O = 0,
        T = 1,
        Z = 2,
    }

	/// <summary>
	/// Enumerates the key encoding formats for SSL key handshakes.
	/// </summary>
    internal enum URO
    {
        /// <summary>
        /// Members start at 1, so a default value of 0 matches no named member of this enum.
        /// </summary>
        O = 1,
        T = 2,
        Z = 3,
        R = 4,
        J = 5,
    }
    #region Snippets
    internal delegate void WQB<O>(Action<O, Exception> onCompleted);

	/// <summary>
	/// Enumerates the values that a creation or editor class can return about the circumstances under which a user
	/// canncels post editing.
	/// </summary>
    internal enum KKO : int
    {
        O = 0,
        T = 1,
        Z = 2,
        R = 3,
        J = 4,
    }
    #endregion

    /// <summary>
    /// Binds a scripted control to a map by placing one point per value, built from three value
    /// sources: latitude, longitude and title.
    /// </summary>
    internal sealed class SOO : QOO
    {
        private SAO gal;
        private SAO gam;

        /// <summary>
        /// The first two arguments go to the base adapter. Z feeds the longitude and R feeds the
        /// title, so swapping them would put the title text into the coordinate parse.
        /// </summary>
        public SOO(Pelvedor.Scripting.ControlProxy O, SAO T, SAO Z, SAO R) : base(O, T)
        {
            gal = Z;
            gam = R;
        }

        /// <summary>
        /// This override is intentionally empty, so calls through this member have no effect on the
        /// map.
        /// </summary>
        public override void T(object O)
        {
        }

        public override void O(object O)
        {
            JH view = Z.View as JH;
            // The bound control may not be a map view. In that case the update is dropped silently
            // rather than failing.
            if (view == null)
            {
                return;
            }
            // Latitude comes from the value source held by the base class, and longitude from the
            // first extra source passed to the constructor. A point is placed only when both parse
            // to a value. If either is null, nothing is drawn and no error is raised.
            double? latitude = WOO.juj(gak.O(O));
            double? longitude = WOO.juj(gal.O(O));
            if (latitude.HasValue && longitude.HasValue)
            {
                // The title is the only optional part. Its value is passed through IIO.O with
                // string.Empty as the second argument, and the subtitle is always empty.
                string title = IIO.O(WOO.jud(gam.O(O)), string.Empty);
                view.NW(latitude.Value, longitude.Value, title, string.Empty, true);
            }
        }
    }

    /// <summary>
    /// Forwards each bound value to a callback together with the control proxy. The boolean tells
    /// the callback which of the two entry points produced the call.
    /// </summary>
    internal sealed class LTO : QOO
    {
        private Action<Pelvedor.Scripting.ControlProxy, object, bool> gao;

        public LTO(Pelvedor.Scripting.ControlProxy O, SAO T, Action<Pelvedor.Scripting.ControlProxy, object, bool> Z) : base(O, T)
        {
            // UPO.O receives the callback before it is stored, so the check or setup it performs
            // happens at construction time rather than on first use.
            UPO.O(Z);
            gao = Z;
        }

        public override void O(object O)
        {
            // This path passes false as the flag.
            gao(Z, gak.O(O), false);
        }

        public override void T(object O)
        {
            // This path passes true as the flag. Apart from the flag, both overrides pass the same
            // value read through the base value source.
            gao(Z, gak.O(O), true);
        }
    }
}
