/*
 * Models the use of an entity inside a typed list under an optional alias, keeping the alias as a
 * validatable member whose errors feed the IDataErrorInfo members. The alias member's ValueChanged
 * event and the entity's name or group changes both go to MarkElementAsChanged, which raises
 * EntityAliasChanged, HasBeenChanged and the matching PropertyChanged notifications. Removal of
 * the entity is forwarded as this object's HasBeenRemoved. Event wiring is guarded by a flag so
 * BindEvents and UnbindEvents can be called repeatedly, and loading unbinds, rebuilds the alias
 * member and resolves the entity by full name before binding again.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// Class which represents an alias for an entity. EntityDefinition objects are added to the 
    /// EntitiesInUse collection in a TypedListDefinition object with an instance of this class. 
    /// </summary>
	public class EntityAlias : ISerializableToXml, INotifyPropertyChanged, INotifyAsChanged, INotifyAsRemoved, IDataErrorInfo, IEditableObject 
	{
		#region Class Member Declarations
		/// <summary>
		/// Entity this alias stands for; null when created by the parameterless constructor and
		/// deserialization could not resolve it.
		/// </summary>
		private EntityDefinition _representedEntity;
		/// <summary>
		/// Shares _loggedErrors, so validation failures on the alias surface through Error and the
		/// indexer; its ValueChanged event drives the change notifications.
		/// </summary>
		private ValidatableMember<string, EntityAliasChangeType> _alias;
		private ErrorContainer _loggedErrors;
		/// <summary>
		/// Backs the IEditableObject methods and is built around this instance in InitClass.
		/// </summary>
		private EditableObjectDataContainer _editableObjectContainer;
		/// <summary>
		/// _eventsBound prevents subscribing or unsubscribing twice; _deserializing suppresses
		/// change notifications while the object is being loaded.
		/// </summary>
		private bool _eventsBound, _deserializing;
		#endregion
		
		#region Events and event handling
		/// <summary>
		/// Event which get raised when this element changes
		/// </summary>
		public event EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<EntityAliasChangeType, EntityAlias>> EntityAliasChanged;
		/// <summary>Event to tell anyone who's listening that one or more of the data members of this class has been changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>Event which is raised when an element has been made dirty without any other event holding this info,
		/// for example while loading from persistent storage.
		/// </summary>
		public event EventHandler HasBeenChanged;
		/// <summary>
		/// Event which is raised when this object has been removed from the visual model.
		/// </summary>
		public event EventHandler HasBeenRemoved;
		#endregion
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="aliassedEntity">Entity to which the alias belongs.</param>
		/// <param name="alias">The alias to use for the aliased entity. Can be empty.</param>
		public EntityAlias(EntityDefinition aliassedEntity, string alias)
		{
            // Only this constructor requires an entity; the deserialization constructor starts
            // without one.
            ArgumentVerifier.CantBeNull(aliassedEntity, "aliassedEntity");
			InitClass(aliassedEntity, alias);
		}

		/// <summary>
		/// CTor, used by deserialization only.
		/// </summary>
		internal EntityAlias()
		{ 
			// Starts with an empty alias and no entity, so DeserializeFromReader must follow;
			// until then members that read the entity's name, such as ToString with an empty
			// alias, fail.
			InitClass(null, string.Empty);
		}
		#endregion
		#region Class Methods

		/// <summary>
		/// Returns a textual representation of this object instance
		/// </summary>
		/// <returns>Textual representation of this object instance</returns>
		public override string ToString()
		{
			return this.TextualRepresentation;
		}

		/// <summary>
		/// Method for serializing this instance to the place where the serializer singleton is writing its data to.
		/// </summary>
		/// <param name="serializer">Serializer singleton to use for serializing this instance and providing the place to serialize to.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
            serializer.Writer.WriteStartElement("EntityAlias");
			// Written with the optional-attribute helper, matching the optional read in
			// DeserializeFromReader, which falls back to string.Empty.
			serializer.Writer.WriteOptionalAttributeString("Alias", this.Alias);
            // The entity is stored by its XML full name, the key DeserializeFromReader looks up in
            // the project's EntityPerFullName table; this throws when no entity is set.
            serializer.Writer.WriteAttributeString("Entity", this.AliassedEntity.FullNameForXml);
			serializer.Writer.WriteEndElement();
		}

		/// <summary>
		/// Method for deserializing itself from the reader specified. Has to resolve all references it has to a project element.
		/// </summary>
		/// <param name="reader">XmlReader to read data from.</param>
        /// <param name="containingProject">Project which is used for resolving references</param>
        internal void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
			try
			{
				// Set before anything else so nothing raised while reloading counts as a model
				// change; the finally block clears it even when reading fails.
				_deserializing = true;
				// Detaches the handler from the old alias member before it is replaced, and from
				// any previously represented entity.
				this.UnbindEvents();
				// A new alias member is created instead of assigning the value, so loading raises
				// no ValueChanged; it reuses the existing error container but carries no
				// validator.
				_alias = new ValidatableMember<string, EntityAliasChangeType>("Alias", EntityAliasChangeType.Alias, _loggedErrors, reader.GetOptionalAttribute("Alias", s=>s, string.Empty));
				// deserialize baseentity name. Match it with the entity in the model.
				string entityFullName = reader.GetMandatoryAttribute("Entity");
				EntityDefinition targetEntity = containingProject.DeserializationTempData.EntityPerFullName.GetValue(entityFullName);
				// A missing entity is reported as a warning and loading continues, leaving
				// _representedEntity unchanged, which is null for a freshly constructed instance.
				if(targetEntity == null)
				{
					var message = new WarningMessage("EntityAlias.DeserializeFromReader", "DZ0003", false, "Entity '{0}' with alias '{1}' wasn't found in the project. Ignored.", entityFullName, this.Alias);
					MessageManagerSingleton.GetInstance().DispatchMessage(message);
				}
				else
				{
					// not bound during deserialization.
					_representedEntity = targetEntity;
				}
				// Binding after the entity is assigned subscribes to the resolved entity's events
				// as well as to the new alias member.
				this.BindEvents();
			}
			catch(Exception ex)
			{
				// Any failure, including a missing Entity attribute, is wrapped together with the
				// reader's outer XML at that point.
				throw new XmlReadException(reader.ReadOuterXml(), ex);
			}
			finally
			{
				_deserializing = false;
			}
		}

		/// <summary>
		/// Sets the validator for the alias to use. 
		/// </summary>
		/// <param name="validator">The validator.</param>
		internal void SetAliasValidator(IValidator<string> validator)
		{
			// Applies only to the current alias member; DeserializeFromReader replaces that
			// member, so a validator set before loading does not carry over.
			_alias.ValidatorToUse = validator;
		}
		#endregion

		/// <summary>
		/// Method to call when this element is changed and has to notify interested parties of the change.
		/// </summary>
		/// <param name="typeOfChange">Type of change.</param>
		private void MarkElementAsChanged(EntityAliasChangeType typeOfChange)
		{
			// Changes made during loading are not announced.
			if(_deserializing)
			{
				return;
			}
			// call the element changed event handlers.
			this.EntityAliasChanged.RaiseEvent(this, new SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<EntityAliasChangeType, EntityAlias>(typeOfChange, this));
            this.HasBeenChanged.RaiseEvent(this);
			switch(typeOfChange)
			{
				// An alias change alters both the Alias value and the derived text.
				case EntityAliasChangeType.Alias:
					this.PropertyChanged.RaiseEvent(this, "Alias");
					this.PropertyChanged.RaiseEvent(this, "TextualRepresentation");
					break;
				// TextualRepresentation is announced even when a non-empty alias hides the entity
				// name.
				case EntityAliasChangeType.AliassedEntity:
					this.PropertyChanged.RaiseEvent(this, "TextualRepresentation");
					break;
			}
		}

		/// <summary>
		/// method which constructs the textual representation of this instance.
		/// </summary>
		private string GetTextualRepresentation()
		{
			string toReturn = this.Alias;
			// Example: alias 'Cust' gives 'Cust'; a null or empty alias gives the entity's
			// FullName instead.
			if(string.IsNullOrEmpty(toReturn))
			{
				toReturn = _representedEntity.FullName;
			}
			return toReturn;
		}

		/// <summary>
		/// Initializes this instance of this class.
		/// </summary>
		/// <param name="aliassedEntity">Entity to turn into an EntityAlias</param>
		/// <param name="alias">The alias to use for the aliased entity. Can be empty.</param>
		private void InitClass(EntityDefinition aliassedEntity, string alias)
		{
			// The error container must exist before the alias member, which is given it for
			// logging validation errors.
			_loggedErrors = new ErrorContainer("This EntityAlias has some invalid properties");
			_alias = new ValidatableMember<string, EntityAliasChangeType>("Alias", EntityAliasChangeType.Alias, _loggedErrors, alias);
			// set the rest of the members
			_representedEntity = aliassedEntity;
			_editableObjectContainer = new EditableObjectDataContainer(this);
			// Binding comes last, after the entity and alias are in place.
			this.BindEvents();
		}
		
		#region Class Event handlers
		/// <summary>
		/// Called when this element has to attach itself to events of other elements whom can sent
		/// events to this element.
		/// </summary>
		internal void BindEvents()
		{
			if(!_eventsBound)
			{
				_alias.ValueChanged += new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<EntityAliasChangeType, string>>(_alias_ValueChanged);
				// The null check lets the deserialization constructor bind only the alias member.
				if(_representedEntity != null)
				{
					_representedEntity.GroupableModelElementChanged += new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(_representedEntity_GroupableModelElementChanged);
					_representedEntity.HasBeenRemoved += new EventHandler(_representedEntity_ElementRemoved);
				}
				_eventsBound = true;
			}
		}

		/// <summary>
		/// Called when this element is removed. Namely used to detach itself from other events.
		/// </summary>
		internal void UnbindEvents()
		{
			if(_eventsBound)
			{
				// Removing through a new delegate instance works because delegates to the same
				// method on the same target compare equal.
				_alias.ValueChanged -= new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<EntityAliasChangeType, string>>(_alias_ValueChanged);
				if(_representedEntity != null)
				{
					_representedEntity.GroupableModelElementChanged -= new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(_representedEntity_GroupableModelElementChanged);
					_representedEntity.HasBeenRemoved -= new EventHandler(_representedEntity_ElementRemoved);
				}
				_eventsBound = false;
			}
		}
		
		/// <summary>
		/// Called when the represented entity is getting removed.
		/// </summary>
		/// <param name="sender">Object which sent the event</param>
		/// <param name="e">Additional event data</param>
		private void _representedEntity_ElementRemoved(object sender, EventArgs e)
		{
			// Removing the entity is reported to listeners as removal of this alias as well.
			this.HasBeenRemoved.RaiseEvent(this);
		}

		/// <summary>
		/// Called when the alias member has its value changed
		/// </summary>
		/// <param name="sender">Object which sent the event</param>
		/// <param name="e">Additional event data</param>
		private void _alias_ValueChanged(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<EntityAliasChangeType, string> e)
		{
			// when the alias changes, the visual model changes.
			this.MarkElementAsChanged(EntityAliasChangeType.Alias);
		}

		/// <summary>
		/// Called when the EntityDefinition object referenced by this alias raised its GroupableModelElementChanged event and
		/// its group is changed or its name is changed. This will affect the resulting representation of this object.
		/// </summary>
		/// <param name="sender">Object which sent the event</param>
		/// <param name="e">Additional event data</param>
		private void _representedEntity_GroupableModelElementChanged(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			// Other kinds of entity change are ignored because they do not affect the display
			// text.
			switch(e.TypeOfChange)
			{
				case GroupableModelElementChangeType.Name:
				case GroupableModelElementChangeType.GroupName:
					// tell listeners our textual representation has changed.
                    this.MarkElementAsChanged(EntityAliasChangeType.AliassedEntity);
					break;
			}
		}
		#endregion

		#region Class Property Definitions
		/// <summary>
		/// Gets the error of the whole object (as string)
		/// </summary>
		public string Error
		{
			// Error and the indexer read the same container the alias member logs into, so bound
			// editors see the alias validation errors.
			get { return _loggedErrors.Error;}
		}

		/// <summary>
		/// Gets the value for the column specified.
		/// </summary>
		public string this[string columnName]
		{
			get { return _loggedErrors[columnName]; }
		}
		#endregion
		#region IEditableObject methods
		/// <summary>
		/// Begins the edit.
		/// </summary>
		public void BeginEdit()
		{
			_editableObjectContainer.BeginEdit();
		}

		/// <summary>
		/// Cancels the edit.
		/// </summary>
		public void CancelEdit()
		{
			_editableObjectContainer.CancelEdit();
		}

		/// <summary>
		/// Ends the edit.
		/// </summary>
		public void EndEdit()
		{
			_editableObjectContainer.EndEdit();
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Gets or sets the alias.
		/// </summary>
		public string Alias
		{
			get { return _alias.MemberValue; }
			// Assignment goes through the validatable member, where a validator set via
			// SetAliasValidator applies.
			set { _alias.MemberValue = value; }
		}

		/// <summary>
		/// Gets the aliassed entity.
		/// </summary>
		public EntityDefinition AliassedEntity
		{
			get	{ return _representedEntity; }
		}

		/// <summary>
		/// Gets the textual representation of the element.
		/// </summary>
		public string TextualRepresentation
		{
			get { return this.GetTextualRepresentation(); }
		}

		/// <summary>
		/// Gets the name of the entity aliassed by this alias.
		/// </summary>
		public string EntityName
		{
			// Unlike TextualRepresentation, this ignores the alias and throws when no entity is
			// set.
			get { return _representedEntity.FullName; }
		}

		/// <summary>
		/// Gets the name which will be used during code output.
		/// </summary>
		public string NameForOutput
		{
			// Example: an unaliased entity with FullName 'Sales.Order' gives 'Sales_Order'.
			get { return this.TextualRepresentation.Replace(".", "_"); }
		}
		#endregion
	}
}
