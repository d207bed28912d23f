using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.EldeRia.Pro.ApplicationCore;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Class which represents a unique constraint: a set of fields with unique(!) values in an entity. 
	/// </summary>
	public class UniqueConstraint: FieldReferenceList, IDataErrorInfo, IEditableObject, INotifyAsRemoved
	{
		#region Class Member Declarations
		private ValidatableMember<string, UniqueConstraintChangeType> _name;
		private readonly ErrorContainer _loggedErrors;
		private readonly EditableObjectDataContainer _editableObjectContainer;
		#endregion
		
		/// <summary>
		/// Constructor
		/// </summary>
		public UniqueConstraint() : this(string.Empty)
		{
		}


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">Name of the unique constraint.</param>
		public UniqueConstraint(string name)
			: base(false)
		{
			_loggedErrors = new ErrorContainer("This unique constraint has some invalid properties.");
			_name = new ValidatableMember<string, UniqueConstraintChangeType>("Name", UniqueConstraintChangeType.Name, _loggedErrors, name);
			_editableObjectContainer = new EditableObjectDataContainer(this);
			BindEvents();
		}


		/// <summary>
		/// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
		/// <returns>
		/// 	<c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			UniqueConstraint uc = obj as UniqueConstraint;
			return((uc != null) && (this.SetEqual(uc)));
		}


		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
		/// </returns>
		public override int GetHashCode()
		{
			int toReturn = 0;
			foreach(IFieldElementCore f in this)
			{
				toReturn ^= f.GetHashCode();
			}
			return toReturn;
		}


		/// <summary>
		/// Validates this class instance and raises correctable messages for every issue found. The go to location function provided is read if
		/// the validation finds an error. A go to function is only valid if the correction takes place while the editor of the item
		/// is still open: after closing the corrector the method will get lost. Passing null is allowed which will cause the message
		/// not to be correctable.
		/// </summary>
		/// <param name="goLocationFunc">The go location func.</param>
		/// <param name="containingElement">The element in which this constraint resides</param>
		/// <returns>true if the element was valid, otherwise false</returns>
		internal bool Validate(Action goLocationFunc, EntityBaseElement containingElement)
		{
			string fullName = (containingElement == null) ? string.Empty : string.Format("{0}.{1}", containingElement.FullName, this.Name);
			bool toReturn = CoreUtils.Validate(_name.MemberValue, _name.MemberValue, _name.ValidatorToUse, false, false, "Name", _loggedErrors, false);
			if(!toReturn && (goLocationFunc != null) && (containingElement != null))
			{
				MessageManager mm = MessageManagerSingleton.GetInstance();
				mm.DispatchMessage(new ErrorMessage(fullName, true, "The unique constaint '{0}' in element '{1}' has an invalid name", Name, containingElement.FullName)
					.AddCorrection(string.Format("Open containing element '{0}' in its editor and manually correct the error.", containingElement.FullName), 1, goLocationFunc)
					.AddCorrection(string.Format("Remove unique constraint '{0}' from containing element '{1}", Name, containingElement.FullName), 2, () => containingElement.UniqueConstraints.Remove(this)));
			}

			if(this.Count <= 0)
			{
				_loggedErrors.SetPropertyError("FieldsAsString", "The unique constraint has no fields.");
				toReturn = false;
				if((goLocationFunc != null) && (containingElement != null))
				{
					MessageManager mm = MessageManagerSingleton.GetInstance();
					mm.DispatchMessage(new ErrorMessage(fullName, true, "The unique constaint '{0}' in element '{1}' has no fields", Name, containingElement.FullName)
						.AddCorrection(string.Format("Open containing element '{0}' in its editor and manually correct the error.", containingElement.FullName), 1, goLocationFunc)
						.AddCorrection(string.Format("Remove unique constraint '{0}' from containing element '{1}", Name, containingElement.FullName), 2, () => containingElement.UniqueConstraints.Remove(this)));
				}
			}
			return toReturn;
		}

		
		/// <summary>
		/// Deserializes the UniqueConstraint object from the Bucket object given
		/// </summary>
		/// <param name="bucket">The bucket to get the data from</param>
		/// <param name="fieldList">the list of all available fields of the entity which owns this UC.</param>
		internal void DeserializeFromBucket(UniqueConstraintReadXmlBucket bucket, IEnumerable<IFieldElementCore> fieldList)
		{
			try
			{
				this.Deserializing = true;
				this.SuppressEvents = true;
				_name = new ValidatableMember<string, UniqueConstraintChangeType>("Name", UniqueConstraintChangeType.Name, _loggedErrors, bucket.Name);
				foreach(string name in bucket.FieldNames)
				{
					IFieldElementCore field = fieldList.Where(f => f.Name == name).FirstOrDefault();
					if(field == null)
					{
						throw new XmlException(string.Format("Field '{0}' not found", name));
					}
					this.Add(field);
				}
				BindEvents();
			}
			finally
			{
				this.SuppressEvents = false;
				this.Deserializing = false;
			}
		}
		
		
		#region Class Property Declarations
		/// <summary>
		/// Gets error message indicating what is wrong with this object.
		/// </summary>
		public string Error
		{
			get { return _loggedErrors.Error; }
		}
		
		
		/// <summary>
		/// Gets the error message for the property with the given name.
		/// </summary>
		public string this[string columnName]
		{
			get { return _loggedErrors[columnName]; }
		}
		
		
		/// <summary>
		/// Begins an edit on an object.
		/// </summary>
		public void BeginEdit()
		{
			_editableObjectContainer.BeginEdit();
		}


		/// <summary>
		/// Discards changes since the last BeginEdit() call.
		/// </summary>
		public void CancelEdit()
		{
			_editableObjectContainer.CancelEdit();
		}


		/// <summary>
		/// Pushes changes since the last BeginEdit() call.
		/// </summary>
		public void EndEdit() 
		{ 
			_editableObjectContainer.EndEdit();
		}


		/// <summary>
		/// Gets / sets the name of the UC. 
		/// </summary>
		public string Name
		{
			get { return _name.MemberValue; }
			set { _name.MemberValue = value; }
		}
		
		
		/// <summary>
		/// Gets a flag indicating that the instance is in a valid state for storage.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return this.Validate();
			}
		}
		
		
		/// <summary>
		/// Sets the validator to use for the Name property
		/// </summary>
		internal IValidator<string> UCNameValidatorToUse
		{
			set
			{
				_name.ValidatorToUse = value;
			}
		}
		
		
		/// <summary>
		/// Sets the container used for data binding, required to support the data portal editing the objects.
		/// </summary>
		internal System.Collections.IList DatabindingContainer
		{
			set
			{
				_editableObjectContainer.DatabindingContainer = value;
			}
		}
		#endregion

		#region Class Event Declarations
		/// <summary>
		/// Event which is raised when a Name field has been changed
		/// </summary>
		public event System.EventHandler<ElementChangedEventArgs<UniqueConstraintChangeType, UniqueConstraint>> UniqueConstraintChanged;

		/// <summary>
		/// Event which is raised when this element is removed from its containing list
		/// </summary>
		public event EventHandler HasBeenRemoved;
		#endregion

		
		#region Class Overriden methods
		/// <summary>
		/// Actions to perform after an item has been removed from the list
		/// </summary>
		/// <param name="item">Item which was removed</param>
		protected override void OnRemovingItemComplete(IFieldElementCore item)
		{
			// notify the world of a change in the FieldsAsString
			OnPropertyChanged("FieldsAsString");
			base.OnRemovingItemComplete(item);
			if(this.Count <= 0)
			{
				_loggedErrors.SetPropertyError("FieldsAsString", "The unique constraint is empty."); 
				HasBeenRemoved.RaiseEvent(this);
			}
		}


		/// <summary>
		/// Actions to perform after clearing has completed.
		/// </summary>
		protected override void OnClearingComplete()
		{
			// notify the world of a change in the FieldsAsString
			base.OnClearingComplete();
			OnPropertyChanged("FieldsAsString");
			if(this.Count <= 0)
			{
				_loggedErrors.SetPropertyError("FieldsAsString", "The unique constraint is empty.");
				HasBeenRemoved.RaiseEvent(this);
			}
		}


		/// <summary>
		/// Actions to perform after an item has been added to the list.
		/// </summary>
		/// <param name="item">Item which was added</param>
		protected override void OnAddingItemComplete(IFieldElementCore item)
		{
			// notify the world of a change in the FieldsAsString
			base.OnAddingItemComplete(item);
			OnPropertyChanged("FieldsAsString");
			_loggedErrors.SetPropertyError("FieldsAsString", string.Empty); 
		}


		/// <summary>
		/// Gets the name of the element as it will appear in the Xml code.
		/// </summary>
		/// <returns>the name of the element as it will appear in the Xml code</returns>
		protected override string GetElementNameForXml()
		{
			return "UniqueConstraint";
		}


		/// <summary>
		/// Serializes additional attributes. This version will serialize the name property.
		/// </summary>
		/// <param name="serializer">The Serializer to serialize to.</param>
		protected override void SerializeAdditionalAttributes(ISerializer serializer)
		{
			serializer.Writer.WriteAttributeString("Name", this.Name);
			base.SerializeAdditionalAttributes(serializer);
		}
		#endregion
		

		#region Class Event Handlers
		/// <summary>
		/// Raises the UniqueConstraintChanged event
		/// </summary>
		/// <param name="typeOfChange">Type of the change.</param>
		protected virtual void MarkElementAsChanged(UniqueConstraintChangeType typeOfChange)
		{
			if(!this.SuppressEvents)
			{
				this.UniqueConstraintChanged.RaiseEvent(this, new ElementChangedEventArgs<UniqueConstraintChangeType, UniqueConstraint>(typeOfChange, this));
				switch(typeOfChange)
				{
					case UniqueConstraintChangeType.Name:
						OnPropertyChanged("Name");
						break;
				}
			}
		}
		#endregion


		/// <summary>
		/// Binds the event handlers.
		/// </summary>
		private void BindEvents()
		{
			_name.ValueChanged += this._member_ValueChanged;
		}


		/// <summary>
		/// Handles the ValueChanged event of the _member control.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs&lt;UniqueConstraintChangeType, TValue&gt;"/> instance containing the event data.</param>
		private void _member_ValueChanged<TValue>(object sender, MemberChangedEventArgs<UniqueConstraintChangeType, TValue> e)
		{
			MarkElementAsChanged(e.TypeOfChange);
		}


		private bool Validate()
		{
			return Validate(null, null);
		}
	}
}
