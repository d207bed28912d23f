using System;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls
{
	/// <summary>
	/// Represents a parameter in a SP call definition node
	/// </summary>
	public class SPCallParameterDefinition : EntityModel.FieldElement
	{
		#region Class Member Declarations
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingElement"></param>
		public SPCallParameterDefinition(EntityModel.GroupableModelElement containingElement)
			: base(containingElement, FrameworkSettingTargetElementType.SPCallParameter)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingElement"></param>
		/// <param name="fieldName">NameInFramework of this field</param>
		/// <param name="fieldType">Type of this field</param>
		/// <param name="target">Target of this field</param>
		internal SPCallParameterDefinition(EntityModel.GroupableModelElement containingElement, string fieldName, 
													IProjectElementFieldMapTargetElement target, IFieldType fieldType)
			: base(containingElement, fieldName, target, fieldType, FrameworkSettingTargetElementType.SPCallParameter)
		{
		}


		/// <summary>
		/// Gets the name of element for xml. this is used to create the schema groups. return Element if you don't mind or 
		/// don't care...
		/// </summary>
		/// <returns></returns>
		protected internal override string GetElementNameForXml()
		{
			return "Parameter";
		}
	}
}
