using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;

namespace SD.EldeRia.Pro.ApplicationCore.TvfCalls
{
	/// <summary>
	/// List of TvfCallDefinitions.
	/// </summary>
	public class TvfCallDefinitionList : GroupableModelElementDefinitionList<TvfCallDefinition>
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		public TvfCallDefinitionList(Project containingProject) : base(containingProject)
		{
		}

		
		/// <summary>
		/// Gets the element name to write to XML, which identifies this element
		/// </summary>
		/// <returns></returns>
		protected override string GetElementNameForXml()
		{
			return "TvfCallDefinitions";
		}
	}
}
