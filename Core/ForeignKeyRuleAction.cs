namespace SD.EldeRia.Pro.Core
{
	/// <summary>
	/// The actions of a foreign key constraint's update and delete rules.
	/// </summary>
	public enum ForeignKeyRuleAction
	{
		/// <summary>No action</summary>
		NoAction,
		/// <summary>Cascade the update/delete</summary>
		Cascade,
		/// <summary>Set the foreign key fields to null</summary>
		SetNull,
		/// <summary>Set the foreign key fields to their default</summary>
		SetDefault
	}
}
