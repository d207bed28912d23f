namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// A parameter of a stored procedure or of a table valued function.
	/// </summary>
	public class DBStoredProcedureParameter : DBFieldElement
	{
		#region Class Member Declarations
		private IProjectElementMapTargetElement _parent;
		#endregion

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

		#region Internal methods
		/// <summary>Sets the procedure or function the parameter is of.</summary>
		internal void SetParent(IProjectElementMapTargetElement parent)
		{
			_parent = parent;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets the procedure or function the parameter is of.</summary>
		public override IProjectElementMapTargetElement Parent
		{
			get { return _parent; }
		}
		#endregion
	}
}
