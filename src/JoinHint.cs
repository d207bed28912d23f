namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// JoinHint enumeration, used by reverse engineering to tell a particular field which type of join to use.
	/// </summary>
	public enum JoinHint
	{
		/// <summary>No hint is supplied</summary>
		None=0,
		/// <summary>Inner join hint</summary>
		Inner,
		/// <summary>Left join hint</summary>
		Left,
		/// <summary>Right join hint</summary>
		Right,
		/// <summary>Cross join hint</summary>
		Cross
	};
}
