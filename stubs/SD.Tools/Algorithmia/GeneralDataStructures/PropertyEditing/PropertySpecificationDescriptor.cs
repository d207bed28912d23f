// Replaces SD.Tools.Algorithmia (PropertyEditing): stand-in written from its callers.
using System;
using System.ComponentModel;
using System.Linq;

namespace SD.Tools.Algorithmia.GeneralDataStructures.PropertyEditing
{
	/// <summary>
	/// PropertyDescriptor of a PropertySpecification in a PropertyBag: reads and writes the value through the bag's functions.
	/// </summary>
	internal class PropertySpecificationDescriptor : PropertyDescriptor
	{
		#region Class Member Declarations
		private readonly PropertyBag _bag;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="specification">The specification described.</param>
		/// <param name="bag">The bag the specification is in.</param>
		internal PropertySpecificationDescriptor(PropertySpecification specification, PropertyBag bag)
			: base(specification.Name, CreateAttributes(specification))
		{
			this.Specification = specification;
			_bag = bag;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Gets the value through the bag's getter function; the default value if it's not set.
		/// </summary>
		public override object GetValue(object component)
		{
			object toReturn = _bag.ValueGetterFunc == null ? null : _bag.ValueGetterFunc(this.Name);
			return toReturn ?? this.Specification.DefaultValue;
		}


		/// <summary>
		/// Sets the value through the bag's setter function.
		/// </summary>
		public override void SetValue(object component, object value)
		{
			if(this.Specification.ConvertEmptyStringToNull && (value is string) && (((string)value).Length == 0))
			{
				value = null;
			}
			if(_bag.ValueSetterFunc != null)
			{
				_bag.ValueSetterFunc(this.Name, value);
			}
			this.OnValueChanged(component, EventArgs.Empty);
		}


		/// <summary>
		/// Gets whether the value can be reset to the default value.
		/// </summary>
		public override bool CanResetValue(object component)
		{
			return (this.Specification.DefaultValue != null) && !Equals(this.GetValue(component), this.Specification.DefaultValue);
		}


		/// <summary>
		/// Resets the value to the default value.
		/// </summary>
		public override void ResetValue(object component)
		{
			this.SetValue(component, this.Specification.DefaultValue);
		}


		/// <summary>
		/// Gets whether the value differs from the default value.
		/// </summary>
		public override bool ShouldSerializeValue(object component)
		{
			return !Equals(this.GetValue(component), this.Specification.DefaultValue);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Creates the attributes of the descriptor from the specification.
		/// </summary>
		private static Attribute[] CreateAttributes(PropertySpecification specification)
		{
			var toReturn = specification.Attributes.ToList();
			toReturn.Add(new CategoryAttribute(specification.Category));
			toReturn.Add(new DescriptionAttribute(specification.Description));
			if(specification.DefaultValue != null)
			{
				toReturn.Add(new DefaultValueAttribute(specification.DefaultValue));
			}
			if(specification.TypeConverterType != null)
			{
				toReturn.Add(new TypeConverterAttribute(specification.TypeConverterType));
			}
			return toReturn.ToArray();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the specification described.
		/// </summary>
		internal PropertySpecification Specification { get; private set; }
		/// <summary>
		/// Gets the type of the component: PropertyBag.
		/// </summary>
		public override Type ComponentType { get { return typeof(PropertyBag); } }
		/// <summary>
		/// Gets false: the values can be set.
		/// </summary>
		public override bool IsReadOnly { get { return false; } }
		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		public override Type PropertyType { get { return this.Specification.PropertyType; } }
		#endregion
	}
}
