namespace SD.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// How the data of a (de)serialized element is set.
	/// </summary>
	public enum SerializationDefinitionTargetType
	{
		/// <summary>The element is a Name/Value pair; the name selects the member the value is set on.</summary>
		PropertyValue
	}
}
