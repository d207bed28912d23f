// Replaces SD.Tools.Algorithmia (PropertyEditing): stand-in written from its callers.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace SD.Tools.Algorithmia.GeneralDataStructures.PropertyEditing
{
	/// <summary>
	/// Creates PropertyBags which edit properties of a target object.
	/// </summary>
	public class PropertyBagProvider
	{
		#region Class Member Declarations
		private readonly object _target;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="target">The object whose properties are edited.</param>
		public PropertyBagProvider(object target)
		{
			_target = target;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Creates a bag with the public read/write properties of the target whose names are passed in. The attributes of each property
		/// (category, description, display name, editor, ...) are taken over.
		/// </summary>
		/// <param name="propertyNames">The names of the properties to put in the bag.</param>
		public PropertyBag CreatePropertyBag(HashSet<string> propertyNames)
		{
			var toReturn = new PropertyBag();
			var properties = _target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
								.Where(p => p.CanRead && p.CanWrite && (p.GetIndexParameters().Length == 0) && (propertyNames != null) && propertyNames.Contains(p.Name))
								.ToDictionary(p => p.Name);
			foreach(var property in properties.Values)
			{
				var attributes = property.GetCustomAttributes(true).OfType<System.Attribute>().ToList();
				var category = attributes.OfType<CategoryAttribute>().FirstOrDefault();
				var description = attributes.OfType<DescriptionAttribute>().FirstOrDefault();
				var specification = new PropertySpecification(property.Name, property.PropertyType, category == null ? CategoryAttribute.Default.Category : category.Category,
															   description == null ? string.Empty : description.Description);
				specification.Attributes.AddRange(attributes.Where(a => !(a is CategoryAttribute) && !(a is DescriptionAttribute)));
				toReturn.PropertySpecifications.Add(specification);
			}
			toReturn.ValueGetterFunc = n => properties[n].GetValue(_target, null);
			toReturn.ValueSetterFunc = (n, v) => properties[n].SetValue(_target, v, null);
			return toReturn;
		}
		#endregion
	}
}
