// Replaces SD.Tools.Algorithmia (GeneralDataStructures): stand-in written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SD.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// CommandifiedList whose elements can be found by a key, produced from each element by a function.
	/// </summary>
	/// <typeparam name="T">The type of the elements.</typeparam>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	public class KeyedCommandifiedList<T, TKey> : CommandifiedList<T>
	{
		#region Class Member Declarations
		private readonly Func<T, TKey> _keyProducerFunc;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="keyProducerFunc">The function which produces the key of an element.</param>
		/// <param name="keyPropertyName">The name of the element's property the key is read from (the keys are produced on each search, so
		/// a changed key is always found).</param>
		public KeyedCommandifiedList(Func<T, TKey> keyProducerFunc, string keyPropertyName)
		{
			_keyProducerFunc = keyProducerFunc;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Finds all elements with the key passed in.
		/// </summary>
		/// <param name="key">The key.</param>
		public IEnumerable<T> FindByKey(TKey key)
		{
			var comparer = EqualityComparer<TKey>.Default;
			return this.Where(e => comparer.Equals(_keyProducerFunc(e), key)).ToList();
		}


		/// <summary>
		/// Finds the first element with the key passed in.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>the first element with the key, or the default of T if there's none</returns>
		public T FindFirstByKey(TKey key)
		{
			var comparer = EqualityComparer<TKey>.Default;
			return this.FirstOrDefault(e => comparer.Equals(_keyProducerFunc(e), key));
		}


		/// <summary>
		/// Determines whether the list contains an element with the key passed in.
		/// </summary>
		/// <param name="key">The key.</param>
		public bool ContainsKey(TKey key)
		{
			var comparer = EqualityComparer<TKey>.Default;
			return this.Any(e => comparer.Equals(_keyProducerFunc(e), key));
		}
		#endregion
	}
}
