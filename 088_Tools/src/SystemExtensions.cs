namespace Tools
{
	/// <summary>
	/// Helpers on plain objects.
	/// </summary>
	public static class SystemExtensions
	{
		#region public methods

		/// <summary>
		/// True when the object is a T; value is then the object as a T, else default.
		/// </summary>
		public static bool TryCast<T>(this object obj, out T value)
		{
			if (obj is T result)
			{
				value = result;
				return true;
			}
			value = default;
			return false;
		}

		/// <summary>
		/// The number with the current culture's digit grouping, e.g. 12345 as "12,345" in en-US.
		/// </summary>
		public static string ToCultureString(this int value)
			=> value.ToString("N0", System.Globalization.CultureInfo.CurrentCulture);

		#endregion
	}
}
