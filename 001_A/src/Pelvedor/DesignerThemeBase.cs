/*
 * Keeps a theme's colors, images and background images in three string-keyed tables that
 * subclasses fill during construction through the Register hooks. The derived generic layer adds
 * hooks that convert a stored value into a usable instance, plus lookups that fall back to a
 * caller default when the conversion yields null or the type's default.
 */
using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// Designer theme interface used to style AlviBex controls.
	/// </summary>
	internal abstract class DesignerThemeBase<TColor, TBackgroundImage, TImage>
	{
		private readonly Dictionary<string, TColor> colors;
		private readonly Dictionary<string, TImage> images;
		private readonly Dictionary<string, TBackgroundImage> backgroundImages;

		// Template methods
		protected abstract void RegisterBackgroundImages();
		protected abstract void RegisterColors();
		protected abstract void RegisterImages();
		// End template methods

		/// <summary>
		/// Initializes a new instance of the <see cref="DesignerThemeBase"/> class.
		/// </summary>
		protected DesignerThemeBase()
		{
			// The tables must exist before Initialize runs, because the Register hooks called from
			// this constructor add to them; the subclass constructor body has not yet run at that
			// point.
			colors = new Dictionary<string, TColor>();
			images = new Dictionary<string, TImage>();
			backgroundImages = new Dictionary<string, TBackgroundImage>();

			Initialize();
		}

		/// <summary>
		/// Hooks run in this fixed order: colors, then images, then background images.
		/// </summary>
		private void Initialize()
		{
			RegisterColors();
			RegisterImages();
			RegisterBackgroundImages();
		}

		/// <summary>
		/// Throws KeyNotFoundException for a missing key; the overload taking a default returns
		/// that instead.
		/// </summary>
		internal TColor GetColor(string key)
		{
			if (colors.ContainsKey(key))
				return colors[key];
			throw new KeyNotFoundException();
		}

		internal TColor GetColor(string key, TColor defaultValue)
		{
			if (colors.ContainsKey(key))
				return colors[key];
			return defaultValue;
		}

		internal TImage GetImage(string key)
		{
			if (images.ContainsKey(key))
				return images[key];
			throw new KeyNotFoundException();
		}

		internal TImage GetImage(string key, TImage defaultValue)
		{
			if (images.ContainsKey(key))
				return images[key];
			return defaultValue;
		}

		internal TBackgroundImage GetBackgroundImage(string key)
		{
			if (backgroundImages.ContainsKey(key))
				return backgroundImages[key];
			throw new KeyNotFoundException();
		}

		internal TBackgroundImage GetBackgroundImage(string key, TBackgroundImage defaultValue)
		{
			if (backgroundImages.ContainsKey(key))
				return backgroundImages[key];
			return defaultValue;
		}

		/// <summary>
		/// First registration wins: a duplicate key only logs a warning, and returning this allows
		/// chaining, e.g. RegisterColor("a", x).RegisterColor("a", y) keeps x.
		/// </summary>
		internal DesignerThemeBase<TColor, TBackgroundImage, TImage> RegisterColor(string key, TColor value)
		{
			if (colors.ContainsKey(key))
			{
				System.Log.Warning("Color with key '{0}' already present in the designer theme.", key);
				return this;
			}
			else
			{
				colors.Add(key, value);
				return this;
			}
		}

		internal DesignerThemeBase<TColor, TBackgroundImage, TImage> RegisterImage(string key, TImage value)
		{
			if (images.ContainsKey(key))
			{
				System.Log.Warning("Image with key '{0}' already present in the designer theme.", key);
				return this;
			}
			else
			{
				images.Add(key, value);
				return this;
			}
		}

		internal DesignerThemeBase<TColor, TBackgroundImage, TImage> RegisterBackgroundImage(string key, TBackgroundImage value)
		{
			if (backgroundImages.ContainsKey(key))
			{
				System.Log.Warning("Backgroundimage with key '{0}' already present in the designer theme.", key);
				return this;
			}
			else
			{
				backgroundImages.Add(key, value);
				return this;
			}
		}
	}

	/// <summary>
	/// Pairs each stored type with an instance type produced by the abstract conversion hooks
	/// below.
	/// </summary>
	internal abstract class DesignerThemeBase<TColor, TColorInstance, TBackgroundImage, TBackgroundImageInstance, TImage, TImageInstance> : DesignerThemeBase<TColor, TBackgroundImage, TImage>
	{
		/// <summary>
		/// Gets the color instance.
		/// </summary>
		/// <returns>The color instance.</returns>
		/// <param name="input">Input.</param>
		internal abstract TColorInstance GetColorInstance(TColor input);

		/// <summary>
		/// Gets the image instance.
		/// </summary>
		/// <returns>The image instance.</returns>
		/// <param name="input">Input.</param>
		internal abstract TImageInstance GetImageInstance(TImage input);

		/// <summary>
		/// Gets the background image instance.
		/// </summary>
		/// <returns>The background image instance.</returns>
		/// <param name="input">Input.</param>
		internal abstract TBackgroundImageInstance GetBackgroundImageInstance(TBackgroundImage input);

		protected DesignerThemeBase()
		{	
		}

		/// <summary>
		/// Calls the throwing lookup, so a missing key still raises KeyNotFoundException;
		/// defaultValue only replaces a null or default conversion result.
		/// </summary>
		internal TColorInstance GetColor(string key, TColorInstance defaultValue)
		{
			var value = GetColorInstance(GetColor(key));

			// When the instance type is a reference type and the conversion returns null, the
			// default value is returned.
			if (value == null || value.Equals(default(TColorInstance)))
			{
				return defaultValue;
			}

			return value;
		}

		/// <summary>
		/// A missing key uses defaultInputValue, which is then converted; defaultValue covers a
		/// null or default result of that conversion.
		/// </summary>
		internal TColorInstance GetColor(string key, TColor defaultInputValue, TColorInstance defaultValue)
		{
			var value = GetColorInstance(GetColor(key, defaultInputValue));

			// For a value-type instance, a real result equal to default, such as 0, is also
			// replaced by defaultValue.
			if (value == null || value.Equals(default(TColorInstance)))
			{
				return defaultValue;
			}

			return value;
		}

		internal TImageInstance GetImage(string key, TImageInstance defaultValue)
		{
			// Same rules as the color lookups: a missing key throws, and a null or default
			// conversion returns defaultValue.
			var value = GetImageInstance(GetImage(key));

			if (value == null || value.Equals(default(TImageInstance)))
			{
				return defaultValue;
			}

			return value;
		}

		internal TImageInstance GetImage(string key, TImage defaultInputValue, TImageInstance defaultValue)
		{
			var value = GetImageInstance(GetImage(key, defaultInputValue));

			if (value == null || value.Equals(default(TImageInstance)))
			{
				return defaultValue;
			}

			return value;
		}

		internal TBackgroundImageInstance GetBackgroundImage(string key, TBackgroundImageInstance defaultValue)
		{
			var value = GetBackgroundImageInstance(GetBackgroundImage(key));

			// Check for null before comparing with the default.
			if (value == null || value.Equals(default(TBackgroundImageInstance)))
			{
				return defaultValue;
			}

			return value;
		}

		internal TBackgroundImageInstance GetBackgroundImage(string key, TBackgroundImage defaultInputValue, TBackgroundImageInstance defaultValue)
		{
			// A missing key converts defaultInputValue; defaultValue applies only when the
			// converted result is null or default.
			var value = GetBackgroundImageInstance(GetBackgroundImage(key, defaultInputValue));

			if (value == null || value.Equals(default(TBackgroundImageInstance)))
			{
				return defaultValue;
			}

			return value;
		}	
	}
}
