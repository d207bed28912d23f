/*
 * Keeps a chosen subset of the entity model's entities as a graph view, pulling in relationship
 * edges and, through a companion inheritance view, inheritance edges whenever both ends are in the
 * subset. Name and documentation live in change-tracking members whose ValueChanged events, like
 * first-time entity placement, lead to MarkElementAsChanged, which raises three change events
 * unless a load is in progress. Contents and layout are persisted separately. SerializeToWriter
 * and DeserializeFromReader handle the entity list and documentation, while SaveLayoutInformation
 * and DeserializeLayoutInformation handle per-entity coordinates and collapse flags, matched back
 * by FullNameForXml. After loading, the name validator must be attached again because the name
 * member is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews
{
	/// <summary>
	/// Represents a directed subgraph of the EntityModel. It contains a subset of the vertices and edges of the EntityModel and offers methods to take
	/// this subset. 
	/// </summary>
	public class ModelView : SubGraphView<EntityDefinition, RelationshipEdge>, INotifyPropertyChanged, INotifyAsChanged, ISerializableToXml, IDataErrorInfo
	{
		#region Class Member Declarations
		/// <summary>
		/// Receives _loggedErrors so name validation failures surface through Error and the
		/// indexer; it is replaced on deserialization, so its validator must be set afterwards via
		/// CreateValidators or NameValidator.
		/// </summary>
		private ValidatableMember<string, ModelViewChangeType> _name;
		private CommandifiedMember<string, ModelViewChangeType> _documentation;
		/// <summary>
		/// Guards BindEventHandlers and UnbindEventHandlers so each handler is attached at most
		/// once and only detached when attached.
		/// </summary>
		private bool _eventsBound;
		/// <summary>
		/// While true, MarkElementAsChanged raises nothing, so loading entities, names and layout
		/// does not report the view as changed.
		/// </summary>
		private bool _deserializing;
		private readonly ErrorContainer _loggedErrors;
		private readonly InheritanceModelView _inheritanceView;
		/// <summary>
		/// Holds a mutable pair per placed entity, x in Value1 and y in Value2; an empty dictionary
		/// means no layout exists yet, see PerformFullInitialLayoutIfDisplayed.
		/// </summary>
		private readonly Dictionary<EntityDefinition, Pair<float, float>> _coordinatesPerEntityDefinition;
		/// <summary>
		/// Kept apart from the coordinates; an entity without an entry reads as not collapsed.
		/// </summary>
		private readonly Dictionary<EntityDefinition, bool> _collapseStatePerEntityDefinition;
		#endregion

		#region Events
		/// <summary>
		/// Event raised when the ModelView instance changes
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<ModelViewChangeType, ModelView>> ModelViewChanged;
		/// <summary>
		/// Event raised when the ModelView instance changes
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Event raised when the ModelView instance changes
		/// </summary>
		public event EventHandler HasBeenChanged;
		/// <summary>
		/// Event raised when an InheritanceEdge is added to the main graph and belongs to the current subgraph
		/// </summary>
		public event EventHandler<GraphChangeEventArgs<InheritanceEdge>> InheritanceEdgeAdded;
		/// <summary>
		/// Event raised when an InheritanceEdge is removed from the main graph and belonged to the current subgraph
		/// </summary>
		public event EventHandler<GraphChangeEventArgs<InheritanceEdge>> InheritanceEdgeRemoved;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingProject">The project in which we're in</param>
		/// <param name="name">The name of the view</param>
		public ModelView(Project containingProject, string name) : base(containingProject.EntityModel, true)
		{
			// Created first because the name member below logs its validation errors into it.
			_loggedErrors = new ErrorContainer("This model view contains one or more errors");
			_name = new ValidatableMember<string, ModelViewChangeType>("Name", ModelViewChangeType.Name, _loggedErrors, name);
			_documentation = new CommandifiedMember<string, ModelViewChangeType>("Documentation", ModelViewChangeType.Documentation, string.Empty);
			_inheritanceView = new InheritanceModelView(containingProject.InheritanceHierarchies);
			_coordinatesPerEntityDefinition = new Dictionary<EntityDefinition, Pair<float, float>>();
			_collapseStatePerEntityDefinition = new Dictionary<EntityDefinition, bool>();
			// Hooks the new members and the inheritance view; _eventsBound is still false here, so
			// binding always happens.
			BindEventHandlers();
		}


		/// <summary>
		/// Serializes the content of this instance to the writer specified as an XML element. 
		/// </summary>
		/// <param name="serializer">A generic interface which serializes objects to write data to XML</param>
		/// <remarks>Implements ISerializableToXml</remarks>
		public void SerializeToWriter(ISerializer serializer)
		{
			// Writes only membership and documentation; coordinates and collapse flags go out
			// through SaveLayoutInformation instead.
			serializer.Writer.WriteStartElement("ModelView");
			serializer.Writer.WriteAttributeString("Name", this.Name);
			serializer.Writer.WriteStartElement("EntityDefinitions");
			//order the entities by name before serializing them.
			foreach(var vertex in this.Vertices.OrderBy(e => e.FullName, ApplicationUtils.GetNameOrderingComparer()))
			{
				// Each entity is written by FullNameForXml, and DeserializeEntities looks this
				// Name attribute up again in the project's EntityPerFullName data.
				serializer.Writer.WriteStartElement("Entity");
				serializer.Writer.WriteAttributeString("Name", vertex.FullNameForXml);
				serializer.Writer.WriteEndElement();
			}
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteStartElement("Documentation");
			// Written as CDATA, so markup characters in the documentation text need no escaping.
			serializer.Writer.WriteCData(this.Documentation);
			serializer.Writer.WriteEndElement();
			serializer.Writer.WriteEndElement();
		}
		
		
		/// <summary>
		/// Updates the state of the entity as stored in this view, providing new coordinates and the collapsed state.
		/// </summary>
		/// <param name="entity">Entity to update the state for</param>
		/// <param name="x">The x coordinate</param>
		/// <param name="y">The y coordinate</param>
		/// <param name="collapsed">Flag indicating if it's collapsed or not.</param>
		public void UpdateStoredEntityGlyphState(EntityDefinition entity, float x, float y, bool collapsed)
		{
			// A null result means the entity was never placed, which is the case that counts as a
			// change.
			var coordinates = _coordinatesPerEntityDefinition.GetValue(entity);
            bool changed=false;
		    if(coordinates==null)
		    {
		        // A first placement, a move and a changed collapse flag count as a change: placing
		        // a new entity at (10, 20) raises LayoutCoordinates, and so does moving it later to
		        // (30, 40); storing the same state again raises nothing.
		        coordinates = new Pair<float, float>(x, y);
		        _coordinatesPerEntityDefinition.Add(entity, coordinates);
                changed=true;
		    }
		    else
		    {
		        // The pair is updated in place, so a Pair previously handed out by
		        // GetStoredCoordinates or CoordinatesPerEntityDefinition shows the new position.
		        changed = (coordinates.Value1 != x) || (coordinates.Value2 != y);
		        coordinates.Value1 = x;
		        coordinates.Value2 = y;
		    }
		    changed |= (GetCollapsedState(entity) != collapsed);
		    _collapseStatePerEntityDefinition[entity] = collapsed;
            if(changed)
            {
                // Goes through MarkElementAsChanged, so during deserialization no events are
                // raised even for new placements.
                MarkElementAsChanged(ModelViewChangeType.LayoutCoordinates);
            }
		}


		/// <summary>
		/// Gets the stored coordinates for the entity specified.
		/// </summary>
		/// <param name="entity">Entity to get the coordinates for</param>
		/// <returns>a pair of values with the x and y coördinates, or null if no coordinates are stored</returns>
		public Pair<float, float> GetStoredCoordinates(EntityDefinition entity)
		{
			// Returns the stored pair itself, or null when the entity has no stored position.
			return _coordinatesPerEntityDefinition.GetValue(entity);
		}

		
		/// <summary>
		/// Gets the stored collapse state for the entity specified.
		/// </summary>
		/// <param name="entity">The entity to get the collapse state for</param>
		/// <returns>true if the state is collapsed, false otherwise</returns>
		public bool GetCollapsedState(EntityDefinition entity)
		{
			// Defaults to false for entities with no stored flag, matching the default
			// DeserializeEntityLayoutInformation uses for a missing Collapsed attribute.
			bool toReturn = false;
			if(_collapseStatePerEntityDefinition.ContainsKey(entity))
			{
				toReturn = _collapseStatePerEntityDefinition[entity];
			}
			return toReturn;
		}
		

		/// <summary>
		/// Deserializes this instance from the reader specified
		/// </summary>
		/// <param name="reader">The reader to use</param>
		/// <param name="containingProject">The project containing this instance</param>
		internal void DeserializeFromReader(System.Xml.XmlReader reader, Project containingProject)
		{
			try
			{
				// Set before anything else so that adding entities below raises no ModelView
				// change events; the finally block resets it even when reading fails.
				_deserializing = true;
				// Handlers must come off the current name and documentation members before they
				// are replaced, otherwise they would stay on the discarded instances and, with
				// _eventsBound still true, never be attached to the new ones.
				UnbindEventHandlers();
				reader.PrepareReaderForFirstRead();
				using(System.Xml.XmlReader subTreeReader = reader.GetSubtreeReader())
				{
					//assume it is on <ModelView>
					try
					{
						// The name member is recreated without a validator, so CreateValidators or
						// NameValidator has to be called after loading to restore name validation.
						_name = new ValidatableMember<string, ModelViewChangeType>("Name", ModelViewChangeType.Name, _loggedErrors,
																				   subTreeReader.GetMandatoryAttribute("Name"));
						// Walks the ModelView subtree; only EntityDefinitions and Documentation
						// elements are acted on, and other element names fall through the switch.
						while(subTreeReader.ReadNext())
						{
							switch(subTreeReader.LocalName)
							{
								case "EntityDefinitions":
									// Entities are added through Add, so OnVertexAdded pulls in
									// their relationship and inheritance edges as each entity
									// arrives.
									DeserializeEntities(subTreeReader, containingProject);
									break;
								case "Documentation":
									_documentation = new CommandifiedMember<string, ModelViewChangeType>("Documentation", ModelViewChangeType.Documentation,
																										 subTreeReader.ReadElementContentAsString() ?? string.Empty);
									break;
							}
						}
					}
					catch(XmlReadException)
					{
						//already wrapped, rethrow
						throw;
					}
					catch(Exception ex)
					{
						//wrap exception
						throw new XmlReadException(subTreeReader.ReadOuterXml(), ex);
					}
				}
				// Reattaches handlers to the newly built members; reached only when reading
				// succeeded.
				BindEventHandlers();
			}
			finally
			{
                _deserializing = false;
            }
		}
		

		/// <summary>
		/// Saves the layout information of the current model view, namely the coördinates per entity and their collapse status.
		/// </summary>
		/// <param name="writer">writer to use</param>
		internal void SaveLayoutInformation(System.Xml.XmlWriter writer)
		{
			// A view without any stored coordinates writes nothing at all, so on reload it still
			// has an empty dictionary and gets a full initial layout.
			if(this.PerformFullInitialLayoutIfDisplayed)
			{
				// no coordinates were defined, not storing
				return;
			}
			writer.WriteStartElement("ModelView");
			writer.WriteAttributeString("Name", this.Name);
			writer.WriteStartElement("EntityDefinitions");
			// Iterates the coordinates dictionary, so an entity with only a collapse flag and no
			// position is not written.
			foreach(var entry in _coordinatesPerEntityDefinition)
			{
				writer.WriteStartElement("Entity");
				writer.WriteAttributeString("Name", entry.Key.FullNameForXml);
				// XmlConvert formats with the invariant culture, so 12.5 is written as "12.5"
				// whatever the machine's locale, and XmlConvert.ToSingle reads it back.
				writer.WriteAttributeString("X", System.Xml.XmlConvert.ToString(entry.Value.Value1));
				writer.WriteAttributeString("Y", System.Xml.XmlConvert.ToString(entry.Value.Value2));
				// The Collapsed attribute is optional; the reader treats its absence as false.
				if(_collapseStatePerEntityDefinition.ContainsKey(entry.Key))
				{
					var isCollapsed = _collapseStatePerEntityDefinition[entry.Key];
					writer.WriteOptionalAttributeString("Collapsed", isCollapsed, System.Xml.XmlConvert.ToString(isCollapsed));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes the layout information from the reader specified. 
		/// </summary>
		/// <param name="reader">the reader to use</param>
		/// <param name="entityPerFullXmlName">the dictionary of entities, keyed on full xml name</param>
		internal void DeserializeLayoutInformation(System.Xml.XmlReader reader, Dictionary<string, EntityDefinition> entityPerFullXmlName)
		{
			// The Name attribute on the ModelView element is neither read nor checked here;
			// whatever entity layout the element holds is applied to this instance.
			using(System.Xml.XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				//assume it is on <ModelView>, move forward to inner elements
				while(subTreeReader.ReadNext())
				{
					switch(subTreeReader.LocalName)
					{
						case "EntityDefinitions":
							DeserializeEntityLayoutInformation(subTreeReader, entityPerFullXmlName);
							break;
					}
				}
			}
		}


		/// <summary>
		/// Deserializes the entity layout information.
		/// </summary>
		/// <param name="reader">The reader to use</param>
		/// <param name="entityPerFullXmlName">the dictionary of entities, keyed on full xml name</param>
		private void DeserializeEntityLayoutInformation(System.Xml.XmlReader reader, Dictionary<string, EntityDefinition> entityPerFullXmlName)
		{
			// The previous flag is saved and restored instead of reset to false, so a call made
			// during another load leaves that load's suppression intact.
			bool initValue = _deserializing;
			try
			{
				//needs to be set to true so that the collapsed state and coordinates aren't pushed in new view notifications so on re-sessioning the
				//positioning is done right.
				_deserializing = true;
				using(System.Xml.XmlReader subTreeReader = reader.GetSubtreeReader())
				{
					while(subTreeReader.ReadNext())
					{
						// Each Entity element supplies Name, X and Y; a missing X or Y makes
						// XmlConvert.ToSingle throw because it receives null.
						string entityName = subTreeReader.GetAttribute("Name");
						float x = System.Xml.XmlConvert.ToSingle(subTreeReader.GetAttribute("X"));
						float y = System.Xml.XmlConvert.ToSingle(subTreeReader.GetAttribute("Y"));
						bool collapsed = subTreeReader.GetOptionalAttribute("Collapsed", s => System.Xml.XmlConvert.ToBoolean(s), false);
						// Entities that are unknown by name, or not part of this view, are skipped
						// without being added.
						EntityDefinition ed = entityPerFullXmlName.GetValue(entityName);
						if(ed != null && this.Contains(ed))
						{
							// With _deserializing true, first-time placements here raise no
							// LayoutCoordinates change.
							this.UpdateStoredEntityGlyphState(ed, x, y, collapsed);
						}
					}
				}
			}
			finally
			{
				_deserializing = initValue;
			}
		}		
		

		/// <summary>
		/// Creates the validators for this instance.
		/// </summary>
		/// <param name="containingProject">The project to which this instance belongs</param>
		internal void CreateValidators(Project containingProject)
		{
			// Must run after DeserializeFromReader, which rebuilds _name and drops any validator
			// set before it.
			_name.ValidatorToUse = new ModelViewNameValidator(containingProject, this);
		}


		/// <summary>
		/// Add the entities specified to the modelview. Does nothing if null is passed in.
		/// </summary>
		/// <param name="entitiesToInclude">Entities to include</param>
		internal void AddEntities(IEnumerable<EntityDefinition> entitiesToInclude)
		{
			// A null sequence is ignored; otherwise each entity goes through Add, so OnVertexAdded
			// runs per entity and attaches edges whose other end is already present.
			if(entitiesToInclude==null)
			{
				return;
			}
			foreach(var vertex in entitiesToInclude)
			{
				Add(vertex);
			}
		}


		/// <summary>
		/// Removes the entities from the modelview given.
		/// </summary>
		/// <param name="entitiesToRemove">Entities to remove</param>
		internal void RemoveEntities(IEnumerable<EntityDefinition> entitiesToRemove)
		{
			// Each removal goes through Remove, so OnVertexRemoved drops the entity from the
			// inheritance view and forgets its coordinates.
			if(entitiesToRemove == null)
			{
				return;
			}
			foreach(var vertex in entitiesToRemove)
			{
				Remove(vertex);
			}
		}


		/// <summary>
		/// Performs actions needed to clean up after a Dispose() call was made
		/// </summary>
		protected override void OnDisposing()
		{
			// Handlers come off first so this instance stops forwarding member and inheritance
			// events during cleanup; the inheritance view is disposed last, after the base view.
			UnbindEventHandlers();
			base.OnDisposing();
			_inheritanceView.Dispose();
		}


		/// <summary>
		/// Called when an edge is added to the main graph of this view.
		/// </summary>
		/// <param name="edgeAdded">The edge added.</param>
		protected override void HandleEdgeAddedToMainGraph(RelationshipEdge edgeAdded)
		{
			// Base handling runs first; the edge is then taken into this view only when both its
			// start and end entities are already members.
			base.HandleEdgeAddedToMainGraph(edgeAdded);
			//an edge of the base graph has been added, add it to this instance
			if(this.Contains(edgeAdded.StartVertex) && this.Contains(edgeAdded.EndVertex))
			{
				Add(edgeAdded);
			}
		}


		/// <summary>
		/// This method is called when a vertex has been added to the graph
		/// </summary>
		/// <param name="vertex">new vertex which has been added to the graph</param>
		protected override void OnVertexAdded(EntityDefinition vertex)
		{
			// Only relationship edges starting at the new entity are examined, each kept when its
			// end entity is also in the view; inheritance edges are checked in both directions
			// below.
			base.OnVertexAdded(vertex);
			//search edges which have this vertex as a start or end vertex in the graph we're attached to, these edges can be added
			//as the entities are present in the graph
			var edges = base.MainGraph.GetEdgesFromStartVertex(vertex);
			foreach(RelationshipEdge edge in edges)
			{
				if(this.Contains(edge.StartVertex) && this.Contains(edge.EndVertex))
				{
					//relationship edge:
					Add(edge);
				}
			}
			{
				//same for inheritance edges
				var inheritanceEdges = _inheritanceView.MainGraph.GetEdgesFromStartVertex(vertex);
				// Edges where the entity is the end vertex are appended to the same list, so
				// inheritance links in either direction are checked.
				inheritanceEdges.AddRange(_inheritanceView.MainGraph.GetEdgesToEndVertex(vertex));
				foreach(InheritanceEdge edge in inheritanceEdges)
				{
					// Membership is tested against this view, not the inheritance view: adding B
					// when A is present brings in an A–B inheritance edge, but adding B without A
					// does not.
					if(this.Contains(edge.StartVertex) && this.Contains(edge.EndVertex))
					{
						_inheritanceView.Add(edge);
					}
				}
				_inheritanceView.Add(vertex);
			}
		}
		

		/// <summary>
		/// This method is called when a vertex has been removed from the graph for the specified reason.
		/// </summary>
		/// <param name="vertex">the vertex which has been removed</param>
		protected override void OnVertexRemoved(EntityDefinition vertex)
		{
			// The inheritance view drops the entity first; the null check guards only the
			// dictionary removal, which would throw on a null key.
			_inheritanceView.Remove(vertex);
			if(vertex != null)
			{
				// Only the coordinates entry is dropped; once the last placed entity is removed
				// the dictionary is empty and PerformFullInitialLayoutIfDisplayed turns true.
				_coordinatesPerEntityDefinition.Remove(vertex);
			}
			base.OnVertexRemoved(vertex);
		}


		/// <summary>
		/// Deserializes the entities.
		/// </summary>
		/// <param name="reader">The reader to use</param>
		/// <param name="containingProject">The project which contains this instance.</param>
		private void DeserializeEntities(System.Xml.XmlReader reader, Project containingProject)
		{
			// Names are resolved through the project's temporary deserialization data, so only
			// entities the project has already loaded can be found; unknown names are skipped.
			using(System.Xml.XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					var fullEntityName = reader.GetMandatoryAttribute("Name");
					var entityDefinition = containingProject.DeserializationTempData.EntityPerFullName.GetValue(fullEntityName);
					if(entityDefinition!=null)
					{
						this.Add(entityDefinition);
					}
				}
			}
		}
				
		
		/// <summary>
		/// Event method which is called when our instance had an element changed which can't be vetoed.
		/// </summary>
		/// <param name="typeOfChange">Type of the change.</param>
		private void MarkElementAsChanged(ModelViewChangeType typeOfChange)
		{
			// Raises HasBeenChanged, then PropertyChanged with the change type's name as property
			// name (ModelViewChangeType.Name gives "Name"), then ModelViewChanged.
			if(!_deserializing)
			{
				HasBeenChanged.RaiseEvent(this);
				PropertyChanged.RaiseEvent(this, typeOfChange.ToString());
				ModelViewChanged.RaiseEvent(this, new ElementChangedEventArgs<ModelViewChangeType, ModelView>(typeOfChange, this));
			}
		}
		
		
		/// <summary>
		/// Binds the event handlers to their listeners
		/// </summary>
		internal void BindEventHandlers()
		{
			if(!_eventsBound)
			{
				// Name and documentation share one handler, which forwards each member's own
				// change type.
				_name.ValueChanged += _member_ValueChanged;
				_documentation.ValueChanged += _member_ValueChanged;
				// Inheritance view edge events are re-raised from this instance as
				// InheritanceEdgeAdded and InheritanceEdgeRemoved.
				_inheritanceView.EdgeAdded += _inheritanceView_EdgeAdded;
				_inheritanceView.EdgeRemoved += _inheritanceView_EdgeRemoved;
				_inheritanceView.EdgeAddedToMainGraph += _inheritanceView_EdgeAddedToMainGraph;
				_eventsBound = true;
			}
		}
		
		
		/// <summary>
		/// Unbinds all event handlers from their listeners
		/// </summary>
		internal void UnbindEventHandlers()
		{
			if(_eventsBound)
			{
				// Detaches the same five handlers BindEventHandlers attaches, so both lists have
				// to stay in step.
				_name.ValueChanged -= _member_ValueChanged;
				_documentation.ValueChanged -= _member_ValueChanged;
				_inheritanceView.EdgeAdded -= _inheritanceView_EdgeAdded;
				_inheritanceView.EdgeRemoved -= _inheritanceView_EdgeRemoved;
				_inheritanceView.EdgeAddedToMainGraph -= _inheritanceView_EdgeAddedToMainGraph;
				_eventsBound = false;
			}
		}


		/// <summary>
		/// Handles the ValueChanged event of the Member control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs&lt;ModelViewChangeType, System.String&gt;"/> instance containing the event data.</param>
		private void _member_ValueChanged(object sender, MemberChangedEventArgs<ModelViewChangeType, string> e)
		{
			// Covers both Name and Documentation changes, each reported with its own change type.
			MarkElementAsChanged(e.TypeOfChange);
		}


		/// <summary>
		/// Handles the EdgeRemoved event of the _inheritanceView control.
		/// </summary>
		/// <remarks>This method is called when an InheritanceEdge has been removed from the ModelView.</remarks>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs&lt;InheritanceEdge&gt;"/> instance containing the event data.</param>
		void _inheritanceView_EdgeRemoved(object sender, GraphChangeEventArgs<InheritanceEdge> e)
		{
			// Forwards with this ModelView as sender while passing the inheritance view's event
			// data on unchanged.
			InheritanceEdgeRemoved.RaiseEvent(this, e);
		}


		/// <summary>
		/// Handles the EdgeAdded event of the _inheritanceView control.
		/// </summary>
		/// <remarks>This method is called when an InheritanceEdge has been added to the ModelView.</remarks>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.Graphs.GraphChangeEventArgs&lt;InheritanceEdge&gt;"/> instance containing the event data.</param>
		void _inheritanceView_EdgeAdded(object sender, GraphChangeEventArgs<InheritanceEdge> e)
		{
			InheritanceEdgeAdded.RaiseEvent(this, e);
		}


		/// <summary>
		/// Handles the EdgeAddedToMainGraph event of the _inheritanceView control. This event is called when an edge is added to the main graph which belongs to this
		/// subgraph. 
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ContainerEventArgs&lt;InheritanceEdge&gt;"/> instance containing the event data.</param>
		void _inheritanceView_EdgeAddedToMainGraph(object sender, ContainerEventArgs<InheritanceEdge> e)
		{
			var inheritanceEdge = e.Value;
			// The inheritance view reports each new inheritance edge in its main graph; only edges
			// whose two entities are both in this model view are taken in.
			if(this.Contains(inheritanceEdge.StartVertex) && this.Contains(inheritanceEdge.EndVertex))
			{
				_inheritanceView.Add(inheritanceEdge);
			}
		}
		#region Class Property Declarations

		/// <summary>
		/// Gets the error, see IDataErrorInfo::Error. Will return the error message which describes the error in this instance.
		/// </summary>
		/// <remarks>Implements IDataErrorInfo</remarks>
		public string Error
		{
			// Filled by the name member's validation through the shared ErrorContainer.
			get { return _loggedErrors.Error; }
		}

		/// <summary>
		/// Gets the error, if any was set, for the property name specified. 
		/// See IDataErrorInfo::this[]. Will return the error message which describes the error in the property specified.
		/// </summary>
		/// <remarks>Implements IDataErrorInfo</remarks>
		public string this[string columnName]
		{
			// Looks up the text logged in the shared ErrorContainer for the given property name.
			get { return _loggedErrors[columnName]; }
		}

		/// <summary>
		/// Gets or sets the name of the model view. 
		/// </summary>
		public string Name
		{
			get { return _name.MemberValue; }
			// Assigning goes through the validatable member, whose ValueChanged event leads to
			// MarkElementAsChanged.
			set { _name.MemberValue = value; }
		}


		/// <summary>
		/// Gets or sets the documentation.
		/// </summary>
		public string Documentation
		{
			get { return _documentation.MemberValue; }
			set { _documentation.MemberValue = value; }
		}
		

		/// <summary>
		/// Gets the inheritance edges in this instance.
		/// </summary>
		public IEnumerable<InheritanceEdge> InheritanceEdges
		{
			// Only inheritance edges taken into the inheritance view, i.e. those with both
			// entities in this view.
			get { return _inheritanceView.Edges; }
		}

		/// <summary>
		/// Sets the name validator.
		/// </summary>
		internal EntityModelNameValidator NameValidator
		{
			// Replaces the validator set by CreateValidators; like it, must be set after loading,
			// since deserialization rebuilds the name member.
			set { _name.ValidatorToUse = value; }
		}

		
		/// <summary>
		/// Gets the coordinates per entity definition.
		/// </summary>
		public Dictionary<EntityDefinition, Pair<float, float>> CoordinatesPerEntityDefinition
		{
			// Returns the dictionary itself; changes made through it raise no change events,
			// unlike UpdateStoredEntityGlyphState.
			get { return _coordinatesPerEntityDefinition; }
		}
	
	
		/// <summary>
		/// Gets a value indicating whether coordinates were defined for this view or not and this view should be laid out before being displayed..
		/// </summary>
		public bool PerformFullInitialLayoutIfDisplayed
		{
			get
			{
				// True until the first entity is placed, such as for a loaded view with no layout
				// data; SaveLayoutInformation also uses it to skip writing.
				return _coordinatesPerEntityDefinition.Count == 0;
			}
		}
		#endregion
	}
}
