// Replaces SD.Tools.Algorithmia (GeneralDataStructures): stand-in written from its callers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SD.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// Keeps the edit state of an IEditableObject implementation: BeginEdit takes a snapshot of the public read/write properties of the
	/// owner, CancelEdit restores it and EndEdit keeps the changes.
	/// </summary>
	public class EditableObjectDataContainer
	{
		#region Class Member Declarations
		private readonly object _owner;
		private Dictionary<PropertyInfo, object> _snapshot;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="owner">The object of which the edit state is kept.</param>
		public EditableObjectDataContainer(object owner)
		{
			_owner = owner;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Starts an edit: takes a snapshot of the owner's property values. Does nothing when an edit is already in progress.
		/// </summary>
		public void BeginEdit()
		{
			if(_snapshot != null)
			{
				return;
			}
			_snapshot = _owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
							.Where(p => p.CanRead && p.CanWrite && (p.GetIndexParameters().Length == 0) && (p.GetSetMethod() != null))
							.ToDictionary(p => p, p => p.GetValue(_owner, null));
		}


		/// <summary>
		/// Cancels the edit: restores the property values which changed since BeginEdit. If the owner was added to the databinding container as a
		/// new element, it's removed from it.
		/// </summary>
		public void CancelEdit()
		{
			if(_snapshot != null)
			{
				foreach(var pair in _snapshot)
				{
					if(!Equals(pair.Key.GetValue(_owner, null), pair.Value))
					{
						pair.Key.SetValue(_owner, pair.Value, null);
					}
				}
				_snapshot = null;
			}
			if((this.DatabindingContainer != null) && this.DatabindingContainer.Contains(_owner))
			{
				this.DatabindingContainer.Remove(_owner);
			}
			this.DatabindingContainer = null;
		}


		/// <summary>
		/// Ends the edit: the changes are kept and the owner is no longer regarded as a new element of the databinding container.
		/// </summary>
		public void EndEdit()
		{
			_snapshot = null;
			this.DatabindingContainer = null;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the list the owner was added to as a new element through data binding (AddNew). A CancelEdit removes the owner from it.
		/// </summary>
		public IList DatabindingContainer { get; set; }
		#endregion
	}
}
