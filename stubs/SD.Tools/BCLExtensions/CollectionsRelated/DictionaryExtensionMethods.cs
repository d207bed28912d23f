// Replaces SD.Tools.BCLExtensions (CollectionsRelated): stand-in written from its callers.
using System.Collections.Generic;

namespace SD.Tools.BCLExtensions.CollectionsRelated
{
	/// <summary>
	/// Extension methods for dictionaries.
	/// </summary>
	public static class DictionaryExtensionMethods
	{
		#region Public methods
		/// <summary>
		/// Gets the value stored under the key passed in, or the default of TValue if the key isn't present or is null.
		/// </summary>
		/// <typeparam name="TKey">The type of the key.</typeparam>
		/// <typeparam name="TValue">The type of the value.</typeparam>
		/// <param name="source">The dictionary.</param>
		/// <param name="key">The key.</param>
		public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key)
		{
			TValue toReturn;
			if((source == null) || (key == null) || !source.TryGetValue(key, out toReturn))
			{
				return default(TValue);
			}
			return toReturn;
		}
		#endregion
	}
}
