using System;
using Pelvedor.IoC;

namespace Pelvedor
{
	/// <summary>
	/// Facebook signature.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	internal sealed class FacebookManagerAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.FacebookManagerAttribute"/> class.
		/// </summary>
		/// <param name="type">Type.</param>
		public FacebookManagerAttribute (Type type) : this (type, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.FacebookManagerAttribute"/> class.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="tag">Tag.</param>
		public FacebookManagerAttribute (Type type, object tag) : this (type, RegistrationType.Singleton, tag)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Pelvedor.FacebookManagerAttribute"/> class.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="registrationType">Registration type.</param>
		/// <param name="tag">Tag.</param>
		public FacebookManagerAttribute (Type type, RegistrationType registrationType, object tag)
		{
			// Type is required. Tag may be null, and the shorter constructors default to Singleton
			// with a null tag.
			Guard.NotNull (nameof (type), type);
			ServiceType = type;
			RegistrationType = registrationType;
			Tag = tag;
		}

		/// <summary>
		/// Gets the type.
		/// </summary>
		/// <value>The type.</value>
		internal Type ServiceType {
			get;
			private set;
		}

		/// <summary>
		/// Gets the registration type.
		/// </summary>
		/// <value>The registration type.</value>
		internal RegistrationType RegistrationType {
			get;
			private set;
		}

		/// <summary>
		/// Gets the tag.
		/// </summary>
		/// <value>The tag.</value>
		internal object Tag {
			get;
			private set;
		}
	}
}
