using Android.OS;
using Com.NineOldAndroids.Animations;

namespace Pelvedor.Components.Animation
{
	/// <summary>
	/// Definition of the show/hide transition for an animation.
	/// </summary>
	internal sealed class AnimatorSchema
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="T:AnimatorSchema"/> class.
        /// </summary>
        internal AnimatorSchema()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="T:AnimatorSchema"/> class.
        /// </summary>
        /// <param name="show">Animation to be applied while showing the state.</param>
        /// <param name="hide">Animation to be applied while hiding the state.</param>
        internal AnimatorSchema(Animator show, Animator hide)
		{
			// Either animator may be null. A schema can define only a show or only a hide, and
			// listener attachment skips the missing one.
			Show = show;
			Hide = hide;
		}
		#endregion
		#region Properties
		/// <summary>
		/// Animation to be applied while showing the state.
		/// </summary>
		internal Animator Show { get; set; }

		/// <summary>
		/// Animation to be applied while hiding the state.
		/// </summary>
		internal Animator Hide { get; set; }
		#endregion
	}
}
