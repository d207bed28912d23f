namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Name pattern for fields mapped onto related fields.
	/// </summary>
	public enum FieldNamePatternType
	{
		/// <summary>field mapped on a 1:n relationship</summary>
		FieldMappedOnOneToManyPattern = 0,
		/// <summary>field mapped on a 1:1 or m:1 relationship</summary>
		FieldMappedOnOneManyToOnePattern,
		/// <summary>field mapped on an m:n relationship</summary>
		FieldMappedOnManyToManyPattern
	}
}
