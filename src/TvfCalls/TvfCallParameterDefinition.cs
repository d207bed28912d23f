using System;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.TvfCalls
{
	/// <summary>
	/// A class which represents a parameter of a tvf call in the O/R mapper project.
	/// </summary>
	public class TvfCallParameterDefinition : FieldElement
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingElement">The containing element for this instance.</param>
		public TvfCallParameterDefinition(GroupableModelElement containingElement) : 
			base(containingElement, FrameworkSettingTargetElementType.TvfCallParameter)
		{
		}

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingElement">The containing element for this instance.</param>
		/// <param name="fieldName">Name of the field represented by this definition.</param>
		/// <param name="target">ProjectElementFieldMapTargetElement which holds the target information for this definition</param>
		/// <param name="fieldType">Type of the field.</param>
		internal TvfCallParameterDefinition(GroupableModelElement containingElement, string fieldName, IProjectElementFieldMapTargetElement target, IFieldType fieldType) : 
			base(containingElement, fieldName, target, fieldType, FrameworkSettingTargetElementType.TvfCallParameter)
		{
		}

		/// <summary>
		/// Gets the element name to write to XML, which identifies this element
		/// </summary>
		/// <returns></returns>
		protected internal override string GetElementNameForXml()
		{
			return "Parameter";
		}
	}
}
