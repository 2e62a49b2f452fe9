/*
 * Lazily created single instance that maps a stored font-size choice (0 Small, 1 Medium, 2 Big) to
 * a font scale factor. The stored value defaults to 1, Medium, which gives a factor of 1.
 */
using Tools;
using UniRx;

namespace TextTools
{
	public class TextFontOptions
	{
		private static TextFontOptions _instance;

		public float GetFontSizeMultiplier(Size speed)
		{
			return speed switch
			{
				Size.Small => 0.8f,
				Size.Medium => 1f,
				Size.Big => 1.25f,
				_ => 1f,
			};
		}

		public static TextFontOptions Instance => _instance ?? (_instance = new TextFontOptions());

		/// <summary>
		/// For example, a stored value of 2 is Big and gives 1.25.
		/// </summary>
		public float TextFontSizeMultiplier => GetFontSizeMultiplier((Size)FontSize.Value);

		/// <summary>
		/// Each access builds a new derived property with its own subscription to FontSize.
		/// </summary>
		public IReadOnlyReactiveProperty<float> FontSizeMultiplierProperty =>
			FontSize.Property.Select(value => GetFontSizeMultiplier((Size)value))
				.ToReadOnlyReactiveProperty();

		public readonly IntOption FontSize = new("textFontSize", 1);

		public enum Size
		{
			Small,
			Medium,
			Big
		}
	}
}
