namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The .NET type of an entity's discriminator value, as stored in the project file.
	/// </summary>
	public enum DiscriminatorValueType
	{
		/// <summary>System.Int64</summary>
		Int64 = 1,
		/// <summary>System.Int32</summary>
		Int32,
		/// <summary>System.Int16</summary>
		Int16,
		/// <summary>System.Byte</summary>
		Byte,
		/// <summary>System.String</summary>
		String,
		/// <summary>System.Guid</summary>
		Guid,
		/// <summary>System.Decimal</summary>
		Decimal,
		/// <summary>System.Boolean</summary>
		Boolean
	}
}
