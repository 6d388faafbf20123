/*
 * Hosts a layout, built from a named template and style, inside a support fragment and binds Data
 * to it. The layout is built in OnAttach, or in OnCreateView when the view comes back without a
 * new attach. OnDestroyView disposes the layout and clears it so that the next view builds a new
 * one. The non-generic subclass fixes the data type to CMSListContent.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Pelvedor.Controls;

namespace Pelvedor.Controls.Fragments;

internal class ItemTemplateFragment : ItemTemplateFragment<CMSListContent>
{
	public ItemTemplateFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
	{
	}

	public ItemTemplateFragment()
	{
	}

	internal ItemTemplateFragment(Style style, string template, CMSListContent data = null) : base(style, template, data)
	{
	}
}

internal class ItemTemplateFragment<T> : BaseFragment
{

	T _data;

	internal Style Style { get; set; }

	internal string Template { get; set; }

	internal LayoutTemplate Layout { get; private set; }

	internal T Data
	{
		get
		{
			return _data;
		}
		set
		{
			// An equal value skips rebinding. A new value is bound at once if a layout exists;
			// otherwise OnAttach or OnCreateView binds it later.
			if (Equals(_data, value))
				return;
			_data = value;
			Layout?.DataBind(value);
		}
	}

	public ItemTemplateFragment(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
	{
	}

	public ItemTemplateFragment()
	{
	}

	[Obsolete("If Android decides to recreate your Fragment later, " + "it's going to call the no-argument constructor of your fragment. " + "So overloading the constructor is not a solution.")]
	internal ItemTemplateFragment(Style style, string template, T data = default(T))
	{
		this.Style = style;
		this.Template = template;
		this.Data = data;
	}

	public override void OnAttach(global::Android.App.Activity activity)
	{
		base.OnAttach(activity);

		if (Layout == null)
		{ //rotation retains the old layout
			Layout = LayoutManager.BuildView(LayoutTemplate.LoadDefinition(Template), Activity, null, style: this.Style, parentFragment: this);
		}
		Layout.DataBind(Data);
	}

	public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
	{
		if (Layout == null)
		{ //the view comes back (back stack, attach) without a new OnAttach
			Layout = LayoutManager.BuildView(LayoutTemplate.LoadDefinition(Template), Activity, null, style: this.Style, parentFragment: this);
			Layout.DataBind(Data);
		}
		// A view returned here must have no parent, so the visual root is detached from any
		// earlier parent first.
		return this.Layout.VisualRoot.RemoveFromParent();
	}

	public override void OnDestroyView()
	{
		// Layout must be non-null at this point. It is cleared so OnCreateView builds a fresh one
		// if the view returns.
		Layout.Dispose();
		Layout = null;
		base.OnDestroyView();
	}

	public override void OnDestroy()
	{
		// Style and Template are kept until the fragment is destroyed, since OnCreateView builds
		// the layout from them again when the view comes back.
		this.Style = null;
		this.Template = null;
		base.OnDestroy();
	}

}
