namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// General purpose helpers.
	/// </summary>
	public static class GeneralUtils
	{
		#region Public methods
		/// <summary>
		/// Checks whether two values are equal: both null, or equal by Equals.
		/// </summary>
		public static bool ValuesAreEqual(object value1, object value2)
		{
			if(value1 == null)
			{
				return value2 == null;
			}
			return value1.Equals(value2);
		}
		#endregion
	}
}
