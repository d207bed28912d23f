// Replaces SD.Tools.Algorithmia (GeneralDataStructures): stand-in written from its callers.
using System.Collections.Generic;

namespace SD.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// Dictionary which stores a set of values per key.
	/// </summary>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TValue">The type of the values.</typeparam>
	public class MultiValueDictionary<TKey, TValue> : Dictionary<TKey, HashSet<TValue>>
	{
		#region Public methods
		/// <summary>
		/// Adds the value to the set of the key passed in. Creates the set if it's not there.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value to add.</param>
		public void Add(TKey key, TValue value)
		{
			this.GetValues(key, true).Add(value);
		}


		/// <summary>
		/// Adds the values to the set of the key passed in. Creates the set if it's not there.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="values">The values to add.</param>
		public void AddRange(TKey key, IEnumerable<TValue> values)
		{
			var set = this.GetValues(key, true);
			if(values != null)
			{
				set.UnionWith(values);
			}
		}


		/// <summary>
		/// Gets the set of values of the key passed in.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="createIfNotFound">If true, an empty set is stored under the key and returned when the key isn't present.</param>
		/// <returns>the set of values, or null if the key isn't present and createIfNotFound is false</returns>
		public HashSet<TValue> GetValues(TKey key, bool createIfNotFound = false)
		{
			HashSet<TValue> toReturn;
			if(!this.TryGetValue(key, out toReturn) && createIfNotFound)
			{
				toReturn = new HashSet<TValue>();
				this.Add(key, toReturn);
			}
			return toReturn;
		}


		/// <summary>
		/// Determines whether the value passed in is in the set of the key passed in.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public bool ContainsValue(TKey key, TValue value)
		{
			var set = this.GetValues(key, false);
			return (set != null) && set.Contains(value);
		}


		/// <summary>
		/// Removes the value from the set of the key passed in. The key stays, also when its set becomes empty.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value to remove.</param>
		/// <returns>true if the value was removed, false otherwise</returns>
		public bool Remove(TKey key, TValue value)
		{
			var set = this.GetValues(key, false);
			return (set != null) && set.Remove(value);
		}


		/// <summary>
		/// Merges the dictionary passed in into this dictionary: its values are added to the sets of their keys.
		/// </summary>
		/// <param name="toMerge">The dictionary to merge.</param>
		public void Merge(MultiValueDictionary<TKey, TValue> toMerge)
		{
			if(toMerge == null)
			{
				return;
			}
			foreach(var pair in toMerge)
			{
				this.AddRange(pair.Key, pair.Value);
			}
		}
		#endregion
	}
}
