/*
 * Pairs two values with equality by value, so a pair can serve as a dictionary or set key;
 * CreatePair builds one as an extension call.
 */
using System.Collections.Generic;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Two values, compared by value.
	/// </summary>
	public class Pair<TFirst, TSecond>
	{
		public Pair()
		{
		}

		public Pair(TFirst first, TSecond second)
		{
			First = first;
			Second = second;
		}

		public TFirst First { get; set; }
		public TSecond Second { get; set; }

		public override bool Equals(object obj)
		{
			var other = obj as Pair<TFirst, TSecond>;
			return other != null && EqualityComparer<TFirst>.Default.Equals(First, other.First) && EqualityComparer<TSecond>.Default.Equals(Second, other.Second);
		}

		public override int GetHashCode()
		{
			// Combines both hashes, for example 2 and 5 give 2 * 31 + 5 = 67; a null member hashes
			// to 0 through the default comparer.
			return EqualityComparer<TFirst>.Default.GetHashCode(First) * 31 + EqualityComparer<TSecond>.Default.GetHashCode(Second);
		}
	}

	public static partial class GeneralHelpers
	{
		public static Pair<TFirst, TSecond> CreatePair<TFirst, TSecond>(this TFirst first, TSecond second)
		{
			return new Pair<TFirst, TSecond>(first, second);
		}
	}
}
