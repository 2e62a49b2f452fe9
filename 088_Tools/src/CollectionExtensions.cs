using System;
using System.Collections.Generic;
using System.Linq;

namespace Tools
{
	/// <summary>
	/// Helpers on arrays, lists and sequences: emptiness, random picks and shuffles, searches.
	/// </summary>
	public static class CollectionExtensions
	{
		#region public methods

		public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
		{
			if (collection == null)
				return true;
			if (collection is ICollection<T> sized)
				return sized.Count == 0;
			if (collection is IReadOnlyCollection<T> readOnlySized)
				return readOnlySized.Count == 0;
			return !collection.Any();
		}

		/// <summary>
		/// One element taken at random; default when the sequence is null or empty.
		/// </summary>
		public static T PickOneRandomElement<T>(this IEnumerable<T> collection)
		{
			if (collection == null)
				return default;
			IList<T> list = collection as IList<T> ?? collection.ToList();
			if (list.Count == 0)
				return default;
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		/// <summary>
		/// n distinct elements taken at random, in random order; all of them when there are fewer than n.
		/// </summary>
		public static List<T> PickNRandomElements<T>(this IEnumerable<T> collection, int n)
		{
			if (collection == null)
				return new List<T>();
			List<T> list = collection.ToList();
			list.Shuffle();
			return list.Take(Math.Max(0, n)).ToList();
		}

		/// <summary>
		/// The array form: n distinct elements taken at random, in random order.
		/// </summary>
		public static T[] PickNRandomElements<T>(this T[] array, int n) => ((IEnumerable<T>)array).PickNRandomElements(n).ToArray();

		/// <summary>
		/// Every order of the list in which the elements matching keepInPlace stay at their index, the list's own order first.
		/// Equal elements give repeated orders.
		/// </summary>
		public static IEnumerable<List<T>> GetPermutations<T>(this List<T> list, Func<T, bool> keepInPlace)
		{
			List<int> movableIndexes = Enumerable.Range(0, list.Count).Where(i => !keepInPlace(list[i])).ToList();
			return Permute(movableIndexes.Select(i => list[i]).ToList()).Select(order =>
			{
				List<T> permutation = new List<T>(list);
				for (int i = 0; i < movableIndexes.Count; i++)
				{
					permutation[movableIndexes[i]] = order[i];
				}
				return permutation;
			});
		}

		/// <summary>
		/// Shuffles the list in place (Fisher-Yates): every order is equally likely.
		/// </summary>
		public static void Shuffle<T>(this IList<T> list)
		{
			if (list == null)
				return;
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				(list[i], list[j]) = (list[j], list[i]);
			}
		}

		/// <summary>
		/// Shuffles the list in place, except the given element which keeps its index.
		/// </summary>
		public static void Shuffle<T>(this IList<T> list, T keepInPlace)
		{
			if (list == null)
				return;
			int keptIndex = list.IndexOf(keepInPlace);
			List<int> movableIndexes = Enumerable.Range(0, list.Count).Where(i => i != keptIndex).ToList();
			for (int i = movableIndexes.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				int a = movableIndexes[i];
				int b = movableIndexes[j];
				(list[a], list[b]) = (list[b], list[a]);
			}
		}

		/// <summary>
		/// Index of the first element equal to value, -1 when there is none.
		/// </summary>
		public static int GetFirstIndex<T>(this T[] array, T value)
			=> array == null ? -1 : Array.IndexOf(array, value);

		/// <summary>
		/// The last n elements, in their order; all of them when there are fewer than n.
		/// </summary>
		public static List<T> GetLastNElements<T>(this IEnumerable<T> collection, int n)
		{
			if (collection == null)
				return new List<T>();
			List<T> list = collection.ToList();
			return list.Skip(Math.Max(0, list.Count - Math.Max(0, n))).ToList();
		}

		/// <summary>
		/// The last element, default when the list is null or empty.
		/// </summary>
		public static T GetLastElement<T>(this IList<T> list)
			=> list == null || list.Count == 0 ? default : list[list.Count - 1];

		/// <summary>
		/// Adds the items one by one, in order; a null sequence adds nothing.
		/// </summary>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			if (items == null)
				return;
			foreach (T item in items)
			{
				collection.Add(item);
			}
		}

		public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
		{
			if (collection == null)
				return;
			foreach (T element in collection)
			{
				action(element);
			}
		}

		/// <summary>
		/// Takes the element at oldIndex out and puts it back at newIndex; the others keep their order.
		/// </summary>
		public static void Move<T>(this List<T> list, int oldIndex, int newIndex)
		{
			T element = list[oldIndex];
			list.RemoveAt(oldIndex);
			list.Insert(newIndex, element);
		}

		private static IEnumerable<List<T>> Permute<T>(List<T> elements)
		{
			if (elements.Count <= 1)
			{
				yield return new List<T>(elements);
				yield break;
			}
			for (int i = 0; i < elements.Count; i++)
			{
				List<T> rest = new List<T>(elements);
				rest.RemoveAt(i);
				foreach (List<T> tail in Permute(rest))
				{
					tail.Insert(0, elements[i]);
					yield return tail;
				}
			}
		}

		#endregion

		/// <summary>
		/// The first element of each key, in order.
		/// </summary>
		public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> collection, Func<T, TKey> keySelector)
		{
			var keys = new HashSet<TKey>();
			return collection.Where(element => keys.Add(keySelector(element)));
		}

		public static T[] GetRow<T>(this T[,] array, int row) =>
			Enumerable.Range(0, array.GetLength(1)).Select(column => array[row, column]).ToArray();
	}
}
