/*
 * Gathers small shared pieces: two immutable generic pairs compared by value, request delegates, a
 * handler interface, a compression enum and two control bindings. Each pair compares both fields
 * with the default equality comparers and hashes them in a matching way, so equal pairs land in
 * the same dictionary bucket. The bindings read values from a data object through field accessors.
 * MapLocationBinding hands coordinates and a label to a MapView, while ActionBinding forwards one
 * value to a delegate with a flag that tells Bind from Map.
 */
using Android.Gms.Maps;
using Pelvedor;
using A;
namespace Core.Validation
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.CompilerServices;
	using System.Text;
	using EncodedStrings = Pelvedor.EncodedStrings;

	/// <summary>
	/// A tuple of values which is equatable by value
	/// </summary>
	/// <typeparam name="T0">Type</typeparam>
	/// <typeparam name="T1">Foreign column</typeparam>
	internal sealed class Tuple<T0, T1>
    {
		/// <summary>
		/// Both fields are hidden from debugger variable windows and stay reachable through the
		/// type and foreignColumn properties.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly T0 _type;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly T1 _fc;

		[DebuggerHidden]
		public Tuple(T0 value, T1 fc)
		{
			this._type = value;
			this._fc = fc;
		}

		public T0 type
		{
			get { return this._type; }
		}

		public T1 foreignColumn
		{
			get { return this._fc; }
		}

		[DebuggerHidden]
		public override string ToString()
		{
			var sb = new StringBuilder();
			// The text is built as a looked-up prefix, the first field, a looked-up separator, the
			// second field and a looked-up closing piece.
			sb.Append(EncodedStrings.Get(551739)).Append(this._type);
			sb.Append(EncodedStrings.Get(551702)).Append(this._fc).Append(EncodedStrings.Get(541576));

			return sb.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			// The cast yields null for null input and for any other type, including the
			// SqliteIntern pair with the same type arguments, since it is a separate class.
			var inst = value as Tuple<T0, T1>;
			if (inst != null)
			{
				// Both fields must match, and the default comparers treat two null fields as equal
				// without throwing.
				return EqualityComparer<T0>.Default.Equals(this._type, inst._type) && EqualityComparer<T1>.Default.Equals(this._fc, inst._fc);
			}

			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// Starts from a seed and folds in each field as hash = -1521134295 * hash + fieldHash,
			// wrapping on overflow in the default unchecked context. A null field adds 0, which
			// keeps the hash consistent with Equals.
			int hash = -1034583551;
			hash = -1521134295 * hash + EqualityComparer<T0>.Default.GetHashCode(this._type);
			hash = -1521134295 * hash + EqualityComparer<T1>.Default.GetHashCode(this._fc);
			return hash;
		}
    }
}
namespace SqliteIntern
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Text;
	using Core;

	/// <summary>
	/// A tuple of values which is equatable by value
	/// </summary>
	/// <typeparam name="T0">Attribute type</typeparam>
	/// <typeparam name="T1">Attribute</typeparam>
	internal sealed class Tuple<T0, T1>
    {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly T0 _type;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		readonly T1 _attr;

		[DebuggerHidden]
		public Tuple(T0 value, T1 attr)
		{
			this._type = value;
			this._attr = attr;
		}

		public T0 type
		{
			get { return this._type; }
		}

		public T1 attr
		{
			get { return this._attr; }
		}

		[DebuggerHidden]
		public override string ToString()
		{
			var sb = new StringBuilder();
			sb.Append(EncodedStrings.Get(553149)).Append(this._type);
			sb.Append(EncodedStrings.Get(553168)).Append(this._attr).Append(EncodedStrings.Get(541576));

			return sb.ToString();
		}

		[DebuggerHidden]
		public override bool Equals(object value)
		{
			var inst = value as Tuple<T0, T1>;
			if (inst != null)
			{
				return EqualityComparer<T0>.Default.Equals(this._type, inst._type) && EqualityComparer<T1>.Default.Equals(this._attr, inst._attr);
			}

			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// Uses the same folding scheme as the Core.Validation pair, but with its own seed.
			int hash = -1790165964;
			hash = -1521134295 * hash + EqualityComparer<T0>.Default.GetHashCode(this._type);
			hash = -1521134295 * hash + EqualityComparer<T1>.Default.GetHashCode(this._attr);
			return hash;
		}
    }
}
namespace Core.Contracts
{
    using System;

    internal interface IClientHandler<TClient>
    {
        void Handle(TClient client);
    }
}
namespace Core.Requests
{
    using System;
    using System.IO.Compression;

    internal delegate void SimpleCallback();

    /// <summary>
    /// NONE is 0, so it is also the value of an unset CompressionType.
    /// </summary>
    internal enum CompressionType
    {
        NONE = 0,
        GZIP = 1
    }
}
namespace Core.Requests
{
    using System;

    internal delegate T InputConverter<T>(object input);
    /// <summary>
    /// Besides the result, the reader hands back the compressed bytes through the out parameter.
    /// </summary>
    internal delegate TResult BytesReader<TRequest, TResult>(byte[] input, DataRequest<TRequest> request, out byte[] compressed);
    internal delegate TResult FileReader<TRequest, TResult>(string filepath, DataRequest<TRequest> request);
    /// <summary>
    /// Receives the fallback value together with the request and returns the result to use.
    /// </summary>
    internal delegate TResult FallbackProvider<TRequest, TResult>(TResult fallback, DataRequest<TRequest> request);
    internal interface IRequestHolder<TRequest>
    {
        DataRequest<TRequest> Request { get; set; }
    }
    /// <summary>
    /// Reports the result, the raw output bytes and an exception to the caller.
    /// </summary>
    internal delegate void RequestCompleted<T>(T result, byte[] output, Exception ex);
}
namespace Core.Bindings
{
    using System;
    using Pelvedor.Scripting;

    internal sealed partial class MapLocationBinding : ControlBinding
    {
        /// <summary>
        /// The latitude accessor becomes the base Accessor, and the longitude and label accessors
        /// are kept separately.
        /// </summary>
        public MapLocationBinding(ControlProxy control, FieldAccessor latitudeAccessor, FieldAccessor longitudeAccessor, FieldAccessor labelAccessor)
            : base(control, latitudeAccessor)
        {
            this.longitudeAccessor = longitudeAccessor;
            this.labelAccessor = labelAccessor;
        }
        /// <summary>
        /// Map does nothing, so only Bind changes the map view.
        /// </summary>
        public override void Map(object data)
        {
        }
        public override void Bind(object data)
        {
            var mapView = this.Control.View as MapView;
            // A control whose view is not a MapView is skipped without error.
            if (mapView == null)
            {
                return;
            }

            double? latitude = ValueConverter.ToNullableDouble(this.Accessor.Get(data));
            double? longitude = ValueConverter.ToNullableDouble(this.longitudeAccessor.Get(data));

            // Both coordinates are required, so latitude 52.5 with longitude null leaves the view
            // unchanged.
            if (!latitude.HasValue || !longitude.HasValue)
            {
                return;
            }

            // A null label becomes an empty string before it is passed along with the coordinates.
            mapView.PutItemTypeSpecificDataInView(latitude.Value, longitude.Value, TextHelper.Coalesce(ValueConverter.ToText(this.labelAccessor.Get(data)), string.Empty), string.Empty, true);
        }
    }
}
namespace Core.Bindings
{
    using System;
    using Pelvedor.Scripting;

    internal sealed partial class ActionBinding : ControlBinding
    {
        public ActionBinding(ControlProxy control, FieldAccessor accessor, Action<ControlProxy, object, bool> apply)
            : base(control, accessor)
        {
            Check.Arg(apply);
            this.apply = apply;
        }

        public override void Bind(object data)
        {
            // Bind passes false and Map passes true, so the same delegate can tell the two calls
            // apart.
            this.apply.Invoke(this.Control, this.Accessor.Get(data), false);
        }

        public override void Map(object data)
        {
            this.apply.Invoke(this.Control, this.Accessor.Get(data), true);
        }
    }
}
