/*
 * AQN builds a layout from its resource name on the first V call, keeps it in Layout, and runs
 * OnBindLayout on every V call, including calls that reuse the cached layout. IQN wraps an AQN.
 * When the base H returns true, it starts an activity built from AppData.CurrentItem, its name and
 * that template.
 */
namespace A
{
using System;
using System.Security.Cryptography;
using Android.Support.V4.App;
using Android.Views;
using Pelvedor;
using Pelvedor.DataModel;

class AQN {
	protected string Q; // XMLResource Name
	Pelvedor.LayoutTemplate layout; public Pelvedor.LayoutTemplate Layout {
		get {
			return layout;
		}
		set {
			layout = value;
		}
	} // Widgets
	System.Action<Pelvedor.LayoutTemplate> onBindLayout; public System.Action<Pelvedor.LayoutTemplate> OnBindLayout {
		get {
			return onBindLayout;
		}
		set {
			onBindLayout = value;
		}
	}
	System.Action cleanUp; public System.Action CleanUp {
		get {
			return cleanUp;
		}
		set {
			cleanUp = value;
		}
	}
	/// <summary>
	/// Leaves Q null, so Layout must be assigned before V; otherwise the definition is loaded by a
	/// null name.
	/// </summary>
	protected AQN() { } // default layout template

	public AQN(string resourceName) {
		this.Q = resourceName; // initialize name
	}


	protected virtual void G() {
		if(OnBindLayout != null) {
			OnBindLayout(Layout);
		}
	}

	public Pelvedor.LayoutTemplate V(object parent, Pelvedor.Style style) {
		if(Layout == null) {
			Pelvedor.LayoutDefinition template = Pelvedor.LayoutTemplate.LoadDefinition(this.Q);
			Layout = Pelvedor.LayoutManager.BuildView(template, parent as Android.Views.View, style, null);
		}
		// Launch event
		G();
		return Layout;
	}
}

sealed class IQN : PQN {
	AQN template;
	string name;
	System.Action<Pelvedor.LayoutTemplate> bindDetailLayout; public System.Action<Pelvedor.LayoutTemplate> BindDetailLayout {
		get {
			return bindDetailLayout;
		}
		set {
			bindDetailLayout = value;
		}
	}
	public IQN(string id, AQN template, string name, string icon = null) : base(id, icon) {
		this.template = template;
		this.name = name;
	}
	public IQN(string name, string text, AQN template, string icon = null) : base(name, text, icon, true) {
		this.name = name;
		this.template = template;
	}
	public override Boolean H() {
		if(base.H()) {
			UIManager.StartActivity(GKL.YIN(AppData.CurrentItem, name, template), null, null);
			return true;
		}
		return false;
	}
	public override bool U { get { return true; } }
}

}
