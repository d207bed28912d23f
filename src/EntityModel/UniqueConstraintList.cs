using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.EventArguments;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Class for a list of UniqueConstraint objects.
	/// </summary>
	public class UniqueConstraintList : CommandifiedList<UniqueConstraint>, ISerializableToXml
	{
		#region Class Member Declarations
		private IValidator<string> _nameValidatorToUse;
		#endregion
		
		/// <summary>
		/// Constructor
		/// </summary>
		public UniqueConstraintList()
		{
		}


		/// <summary>
		/// Adds a new item to the list. Uses NewUcFactoryFunc when it has been set, otherwise will use the base class implementation
		/// </summary>
		/// <returns>the UC item created</returns>
		public override object AddNew()
		{
			if(this.NewUcFactoryFunc == null)
			{
				return base.AddNew();
			}
			else
			{
				UniqueConstraint toReturn = this.NewUcFactoryFunc();
				object toReturnAsObject = toReturn;
				toReturn.DatabindingContainer = this;
				Add(toReturn);
				return toReturnAsObject;
			}
		}


		#region Class Property Declarations
		/// <summary>
		/// Gets / sets a func which will create a new UniqueConstraint instance. This is required due to the inability of the AddNew(), as it has no
		/// means to create a new UniqueConstraint for reuse.
		/// </summary>
		public Func<UniqueConstraint> NewUcFactoryFunc
		{
			get; set;
		}

		
		/// <summary>
		/// Returns true if new items can be added to the list.
		/// </summary>
		public override bool AllowNew
		{
			get
			{
				return (this.NewUcFactoryFunc != null);
			}
		}


		/// <summary>
		/// Sets the validator to use for the Name fields at the UC items. 
		/// </summary>
		internal IValidator<string> NameValidatorToUse
		{
			set
			{
				_nameValidatorToUse = value;
			}
		}
		#endregion


		/// <summary>
		/// Serialize the content of this instance to xml using the writer given in 'serializer'. The xml version will be default v1.0.
		/// </summary>
		/// <param name="serializer">Serializer to use, containing the Writer element etc.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			// serialize the UC's
			if(this.Count > 0)
			{
				serializer.Writer.WriteStartElement("UniqueConstraints");
				foreach(UniqueConstraint uc in this.OrderBy(uc => uc.Name, ApplicationUtils.GetNameOrderingComparer()))
				{
					uc.SerializeToWriter(serializer);
				}
				serializer.Writer.WriteEndElement();
			}
		}


		/// <summary>
		/// Deserializes an instance of this class from the Xml reader given at the current location. The xml file
		/// is expected to be valid to the schema and is not validated explicitely. It has to start with the UniqueConstraints tag.
		/// </summary>
		/// <param name="reader">Reader to use</param>
		/// <param name="containingElement">The entity containing this UC</param>
		/// <param name="containingProject">Project to use for deserialization</param>
		public void DeserializeFromReader(XmlReader reader, EntityBaseElement containingElement, Project containingProject)
		{
			try
			{
				this.SuppressEvents = true;
				// first skip elements until we have reached the elements we have to process. 
				reader.PrepareReaderForFirstRead();
				using(XmlReader subReader = reader.GetSubtreeReader())
				{
					while(subReader.ReadNext())
					{
						UniqueConstraintReadXmlBucket uc = new UniqueConstraintReadXmlBucket(containingElement);
						uc.DeserializeFromReader(subReader);
						containingProject.DeserializationTempData.UniqueConstraintReadXmlBuckets.Add(uc);
					}
				}
			}
			finally
			{
				this.SuppressEvents = false;
			}
		}
		
		
		/// <summary>
		/// Propagates the fields' validator to the loaded objects. Used after a validator has been changed, which already has
		/// be set at the moment of creation of the objects.
		/// </summary>
		internal void PropagateValidatorsToLoadedObjects()
		{
			foreach(UniqueConstraint uc in this)
			{
				uc.UCNameValidatorToUse = _nameValidatorToUse;
			}
		}


		#region Class Event Declarations
		/// <summary>
		/// Event which is raised when a Unique Constraint has changes of any kind
		/// </summary>
		public event System.EventHandler<UniqueConstraintListChangedEventArgs> UniqueConstraintInListChanged;
		#endregion

		#region Class Overriden methods
		/// <summary>
		/// Actions to perform when an item is being added to the list.
		/// </summary>
		/// <param name="item">Item which is added</param>
		protected override void OnAddingItem(UniqueConstraint item)
		{
			// set the validators to use first
			item.UCNameValidatorToUse = _nameValidatorToUse;
			base.OnAddingItem(item);
			BindEventHandlers(item);
		}
		
		
		/// <summary>
		/// Actions to perform when the list is being cleared.
		/// </summary>
		protected override void OnClearing()
		{
			base.OnClearing();
			foreach(UniqueConstraint uc in this)
			{
				UnbindEventHandlers(uc);
			}
		}
		#endregion

		
		/// <summary>
		/// Binds the event handlers.
		/// </summary>
		/// <param name="item">The item.</param>
		private void BindEventHandlers(UniqueConstraint item)
		{
			item.FieldElementCoreInListChanged += _uniqueConstraint_FieldInListChanged;
			item.ListChanged += _uniqueConstraint_ListChanged;
			item.UniqueConstraintChanged += _uniqueConstraint_NameChanged;
			item.HasBeenRemoved += _uniqueConstraint_ElementRemoved;
		}


		/// <summary>
		/// Unbinds the event handlers.
		/// </summary>
		/// <param name="item">The item.</param>
		private void UnbindEventHandlers(UniqueConstraint item)
		{
			item.FieldElementCoreInListChanged -= _uniqueConstraint_FieldInListChanged;
			item.ListChanged -= _uniqueConstraint_ListChanged;
			item.UniqueConstraintChanged -= _uniqueConstraint_NameChanged;
			item.HasBeenRemoved -= _uniqueConstraint_ElementRemoved;
		}


		/// <summary>
		/// Actions to perform before an item has been removed from the list
		/// </summary>
		/// <param name="item">Item which is about to be removed</param>
		protected override void OnRemovingItem(UniqueConstraint item)
		{
			base.OnRemovingItem(item);
			UnbindEventHandlers(item);
		}


		/// <summary>
		/// Handles the ElementRemoved event of the _uniqueConstraint control. Will remove the UC from the list. 
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void _uniqueConstraint_ElementRemoved(object sender, EventArgs e)
		{
			for(int i = 0; i < this.Count; i++)
			{
				if(ReferenceEquals(this[i], sender))
				{
					this.RemoveAt(i);
					break;
				}
			}
		}


		/// <summary>
		/// Handles the FieldInListChanged event of the _uniqueConstraint control. Will raise the UniqueConstraintInListChanged event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementInListChangedEventArgs&lt;ChangeType, ElementType&gt;"/> instance containing the event data.</param>
		private void _uniqueConstraint_FieldInListChanged(object sender, ElementInListChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore> e)
		{
			OnUniqueConstraintChanged((UniqueConstraint)sender);
		}


		/// <summary>
		/// Handles the ListChanged event of the _uniqueConstraint control. Will raise the UniqueConstraintInListChanged event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
		private void _uniqueConstraint_ListChanged(object sender, ListChangedEventArgs e)
		{
			OnUniqueConstraintChanged((UniqueConstraint)sender);
		}


		/// <summary>
		/// Handles the UniqueConstraintChanged event of the _uniqueConstraint control. Will raise the UniqueConstraintInListChanged event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs&lt;UniqueConstraintChangeType, UniqueConstraint&gt;"/> instance containing the event data.</param>
		private void _uniqueConstraint_NameChanged(object sender, ElementChangedEventArgs<UniqueConstraintChangeType, UniqueConstraint> e)
		{
			OnUniqueConstraintChanged(e.InvolvedElement);
		}


		/// <summary>
		/// Raises the UniqueConstraintInListChanged event and notifies a change of the involved item.
		/// </summary>
		/// <param name="involvedUniqueConstraint">The involved unique constraint.</param>
		private void OnUniqueConstraintChanged(UniqueConstraint involvedUniqueConstraint)
		{
			this.UniqueConstraintInListChanged.RaiseEvent(this, new UniqueConstraintListChangedEventArgs(involvedUniqueConstraint));
			this.NotifyChange(ListChangedType.ItemChanged, -1, this.IndexOf(involvedUniqueConstraint));
		}
	}
}
