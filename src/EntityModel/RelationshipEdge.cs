using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Base class for all RelationshipEdge implementation classes.
	/// </summary>
	[FilterProperties]
	public abstract class RelationshipEdge : Edge<EntityDefinition>, IDataErrorInfo, ISerializableToXml, IRelationshipEdge, INotifyAsChanged, INotifyAsRemoved, IComparable
	{
		#region Class Member Declarations

		/// <remarks>Doesn't need to be static as all parties in the framework should signal the same event types in common cases, and the event isn't 
		/// statically marked through an export attribute</remarks>
		public event EventHandler<ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge>> RelationEdgeChanged;
		public event EventHandler HasBeenChanged;
		public event EventHandler HasBeenRemoved;
		private readonly ValidatableMember<string, RelationshipEdgeChangeType> _startEntityNavigator;
		private readonly ValidatableMember<string, RelationshipEdgeChangeType> _endEntityNavigator;
		private readonly CommandifiedMember<EntityRelationshipType, RelationshipEdgeChangeType> _relationshipType;
		private readonly ErrorContainer _loggedErrors;
		private OutputSettingValuesContainer _startNavigatorOutputSettingValues, _endNavigatorOutputSettingValues;
		private Navigator _startEntityNavigatorObject, _endEntityNavigatorObject;
		private readonly Guid _uniqueNameGuid;
		#endregion

		#region Construction
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startEntity">The start entity.</param>
		/// <param name="endEntity">The end entity.</param>
		protected RelationshipEdge(EntityDefinition startEntity, EntityDefinition endEntity) : this(startEntity, endEntity, EntityRelationshipType.Undefined, string.Empty, string.Empty)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startEntity">The start entity.</param>
		/// <param name="endEntity">The end entity.</param>
		/// <param name="relationType">Type of the relation.</param>
		protected RelationshipEdge(EntityDefinition startEntity, EntityDefinition endEntity, EntityRelationshipType relationType) : this(startEntity, endEntity, relationType, string.Empty, string.Empty)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startEntity">The start entity.</param>
		/// <param name="endEntity">The end entity.</param>
		/// <param name="relationType">Type of the relation.</param>
		/// <param name="startEntityNavigator">The start entity navigator.</param>
		/// <param name="endEntityNavigator">The end entity navigator.</param>
		protected RelationshipEdge(EntityDefinition startEntity, EntityDefinition endEntity, EntityRelationshipType relationType, string startEntityNavigator, string endEntityNavigator) : base(startEntity, endEntity, false)
		{
			_uniqueNameGuid = Guid.NewGuid();
			_loggedErrors = new ErrorContainer("This relationship has some invalid properties");
			_relationshipType = new CommandifiedMember<EntityRelationshipType, RelationshipEdgeChangeType>("RelationshipType", RelationshipEdgeChangeType.RelationshipType, relationType);
			_startEntityNavigator = new ValidatableMember<string, RelationshipEdgeChangeType>("StartEntityNavigator", RelationshipEdgeChangeType.StartEntityNavigator, _loggedErrors, startEntityNavigator);
			_endEntityNavigator = new ValidatableMember<string, RelationshipEdgeChangeType>("EndEntityNavigator", RelationshipEdgeChangeType.EndEntityNavigator, _loggedErrors, endEntityNavigator);

			CreateNavigatorOutputSettingContainers();
			_startEntityNavigatorObject = new Navigator(_startNavigatorOutputSettingValues,StartEntityNavigator, this, true);
			_endEntityNavigatorObject = new Navigator(_endNavigatorOutputSettingValues, EndEntityNavigator, this, false);
			BindEvents();
		}
		#endregion

		#region Class Property Definitions
		/// <summary>
		/// Serializes this element to the passed in serializer.
		/// </summary>
		public abstract void SerializeToWriter(ISerializer serializer);

		
		/// <summary>
		/// gets or sets if this relationship is model only.
		/// </summary>
		/// <remarks>For the moment, deriving implementation classes should take care that if this property is set on 'Many' endpoint, that
		/// the opposite endpoint is also set.</remarks>
		public abstract bool ModelOnly { get; set; }

		internal bool Deserializing { get; set; }

		
		/// <summary>
		/// Gets or sets the start entity navigator.
		/// </summary>
		/// <value>The start entity navigator.</value>
		public string StartEntityNavigator
		{
			get { return _startEntityNavigator.MemberValue; }
			set { _startEntityNavigator.MemberValue = value; }
		}


		/// <summary>
		/// Gets or sets the end entity navigator.
		/// </summary>
		/// <value>The end entity navigator.</value>
		public string EndEntityNavigator
		{
			get { return _endEntityNavigator.MemberValue; }
			set { _endEntityNavigator.MemberValue = value; }
		}
		

		/// <summary>
		/// Gets or sets the type of the relationship.
		/// </summary>
		/// <value>The type of the relationship.</value>
		public EntityRelationshipType RelationshipType
		{
			get { return _relationshipType.MemberValue; }
			set { _relationshipType.MemberValue = value; }
		}


		/// <summary>
		/// Gets the full description.
		/// </summary>
		/// <value>The full description.</value>
		[AllowInFilter(FilterPropertyType.Default)]
		public string FullDescription { get { return ToString(); } }

		
		/// <summary>
		/// Gets the full description reversed
		/// </summary>
		public string FullDescriptionReverse { get { return ToStringReverse(); } }

		
		/// <summary>
		/// Gets the start entity navigator validator.
		/// </summary>
		public IValidator<string> StartEntityNavigatorValidator { get { return _startEntityNavigator.ValidatorToUse; } }


		/// <summary>
		/// Gets the end entity navigator validator.
		/// </summary>
		public IValidator<string> EndEntityNavigatorValidator { get { return _endEntityNavigator.ValidatorToUse; } }


		/// <summary>
		/// Gets an non-empty string if one or more properties of the instance is invalid
		/// </summary>
		public string Error { get { return _loggedErrors.Error; } }

		
		/// <summary>
		/// Gets an non-empty string with the invalid reason of the column specified
		/// </summary>
		public string this[string columnName] { get { return _loggedErrors[columnName]; } }

		
		/// <summary>
		/// Gets the uniquely identifying attribute name of the association of which this edge is part. Used by code generation templates.
		/// </summary>
		public string UniqueAssociationName { get { return string.Format("{0}_{1}{2}", StartVertex.FullName, EndVertex.FullName, _uniqueNameGuid.ToString("N")); } }

		#region IRelationshipEdge Members
		
		string IRelationshipEdge.LeftVertexFullName { get { return StartVertex.FullName; } }
		string IRelationshipEdge.RightVertexFullName { get { return EndVertex.FullName; } }
		string IRelationshipEdge.LeftNavigator { get { return StartEntityNavigator; } }
		string IRelationshipEdge.RightNavigator { get { return EndEntityNavigator; } }
		string IRelationshipEdge.FullDescription { get { return FullDescription; } }
		EntityRelationshipType IRelationshipEdge.RelationshipType { get { return RelationshipType; } }
		string IRelationshipEdge.LeftQuantifierString { get { return DetermineQuantifierString(true); } }
		string IRelationshipEdge.RightQuantifierString { get { return DetermineQuantifierString(false); } }
		#endregion		
		
		#endregion

		#region Methods
		/// <summary>
		/// Determines if the passed in entity is equal to the two endpoints of this edge. This is to check if both sides of the relationship are the same entity, 
		/// e.g. a self-relation to Employee from Employee and vice versa. Will also return true for both values if the passed in entity is a subtype of one of the endpoints,
		/// as mandatory attributes are also in the subtype hierarchy. The results for isEqualToStartEntity and isEqualToEndEntity will be set accordingly
		/// </summary>
		/// <param name="toCheck">The entity to check to see if it is equal to the two endpoints of this edge</param>
		/// <param name="superTypesToCheck">The super types of toCheck.</param>
		/// <param name="isEqualToStartEntity">bool which will contain true if the passed in entity is equal to or is a subtype of the entity on the other end of
		/// this relationship</param>
		/// <param name="isEqualToEndEntity">bool which will contain true if the passed in entity is equal to or is a subtype of the entity on the other end of this
		/// relationship</param>
		public void DetermineIfEntityIsEqualToEndPoints(EntityDefinition toCheck, HashSet<EntityDefinition> superTypesToCheck, out bool isEqualToStartEntity, out bool isEqualToEndEntity)
		{
			isEqualToStartEntity = false;
			isEqualToEndEntity = false;
			if ((toCheck == null) || (StartVertex == null) || (EndVertex == null) || (superTypesToCheck == null))
			{
				return;
			}

			isEqualToEndEntity = (EndVertex == toCheck);
			isEqualToStartEntity = (StartVertex == toCheck);

			// now, we check super/sub type relations. We do this only with the passed in entity, as we don't support self-referential types, e.g. MANY:MANY relations which
			// loop back to the same entity, e.g. PKField -> Entity and FKField -> Entity. 
			if (toCheck.IsSubType)
			{
				if (!isEqualToEndEntity)
				{
					isEqualToEndEntity = superTypesToCheck.Contains(EndVertex);
				}

				if (!isEqualToStartEntity)
				{
					isEqualToStartEntity = superTypesToCheck.Contains(StartVertex);
				}
			}
		}
		
		
		/// <summary>
        /// Marks the element as removed.
        /// </summary>
		public void MarkElementAsRemoved()
		{
			HasBeenRemoved.RaiseEvent(this);
		}

		
		/// <summary>
		/// Returns a list of navigators which are collection navigators. This is a helper method, which extracts the navigators from this relationship
		/// which are collection navigators, based on the type of this relationship.
		/// </summary>
		public List<Navigator> GetCollectionNavigators()
		{
			var toReturn = new List<Navigator>();
			switch(RelationshipType)
			{
				case EntityRelationshipType.ManyToMany:
					if(!string.IsNullOrEmpty(StartEntityNavigator))
					{
						toReturn.Add(GetStartNavigatorAsObject());
					}
					if(!string.IsNullOrEmpty(EndEntityNavigator))
					{
						toReturn.Add(GetEndNavigatorAsObject());
					}
					break;
				case EntityRelationshipType.ManyToOne:
					if(!string.IsNullOrEmpty(EndEntityNavigator))
					{
						toReturn.Add(GetEndNavigatorAsObject());
					}
					break;
				case EntityRelationshipType.OneToMany:
					if(!string.IsNullOrEmpty(StartEntityNavigator))
					{
						toReturn.Add(GetStartNavigatorAsObject());
					}
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Returns a list of navigators which are single element navigators. This is a helper method, which extracts the navigators from this relationship
		/// which are single element navigators, based on the type of this relationship.
		/// </summary>
		public List<Navigator> GetSingleElementNavigators()
		{
			var toReturn = new List<Navigator>();
			switch(RelationshipType)
			{
				case EntityRelationshipType.ManyToOne:
					if(!string.IsNullOrEmpty(StartEntityNavigator))
					{
						toReturn.Add(GetStartNavigatorAsObject());
					}
					break;
				case EntityRelationshipType.OneToMany:
					if(!string.IsNullOrEmpty(EndEntityNavigator))
					{
						toReturn.Add(GetEndNavigatorAsObject());
					}
					break;
				case EntityRelationshipType.OneToOne:
					if(!string.IsNullOrEmpty(StartEntityNavigator))
					{
						toReturn.Add(GetStartNavigatorAsObject());
					}
					if(!string.IsNullOrEmpty(EndEntityNavigator))
					{
						toReturn.Add(GetEndNavigatorAsObject());
					}
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets a object graph class instance for the start entity navigator selected in this relationship
		/// </summary>
		public Navigator GetStartNavigatorAsObject()
		{
			_startEntityNavigatorObject.NavigatorName = StartEntityNavigator;
			return _startEntityNavigatorObject;
		}


		/// <summary>
		/// Gets a object graph class instance for the end navigator selected in this relationship
		/// </summary>
		public Navigator GetEndNavigatorAsObject()
		{
			_endEntityNavigatorObject.NavigatorName = EndEntityNavigator;
			return _endEntityNavigatorObject;
		}
		

		/// <summary>
		/// Gets the full description for this edge around the passed in containing entity. I.e. the description of the relation when the start
		/// vertex is the passed in entity. 
		/// </summary>
		/// <param name="containingEntity">The containing entity to build the description around</param>
		public string GetFullDescription(EntityDefinition containingEntity)
		{
			return (StartVertex != containingEntity) ? FullDescriptionReverse : FullDescription;
		}

		#region Class Private Methods

		/// <summary>
		/// Applies the values extracted from the passed in project's settings ontop of the current configured navigator naming settings.
		/// </summary>
		/// <param name="additionalNavigatorsStartEntity">The additional names already in use on the Start entity's side.</param>
		/// <param name="additionalNavigatorsEndEntity">The additional names already in use on the End entity's side.</param>
		/// <param name="containingProject">The containing project.</param>
		internal void ProduceUniqueNavigatorNames(HashSet<string> additionalNavigatorsStartEntity, HashSet<string> additionalNavigatorsEndEntity, Project containingProject)
		{
			string startName, endName;
			ApplicationUtils.CreateNavigatorNames(this, containingProject.Properties, out startName, out endName);
			
			// run the names through the validator to ensure the names are unique
			startName = CoreUtils.MakeUniqueName(new FieldNameValidator(StartVertex, containingProject) { AdditionalNavigatorsToCheck = additionalNavigatorsStartEntity }, startName);
			endName = CoreUtils.MakeUniqueName(new FieldNameValidator(EndVertex, containingProject) { AdditionalNavigatorsToCheck = additionalNavigatorsEndEntity }, endName);
			if(startName == endName)
			{
				endName += "_";
			}
			// apply these new names
			_startEntityNavigator.SetInitialValue(startName);
			_endEntityNavigator.SetInitialValue(endName);
		}
		

		/// <summary>
		/// Deserializes from the reader
		/// </summary>
		/// <param name="reader">The reader.</param>
		internal void DeserializeOutputSettingValues(XmlReader reader)
		{
			if(reader.LocalName == _startNavigatorOutputSettingValues.XmlElementName)
			{
				_startNavigatorOutputSettingValues.DeserializeFromReader(reader);
			}
			else if(reader.LocalName == _endNavigatorOutputSettingValues.XmlElementName)
			{
				_endNavigatorOutputSettingValues.DeserializeFromReader(reader);
			}
		}


		/// <summary>
		/// Creates the field validators for this instance.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		internal void CreateValidators(Project containingProject)
		{
			_startEntityNavigator.ValidatorToUse = new FieldNameValidator(StartVertex, containingProject, true);
			_endEntityNavigator.ValidatorToUse = new FieldNameValidator(EndVertex, containingProject, true);
		}


		/// <summary>
		/// Updates the contained output setting values containers with defaults, if the type of the container for defaults is of the same type as the passed in
		/// defaults. 
		/// </summary>
		/// <param name="defaultsContainer">The defaults container.</param>
		internal void UpdateOutputSettingValuesContainersWithDefaults(OutputSettingValuesContainer defaultsContainer)
		{
			switch(defaultsContainer.ForTargetElementType)
			{
				case FrameworkSettingTargetElementType.NavigatorCollection:
				case FrameworkSettingTargetElementType.NavigatorSingleValue:
					_startNavigatorOutputSettingValues.UpdateContainedDataWithDefaults(defaultsContainer);
					_endNavigatorOutputSettingValues.UpdateContainedDataWithDefaults(defaultsContainer);
					break;
			}
		}


		/// <summary>
		/// Serializes the 'output setting values' containers
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		protected void SerializeOutputSettingValues(ISerializer serializer)
		{
			_startNavigatorOutputSettingValues.SerializeToWriter(serializer);
			_endNavigatorOutputSettingValues.SerializeToWriter(serializer);
		}
		

		/// <summary>
		/// Validates this instance and calls the virtual method to it it enough. This method is to be used by the deriving implementation classes. 
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		protected internal virtual bool Validate(Project containingProject)
		{
			var toReturnValue = true;
			// point is, if the grouping usage is grouping, and now those two start and end entities are in different groups, we report this as one should never import entities over an existing group
			// boundary. 
			if((containingProject.Properties.GroupUsage == GroupUsageType.AsSeparateProjects) && (StartVertex != null) && (EndVertex != null) && (StartVertex.GroupName != EndVertex.GroupName))
			{
				// report error.
				toReturnValue = false;
				// setup correction
				MessageManagerSingleton.GetInstance().DispatchMessage(
					new ErrorMessage(FullDescription, true, "The entities at both sides of the relationship '{0}' are not in the same group. This isn't allowed as the GroupUsage setting in the project properties is set to 'AsSeparateProjects'.", new object[] { FullDescription })
						.AddCorrection("Remove '{0}' from the project".AsFormatted(FullDescription), 3, () => { containingProject.RemoveRelationship(this); return true; }));
			}

			// if start entity is equal to the end entity, the name of the navigator on the start entity side can't be the same as the object on the end entity side.
			if((StartVertex != null) && (EndVertex != null) && (StartVertex == EndVertex) && !string.IsNullOrEmpty(StartEntityNavigator) && StartEntityNavigator.Equals(EndEntityNavigator))
			{
				// report error.
				toReturnValue = false;
				// setup correction
				MessageManagerSingleton.GetInstance().DispatchMessage(
					new ErrorMessage(FullDescription, true, "The navigators of the relationship '{0}' are equal, while the relationship is a relationship 'with self', i.e. both sides of the relationship are the same entity. Having the same name for both navigators in this situation isn't allowed.", new object[] { FullDescription })
						.AddCorrection("Open relationship '{0}' in its editor and redefine the relationship's primary key side.".AsFormatted(FullDescription), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(this))));
			}

			// start and end navigator validation
			toReturnValue &= ValidateNavigator(containingProject, true);
			toReturnValue &= ValidateNavigator(containingProject, false);

			return toReturnValue;
		}


		/// <summary>
		/// Marks the element as changed. Call this method from deriving classes when the new conditions are met for this edge to be seen as 'changed'. We currently don't
		/// have a mechanism to detect if the system has reconfigured this edge. See HasBeenChanged for details.
		/// </summary>
		/// <param name="typeOfChange">Type of the change.</param>
		protected virtual void MarkElementAsChanged(RelationshipEdgeChangeType typeOfChange)
		{
			if(Deserializing)
			{
				return;
			}
			switch(typeOfChange)
			{
				case RelationshipEdgeChangeType.RelationshipType:
					OnRelationshipTypeChanged();
					break;
				case RelationshipEdgeChangeType.StartEntityIsPkSide:
					OnStartEntityIsPkSideChanged();
					break;
			}
			RelationEdgeChanged.RaiseEvent(this, new ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge>(typeOfChange, this));
			HasBeenChanged.RaiseEvent(this);
		}


		/// <summary>
		/// Called when the property StartEntityIsPkSide has changed
		/// </summary>
		protected virtual void OnStartEntityIsPkSideChanged()
		{
		}
		

		/// <summary>
		/// Called when the relationship type has changed
		/// </summary>
		protected virtual void OnRelationshipTypeChanged()
		{
		}


		/// <summary>
		/// Returns the full description of relation, with reversed definition, i.e. the other on the left, 'this' on the right
		/// </summary>
		/// <returns>full relationship description for reversed relationship edges</returns>
		protected virtual string ToStringReverse()
		{
			return string.Empty;
		}
        #endregion

        #region Class Member Methods

        /// <summary>
		/// Handles the ValueChanged event of all members defined in this class
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="MemberChangedEventArgs{TChangeType,TValue}"/> instance containing the event data.</param>
		protected void _member_ValueChanged<TValue>(object sender, MemberChangedEventArgs<RelationshipEdgeChangeType, TValue> e)
		{
			MarkElementAsChanged(e.TypeOfChange);
		}
		
		/// <summary>
		/// Creates the navigator output setting containers.
		/// </summary>
		private void CreateNavigatorOutputSettingContainers()
		{
			FrameworkSettingTargetElementType startContainerType = FrameworkSettingTargetElementType.NavigatorSingleValue;
			FrameworkSettingTargetElementType endContainerType = FrameworkSettingTargetElementType.NavigatorSingleValue;
			switch(RelationshipType)
			{
				case EntityRelationshipType.ManyToMany:
					startContainerType = FrameworkSettingTargetElementType.NavigatorCollection;
					endContainerType = FrameworkSettingTargetElementType.NavigatorCollection;
					break;
				case EntityRelationshipType.ManyToOne:
					endContainerType = FrameworkSettingTargetElementType.NavigatorCollection;
					break;
				case EntityRelationshipType.OneToMany:
					startContainerType = FrameworkSettingTargetElementType.NavigatorCollection;
					break;
				case EntityRelationshipType.OneToOne:
					break;
			}
			CustomProperties startContainerProperties = null;
			CustomProperties endContainerProperties = null;
			
			if(_startNavigatorOutputSettingValues != null)
			{
				startContainerProperties = _startNavigatorOutputSettingValues.CustomProperties;
			}
			if(_endNavigatorOutputSettingValues != null)
			{
				endContainerProperties = _endNavigatorOutputSettingValues.CustomProperties;
			}
			_startNavigatorOutputSettingValues = new OutputSettingValuesContainer(startContainerType, "StartNavigatorOutputSettingValues")
													{ CustomProperties = startContainerProperties, ContainingElement = _startEntityNavigatorObject };
			_endNavigatorOutputSettingValues = new OutputSettingValuesContainer(endContainerType, "EndNavigatorOutputSettingValues")
													{ CustomProperties = endContainerProperties, ContainingElement = _endEntityNavigatorObject };
		}
		

		/// <summary>
		/// Binds the events.
		/// </summary>
		private void BindEvents()
		{
			_startEntityNavigator.ValueChanged += this._member_ValueChanged<string>;
			_endEntityNavigator.ValueChanged += this._member_ValueChanged<string>;
			_relationshipType.ValueChanged += this._member_ValueChanged<EntityRelationshipType>;
		}
		

		/// <summary>
		/// Gets the quantifier string for the left vertex or the right vertex based on the type of this relationship
		/// </summary>
		/// <param name="forStartVertex">if set to <c>true</c> [for start vertex].</param>
		/// <returns>the quantificer string</returns>
		private string DetermineQuantifierString(bool forStartVertex)
		{
			string leftCardinality = string.Empty, rightCardinality = string.Empty;
			switch(RelationshipType)
			{
				case EntityRelationshipType.ManyToMany:
					leftCardinality = "*";
					rightCardinality = "*";
					break;
				case EntityRelationshipType.ManyToOne:
					leftCardinality = "*";
					rightCardinality = "1";
					break;
				case EntityRelationshipType.OneToMany:
					leftCardinality = "1";
					rightCardinality = "*";
					break;
				case EntityRelationshipType.OneToOne:
					leftCardinality = "1";
					rightCardinality = "1";
					break;
			}
			return forStartVertex?leftCardinality:rightCardinality;
		}


		/// <summary>
		///  Validates the navigator.
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <param name="startEntity">if set to <c>true</c> [start entity].</param>
		private bool ValidateNavigator(Project containingProject, bool startEntity)
		{
			string navigatorName = startEntity ? StartEntityNavigator : EndEntityNavigator;
			EntityDefinition relativeEntity = startEntity ? StartVertex : EndVertex;

			if(string.IsNullOrEmpty(navigatorName) || relativeEntity == null)
			{
				return true;
			}

			var toReturnValue = true;

			// get all elements, walk the hierarchy as we need to check for subtypes and supertypes as well. All field names and navigators have to be unique through the entire hierarchy
			var allNames = containingProject.GetAllNamesInUseByOwnedElementsInCompleteHierarchy(relativeEntity);

			// all items are projected, now determine which names exist more than once. Per group of names, we'll output the key, the string
			var duplicateNames = allNames.GroupBy(s => s).Select(g => new { Key = g.Key, Amount = g.Count() }).Where(g => g.Amount > 1).Select(g => g.Key).ToList();

			if(duplicateNames.Contains(navigatorName))
			{
				toReturnValue = false;
				MessageManagerSingleton.GetInstance().DispatchMessage(
					new ErrorMessage(FullDescription, true, "The navigator '{0}' of the relationship '{1}' is not unique. The navigator has to be unique in the entity and super/subtypes.", new object[] { navigatorName, FullDescription })
						.AddCorrection("Open relationship '{0}' in its editor and rename the navigator '{1}' to a unique value.".AsFormatted(FullDescription, navigatorName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(this))));
			}
			return toReturnValue;
		}
		#endregion

		#endregion

		#region IComparable Members

		/// <summary>
		/// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns>
		/// A value that indicates the relative order of the objects being compared.
		/// </returns>
		public int CompareTo(object obj)
		{
			var other = obj as RelationshipEdge;
			if(other == null)
			{
				return -1;
			}
			return FullDescription.CompareTo(other.FullDescription);
		}
		#endregion
	}
}
