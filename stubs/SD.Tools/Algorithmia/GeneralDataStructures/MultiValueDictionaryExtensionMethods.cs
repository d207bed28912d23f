// Replaces SD.Tools.Algorithmia (GeneralDataStructures): stand-in written from its callers.
using System;
using System.Collections.Generic;

namespace SD.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// Extension methods which produce MultiValueDictionary instances.
	/// </summary>
	public static class MultiValueDictionaryExtensionMethods
	{
		#region Public methods
		/// <summary>
		/// Creates a multi-value dictionary from the sequence passed in, with each element stored under the key produced for it.
		/// </summary>
		/// <typeparam name="TKey">The type of the key.</typeparam>
		/// <typeparam name="TValue">The type of the elements.</typeparam>
		/// <param name="source">The sequence.</param>
		/// <param name="keyProducerFunc">The function which produces the key for an element.</param>
		public static MultiValueDictionary<TKey, TValue> ToMultiValueDictionary<TKey, TValue>(this IEnumerable<TValue> source, Func<TValue, TKey> keyProducerFunc)
		{
			var toReturn = new MultiValueDictionary<TKey, TValue>();
			if(source != null)
			{
				foreach(TValue element in source)
				{
					toReturn.Add(keyProducerFunc(element), element);
				}
			}
			return toReturn;
		}
		#endregion
	}
}
