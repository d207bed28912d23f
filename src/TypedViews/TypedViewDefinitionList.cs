using System.Collections.Generic;

using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;

namespace SD.EldeRia.Pro.ApplicationCore.TypedViews
{
	/// <summary>
	/// List of TypedView definition objects
	/// </summary>
	public class TypedViewDefinitionList : GroupableModelElementDefinitionList<TypedViewDefinition>
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingProject">The parent project.</param>
		public TypedViewDefinitionList(Project containingProject)
			: base(containingProject)
		{
		}


		/// <summary>
		/// Gets the element name to write to XML, which identifies this element
		/// </summary>
		/// <returns></returns>
		protected override string GetElementNameForXml()
		{
			return "TypedViewDefinitions";
		}
	}
}
