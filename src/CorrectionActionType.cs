namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Kind of action a correction of a message performs.
	/// </summary>
	public enum CorrectionActionType
	{
		/// <summary>no action: text only</summary>
		None = 0,
		/// <summary>executes the correction</summary>
		Execute,
		/// <summary>goes to the location of the message</summary>
		GoLocation
	}
}
