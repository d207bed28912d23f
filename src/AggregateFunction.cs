namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Aggregate function applied to a typed list field.
	/// </summary>
	public enum AggregateFunction
	{
		/// <summary>no aggregate</summary>
		None = 0
	}
}
