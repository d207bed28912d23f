using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.EventArguments;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.DBDriverCore
{
	/// <summary>
	/// Base class of all relational meta-data elements: tracks the state used for DDL SQL export (new, changed, renamed, marked for deletion),
	/// holds custom properties and bubbles the contained-element events of its child elements up to its parent.
	/// </summary>
	public abstract class DBElementBase : INotifyAsRemoved
	{
		#region Class Member Declarations
		private string _originalName;
		private readonly CustomProperties _customProperties = new CustomProperties();
		private readonly List<IEnumerable<DBElementBase>> _containedLists = new List<IEnumerable<DBElementBase>>();
		#endregion

		#region Events
		/// <summary>Raised when this element has been removed from the meta-data.</summary>
		public event EventHandler HasBeenRemoved;
		/// <summary>Raised when an element somewhere below this element is added.</summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementAdded;
		/// <summary>Raised when this element or an element somewhere below it is changed.</summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementChanged;
		/// <summary>Raised when an element somewhere below this element is removed.</summary>
		public event EventHandler<ContainedElementActionEventArgs> ContainedElementRemoved;
		#endregion

		#region Public methods
		/// <summary>
		/// Marks this element and the elements it contains as removed, which makes the mappings on them let go of them.
		/// </summary>
		public virtual void MarkElementAsRemoved()
		{
			foreach(DBElementBase contained in _containedLists.SelectMany(l => l).ToList())
			{
				contained.MarkElementAsRemoved();
			}
			this.HasBeenRemoved.RaiseEvent(this);
		}


		/// <summary>
		/// Resets the change tracker: the element is seen as unchanged from now on.
		/// </summary>
		public void ResetChangeTracker()
		{
			this.IsChanged = false;
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Sets a name value and calls OnNameChanged if it changed. The first name an element not created by the designer had is kept as its original name.
		/// </summary>
		/// <returns>true if the name changed</returns>
		protected bool SetName(ref string nameField, string newName)
		{
			if(nameField == newName)
			{
				return false;
			}
			if((_originalName == null) && (nameField != null))
			{
				_originalName = nameField;
			}
			nameField = newName;
			this.OnNameChanged();
			return true;
		}


		/// <summary>
		/// Sets a value of a tracked property. A changed value marks the element as changed.
		/// </summary>
		protected void SetValue<T>(ref T valueField, T newValue)
		{
			if(!Equals(valueField, newValue))
			{
				valueField = newValue;
				this.MarkAsChanged();
			}
		}


		/// <summary>
		/// Marks this element as changed.
		/// </summary>
		protected void MarkAsChanged()
		{
			this.IsChanged = !this.CreatedByDesigner;
		}


		/// <summary>
		/// Called when the name of this element changed, to raise the change event of the element.
		/// </summary>
		protected virtual void OnNameChanged()
		{
		}


		/// <summary>
		/// Makes this element set the parent of and raise the contained-element events for the elements added to / removed from the list
		/// specified, and bubble up the contained-element events of these elements.
		/// </summary>
		protected void BindContainedList<T>(CommandifiedList<T> list, ContainedElementType? typeOfElement, Action<T> parentSetter)
			where T : DBElementBase
		{
			_containedLists.Add(list);
			list.ListChanged += (s, e) =>
				{
					if(e.ListChangedType != ListChangedType.ItemAdded)
					{
						return;
					}
					T added = list[e.NewIndex];
					parentSetter(added);
					added.ContainedElementAdded += this.Child_ContainedElementAdded;
					added.ContainedElementChanged += this.Child_ContainedElementChanged;
					added.ContainedElementRemoved += this.Child_ContainedElementRemoved;
					if(typeOfElement.HasValue)
					{
						this.ContainedElementAdded.RaiseEvent(this, new ContainedElementActionEventArgs(typeOfElement.Value, new ContainerEventArgs<T>(added)));
					}
				};
			list.ElementRemoved += (s, e) =>
				{
					T removed = e.InvolvedElement;
					removed.ContainedElementAdded -= this.Child_ContainedElementAdded;
					removed.ContainedElementChanged -= this.Child_ContainedElementChanged;
					removed.ContainedElementRemoved -= this.Child_ContainedElementRemoved;
					removed.MarkElementAsRemoved();
					if(typeOfElement.HasValue)
					{
						this.ContainedElementRemoved.RaiseEvent(this, new ContainedElementActionEventArgs(typeOfElement.Value, new ContainerEventArgs<T>(removed)));
					}
				};
		}


		/// <summary>
		/// Raises ContainedElementChanged for a change of this element.
		/// </summary>
		protected void OnContainedElementChanged(ContainedElementType typeOfElement, EventArgs relatedEventArgs)
		{
			this.ContainedElementChanged.RaiseEvent(this, new ContainedElementActionEventArgs(typeOfElement, relatedEventArgs));
		}


		/// <summary>
		/// Writes the state attributes of this element.
		/// </summary>
		protected void WriteStateAttributes(XmlWriter writer)
		{
			writer.WriteOptionalAttributeString("CreatedByDesigner", this.CreatedByDesigner, "true");
			writer.WriteOptionalAttributeString("MarkedForDeletion", this.MarkedForDeletion, "true");
			writer.WriteOptionalAttributeString("IsChanged", this.IsChanged, "true");
			if(this.IsRenamed)
			{
				writer.WriteAttributeString("OriginalName", _originalName);
			}
		}


		/// <summary>
		/// Reads the state attributes of this element as written by WriteStateAttributes.
		/// </summary>
		protected void ReadStateAttributes(XmlReader reader)
		{
			this.CreatedByDesigner = reader.GetOptionalAttribute("CreatedByDesigner", XmlConvert.ToBoolean);
			this.MarkedForDeletion = reader.GetOptionalAttribute("MarkedForDeletion", XmlConvert.ToBoolean);
			this.IsChanged = reader.GetOptionalAttribute("IsChanged", XmlConvert.ToBoolean);
			_originalName = reader.GetAttribute("OriginalName");
		}


		/// <summary>
		/// Reads the state attributes and the custom properties of the element the reader is on; its other child elements are passed to the handler specified.
		/// </summary>
		protected void ReadStateAndChildElements(XmlReader reader, Action<XmlReader> childElementHandler)
		{
			this.ReadStateAttributes(reader);
			using(XmlReader subReader = reader.GetSubtreeReader())
			{
				while(subReader.ReadNext())
				{
					if(subReader.LocalName == "CustomProperties")
					{
						this.CustomProperties.DeserializeFromReader(subReader);
					}
					else if(childElementHandler != null)
					{
						childElementHandler(subReader);
					}
				}
			}
		}


		/// <summary>
		/// Marks the current state as the state of the database: nothing is new, changed or renamed anymore.
		/// </summary>
		internal void AcceptState()
		{
			this.CreatedByDesigner = false;
			this.IsChanged = false;
			_originalName = null;
		}
		#endregion

		#region Private methods
		private void Child_ContainedElementAdded(object sender, ContainedElementActionEventArgs e)
		{
			this.ContainedElementAdded.RaiseEvent(sender, e);
		}


		private void Child_ContainedElementChanged(object sender, ContainedElementActionEventArgs e)
		{
			this.ContainedElementChanged.RaiseEvent(sender, e);
		}


		private void Child_ContainedElementRemoved(object sender, ContainedElementActionEventArgs e)
		{
			this.ContainedElementRemoved.RaiseEvent(sender, e);
		}
		#endregion

		#region Class Property Declarations
		/// <summary>Gets or sets a value indicating whether this element is marked for deletion in the database.</summary>
		public bool MarkedForDeletion { get; set; }
		/// <summary>Gets or sets a value indicating whether this element was created by the designer (and isn't in the database yet).</summary>
		public bool CreatedByDesigner { get; set; }
		/// <summary>Gets a value indicating whether this element, in the database (not created by the designer), was changed.</summary>
		public bool IsChanged { get; private set; }
		/// <summary>Gets the custom properties of this element.</summary>
		public CustomProperties CustomProperties
		{
			get { return _customProperties; }
		}

		/// <summary>Gets a value indicating whether this element, not created by the designer, was renamed.</summary>
		public bool IsRenamed
		{
			get { return !this.CreatedByDesigner && (_originalName != null) && (_originalName != this.ElementName); }
		}

		/// <summary>Gets the name of this element.</summary>
		internal abstract string ElementName { get; }
		#endregion
	}
}
