using System;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.UtilityClasses;
using System.Linq;

namespace SD.EldeRia.Pro.ApplicationCore.WorkBroker
{
	/// <summary>
	/// Task which propagates a change in a TypeShortcut object into the in-memory model, for example Task is prepared
	/// with a copy of the TypeShortcut which has the same data as the live element at that moment in time, to avoid
	/// problems with updating model elements which are used by other threads. Therefore this task does a single
	/// assignment (TypeShortcut object) instead of a list of assignments, as the TypeShortcut is changed on the UI thread
	/// in most cases. It can also be changed in code, but most reasonable models don't have code which changes
	/// their model in a running project.
	/// </summary>
	public class TypeShortcutChangePropagator : WorkItemBase
	{
		#region Class Member Declarations
		private TypeShortcut _changedTypeShortcut;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="changedTypeShortcut">Type shortcut which has a change.</param>
		public TypeShortcutChangePropagator(TypeShortcut changedTypeShortcut)
		{
			ArgumentVerifier.CantBeNull(changedTypeShortcut, "changedTypeShortcut");
			_changedTypeShortcut = changedTypeShortcut;
			this.Description = $"TypeShortcut change propagation for TypeShortcut '{changedTypeShortcut.Shortcut}'";
		}


		/// <summary>
		/// Propagates the changed type shortcut object settings (defaults for length etc.) to every element
		/// which uses it.
		/// </summary>
		/// <param name="currentProject">Original in-memory project.</param>
		public override void Do(Project currentProject)
		{
			foreach(GroupableModelElement groupableModelElement in currentProject.GetAllGroupableModelElements())
			{
				var fieldsOfGroupableElement = groupableModelElement.Fields.Where(x => x.FieldType == _changedTypeShortcut);
				foreach(var field in fieldsOfGroupableElement)
				{
					field.MaxLength = this._changedTypeShortcut.DefaultLength;
					field.Precision = this._changedTypeShortcut.DefaultPrecision;
					field.Scale = this._changedTypeShortcut.DefaultScale;
				}
			}
		}
	}
}
