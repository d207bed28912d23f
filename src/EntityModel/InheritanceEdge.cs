using System;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.BCLExtensions.SystemRelated;
using System.Diagnostics.CodeAnalysis;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Class which models an inheritance relationship between entities.
	/// </summary>
	[CLSCompliant(false)]
	public class InheritanceEdge : DirectedEdge<EntityDefinition>
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="subType">Sub-type, which is actually the start vertex in the edge.</param>
		/// <param name="superType">Super-type, which is actually the end vertex in the edge.</param>
		public InheritanceEdge(EntityDefinition subType, EntityDefinition superType) : base(subType, superType)
		{
		}
		#endregion


		#region Class Methods
		/// <summary>
		/// Validates this element, the edge, if it's valid based on the editor settings. 
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <returns></returns>
		internal bool Validate(Project containingProject)
		{
			bool valid = true;
			if((containingProject.Properties.GroupUsage == GroupUsageType.AsSeparateProjects) &&
				(this.StartVertex != null) && (this.EndVertex != null) && (this.StartVertex.GroupName != this.EndVertex.GroupName))
			{
				// we have to report this error...
				valid = false;
				MessageManager mm = MessageManagerSingleton.GetInstance();
				// build error
				ErrorMessage toReport = new ErrorMessage("Inheritance relationship '{0} -> {1}'".AsFormatted(this.StartVertex.FullName, this.EndVertex.FullName),
					true, "The super-type and sub-type entities are not in the same group. This isn't allowed as the GroupUsage setting in the project properties is set to 'AsSeparateProjects'.");
				string correction = string.Format("Open '{0}' in its editor and manually set the super-type to a valid value.", this.StartVertex.FullName);
				mm.DispatchMessage(toReport.AddCorrection(correction, 1, ()=>{MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(this.StartVertex.CreateSourceLocationDataObject());}));
			}
			return valid;
		}
		#endregion

	}
}
