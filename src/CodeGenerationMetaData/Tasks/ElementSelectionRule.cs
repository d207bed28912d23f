using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// Defines the element selection of a generation task
	/// </summary>
	public class ElementSelectionRule : TaskRule
	{
		public ElementSelectionRule() : base(FrameworkSettingTargetElementType.Entity) { }

		#region Class Property Declarations
		/// <summary>
		/// XML parsing: the node name of the xml starting node.
		/// </summary>
		public override string XmlRootName
		{
			get { return "elementSelectionRule"; }
		}
		#endregion
	}
}
