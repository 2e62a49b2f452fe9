using System;
using System.IO;

namespace Tools
{
	/// <summary>
	/// Helpers on plain objects and numbers.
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
		/// True when the two floats differ by less than 0.0001, so values computed by different float
		/// operations still compare equal.
		/// </summary>
		public static bool IsAlmostEqualTo(this float value, float other)
		{
			return System.Math.Abs(value - other) < 0.0001f;
		}

		/// <summary>
		/// True when the float is within 0.0001 of zero, the same margin as IsAlmostEqualTo.
		/// </summary>
		public static bool IsAlmostZero(this float value)
		{
			return value.IsAlmostEqualTo(0f);
		}

		/// <summary>
		/// The number with the current culture's digit grouping, e.g. 12345 as "12,345" in en-US.
		/// </summary>
		public static string ToCultureString(this int value)
			=> value.ToString("N0", System.Globalization.CultureInfo.CurrentCulture);

		/// <summary>
		/// The number with the current culture's digit grouping and up to two decimals, e.g. 12345.5 as
		/// "12,345.5" in en-US.
		/// </summary>
		public static string ToCultureString(this double value)
			=> value.ToString("#,0.##", System.Globalization.CultureInfo.CurrentCulture);

		/// <summary>
		/// The character in lower case, whatever the culture: 'A' gives 'a'.
		/// </summary>
		public static char ToLower(this char c) => char.ToLowerInvariant(c);

		#endregion

		/// <summary>
		/// Hands the value to the function, so a call can sit at the end of a chain.
		/// </summary>
		public static TResult Pipe<T, TResult>(this T value, Func<T, TResult> function) => function(value);

		/// <summary>
		/// The disk-full error of Windows (ERROR_HANDLE_DISK_FULL, ERROR_DISK_FULL) or of the others (ENOSPC).
		/// </summary>
		public static bool IsDiskFullException(this IOException exception) => (exception.HResult & 0xFFFF) is 0x27 or 0x70 or 28;
	}
}
