// Stand-in for Mono.Android's Android.Graphics.Drawables.LayerDrawable: drawables drawn one over another, each in the
// bounds less its own insets.
using System.Collections.Generic;

namespace Android.Graphics.Drawables
{
	public partial class LayerDrawable : Drawable
	{
		private class Layer
		{
			public Drawable Drawable;
			public int Id = -1;
			public int Left, Top, Right, Bottom;
		}

		private readonly List<Layer> layers = new List<Layer>();

		protected LayerDrawable(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public LayerDrawable(Drawable[] layers)
		{
			foreach (Drawable d in layers)
				this.layers.Add(new Layer { Drawable = d });
		}

		public Drawable GetDrawable(int index)
		{
			return layers[index].Drawable;
		}

		public void SetId(int index, int id)
		{
			layers[index].Id = id;
		}

		/// <summary>Puts the drawable in the layer with the id; false when there is no such layer.</summary>
		public bool SetDrawableByLayerId(int id, Drawable drawable)
		{
			for (int i = layers.Count - 1; i >= 0; i--)
			{
				if (layers[i].Id == id)
				{
					layers[i].Drawable = drawable;
					Place(layers[i]);
					InvalidateSelf();
					return true;
				}
			}
			return false;
		}

		public void SetLayerInset(int index, int l, int t, int r, int b)
		{
			Layer layer = layers[index];
			layer.Left = l;
			layer.Top = t;
			layer.Right = r;
			layer.Bottom = b;
			Place(layer);
		}

		private void Place(Layer layer)
		{
			Rect b = Bounds;
			if (layer.Drawable != null)
				layer.Drawable.SetBounds(b.Left + layer.Left, b.Top + layer.Top, b.Right - layer.Right, b.Bottom - layer.Bottom);
		}

		protected override void OnBoundsChange(Rect bounds)
		{
			foreach (Layer layer in layers)
				Place(layer);
		}

		/// <summary>The largest layer with its insets.</summary>
		public override int IntrinsicWidth
		{
			get
			{
				int w = -1;
				foreach (Layer l in layers)
					if (l.Drawable != null && l.Drawable.IntrinsicWidth >= 0)
						w = System.Math.Max(w, l.Drawable.IntrinsicWidth + l.Left + l.Right);
				return w;
			}
		}

		public override int IntrinsicHeight
		{
			get
			{
				int h = -1;
				foreach (Layer l in layers)
					if (l.Drawable != null && l.Drawable.IntrinsicHeight >= 0)
						h = System.Math.Max(h, l.Drawable.IntrinsicHeight + l.Top + l.Bottom);
				return h;
			}
		}

		public override bool IsStateful
		{
			get { return layers.Exists(l => l.Drawable != null && l.Drawable.IsStateful); }
		}

		protected override bool OnStateChange(int[] state)
		{
			bool changed = false;
			foreach (Layer l in layers)
				if (l.Drawable != null && l.Drawable.SetState(state))
					changed = true;
			return changed;
		}

		public override void Draw(Canvas canvas)
		{
			foreach (Layer l in layers)
				if (l.Drawable != null)
					l.Drawable.Draw(canvas);
		}
	}
}
