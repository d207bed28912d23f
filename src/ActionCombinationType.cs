namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Actions allowed on an entity mapped onto a target. CreateRetrieveUpdateDelete is 0: the project file leaves it out.
	/// </summary>
	public enum ActionCombinationType
	{
		/// <summary>all actions</summary>
		CreateRetrieveUpdateDelete = 0,
		/// <summary>read only</summary>
		Retrieve,
		/// <summary>create and read</summary>
		CreateRetrieve
	}
}
