// Stand-in for Mono.Android's Android.Text.Layout: text broken into lines of a width, drawn line by line.
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Text
{
	public abstract partial class Layout : Java.Lang.Object
	{
		readonly List<string> lines = new List<string>();
		readonly float spacingMult, spacingAdd;

		protected Layout(Java.Lang.ICharSequence text, TextPaint paint, int width, Alignment align, float spacingMult, float spacingAdd)
		{
			Text = text;
			Paint = paint;
			Width = width;
			GetAlignment = align;
			this.spacingMult = spacingMult;
			this.spacingAdd = spacingAdd;
			BreakLines();
		}

		public Java.Lang.ICharSequence Text { get; private set; }

		public TextPaint Paint { get; private set; }

		public int Width { get; private set; }

		public Alignment GetAlignment { get; private set; }

		float LineHeight
		{
			get { return (Paint.Descent() - Paint.Ascent()) * spacingMult + spacingAdd; }
		}

		public int Height
		{
			get { return (int)System.Math.Ceiling(LineHeight * lines.Count); }
		}

		public int GetLineBaseline(int line)
		{
			return (int)(LineHeight * line - Paint.Ascent());
		}

		// Breaks at newlines, then between words where a line would grow wider than Width; a word wider than
		// Width stands on a line of its own.
		void BreakLines()
		{
			foreach (string paragraph in Text.ToString().Split('\n'))
			{
				string line = string.Empty;
				foreach (string word in paragraph.Split(' '))
				{
					string longer = line.Length == 0 ? word : line + " " + word;
					if (line.Length > 0 && Paint.MeasureText(longer) > Width)
					{
						lines.Add(line);
						line = word;
					}
					else
						line = longer;
				}
				lines.Add(line);
			}
		}

		public void Draw(Canvas c)
		{
			for (int i = 0; i < lines.Count; i++)
			{
				float x = 0;
				float free = Width - Paint.MeasureText(lines[i]);
				if (GetAlignment == Alignment.AlignCenter)
					x = free / 2;
				else if (GetAlignment == Alignment.AlignOpposite)
					x = free;
				c.DrawText(lines[i], x, GetLineBaseline(i), Paint);
			}
		}

		// Where lines sit in the width: at the start, in the middle or at the end.
		public sealed class Alignment : Java.Lang.Object
		{
			public static readonly Alignment AlignOpposite = new Alignment("ALIGN_OPPOSITE");
			public static readonly Alignment AlignCenter = new Alignment("ALIGN_CENTER");

			readonly string name;

			Alignment(string name)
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
