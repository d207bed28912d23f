// Replaces SD.Tools.Algorithmia (PropertyEditing): stand-in written from its callers.
using System;
using System.Collections.Generic;

namespace SD.Tools.Algorithmia.GeneralDataStructures.PropertyEditing
{
	/// <summary>
	/// Specification of a property shown by a PropertyBag, e.g. in a property grid.
	/// </summary>
	public class PropertySpecification
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="propertyType">The type of the property.</param>
		/// <param name="category">The category the property is shown in.</param>
		/// <param name="description">The description of the property.</param>
		public PropertySpecification(string name, Type propertyType, string category, string description)
		{
			this.Name = name;
			this.PropertyType = propertyType;
			this.Category = category;
			this.Description = description;
			this.Attributes = new List<Attribute>();
			this.ValueList = new List<string>();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		public Type PropertyType { get; private set; }
		/// <summary>
		/// Gets the category the property is shown in.
		/// </summary>
		public string Category { get; private set; }
		/// <summary>
		/// Gets the description of the property.
		/// </summary>
		public string Description { get; private set; }
		/// <summary>
		/// Gets the additional attributes of the property, e.g. a DisplayNameAttribute.
		/// </summary>
		public List<Attribute> Attributes { get; private set; }
		/// <summary>
		/// Gets the values the property can be set to, offered by PropertySpecificationValuesListTypeConverter.
		/// </summary>
		public List<string> ValueList { get; private set; }
		/// <summary>
		/// Gets or sets the default value of the property: shown when the value isn't set.
		/// </summary>
		public object DefaultValue { get; set; }
		/// <summary>
		/// Gets or sets the type of the TypeConverter to use for the property.
		/// </summary>
		public Type TypeConverterType { get; set; }
		/// <summary>
		/// Gets or sets whether an empty string set as value is stored as null.
		/// </summary>
		public bool ConvertEmptyStringToNull { get; set; }
		#endregion
	}
}
