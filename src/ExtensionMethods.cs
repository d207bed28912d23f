using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.Core;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Class which provides extension methods for application core elements, like the default field ordering.
	/// </summary>
	public static class ExtensionMethods
	{
		/// <summary>
		/// Applies the default field ordering on the specified field collection. Does not affect the field collection.
		/// </summary>
		/// <typeparam name="TField">Type of the field.</typeparam>
		/// <param name="toOrder">Field collection to order.</param>
		/// <returns>ordered field collection</returns>
		public static IEnumerable<TField> ApplyFieldOrdering<TField>(this IEnumerable<TField> toOrder)
			where TField : IFieldElementCore
		{
			if(toOrder == null)
			{
				return toOrder;
			}
			return toOrder.OrderBy(f => f.FieldIndex).ThenBy(f => f.Name, ApplicationUtils.GetNameOrderingComparer());
		}
	}
}
