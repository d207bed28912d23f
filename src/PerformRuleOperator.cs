namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// The operator to use in a Perform-When rule
	/// </summary>
	public enum PerformRuleOperator
	{
		/// <summary>
		/// No operation, ignore.
		/// </summary>
		NoOp = 0, 
		/// <summary>
		/// Inspected Target equals the value argument
		/// </summary>
		Equal, 
		/// <summary>
		/// Inspected Target doesn't equal value argument
		/// </summary>
		NotEqual, 
		/// <summary>
		/// Inspected Target is in one of the values given in the comma separated list of values.
		/// </summary>
		In, 
		/// <summary>
		/// Inspected Target is not in one of the values given in the comma separated list of values.
		/// </summary>
		NotIn
	}
}
