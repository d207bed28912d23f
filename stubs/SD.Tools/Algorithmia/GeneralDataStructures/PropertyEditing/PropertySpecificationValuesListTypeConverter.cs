// Replaces SD.Tools.Algorithmia (PropertyEditing): stand-in written from its callers.
using System.ComponentModel;

namespace SD.Tools.Algorithmia.GeneralDataStructures.PropertyEditing
{
	/// <summary>
	/// TypeConverter which offers the ValueList of the PropertySpecification of the property edited as the values to choose from.
	/// </summary>
	public class PropertySpecificationValuesListTypeConverter : StringConverter
	{
		#region Public methods
		/// <summary>
		/// Gets true: the values of the value list are offered.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}


		/// <summary>
		/// Gets true: only values of the value list can be chosen.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}


		/// <summary>
		/// Gets the value list of the PropertySpecification of the property edited.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var descriptor = (context == null) ? null : context.PropertyDescriptor as PropertySpecificationDescriptor;
			return new StandardValuesCollection(descriptor == null ? new string[0] : descriptor.Specification.ValueList.ToArray());
		}
		#endregion
	}
}
