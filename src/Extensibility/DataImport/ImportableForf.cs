using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds data about a FORF a field is projected on. 
	/// </summary>
	[Serializable]
	public class ImportableForf
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is read only.
		/// </summary>
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Gets or sets the related field. If a field in a FORF is related to a field outside the FORF, that field can be used as the FK field in a relationship for
		/// a property in the parent entity. This field is set to that related field. If there is no related field, this field isn't set.
		/// </summary>
		public ImportableField RelatedField { get; set; }

		/// <summary>
		/// Gets or sets the used relationship. If a field in a FORF is related to a field outside the FORF, a relationship is used to connect the FORF field to the outside
		/// referred field. This property is set to that relationship.
		/// </summary>
		public ImportableNormalRelationship UsedRelationship { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance started the relationship the FORF is defined with.
		/// </summary>
		public bool ViaStartNavigator { get; set; }
	}
}
