using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Pelvedor;
using Pelvedor.Components.Views;
using V4 = Android.Support.V4;
using static Pelvedor.AndroidExtensions;

namespace A
{
	///-------------------------------------------------------------------------------------------------
	/// <summary>   Frame layout that will contain a variable number of the views of
	///             the view group here. </summary>
	///-------------------------------------------------------------------------------------------------

	sealed partial class BLT : Android.Widget.FrameLayout, ERT
	{
		#region Events


		internal new event EventHandler<DataEventArgs<int>> Click;
		internal new event EventHandler<DataEventArgs<int>> LongClick;


		#endregion Events


		#region Fields
		private ViewGroup container;
		private int currentIndex;

		private List<Android.Views.ViewGroup> viewgroups = new
				List<Android.Views.ViewGroup> ();
		#endregion Fields

		#region Constructors
		public BLT (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) { }
		#endregion Constructors

		#region Public constructors



		///-------------------------------------------------------------------------------------------------
		/// <summary>   Initializes a new instance of the BLT class. </summary>
		///
		/// <param name="context">  The context. </param>
		///-------------------------------------------------------------------------------------------------

		public BLT (Android.Content.Context context) : base (context, null)
		{
			// These constructors host their containers in this layout itself; the ViewGroup
			// constructor puts them in another group.
			Container = this;
			// -1 marks that no container is current yet.
			CurrentIndex = -1;
		}

		///-------------------------------------------------------------------------------------------------
		/// <summary>   Initializes a new instance of the BLT class. </summary>
		///
		/// <param name="context">  The context. </param>
		/// <param name="attr">     The attribute. </param>
		///-------------------------------------------------------------------------------------------------

		public BLT (Android.Content.Context context, IAttributeSet attr) : base
				(context, attr)
		{
			Container = this;
			CurrentIndex = -1;
		}

		///-------------------------------------------------------------------------------------------------
		/// <summary>   Initializes a new instance of the BLT class. </summary>
		///
		/// <param name="context">  The context. </param>
		/// <param name="viewGroup">    Group of views. </param>
		///-------------------------------------------------------------------------------------------------

		public BLT (Android.Content.Context context, ViewGroup viewGroup) : base
				(context, null)
		{
			// New containers are added to this group, not to the layout itself.
			Container = viewGroup;
			CurrentIndex = -1;
		}

		#endregion Public constructors

		#region Properties
		public ViewGroup Container
		{
			get
			{
				return container;
			}
			set
			{
				container = value;
			}
		}


		///-------------------------------------------------------------------------------------------------
		/// <summary>   The current index. </summary>
		///
		/// <value> Zero-based index of the current. </value>
		///-------------------------------------------------------------------------------------------------

		public int CurrentIndex
		{
			get => currentIndex;
			set => currentIndex = value;
		}

		///-------------------------------------------------------------------------------------------------
		/// <summary>   Gets the number of view groups. </summary>
		///
		/// <value> The number of view groups. </value>
		///-------------------------------------------------------------------------------------------------

		public int Count
		{
			get
			{
				return viewgroups.Count;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Adds a container at a position and returns it. An index of -1 appends; any other index
		/// is clamped to the range 0 to Count, so an out-of-range request lands at the nearest end
		/// instead of failing.
		/// </summary>
		public Android.Views.ViewGroup AddVG (Android.Views.ViewGroup viewgroup =
				null, int index = -1)
		{
			index = index == -1 ? viewgroups.Count : index.Limit (0,
					viewgroups.Count);
			// With no group supplied, a new frame layout is made that fills its parent, since -1
			// for both sizes is MATCH_PARENT.
			if (viewgroup == null)
			{
				viewgroup =
						new Android.Widget.FrameLayout (Context);
				viewgroup.LayoutParameters = new
						Android.Widget.FrameLayout.LayoutParams (-1, -1);
				viewgroup.GenerateId (false);
			}
			// The group is stored at the same index in the tracking list and in Container, which
			// keeps the list order matching the child order that Count and the index clamp depend
			// on.
			return viewgroups.Replace (index, viewgroup, true).AddTo
					(Container, index);
		}

		///-------------------------------------------------------------------------------------------------
		/// <summary>   Returns a list of the adjusted containers from the given
		///             index onwards. </summary>
		///
		/// <param name="radius">   The index of the first container that will be
		///                         counted. </param>
		///
		/// <returns>   The adjusted containers. </returns>
		///-------------------------------------------------------------------------------------------------

		public List<Android.Views.ViewGroup> GetAdjacentContainers (int radius)
		{
			// Collects the result of GetAdjusted for each index from radius through the end of the
			// list, so a radius past the end yields an empty list.
			var list = new List<Android.Views.ViewGroup> ();
			viewgroups.ForEach ((i, vg) =>
			  list.Add (GetAdjusted (i)), radius, int.MaxValue);
			return list;
		}

		#endregion Methods
	}
}
