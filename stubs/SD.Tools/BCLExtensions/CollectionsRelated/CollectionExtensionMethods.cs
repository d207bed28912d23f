// Replaces SD.Tools.BCLExtensions (CollectionsRelated): stand-in written from its callers.
using System.Collections.Generic;
using System.Linq;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.Tools.BCLExtensions.CollectionsRelated
{
	/// <summary>
	/// Extension methods for collections and sequences.
	/// </summary>
	public static class CollectionExtensionMethods
	{
		#region Public methods
		/// <summary>
		/// Adds the elements passed in to the collection (e.g. a HashSet, an IList or a BindingList), one by one through its Add method.
		/// </summary>
		/// <typeparam name="T">The type of the elements.</typeparam>
		/// <param name="destination">The collection to add to.</param>
		/// <param name="toAdd">The elements to add.</param>
		public static void AddRange<T>(this ICollection<T> destination, IEnumerable<T> toAdd)
		{
			if((destination == null) || (toAdd == null))
			{
				return;
			}
			foreach(T element in toAdd.ToList())
			{
				destination.Add(element);
			}
		}


		/// <summary>
		/// Determines whether the sequence passed in is null or empty.
		/// </summary>
		/// <typeparam name="T">The type of the elements.</typeparam>
		/// <param name="source">The sequence.</param>
		public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
		{
			return (source == null) || !source.Any();
		}


		/// <summary>
		/// Determines whether the two sequences contain the same set of elements, regardless of order and duplicates.
		/// </summary>
		/// <typeparam name="T">The type of the elements.</typeparam>
		/// <param name="source">The first sequence.</param>
		/// <param name="toCompareWith">The second sequence.</param>
		public static bool SetEqual<T>(this IEnumerable<T> source, IEnumerable<T> toCompareWith)
		{
			if((source == null) || (toCompareWith == null))
			{
				return (source == null) && (toCompareWith == null);
			}
			return new HashSet<T>(source).SetEquals(toCompareWith);
		}


		/// <summary>
		/// Splits the pairs passed in: Value1 of each pair is added to the first list, Value2 to the second list.
		/// </summary>
		/// <typeparam name="T1">The type of Value1.</typeparam>
		/// <typeparam name="T2">The type of Value2.</typeparam>
		/// <typeparam name="TDestination1">The type of the elements of the first list; Value1 is cast to it.</typeparam>
		/// <typeparam name="TDestination2">The type of the elements of the second list; Value2 is cast to it.</typeparam>
		/// <param name="pairs">The pairs to split.</param>
		/// <param name="values1">The list to receive Value1 of each pair.</param>
		/// <param name="values2">The list to receive Value2 of each pair.</param>
		public static void SplitPairs<T1, T2, TDestination1, TDestination2>(this IEnumerable<Pair<T1, T2>> pairs, IList<TDestination1> values1, IList<TDestination2> values2)
		{
			if(pairs == null)
			{
				return;
			}
			foreach(var pair in pairs)
			{
				values1.Add((TDestination1)(object)pair.Value1);
				values2.Add((TDestination2)(object)pair.Value2);
			}
		}
		#endregion
	}
}
