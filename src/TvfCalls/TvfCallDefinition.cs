using System;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.TvfCalls
{
	/// <summary>
	/// Object which defines a table valued function call in the O/R mapper project.
	/// </summary>
	public class TvfCallDefinition : GroupableModelElement
	{
		private CommandifiedMember<GroupableModelElement, GroupableModelElementChangeType> _returnElement;
		private bool _eventsBound;

		/// <summary>
		/// CTor
		/// </summary>
		public TvfCallDefinition() : this(string.Empty, string.Empty, null)
		{
		}

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="groupName">Name of the group the tvf call definition object is in.</param>
		/// <param name="name">Name of the tvf call definition object.</param>
		/// <param name="returnElement">The return element of this tvf call.</param>
		public TvfCallDefinition(string groupName, string name, GroupableModelElement returnElement) : 
				base(groupName, name, FrameworkSettingTargetElementType.TvfCall, FrameworkSettingTargetElementType.TvfCallParameter)
		{
			InitClass(returnElement);
		}


		/// <summary>
		/// Creates an instance of the associated Mapping object for this instance.
		/// </summary>
		/// <param name="driverID">The ID of the driver to use to create this mapping object</param>
		/// <returns>
		/// Instance of the associated Mapping object for this instance.
		/// </returns>
		internal override GroupableModelElementMapping CreateMappingObjectForThisInstance(string driverID)
		{
			return new TvfCallMapping(this, driverID);
		}


		/// <summary>
		/// Serializes the additional XML attributes. Overrides base.
		/// </summary>
		/// <param name="serializer">serializer to use</param>
		protected override void SerializeAdditionalAttributes(ISerializer serializer)
		{
			base.SerializeAdditionalAttributes(serializer);
			if (this.ReturnElement != null)
			{
				serializer.Writer.WriteAttributeString("ReturnElement", this.ReturnElement.FullNameForXml);
			}
		}
		

		/// <summary>
		/// Deserializes the additional XML attributes, not recognized by the base class. Overrides base.
		/// </summary>
		/// <param name="reader">XmlTextReader positioned on the element with additional attributes</param>
		/// <param name="containingProject">The containing project.</param>
		protected override void DeserializeAdditionalAttributes(XmlReader reader, Project containingProject)
		{
			UnbindEvents();
			base.DeserializeAdditionalAttributes(reader, containingProject);
			string returnElementFullName = reader.GetOptionalAttribute<string>("ReturnElement", r=>r);
			if(!string.IsNullOrEmpty(returnElementFullName))
			{
				// not too happy with this, as it's ugly coupling, but there's no other way.
				GroupableModelElement returnElement = containingProject.DeserializationTempData.EntityPerFullName.GetValue(returnElementFullName);
				if(returnElement==null)
				{
					returnElement = containingProject.DeserializationTempData.TypedViewPerFullName.GetValue(returnElementFullName);
					if(returnElement==null)
					{
						WarningMessage warning = new WarningMessage("TvfCallDefinition.DeserializeFromReader", "DZ0002", false, "Return element '{0}' wasn't found in the project. Ignored.", returnElementFullName);
						MessageManagerSingleton.GetInstance().DispatchMessage(warning);
					}
				}
				if(returnElement!=null)
				{
					_returnElement = new CommandifiedMember<GroupableModelElement, GroupableModelElementChangeType>(
						"ReturnElement", GroupableModelElementChangeType.ReturnElement);
					this.ReturnElement = returnElement;
				}
			}
			BindEvents();
		}


		/// <summary>
		/// Creates an object of type <see cref="SourceLocationData"/> which is initialized to refer to this object
		/// </summary>
		/// <returns></returns>
		public override SourceLocationData CreateSourceLocationDataObject()
		{
			return new TvfCallDefinitionSourceLocationData(this);
		}


		/// <summary>
		/// Gets the element name to write to XML, which identifies this element
		/// </summary>
		/// <returns>
		/// The element name identifying the emitted XML as belonging to an 'Element'. Can be overrided for different kind of element writing names
		/// </returns>
		protected internal override string GetElementNameForXml()
		{
			return "TvfCallDefinition";
		}

		
		/// <summary>
		/// Gets the element name for error reporting. This name is included in the message reported.
		/// </summary>
		/// <returns>Element name to use for error reporting</returns>
		public override string GetElementNameForErrorReporting()
		{
			return "Table Valued Function";
		}


		/// <summary>
		/// Factory method to create a new fieldelement object which represents a field inside this object
		/// </summary>
		/// <param name="fieldName">Name of the field</param>
		/// <param name="targetField">target field for this field</param>
		/// <param name="fieldType">IFieldType</param>
		/// <returns></returns>
		protected override FieldElement CreateFieldElement(string fieldName, IProjectElementFieldMapTargetElement targetField, IFieldType fieldType)
		{
			return new TvfCallParameterDefinition(this, fieldName, targetField, fieldType);
		}


		/// <summary>
		/// Binds the event handlers, if they are defined in the class, otherwise does nothing. Will throw an exception
		/// if the event handler subscription can't be made.
		/// </summary>
		protected internal override void BindEventHandlers()
		{
			base.BindEventHandlers();
			BindEvents();
		}


		/// <summary>
		/// Unbinds the event handlers, if they are defined in the class, otherwise does nothing
		/// </summary>
		protected internal override void UnbindEventHandlers()
		{
			base.UnbindEventHandlers();
			UnbindEvents();
		}


		/// <summary>
		/// Handles an unhandled change of the element: passes a new GroupableModelElementChangeType. This method can be called for
		/// derived classes' change types.
		/// </summary>
		/// <param name="typeOfChange">The typeOfChange.</param>
		protected override void HandleUnhandledMarkElementAsChanged(GroupableModelElementChangeType typeOfChange)
		{
			base.HandleUnhandledMarkElementAsChanged(typeOfChange);
			switch(typeOfChange)
			{
				case GroupableModelElementChangeType.ReturnElement:
					this.OnPropertyChanged("ReturnElement");
					break;
			}
		}


		/// <summary>
		/// Validates this instance. It checks if the return element of this tvf call is allowed.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <returns></returns>
		protected internal override bool Validate(Project containingProject)
		{
			bool toReturn = base.Validate(containingProject);
			if(this.ReturnElement==null)
			{
				toReturn = false;
				MessageManagerSingleton.GetInstance().DispatchMessage(
					new ErrorMessage(this.FullName, true, "The Table Valued Function '{0}' doesn't have a return element defined", this.FullName).AddCorrection(
						string.Format("Open '{0}' in its editor and manually correct the problem.", this.FullName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(this.CreateSourceLocationDataObject())));
			}
			else
			{
				// check group name compatibility: if GroupUsage= AsSeparateProjects, the groupname of the return element and the tvfcall must be the same.
				if(containingProject.Properties.GroupUsage==GroupUsageType.AsSeparateProjects && this.GroupName!=this.ReturnElement.GroupName)
				{
					toReturn = false;
					MessageManagerSingleton.GetInstance().DispatchMessage(
						new ErrorMessage(this.FullName, true, "The Table Valued Function '{0}' is in group '{1}' but the return element '{2}' is in group '{3}'. This isn't allowed as the GroupUsage setting in the project properties is set to 'AsSeparateProjects'.", 
							this.FullName, this.GroupName, this.ReturnElement.FullName, this.ReturnElement.GroupName).AddCorrection(
							string.Format("Open '{0}' in its editor and manually correct the problem.", this.FullName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(this.CreateSourceLocationDataObject())));
				}
				// check if the return element type is allowed. TvfCall.ReturnElement can be an EntityDefinition or a TypedViewDefinition.
				if(!(this.ReturnElement is EntityDefinition) && !(this.ReturnElement is TypedViewDefinition))
				{
					// not allowed:
					toReturn = false;
					MessageManagerSingleton.GetInstance().DispatchMessage(
						new ErrorMessage(this.FullName, true, "The Table Valued Function '{0}' returns elements of type '{1}' but Table Valued Function calls can only return Entity definitions or Typed View definitions.",
							this.FullName, this.ReturnElement.GetElementNameForErrorReporting()).AddCorrection(
							string.Format("Open '{0}' in its editor and manually correct the problem.", this.FullName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(this.CreateSourceLocationDataObject())));
				}
				// if the return element is an entity, it can't be in an inheritance hierarchy.
				EntityDefinition returnElementAsEntity = this.ReturnElement as EntityDefinition;
				if(returnElementAsEntity!=null && returnElementAsEntity.InheritanceType!=InheritanceHierarchyType.None)
				{
					// not supported
					toReturn = false;
					MessageManagerSingleton.GetInstance().DispatchMessage(
						new ErrorMessage(this.FullName, true, "The Table Valued Function '{0}' returns elements of type '{1}' but '{1}' is in an inheritance hierarchy which isn't supported.",
							this.FullName, this.ReturnElement.FullName).AddCorrection(
							string.Format("Open '{0}' in its editor and manually correct the problem.", this.FullName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(this.CreateSourceLocationDataObject())));
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Binds the events.
		/// </summary>
		private void BindEvents()
		{
			if(!_eventsBound)
			{
				_returnElement.ValueChanged += new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(_returnElement_ValueChanged);
				_returnElement.ValueElementRemoved += new EventHandler(_returnElement_ValueElementRemoved);
				_eventsBound = true;
			}
		}


		/// <summary>
		/// Unbinds the events.
		/// </summary>
		private void UnbindEvents()
		{
			if(_eventsBound)
			{
				_returnElement.ValueChanged -= new EventHandler<SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(_returnElement_ValueChanged);
				_returnElement.ValueElementRemoved -= new EventHandler(_returnElement_ValueElementRemoved);
				_eventsBound = false;
			}
		}


		/// <summary>
		/// Inits the class by creating some default objects and initializing them with defaults.
		/// </summary>
		/// <param name="returnElement">The return element.</param>
		private void InitClass(GroupableModelElement returnElement)
		{
			this.Fields.FieldRootNameForXml = "Parameters";
			this.Fields.NewElementFactoryFunc = () => new TvfCallParameterDefinition(this);
			_returnElement = new CommandifiedMember<GroupableModelElement, GroupableModelElementChangeType>(
					"ReturnElement", GroupableModelElementChangeType.ReturnElement, returnElement);
		}


		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the return element of the tvf call. The return element is either an EntityDefinition or a TypedViewDefinition
		/// </summary>
		[AllowInFilter(2)]
		public GroupableModelElement ReturnElement
		{
			get
			{
				return _returnElement.MemberValue;
			}
			set
			{
				GroupableModelElement oldValue = _returnElement.MemberValue;
				bool valueChanged = oldValue != value;
				if(valueChanged)
				{
					EventRedispatcherSingleton.GetInstance().RedispatchTvfCallReturnElementMappingOrphaned(this, oldValue);
				}
				_returnElement.MemberValue = value;
				if(valueChanged)
				{
					EventRedispatcherSingleton.GetInstance().RedispatchTvfCallReturnElementChanged(this, value);
				}
			}
		}
		#endregion

		/// <summary>
		/// Handles the ValueElementRemoved event of the _returnElement control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void _returnElement_ValueElementRemoved(object sender, EventArgs e)
		{
			this.ReturnElement = null;
		}


		/// <summary>
		/// Handles the ValueChanged event of the _returnElement control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs&lt;GroupableModelElementChangeType, GroupableModelElement&gt;"/> instance containing the event data.</param>
		private void _returnElement_ValueChanged(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			this._member_ValueChanged<GroupableModelElement>(sender, e);
		}
	}
}
