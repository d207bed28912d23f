using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.ApplicationCore;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// Defines the perform rules of a generation task
	/// </summary>
	public class PerformRule : TaskRule
	{
		/// <summary>
		/// CTor
		/// </summary>
		public PerformRule() : base(FrameworkSettingTargetElementType.Project) { }

		/// <summary>
		/// Evaluates the perform rule contained. This method is used to check run conditions of task performers. If the rule is no-op, the method returns true. Otherwise the project's output setting values is used. If the current project doesn't contain 
		/// a key matching the rule's key to evaluate, returns true.
		/// </summary>
		/// <param name="currentProject">The current project which contains the task performer, used if objectToEvaluate is null.</param>
		/// <returns>true if rule evaluates to true (which means the task performer has to run), false otherwise.</returns>
		public bool Evaluate(Project currentProject)
		{
			return Evaluate(currentProject, null);
		}
		#region Class Property Declarations
		/// <summary>
		/// XML parsing: the node name of the xml starting node.
		/// </summary>
		public override string XmlRootName
		{
			get { return "performRule"; }
		}
		#endregion
	}
}
