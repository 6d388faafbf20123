using Android.Content;
using Android.Widget;
using Pelvedor;
using Pelvedor.UI;
using Xunit;

namespace Tests.UI
{
	// Screens mark the members that hold their views with [BindView(id)] or, in the older screens, [AMLayoutID(id)];
	// binding fills each from the screen's view tree.
	public class ViewBindingTests
	{
		class Screen
		{
			[AMLayoutID(2131427476)]
			public TextView Title { get; set; }

			[BindView(2131427477)]
			public Button Send;
		}

		[Fact]
		public void BindingFillsMembersMarkedWithEitherAttribute()
		{
			var context = new ContextWrapper(null);
			var root = new FrameLayout(context);
			var title = new TextView(context) { Id = 2131427476 };
			var send = new Button(context) { Id = 2131427477 };
			root.AddView(title);
			root.AddView(send);

			var screen = new Screen();
			root.BindLayoutAttributes(screen);

			Assert.Same(title, screen.Title);
			Assert.Same(send, screen.Send);
		}

		// A rounded corner layout made as an inflater makes it, from a context and an attribute set, wraps no control.
		[Fact]
		public void ARoundedCornerLayoutMadeFromAttributesIsAnEmptyFrame()
		{
			var layout = new RoundedCornerLayout(new ContextWrapper(null), (Android.Util.IAttributeSet)null, 8f);

			Assert.Equal(0, layout.ChildCount);
		}
	}
}
