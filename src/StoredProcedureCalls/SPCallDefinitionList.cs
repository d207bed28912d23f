using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls
{
	/// <summary>
	/// Models a list with all the SP call definitions in a project
	/// </summary>
	public class SPCallDefinitionList : SD.EldeRia.Pro.ApplicationCore.EntityModel.GroupableModelElementDefinitionList<SPCallDefinition>
	{
		#region Class Member Declarations
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingProject"></param>
		public SPCallDefinitionList(Project containingProject):base(containingProject)
		{ 
		}


		/// <summary>
		/// Gets the name of the element for xml
		/// </summary>
		/// <returns>Name of the single list tag</returns>
		protected override string GetElementNameForXml()
		{
			return "SPCallDefinitions";
		}
	}
}
