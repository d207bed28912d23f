namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// State of the designer which enables context sensitive actions.
	/// </summary>
	public enum ContextSensitiveState
	{
		/// <summary>entity created</summary>
		EntityCreated = 0,
		/// <summary>meta data changed</summary>
		MetaDataChanged
	}
}
