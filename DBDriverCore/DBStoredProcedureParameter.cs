namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A parameter of a stored procedure or of a table valued function.
	/// </summary>
	public class DBStoredProcedureParameter : DBFieldElement
	{
		#region Constructors
		/// <summary>CTor</summary>
		/// <param name="parameterName">Name of the parameter.</param>
		/// <param name="typeDefinition">The type definition.</param>
		/// <param name="description">The description.</param>
		public DBStoredProcedureParameter(string parameterName, DBTypeDefinition typeDefinition, string description)
			: base(parameterName, typeDefinition, description)
		{
		}
		#endregion
	}
}
