// Replaces SD.Tools.Algorithmia (PropertyEditing): stand-in written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SD.Tools.Algorithmia.GeneralDataStructures.PropertyEditing
{
	/// <summary>
	/// Object with the properties described by its PropertySpecifications, for editing in a property grid. Values are read and written through
	/// ValueGetterFunc and ValueSetterFunc, by property name.
	/// </summary>
	public class PropertyBag : CustomTypeDescriptor
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public PropertyBag()
		{
			this.PropertySpecifications = new List<PropertySpecification>();
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Gets the descriptors of the property specifications.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties()
		{
			return new PropertyDescriptorCollection(this.PropertySpecifications.Select(s => (PropertyDescriptor)new PropertySpecificationDescriptor(s, this)).ToArray());
		}


		/// <summary>
		/// Gets the descriptors of the property specifications which have the attributes passed in.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			var all = this.GetProperties().Cast<PropertyDescriptor>();
			if(attributes != null)
			{
				all = all.Where(d => d.Attributes.Contains(attributes));
			}
			return new PropertyDescriptorCollection(all.ToArray());
		}


		/// <summary>
		/// Gets this bag as the owner of the properties.
		/// </summary>
		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the specifications of the properties in this bag.
		/// </summary>
		public List<PropertySpecification> PropertySpecifications { get; private set; }
		/// <summary>
		/// Gets or sets the function which returns the value of the property with the name passed in.
		/// </summary>
		public Func<string, object> ValueGetterFunc { get; set; }
		/// <summary>
		/// Gets or sets the action which sets the property with the name passed in to the value passed in.
		/// </summary>
		public Action<string, object> ValueSetterFunc { get; set; }
		#endregion
	}
}
