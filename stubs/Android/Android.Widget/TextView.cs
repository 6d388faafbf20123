// Stand-in for Mono.Android's Android.Widget.TextView: a view that shows text. The text, its look and the input
// settings are kept and read back; text watchers and the TextChanged events hear every change of the text, as on
// the device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Text.Util;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	public partial class TextView : View
	{
		Java.Lang.ICharSequence text = new Java.Lang.String(string.Empty);
		float textSize;
		readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
		EventHandler<EditorActionEventArgs> editorAction;
		Drawable[] compoundDrawables = new Drawable[4];

		public TextView(Context context) : this(context, null)
		{
		}

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			textSize = TypedValue.ApplyDimension(ComplexUnitType.Sp, 14, Metrics);
			Paint = new TextPaint();
			if (attrs == null)
				return;
			string value = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "text");
			if (value != null && !value.StartsWith("@"))
				Text = value;
			value = attrs.GetAttributeValue(LayoutInflater.AndroidNamespace, "hint");
			if (value != null && !value.StartsWith("@"))
				Hint = value;
			textSize = LayoutInflater.Dimension(attrs, "textSize", (int)textSize);
			Gravity = LayoutInflater.Gravity(attrs, "gravity", Gravity);
			int maxLines = attrs.GetAttributeIntValue(LayoutInflater.AndroidNamespace, "maxLines", -1);
			if (maxLines >= 0)
				SetMaxLines(maxLines);
			if (attrs.GetAttributeBooleanValue(LayoutInflater.AndroidNamespace, "singleLine", false))
				SetSingleLine(true);
		}

		public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
		{
		}

		protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		DisplayMetrics Metrics
		{
			get { return Resources != null && Resources.DisplayMetrics != null ? Resources.DisplayMetrics : DisplayMetrics.Device; }
		}

		// Text

		public string Text
		{
			get { return text.ToString(); }
			set { SetText(new Java.Lang.String(value), BufferType.Normal); }
		}

		public Java.Lang.ICharSequence TextFormatted
		{
			get { return text; }
			set { SetText(value, BufferType.Normal); }
		}

		public int Length()
		{
			return text.Length();
		}

		public void SetText(string text, BufferType type)
		{
			SetText(new Java.Lang.String(text), type);
		}

		public void SetText(char[] text, int start, int len)
		{
			SetText(new Java.Lang.String(new string(text, start, len)), BufferType.Normal);
		}


		public virtual void SetText(Java.Lang.ICharSequence text, BufferType type)
		{
			if (text == null)
				text = new Java.Lang.String(string.Empty);
			Java.Lang.ICharSequence old = this.text;
			int oldLength = old.Length();
			SendBeforeTextChanged(old, 0, oldLength, text.Length());
			if (type == BufferType.Editable || this is EditText)
				text = new SpannableStringBuilder(text);
			else if (type == BufferType.Spannable)
				text = new SpannableString(text);
			this.text = text;
			if (this is EditText)
				ErrorFormatted = null;
			SendOnTextChanged(text, 0, oldLength, text.Length());
			SendAfterTextChanged();
			RequestLayout();
			Invalidate();
		}

		public void Append(string text)
		{
			Append(new Java.Lang.String(text));
		}

		public void Append(Java.Lang.ICharSequence text)
		{
			SpannableStringBuilder builder = this.text as SpannableStringBuilder;
			if (builder == null)
			{
				SetText(new SpannableStringBuilder(this.text).Append(text), BufferType.Editable);
				return;
			}
			int start = builder.Length();
			SendBeforeTextChanged(builder, start, 0, text.Length());
			builder.Append(text);
			SendOnTextChanged(builder, start, 0, text.Length());
			SendAfterTextChanged();
		}

		// An edit of the text in place (typing into an EditText): the watchers hear it as a change of that range.
		internal void Replace(int start, int end, Java.Lang.ICharSequence with)
		{
			SpannableStringBuilder builder = text as SpannableStringBuilder ?? new SpannableStringBuilder(text);
			SendBeforeTextChanged(builder, start, end - start, with.Length());
			builder.Replace(start, end, with);
			text = builder;
			SendOnTextChanged(builder, start, end - start, with.Length());
			SendAfterTextChanged();
		}

		public string Hint
		{
			get { return HintFormatted != null ? HintFormatted.ToString() : null; }
			set { HintFormatted = value != null ? new Java.Lang.String(value) : null; }
		}

		public Java.Lang.ICharSequence HintFormatted { get; set; }

		// The error shown on the field; typing into it clears it, as on the device.
		public Java.Lang.ICharSequence ErrorFormatted { get; set; }

		public string Error
		{
			get { return ErrorFormatted != null ? ErrorFormatted.ToString() : null; }
			set { ErrorFormatted = value != null ? new Java.Lang.String(value) : null; }
		}

		public void SetError(string error)
		{
			Error = error;
		}

		public void SetError(Java.Lang.ICharSequence error, Drawable icon)
		{
			ErrorFormatted = error;
		}

		// Watchers and events

		public void AddTextChangedListener(ITextWatcher watcher)
		{
			watchers.Add(watcher);
		}

		public void RemoveTextChangedListener(ITextWatcher watcher)
		{
			watchers.Remove(watcher);
		}
		public event EventHandler<TextChangedEventArgs> TextChanged;
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

		void SendBeforeTextChanged(Java.Lang.ICharSequence s, int start, int before, int after)
		{
			foreach (ITextWatcher watcher in watchers.ToArray())
				watcher.BeforeTextChanged(s, start, before, after);
		}

		void SendOnTextChanged(Java.Lang.ICharSequence s, int start, int before, int after)
		{
			foreach (ITextWatcher watcher in watchers.ToArray())
				watcher.OnTextChanged(s, start, before, after);
			TextChanged?.Invoke(this, new TextChangedEventArgs(s, start, before, after));
		}

		void SendAfterTextChanged()
		{
			IEditable editable = text as IEditable;
			foreach (ITextWatcher watcher in watchers.ToArray())
				watcher.AfterTextChanged(editable);
			AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
		}

		public event EventHandler<EditorActionEventArgs> EditorAction
		{
			add
			{
				editorAction += value;
			}
			remove { editorAction -= value; }
		}

		// The action key of the soft keyboard, pressed in this field (the host's "enter").
		public virtual void OnEditorAction(ImeAction actionCode)
		{
			if (editorAction != null)
			{
				EditorActionEventArgs e = new EditorActionEventArgs(true, actionCode, null);
				editorAction(this, e);
				if (e.Handled)
					return;
			}
			if (actionCode == ImeAction.Done || actionCode == ImeAction.Go || actionCode == ImeAction.Send || actionCode == ImeAction.Search)
				InputMethodManager.Instance.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
		}

		// Look

		Color currentTextColor = Color.Black;

		/// <summary>The text color now: from TextColors for the view's state when a list was set.</summary>
		public virtual Color CurrentTextColor
		{
			get
			{
				if (TextColors == null)
					return currentTextColor;
				var state = new System.Collections.Generic.List<int>();
				if (Enabled) state.Add(Android.Resource.Attribute.StateEnabled);
				if (Selected) state.Add(Android.Resource.Attribute.StateSelected);
				if (Pressed) state.Add(Android.Resource.Attribute.StatePressed);
				if (IsFocused) state.Add(Android.Resource.Attribute.StateFocused);
				return new Color(TextColors.GetColorForState(state.ToArray(), TextColors.DefaultColor));
			}
		}

		public ColorStateList TextColors { get; private set; }

		public virtual void SetTextColor(Color color)
		{
			TextColors = null;
			currentTextColor = color;
			Invalidate();
		}

		public virtual void SetTextColor(ColorStateList colors)
		{
			TextColors = colors;
			Invalidate();
		}

		public Color CurrentHintTextColor { get; private set; }

		public Color LinkTextColor { get; private set; }

		public void SetLinkTextColor(Color color)
		{
			LinkTextColor = color;
		}

		// In pixels; set in scaled pixels (sp), as on the device.
		public virtual float TextSize
		{
			get { return textSize; }
			set { SetTextSize(ComplexUnitType.Sp, value); }
		}

		public virtual void SetTextSize(ComplexUnitType unit, float size)
		{
			textSize = TypedValue.ApplyDimension(unit, size, Metrics);
			RequestLayout();
			Invalidate();
		}

		public virtual GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;

		public virtual Typeface Typeface { get; set; }

		public TypefaceStyle TypefaceStyle { get; private set; }

		public virtual void SetTypeface(Typeface tf, TypefaceStyle style)
		{
			Typeface = tf;
			TypefaceStyle = style;
		}

		public TextPaint Paint { get; private set; }

		public int MaxLines { get; private set; } = int.MaxValue;

		public int MinLines { get; private set; }

		public virtual void SetMaxLines(int maxLines)
		{
			MaxLines = maxLines;
			RequestLayout();
		}

		public virtual void SetLines(int lines)
		{
			MaxLines = MinLines = lines;
			RequestLayout();
		}

		public bool SingleLine { get; private set; }

		public void SetSingleLine()
		{
			SetSingleLine(true);
		}

		public virtual void SetSingleLine(bool singleLine)
		{
			SingleLine = singleLine;
			MaxLines = singleLine ? 1 : int.MaxValue;
			RequestLayout();
		}

		public void SetHorizontallyScrolling(bool whether)
		{
			HorizontallyScrolling = whether;
		}

		public bool HorizontallyScrolling { get; private set; }

		public TextUtils.TruncateAt Ellipsize { get; set; }

		public int MaxWidth { get; private set; } = int.MaxValue;

		public int MaxHeight { get; private set; } = int.MaxValue;

		public virtual void SetMaxWidth(int maxPixels)
		{
			MaxWidth = maxPixels;
			RequestLayout();
		}

		public virtual void SetMaxHeight(int maxPixels)
		{
			MaxHeight = maxPixels;
			RequestLayout();
		}

		// SetWidth and SetHeight make the view exactly that wide or high.
		public virtual void SetWidth(int pixels)
		{
			MaxWidth = pixels;
			SetMinimumWidth(pixels);
		}

		public virtual void SetHeight(int pixels)
		{
			MaxHeight = pixels;
			SetMinimumHeight(pixels);
		}

		// Measured as the device lays text out: as wide as its widest line allows, and as high as its lines (each given
		// line wrapped at the width it gets, within MinLines..MaxLines; an empty text is one line) at the font's line
		// height, inside the padding and the min/max sizes.
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			Paint.TextSize = textSize;
			Paint.SetTypeface(Typeface);
			string[] given = (Text ?? string.Empty).Split('\n');
			float widest = given.Max(line => Paint.MeasureText(line));
			int width = ResolveSize(Math.Min(MaxWidth, Math.Max(SuggestedMinimumWidth, (int)Math.Ceiling(widest) + PaddingLeft + PaddingRight)), widthMeasureSpec);
			float room = Math.Max(1, width - PaddingLeft - PaddingRight);
			int lines = Math.Max(MinLines, Math.Min(MaxLines, given.Sum(line => Math.Max(1, (int)Math.Ceiling(Paint.MeasureText(line) / room)))));
			int high = (int)Math.Ceiling(lines * (Paint.Descent() - Paint.Ascent())) + PaddingTop + PaddingBottom;
			SetMeasuredDimension(width, ResolveSize(Math.Min(MaxHeight, Math.Max(SuggestedMinimumHeight, high)), heightMeasureSpec));
		}

		public bool IncludeFontPadding { get; private set; } = true;

		public void SetIncludeFontPadding(bool includepad)
		{
			IncludeFontPadding = includepad;
		}

		public float ShadowRadius { get; private set; }
		public float ShadowDx { get; private set; }
		public float ShadowDy { get; private set; }
		public Color ShadowColor { get; private set; }

		public virtual void SetShadowLayer(float radius, float dx, float dy, Color color)
		{
			ShadowRadius = radius;
			ShadowDx = dx;
			ShadowDy = dy;
			ShadowColor = color;
			Invalidate();
		}

		public int LineHeight
		{
			get { return (int)Math.Round(textSize * 1.17f); }
		}

		public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom)
		{
			compoundDrawables = new[] { start, top, end, bottom };
			RequestLayout();
		}

		// Input

		public virtual InputTypes InputType { get; set; } = InputTypes.Null;

		public virtual ImeAction ImeOptions { get; set; }

		public string ImeActionLabel { get; private set; }

		public int ImeActionId { get; private set; }

		public void SetImeActionLabel(Java.Lang.ICharSequence label, ImeAction actionId)
		{
			ImeActionLabel = label != null ? label.ToString() : null;
			ImeActionId = (int)actionId;
		}

		public void SetImeActionLabel(string label, ImeAction actionId)
		{
			SetImeActionLabel(label != null ? new Java.Lang.String(label) : null, actionId);
		}

		public MatchOptions AutoLinkMask { get; set; }

		public IMovementMethod MovementMethod { get; set; }

		public ITransformationMethod TransformationMethod { get; set; }

		// Nested types

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e)
			{
				Handled = handled;
				ActionId = actionId;
				Event = e;
			}

			public bool Handled { get; set; }
			public ImeAction ActionId { get; private set; }
			public KeyEvent Event { get; private set; }
		}

		// How SetText keeps the text: as given, as spannable text, or as editable text.
		public sealed class BufferType : Java.Lang.Object
		{
			public static readonly BufferType Normal = new BufferType("NORMAL");
			public static readonly BufferType Spannable = new BufferType("SPANNABLE");
			public static readonly BufferType Editable = new BufferType("EDITABLE");

			readonly string name;

			BufferType(string name)
			{
				this.name = name;
			}

			public override string ToString()
			{
				return name;
			}
		}
	}
}
