namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Class which represents a list of identifying fields. So they can be serialized/deserialized in a standardized way
	/// </summary>
	public class IdentifyingFieldList : FieldReferenceList
	{
		/// <summary>
		/// CTor
		/// </summary>
		public IdentifyingFieldList()
			: base(false)
		{ }


		/// <summary>
		/// Gets the name of the element for XML.
		/// </summary>
		/// <returns>the name of the node in xml</returns>
		protected override string GetElementNameForXml()
		{
			return "IdentifyingFields";
		}
	}
}
