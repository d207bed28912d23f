namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Change type of members whose changes carry no specific type.
	/// </summary>
	public enum GeneralPurposeChangeType
	{
		/// <summary>undefined</summary>
		Undefined = 0
	}
}
