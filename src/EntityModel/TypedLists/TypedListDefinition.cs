/*
 * Keeps a typed list as a directed graph whose vertices are entity aliases and whose edges are the
 * joins between them, plus an ordered list of selected fields and the output settings for code
 * generation. Adding an alias tries to join it, and any orphaned aliases, to aliases already
 * present, using relationships found in the containing project. Saving writes aliases, fields,
 * relationships and settings in that order, and loading rebuilds the graph from them. Validators
 * must be created after construction or loading and then pushed to the loaded aliases and fields.
 * Change notifications are suppressed while loading and are otherwise raised through
 * MarkElementAsChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.Graphs.Algorithms;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// Class which is the definition of a TypedList.
	/// </summary>
	[FilterProperties]
	public class TypedListDefinition : DirectedGraph<EntityAlias, TypedListRelationshipEdge>, IDataErrorInfo, IGroupableElement, INotifyPropertyChanged, SD.Tools.Algorithmia.GeneralInterfaces.INotifyAsChanged, ISerializableToXml, IOutputSettingValuesTarget, ISuppressableEventsSupporter
	{
		#region Events
		/// <summary>
		/// event fired when the typedList changed
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<TypedListChangeType, TypedListDefinition>> TypedListChanged;
		/// <summary>
		/// Event which is raised when a property has been changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;


		/// <summary>
		/// event fired when the object has changed and should be persisted.
		/// </summary>
		public event EventHandler HasBeenChanged;
		#endregion

		#region Members
		/// <summary>
		/// Holds the name value; it reports its validation errors into _loggedErrors and raises
		/// ValueChanged, which BindEvents routes to MarkElementAsChanged.
		/// </summary>
		private ValidatableMember<string, TypedListChangeType> _name;
		private ValidatableMember<string, TypedListChangeType> _groupName;
		/// <summary>
		/// Shared error store for the name and group name members; the IDataErrorInfo members read
		/// from it.
		/// </summary>
		private readonly ErrorContainer _loggedErrors;
		/// <summary>
		/// Set by MarkElementAsChanged and cleared by SerializeToWriter, so it is true only for
		/// edits made since the last save.
		/// </summary>
		private bool _isChanged;
		/// <summary>
		/// Guards BindEvents and UnbindEvents so handlers are never attached twice or detached when
		/// not attached.
		/// </summary>
		private bool _eventsBound;
		/// <summary>
		/// True only while DeserializeFromReader runs; MarkElementAsChanged checks it so loading
		/// doesn't flag the list as changed.
		/// </summary>
		private bool _deserializing;
		/// <summary>
		/// Null until CreateValidators runs; OnVertexAdded checks for null, so aliases added before
		/// then get no alias validator until PropagateValidatorsToLoadedObjects.
		/// </summary>
		private Func<EntityAlias, EntityAliasValidator> _aliasValidatorCreatorFunc;
		private readonly Project _containingProject;
		private readonly TypedListFieldList _fields;
		private readonly OutputSettingValuesContainer _outputSettingValues;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">Name of typedList</param>
		/// <param name="groupName">Group name of typedList</param>
		/// <param name="containingProject">Project the definition is contained in.</param>
		public TypedListDefinition(string name, string groupName, Project containingProject) : base(true)
		{
			// The project must be known up front because alias naming, relationship lookup and
			// validation all read from it.
			ArgumentVerifier.CantBeNull(containingProject, "containingProject");
			_loggedErrors = new ErrorContainer("This TypedList has some invalid properties");
			_name = new ValidatableMember<string, TypedListChangeType>("Name", TypedListChangeType.Name, _loggedErrors, name);
			_groupName = new ValidatableMember<string, TypedListChangeType>("GroupName", TypedListChangeType.GroupName, _loggedErrors, groupName);
			_fields = new TypedListFieldList(this);
			// Any change to the field list, including a reorder or removal, marks the typed list
			// as changed.
			_fields.ListChanged += new ListChangedEventHandler(this._fields_ListChanged);
			_containingProject = containingProject;
			// The container is created for the TypedList target type so that typed-list level
			// defaults can be applied to it later.
			_outputSettingValues = new OutputSettingValuesContainer(FrameworkSettingTargetElementType.TypedList) {ContainingElement = this};
		}


		/// <summary>
		/// Creates a clone of this instance. Clones aren't bound to the project. Cloning works across projects. A serialization cycle is performed
		/// to create the clone.
		/// </summary>
		/// <param name="cloneName">Desirec name of the clone</param>
		/// <param name="cloneGroup">Desired groupname of the clone</param>
		/// <returns>Clone of this instance</returns>
		public TypedListDefinition Clone(string cloneName, string cloneGroup)
		{
			// Because the constructor rejects a null project, this branch is never taken for an
			// instance built through that constructor.
			if(_containingProject == null)
			{
				// detached elements can't be cloned.
				return null;
			}
			TypedListDefinition toReturn;
			// The whole clone is built inside a non-undoable period, so neither the serialization
			// nor the new instance's setup is recorded as undoable commands.
			CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
			using(var writer = new InMemorySerializerDeserializer(_containingProject.Properties.EncodingToUse))
			{
				// we need to deserialize the clone against a project, for normalrelationship resolving, but the samples folder of the project is serialized with the project
				// therefore we need the form of an in memory project deserializer data container to do this. We pass in the project our new instance is to be created with to
				// circumvent that problem.
				_containingProject.DeserializationTempData = new DeserializationTempDataContainer(_containingProject);
				// The clone name and group are written into the XML, so the new instance receives
				// them when it reads the XML back.
				SerializeToXml(writer, cloneName, cloneGroup);
				// Empty name and group are placeholders only; DeserializeFromReader replaces both
				// members with the values read from the XML.
				toReturn = new TypedListDefinition(string.Empty, string.Empty, _containingProject);
				toReturn.DeserializeFromReader(writer.Reader);
				// Validators are created after loading because they aren't needed while reading,
				// and AddEntityAlias can't be used during a load.
				toReturn.CreateValidators(_containingProject);
				// Aliases loaded through base.Add got no validator, because
				// _aliasValidatorCreatorFunc was still null at that point; this step gives them
				// one.
				toReturn.PropagateValidatorsToLoadedObjects();
				_containingProject.DeserializationTempData = null;
			}
			CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
			return toReturn;
		}
		
		
		/// <summary>
		/// Serializes the instance using the serializer passed in. The instance is serialized but not as an entire XML document, only the root node of the 
		/// element is serialized.
		/// </summary>
		public void SerializeToWriter(ISerializer serializer)
		{
			// Saving uses the current name and group, unlike Clone, which writes the clone's name
			// and group instead.
			SerializeToXml(serializer, this.Name, this.GroupName);
			// Saving counts as persistence, so the changed flag is reset here.
			this.IsChanged = false;
		}


		/// <summary>
		/// Writes one TypedListDefinition element. Aliases are written before relationships on
		/// purpose, because DeserializeRelationships looks up start and end aliases among the
		/// vertices that are already loaded.
		/// </summary>
		private void SerializeToXml(SD.EldeRia.Pro.Core.ISerializer serializer, string name, string groupName)
		{
			serializer.Writer.WriteStartElement("TypedListDefinition");
			serializer.Writer.WriteAttributeString("Name", name);
			// An optional attribute, so loading falls back to an empty group name when it is
			// absent.
			serializer.Writer.WriteOptionalAttributeString("GroupName", groupName);
			SerializeEntityAliases(serializer);
			_fields.SerializeToWriter(serializer);
			SerializeRelationships(serializer);
			_outputSettingValues.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
		}
		

		/// <summary>
		/// Deserializes the instance from the reader passed in. 
		/// </summary>
		internal void DeserializeFromReader(XmlReader reader)
		{
			try
			{
				// Set first, so that every vertex and edge added below skips the change
				// notifications in MarkElementAsChanged.
				_deserializing = true;
				// Detaches existing handlers so that replacing the name members and adding graph
				// elements during the load raises no change events.
				this.UnbindEvents();
				reader.PrepareReaderForFirstRead();
				using(var subReader = reader.GetSubtreeReader())
				{
					try
					{
						// Creates fresh members rather than assigning the values, so no
						// ValueChanged event fires; their validators must be set again through
						// CreateValidators.
						_name = new ValidatableMember<string, TypedListChangeType>("Name", TypedListChangeType.Name, _loggedErrors, subReader.GetMandatoryAttribute("Name"));
						_groupName = new ValidatableMember<string, TypedListChangeType>("GroupName", TypedListChangeType.GroupName, _loggedErrors, subReader.GetOptionalAttribute<string>("GroupName", s=>s, string.Empty));
						// Child elements are dispatched by name and unknown elements are skipped,
						// but Relationships must come after EntityAliases, because it resolves
						// aliases from the vertices loaded so far.
						while(subReader.ReadNext())
						{
							switch (subReader.LocalName)
							{
								case "EntityAliases":
									DeserializeEntityAliases(subReader);
									break;
								case "Relationships":
									DeserializeRelationships(subReader);
									break;
								case "Fields":
									_fields.DeserializeFromReader(subReader, this, _containingProject);
									break;
								case "OutputSettingValues":
									_outputSettingValues.DeserializeFromReader(subReader);
									break;
							}
						}
					}
					catch(XmlReadException)
					{
						// An XmlReadException already carries its XML context, so it is rethrown
						// as is and not wrapped a second time.
						throw;
					}
					catch(Exception ex)
					{
						// can't use end part due to position has read next a couple of times
						throw new XmlReadException(subReader.ReadOuterXml(), ex);
					}
				}
				// read back events
				this.BindEvents();
			}
			finally
			{
				// Reset in finally so that a failed load doesn't leave the instance ignoring all
				// later changes.
				_deserializing = false;
			}
		}
		

		/// <summary>
		/// Creates a list of TypedListFieldDefinitions which are all potential fields based on the entity aliases present, without returning aliassed fields.
		/// </summary>
		public IEnumerable<TypedListFieldDefinition> GetAllPotentialTypedListFields()
		{
			// Aliases are ordered by textual representation and each alias's fields by path, which
			// gives a stable listing order.
			foreach(var alias in this.Vertices.OrderBy(e => e.TextualRepresentation, ApplicationUtils.GetNameOrderingComparer()))
			{
				// A new set is made for each alias, so duplicates are removed only within one
				// alias; the same field offered through two aliases appears once for each.
				var fullFieldDescriptionsReturned = new HashSet<string>();
				foreach(var mappableField in alias.AliassedEntity.GetAllMappableFields(true).OrderBy(f => f.PathAsString, ApplicationUtils.GetNameOrderingComparer()))
				{
					var toReturn = new TypedListFieldDefinition(mappableField, alias, mappableField.PathAsString);
					// Deduplication uses the combined field and source alias string;
					// GetAllMappableFields(true) can return entries that produce the same string.
					if(!fullFieldDescriptionsReturned.Contains(toReturn.MappedFieldWithSourceEntityAliasAsString))
					{
						fullFieldDescriptionsReturned.Add(toReturn.MappedFieldWithSourceEntityAliasAsString);
						yield return toReturn;
					}
				}
			}
		}


		/// <summary>
		/// Moves the field in field list.
		/// </summary>
		/// <param name="currentIndex">Index of the current.</param>
		/// <param name="newIndex">The new index.</param>
		public void MoveFieldInFieldList(int currentIndex, int newIndex)
		{
			// Only reorders the list; _fields_ListChanged then marks the typed list as changed.
			_fields.MoveElement(currentIndex, newIndex);
		}


		/// <summary>
		/// Adds the specified field to this instance and assures the name is unique in this instance
		/// </summary>
		public void AddField(TypedListFieldDefinition toAdd)
		{
			ArgumentVerifier.CantBeNull(toAdd, "toAdd");
			// A field already present, judged by the list's Contains, is silently ignored and
			// keeps its current alias.
			if(this.Fields.Contains(toAdd))
			{
				return;
			}
			// The alias is first made CLS compliant using the project's naming settings
			// (abbreviations, Pascal casing, underscore removal), and then made unique against the
			// fields already present.
			string proposedAlias = CoreUtils.MakeCLSCompliantName(toAdd.FieldAlias, _containingProject.Properties.Abbreviations, true, _containingProject.Properties.MakeElementNamePascalCasing, _containingProject.Properties.RemoveUnderscoresFromElementName);
			string uniqueAlias = CoreUtils.MakeUniqueName(_fields.FieldAliasValidatorToUse, proposedAlias);
			// The alias change on the incoming field is made outside undo tracking; only the list
			// addition below is subject to the normal command handling.
			CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
			toAdd.FieldAlias = uniqueAlias;
			CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
			this.Fields.Add(toAdd);
		}


		/// <summary>
		/// Removes the specified field to this instance
		/// </summary>
		public void RemoveField(TypedListFieldDefinition toRemove)
		{
			ArgumentVerifier.CantBeNull(toRemove, "toRemove");
			this.Fields.Remove(toRemove);
		}


		/// <summary>
		/// Finds a field present in the field list which is equal to the field specified.
		/// </summary>
		public TypedListFieldDefinition FindFieldEqualToSpecifiedField(TypedListFieldDefinition toFind)
		{
			// Returns null when no field equals toFind.
			return this.Fields.Where(f => f.Equals(toFind)).FirstOrDefault();
		}



		/// <summary>
		/// Adds the specified entity to this instance.
		/// </summary>
		/// <param name="entityToAdd">Entity to add.</param>
		/// <param name="aliasString">Alias for entity</param>
		public void AddEntity(EntityDefinition entityToAdd, string aliasString)
		{
			ArgumentVerifier.CantBeNull(entityToAdd, "entityToAdd");
			ArgumentVerifier.CantBeNull(aliasString, "aliasString");
			// Comparison is case-insensitive, and an empty alias never counts as present, so
			// several aliases of the same entity with no alias name can be added.
			if(this.ContainsAliasString(aliasString))
			{
				return;
			}
			AddEntityAlias(new EntityAlias(entityToAdd, aliasString));
		}


		/// <summary>
		/// Adds the specified entity alias to this instance.
		/// </summary>
		/// <param name="toAdd">The entity alias to add.</param>
		public void AddEntityAlias(EntityAlias toAdd)
		{
			ArgumentVerifier.CantBeNull(toAdd, "toAdd");
			
			// check the key
			if(this.Vertices.Any(v => v.TextualRepresentation.ToLowerInvariant() == toAdd.TextualRepresentation.ToLowerInvariant()))
			{
				// duplicate
				string defaultAlias = toAdd.Alias;
				// Only when no alias was given is the entity name used as the base for the unique
				// name; the unique name comes from the alias validator created for this alias.
				if(toAdd.Alias.Length <= 0)
				{
					// none given, use name of the def itself.
					defaultAlias = toAdd.AliassedEntity.Name;
				}
				toAdd.Alias = CoreUtils.MakeUniqueName(_aliasValidatorCreatorFunc(toAdd), defaultAlias);
			}
			// The alias must be a vertex before AddRelationship runs, because the relationship
			// search reads the graph's vertices and edges.
			base.Add(toAdd);
			// With a single vertex there is nothing to join to, so no edges are added.
			if(this.Vertices.Count() > 1)
			{
				AddRelationship(toAdd);
				// After the new alias is joined, any vertex still without edges is tried again, as
				// the new alias may give it a related partner.
				foreach(var orphan in GetOrphanedVertices())
				{
					// Checked again because an earlier AddRelationship in this loop can already
					// have connected this orphan.
					if(GetOrphanedVertices().Contains(orphan))
					{
						AddRelationship(orphan);
					}
				}
			}
		}


		/// <summary>
		/// Returns a minimal list of relationships required to create a query for the typedlist described.
		/// </summary>
		/// <returns>list of relationships, potentially empty. Elements are ordered in a sensible order in the collection:
		/// in selection order Right before Left before Cross before Inner before None.</returns>
		public IEnumerable<TypedListRelationshipEdge> GetAllRelationshipsForQueryConstruction()
		{
			// if the graph isn't connected, we have just to return all edges, because then the input set isn't connected
			// and no traversals can be made
			if(!this.IsConnected() || this.Vertices.Count() < 3)
			{
				// With fewer than three aliases, or a graph that isn't connected, every edge is
				// needed as is, so no traversal order is computed.
				return this.Edges;
			}
			var toReturn = new List<TypedListRelationshipEdge>();
			// The traversal starts at Root, the first alias in a topological sort; the graph is
			// connected here, so Root isn't null.
			var traversalDir = new List<EntityAlias>() { Root };
			// used to sort on
			var preferenceList = new List<Pair<int, JoinHint>>() { new Pair<int, JoinHint>(0, JoinHint.Right), new Pair<int, JoinHint>(1, JoinHint.Left), 
				new Pair<int, JoinHint>(2, JoinHint.Cross), new Pair<int, JoinHint>(3, JoinHint.Inner), new Pair<int, JoinHint>(4, JoinHint.None) };
			// Breadth-first walk against edge direction: for each alias in the current level,
			// edges ending at it are taken and their start aliases form the next level, until no
			// aliases remain.
			while(traversalDir.Count > 0)
			{
				// start doing a level-traversal of the graph
				var copyOfTraversalDir = new List<EntityAlias>(traversalDir);
				foreach(var vert in copyOfTraversalDir)
				{
					var edges = GetEdgesToEndVertex(vert);
					// sort to have the input in the right order: ie Right then Left then Cross then Inner then None join hints in edges.
					var sortedEdges = edges.Join(preferenceList, e => e.HintForJoins, sd => sd.Value2, (e, sd) => new { e = e, sd = sd })
								 .OrderBy(a => a.sd.Value1).Select(a => a.e);
					foreach(var edge in sortedEdges)
					{
						traversalDir.Add(edge.StartVertex);
						toReturn.Add(edge);
					}
					// traversed this node
					traversalDir.Remove(vert);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the distinct entity definitions aliased in this typed list.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<EntityDefinition> GetAllContainedEntityDefinitions()
		{
			// An entity aliased twice, say as Manager and Employee, appears only once.
			return this.Vertices.Select(ea => ea.AliassedEntity).Distinct();
		}


		/// <summary>
		/// Sets the relationship for the entity alias specified, while removing the existing relationship. This is a potentially destructive join graph creation step.
		/// </summary>
		public void SetAlternativeConnectionRelationshipForEntityAlias(EntityAlias alias, TypedListRelationshipEdge alternativeRelationship)
		{
			if(alias == null || alternativeRelationship==null)
			{
				// A null alias or null replacement leaves the graph unchanged.
				return;
			}
			// remove and drop the relationship involving the current alias
			// search through outgoing edges from this entity alias
			var toRemove = this.GetEdgesFromStartVertex(alias).FirstOrDefault();
			if(toRemove!=null)
			{
				Remove(toRemove);
			}
			// search through outgoing edges from the end vertex from the alternative as well, as we don't want the same relationship twice with a different alias (inverted for example)
			var toRemove2 = this.GetEdges(alternativeRelationship.EndVertex, alternativeRelationship.StartVertex).FirstOrDefault();
			if(toRemove2!=null)
			{
				Remove(toRemove2);
			}
			// add it
			Add(alternativeRelationship);
		}


		/// <summary>
		/// Gets the possible alternative connecting edges for entity alias. This method doesn't look at the edges whether or not a relationship is already present.
		/// </summary>
		public List<TypedListRelationshipEdge> GetAlternativeConnectingEdgesForEntityAlias(EntityAlias alias)
		{
			// get all possible connections, which isn't transitively closed
			var toReturn = GetAllPossibleRelationshipsWithOtherEntityAliases(alias);
			// Each candidate is kept only if its end alias can't reach its start alias in the
			// graph once the existing reverse edge is taken out, so it adds a connection that
			// isn't already present.
			var endResult = new List<TypedListRelationshipEdge>();
			// for all edges we've found, see if they can be marked as non-transitively related. Those we can we perform a transitive closure check
			// to assess if they're transitively related. Those which are specifically hold back in the result set passed in.
			foreach (var returnedEdge in toReturn)
			{
				// generate a copy of this graph
				var tempGraph = new DirectedGraph<EntityAlias, DirectedEdge<EntityAlias>>((a, b) => new DirectedEdge<EntityAlias>(a, b));
				foreach (var vertex in this.Vertices)
				{
					tempGraph.Add(vertex);
				}
				foreach(var edge in this.Edges)
				{
					// Leaves out only edges that run from the candidate's end alias to its start
					// alias, which is the direct link the candidate would replace.
					if (edge.StartVertex != returnedEdge.EndVertex ||
						edge.EndVertex != returnedEdge.StartVertex)
					{
						tempGraph.Add(edge);
					}
				}
				var closure = tempGraph.TransitiveClosure();
				// If the closure still connects end to start, the candidate is only an alternative
				// path to an existing connection and is dropped.
				if (!closure.ContainsEdge(returnedEdge.EndVertex, returnedEdge.StartVertex))
				{
					// additional relationship
					endResult.Add(returnedEdge);
				}
			}
			return endResult;
		}


		/// <summary>
		/// Gets all nullable entity aliases, out of the sourceset around which joins are made, so all 'left'/'right' aliasses which are nullable
		/// </summary>
		public HashSet<EntityAlias> GetAllNullableEntityAliasesInSourceSet()
		{
			// A Left hint makes the start alias nullable and a Right hint makes the end alias
			// nullable. For example, with edges A->B Left and C->D Right, the result is {A, D}.
			var relsInSourceSet = this.Edges.Where(r => r.HintForJoins == JoinHint.Left || r.HintForJoins == JoinHint.Right);
			return relsInSourceSet.Where(r => r.HintForJoins == JoinHint.Left).Select(r => r.StartVertex).Union(relsInSourceSet.Where(r => r.HintForJoins == JoinHint.Right).Select(r => r.EndVertex)).ToHashSet();
		}


		/// <summary>
		/// Internal validation method, called by project validate, which desides whether to show a corrector or not in the messagemanager. Roots contains
		/// all 'structural' errors with this instance.
		/// </summary>
		/// <returns></returns>
		internal bool Validate()
		{
			// Every check runs even after one fails, so all problems are dispatched at once; the
			// result is false if any check failed.
			bool toReturn = true;
			if(this.VertexCount <= 0)
			{
				// out of business
				toReturn = false;
				// Each error offers two corrections: open the typed list in its editor, or remove
				// it from the project.
				MessageManagerSingleton.GetInstance().DispatchMessage(
					new ErrorMessage(this.FullName, true, "The typed list '{0}' contains no entities.", this.FullName).AddCorrection(
						string.Format("Open '{0}' in its editor and manually add 1 or more entities.", this.FullName), 1, ()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new MessageReporting.SourceLocationDataClasses.TypedListDefinitionSourceLocationData(this))).AddCorrection(
						string.Format("Remove '{0}' from the project", this.FullName), 2, ()=>_containingProject.TypedLists.Remove(this)));
			}

			// An empty graph also fails this check, alongside the no-entities error above.
			if(!this.IsConnected())
			{
				toReturn = false;
				MessageManagerSingleton.GetInstance().DispatchMessage(
					new ErrorMessage(this.FullName, true, "The typed list '{0}' isn't a connected graph.", this.FullName).AddCorrection(
						string.Format("Open '{0}' in its editor and manually correct the problem by making sure that all entities are connected as a single graph.", this.FullName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new MessageReporting.SourceLocationDataClasses.TypedListDefinitionSourceLocationData(this))).AddCorrection(
						string.Format("Remove '{0}' from the project", this.FullName), 2, () => _containingProject.TypedLists.Remove(this)));
			}
			if(_fields.Count <= 0)
			{
				// out of business
				toReturn = false;
				MessageManagerSingleton.GetInstance().DispatchMessage(
					new ErrorMessage(this.FullName, true, "The typed list '{0}' contains no fields.", this.FullName).AddCorrection(
						string.Format("Open '{0}' in its editor and manually select and add 1 or more fields to the typed list from the list of combined fields from the entities in the typed list.", this.FullName), 1, ()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new MessageReporting.SourceLocationDataClasses.TypedListDefinitionSourceLocationData(this))).AddCorrection(
						string.Format("Remove '{0}' from the project", this.FullName), 2, ()=>_containingProject.TypedLists.Remove(this)));
			}

			// Collects textual representations with their case kept, so names differing only in
			// case aren't reported here, even though AddEntityAlias treats them as duplicates.
			var aliassesPresent = new HashSet<string>();
			foreach(EntityAlias entityAliasInTypedList in this.Vertices)
			{
				if(aliassesPresent.Contains(entityAliasInTypedList.TextualRepresentation))
				{
					// fail
					toReturn = false;
					MessageManagerSingleton.GetInstance().DispatchMessage(
						new ErrorMessage(this.FullName, true, "The typed list '{0}' contains more than one entity with the textual representation '{1}'. Textual representation is either the alias or if none given, the entity definition name.", this.FullName, entityAliasInTypedList.TextualRepresentation).AddCorrection(
							string.Format("Open '{0}' in its editor and manually correct the entity aliases so any entity definition which is present multiple times in the typed list has a unique alias.", this.FullName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new MessageReporting.SourceLocationDataClasses.TypedListDefinitionSourceLocationData(this))));
				}
				aliassesPresent.Add(entityAliasInTypedList.TextualRepresentation);
			}

			foreach(var field in this.Fields)
			{
				bool oldValue = toReturn;
				// The non-short-circuit & makes every field run its own validation and report its
				// own messages, even after an earlier failure.
				toReturn = oldValue & field.Validate(()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new MessageReporting.SourceLocationDataClasses.TypedListDefinitionSourceLocationData(this)), this);
			}

			// check the group name, if the project is in separate mode, the entities should all be in the same group as this typedlist instance.
			var groupUsage = _containingProject.Properties.GroupUsage;
			// Only the AsSeparateProjects usage mode adds a constraint; other modes allow entities
			// from any group.
			switch(groupUsage)
			{
				case GroupUsageType.AsSeparateProjects:
					// entities should all be in the same group as the typed list
					var entitiesNotInGroup = this.Vertices.Where(v => v.AliassedEntity.GroupName != this.GroupName).ToList();
					if(entitiesNotInGroup.Count > 0)
					{
						// fail
						toReturn = false;
						MessageManagerSingleton.GetInstance().DispatchMessage(
							new ErrorMessage(this.FullName, true, "The typed list '{0}' contains one or more entities which are located in other groups than the typed list itself, which isn't allowed as the GroupUsage setting in project is set to 'AsSeparateProjects'.", this.FullName)
							.AddCorrection(string.Format("Open '{0}' in its editor and manually remove the entities which are not in the same group as the typed list.", this.FullName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new MessageReporting.SourceLocationDataClasses.TypedListDefinitionSourceLocationData(this))));
					}
					break;
			}
			return toReturn;
		}


		/// <summary>
		/// Create the validators for this instance and propagate this to all contained objects. This method can be called only once on the 
		/// instance after construction. Is also called after all serialization methods have been completed.
		/// </summary>
		internal void CreateValidators(Project containingProject)
		{
			// Validators need both this instance and the project, so they can't be made until the
			// project is known; the comment above limits this to one call per instance.
			_name.ValidatorToUse = new GroupableElementNameValidator(this, containingProject);
			_groupName.ValidatorToUse = new GroupNameValidator(this, containingProject);
			// create aliass validator, now connected to this graph instance as it can't use any external info
			_aliasValidatorCreatorFunc = e => new EntityAliasValidator(e, this, containingProject);
			_fields.FieldAliasValidatorToUse = new TypedListFieldAliasValidator(this, containingProject);
		}


		/// <summary>
		/// Propagates the validators to loaded objects, including the alias validators to the entityaliasses contained.
		/// </summary>
		internal void PropagateValidatorsToLoadedObjects()
		{
			foreach(var entityAlias in this.Vertices)
			{
				// Replaces each alias's validator with one bound to this graph, including aliases
				// that were loaded before the factory existed.
				entityAlias.SetAliasValidator(_aliasValidatorCreatorFunc(entityAlias));
			}
			_fields.PropagateValidatorsToLoadedObjects();
		}


		/// <summary>
		/// Binds the relevant events of this instance to our own event handlers.
		/// </summary>
		internal void BindEvents()
		{
			// Repeated calls are no-ops, so a handler is never attached twice to the same element.
			if(_eventsBound)
			{
				return;
			}
			_name.ValueChanged += this._member_ValueChanged;
			_groupName.ValueChanged += this._member_ValueChanged;
			// Aliases, edges and fields attach their own handlers; this instance's handlers on
			// them are attached in OnVertexAdded and OnEdgeAdded instead.
			foreach(var entityAlias in this.Vertices)
			{
				entityAlias.BindEvents();
			}
			foreach(var edge in this.Edges)
			{
				edge.BindEvents();
			}
			foreach(var field in this.Fields)
			{
				field.BindEvents();
			}
			_eventsBound = true;
		}


		/// <summary>
		/// Unbinds the relevant events of this instance to our own event handlers.
		/// </summary>
		internal void UnbindEvents()
		{
			// Mirrors BindEvents, so it is safe only to call as a pair with it; a second call does
			// nothing.
			if(!_eventsBound)
			{
				return;
			}
			_name.ValueChanged -= this._member_ValueChanged;
			_groupName.ValueChanged -= this._member_ValueChanged;
			foreach(EntityAlias entityAlias in this.Vertices)
			{
				entityAlias.UnbindEvents();
			}
			foreach(var edge in this.Edges)
			{
				edge.UnbindEvents();
			}
			foreach(var field in this.Fields)
			{
				field.UnbindEvents();
			}
			_eventsBound = false;
		}


		/// <summary>
		/// Updates the container(s) in this element tree with the defaults in the container given.
		/// </summary>
		internal void UpdateOutputSettingValuesContainersWithDefaults(OutputSettingValuesContainer defaultsContainer)
		{
			// A defaults container for any other target type is ignored.
			switch(defaultsContainer.ForTargetElementType)
			{
				case FrameworkSettingTargetElementType.TypedList:
					_outputSettingValues.UpdateContainedDataWithDefaults(defaultsContainer);
					break;
				case FrameworkSettingTargetElementType.TypedListField:
					// Field-level defaults are applied to each field's own container, not to this
					// typed list's container.
					foreach(TypedListFieldDefinition field in this.Fields)
					{
						field.OutputSettingValues.UpdateContainedDataWithDefaults(defaultsContainer);
					}
					break;
			}
		}


		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the name member's value.
		/// </summary>
		[AllowInSettingRule("Name")]
		[AllowInFilter(1)]
		public string Name
		{
			get { return _name.MemberValue; }
			set { _name.MemberValue = value; }
		}


		/// <summary>
		/// Gets or sets the groupname member's value.
		/// </summary>
		[AllowInFilter(0)]
		[AllowInSettingRule("Group name")]
		public string GroupName
		{
			get { return _groupName.MemberValue; }
			set { _groupName.MemberValue = value; }
		}

		
		/// <summary>
		/// Returns the full name of the element, prefixed with the group name if present (groupname.name)
		/// </summary>
		public string FullName
		{
			// For example, group "Sales" and name "Orders" give "Sales.Orders"; with no group the
			// result is just "Orders".
			get 
			{
				if(!string.IsNullOrEmpty(this.GroupName))
				{
					return string.Format("{0}.{1}", this.GroupName, this.Name);
				}
				return this.Name;
			}
		}

		
		/// <summary>
		/// Gets the full name for xml, which is groupname:name
		/// </summary>
		public string FullNameForXml
		{
			// The separator is always written, so an empty group gives ":Orders".
			get { return string.Format("{0}:{1}", this.GroupName, this.Name); }
		}


		/// <summary>
		/// Returns the private member _isChanged. Is true when this instance has changed since last persistence
		/// </summary>
		public bool IsChanged
		{
			get { return _isChanged; }
			set {_isChanged = value;}
		}


		/// <summary>
		/// Returns the list of fields.
		/// </summary>
		public TypedListFieldList Fields
		{
			get {return _fields; }
		}


		/// <summary>
		/// Gets the field count.
		/// </summary>
		[AllowInSettingRule("Field count")]
		public int FieldCount
		{
			// Exposed to setting rules as "Field count", so rules can depend on how many fields
			// are selected.
			get { return this.Fields.Count; }
		}


		/// <summary>
		/// Gets the container to the output setting values
		/// </summary>
		public OutputSettingValuesContainer OutputSettingValues
		{
			get { return _outputSettingValues; }
		}


		/// <summary>
		/// Gets the type of the target element.
		/// </summary>
		public FrameworkSettingTargetElementType TargetElementType
		{
			get { return FrameworkSettingTargetElementType.TypedList; }
		}

		string IOutputSettingValuesTarget.TargetName
		{
			get { return this.Name; }
		}


		/// <summary>
		/// Returns the root EntityAlias of the edge specified if the graph is connected, otherwise null
		/// </summary>
		public EntityAlias Root
		{
			// Recomputed by a topological sort on every read, so it reflects the current graph but
			// isn't cheap; it is null when the graph isn't connected.
			get { return DetermineRootEntityAlias(); }
		}
		#endregion


		#region Interface implementatino: IDataErrorInfo
		/// <summary>
		/// Gets an error message indicating what is wrong with this object.
		/// </summary>
		public string Error
		{
			get { return _loggedErrors.Error; }
		}


		/// <summary>
		/// Gets the error message for the property with the given name.
		/// </summary>
		/// <param name="columnName">Name of the property.</param>
		/// <returns>Error message, or string.empty if there is no error.</returns>
		public string this[string columnName]
		{
			get { return _loggedErrors[columnName]; }
		}
		#endregion

		#region Interface Implementation: IGroupableElement
		/// <summary>
		/// Typed lists have nothing to rename after a refresh, so this does nothing.
		/// </summary>
		void IGroupableElement.FixDuplicateNamesAfterRefresh(LogNode parentLogNode)
		{
			// nop
		}


		/// <summary>
		/// Gets the name of the element type
		/// </summary>
		string IGroupableElement.ElementTypeName
		{
			get { return "Typed List"; }
		}


		/// <summary>
		/// Gets the type of the element.
		/// </summary>
		FrameworkSettingTargetElementType IGroupableElement.ElementType
		{
			get { return this.TargetElementType; }
		}
		#endregion


		/// <summary>
		/// Gets the additional interfaces with macros to use expanded. Doesn't propertly expand equal to support e.g. <![CDATA[IEnumerable<SomeType>]]>, this macro support is added by
		/// makefilecreator and filecreator.
		/// </summary>
		public IEnumerable<string> GetAdditionalInterfaces(Project containingProject)
		{
			// Macro expansion is done after the raw interface list is resolved against the
			// project.
			IEnumerable<string> toReturn = _outputSettingValues.GetRealAdditionalInterfaces(containingProject);
			return ApplicationUtils.ConvertNameMacrosToRealValues(toReturn, Name, GroupName, FullName, string.Empty);
		}


		/// <summary>
		/// Gets the additional namespaces with macros to use expanded
		/// </summary>
		public IEnumerable<string> GetAdditionalNamespaces(Project containingProject)
		{
			IEnumerable<string> toReturn = _outputSettingValues.GetRealAdditionalNamespaces(containingProject);
			return ApplicationUtils.ConvertNameMacrosToRealValues(toReturn, Name, GroupName, FullName, string.Empty);
		}


		/// <summary>
		/// Gets the additional attributes to use for the element to generate. Macros are expanded.
		/// </summary>
		public IEnumerable<string> GetAttributes(Project containingProject)
		{
			IEnumerable<string> toReturn = _outputSettingValues.GetRealAttributes(containingProject);
			return ApplicationUtils.ConvertNameMacrosToRealValues(toReturn, Name, GroupName, FullName, string.Empty);
		}


		/// <summary>
		/// Gets a setting by its property name. Macros are resolved
		/// </summary>
		/// <param name="settingName">the property name of the setting to retrieve</param>
		/// <param name="currentProject">The current project.</param>
		/// <returns>
		/// the setting as string representation. Macros are expanded.
		/// </returns>
		public string GetRealStringSettingValueWithMacrosResolved(string settingName, Project currentProject)
		{
			// A missing setting becomes an empty string before macro expansion, so callers never
			// get null.
			string realValue = _outputSettingValues.GetRealStringSettingValue(settingName, currentProject) ?? string.Empty;
			return ApplicationUtils.ConvertNameMacrosToRealValuesForString(realValue, this.GroupName, this.Name, this.FullName, string.Empty);
		}
		

		#region Class Event Handlers
		private void SerializeEntityAliases(SD.EldeRia.Pro.Core.ISerializer serializer)
		{
			// Copied into a set before sorting, so each vertex is written once, and in a stable
			// order by textual representation.
			var aliassesToSerialize = new HashSet<EntityAlias>(base.Vertices);
			if(aliassesToSerialize.Count > 0)
			{
				serializer.Writer.WriteStartElement("EntityAliases");
				foreach(var alias in aliassesToSerialize.OrderBy(a => a.TextualRepresentation, ApplicationUtils.GetNameOrderingComparer()))
				{
					alias.SerializeToWriter(serializer);
				}
				serializer.Writer.WriteEndElement();
			}
		}

		
		private void SerializeRelationships(SD.EldeRia.Pro.Core.ISerializer serializer)
		{
			// Edges are sorted by the related relationship's XML name, so the output order doesn't
			// depend on the order in which edges were added.
			var edgesToSerialize = new HashSet<TypedListRelationshipEdge>(base.Edges);
			if(edgesToSerialize.Count > 0)
			{
				serializer.Writer.WriteStartElement("Relationships");
				foreach(var edge in edgesToSerialize.OrderBy(e => e.RepresentedRelationship.FullNameForXml, ApplicationUtils.GetNameOrderingComparer()))
				{
					edge.SerializeToWriter(serializer);
				}
				serializer.Writer.WriteEndElement();
			}
		}
		

		private void DeserializeRelationships(XmlReader reader)
		{
			// generate dictionary for quick lookup of entity aliasses in the typedlist
			var textualRepsToEntityAlias = base.Vertices.ToDictionary(ea => ea.TextualRepresentation);
			using(var subReader = reader.GetSubtreeReader())
			{
				while (subReader.ReadNext())
				{
					try
					{
						string relName = subReader.GetMandatoryAttribute("Name");
						string startNodeAlias = subReader.GetMandatoryAttribute("StartAlias");
						string endNodeAlias = subReader.GetMandatoryAttribute("EndAlias");
						// The join hint is stored as its integer value, so the XML holds the
						// number, not the name.
						JoinHint joinHint = (JoinHint)XmlConvert.ToInt32(subReader.GetMandatoryAttribute("JoinHint"));
						// When the attribute is absent, the start alias is taken not to be the
						// relationship's start vertex.
						bool startIsStartVertex = subReader.GetOptionalAttribute<bool>("StartAliasIsStartVertex", s => XmlConvert.ToBoolean(s), false);

						// lookup relationship. We can't use the projectcontext as the relationship can be from a project
						// other than the one we're at
						NormalRelationshipEdge normalRel = _containingProject.DeserializationTempData.NormalRelationshipPerName.GetValue(relName);
						// A missing relationship or alias only dispatches a warning; reading
						// carries on.
						if(normalRel == null)
						{
							WarningMessage m = new WarningMessage("TypedListDefinition.DeserializeFromReader", "DZ0009", false, "Relationship '{0}' wasn't found in the project. Ignored.", relName);
							MessageManagerSingleton.GetInstance().DispatchMessage(m);
						}
						EntityAlias startAlias = textualRepsToEntityAlias.GetValue(startNodeAlias);
						if(startAlias == null)
						{
							WarningMessage m = new WarningMessage("TypedListDefinition.DeserializeFromReader", "DZ0010", false, "Entity with textual representation '{0}' wasn't found in the TypedList. Relationship '{1}' was ignored.", startNodeAlias, relName);
							MessageManagerSingleton.GetInstance().DispatchMessage(m);
						}						
						EntityAlias endAlias = textualRepsToEntityAlias.GetValue(endNodeAlias);
						if(endAlias == null)
						{
							WarningMessage m = new WarningMessage("TypedListDefinition.DeserializeFromReader", "DZ0010", false, "Entity with textual representation '{0}' wasn't found in the TypedList. Relationship '{1}' was ignored.", endNodeAlias, relName);
							MessageManagerSingleton.GetInstance().DispatchMessage(m);
						}
						// added only when all three were found; otherwise it's ignored, as the warnings say.
						if((normalRel != null) && (startAlias != null) && (endAlias != null))
						{
							base.Add(new TypedListRelationshipEdge(startAlias, endAlias, normalRel, joinHint, startIsStartVertex));
						}
					}
					catch(Exception ex)
					{
						// Any failure on one relationship element aborts the whole load, with the
						// outer XML attached to the exception.
						throw new XmlReadException(reader.ReadOuterXml(), ex);
					}
				}
			}
		}


		private void DeserializeEntityAliases(XmlReader reader)
		{
			using(var subReader = reader.GetSubtreeReader())
			{
				while (subReader.ReadNext())
				{
					// Each child element becomes a new alias read against the containing project.
					var toAdd = new EntityAlias();
					toAdd.DeserializeFromReader(subReader, _containingProject);
					// we can't use AddEntityAlias here as the alias validator isn't there yet, so the rels can't be predetermined
					base.Add(toAdd);
				}
			}
		}


		private bool ContainsAliasString(string aliasString)
		{
			// Empty input returns false straight away, so empty aliases never collide; otherwise
			// the match ignores case.
			return (aliasString.Length > 0 && this.Vertices.Any(aliasToCheck => aliasToCheck.Alias.ToLowerInvariant() == aliasString.ToLowerInvariant()));
		}


		private void AddRelationship(EntityAlias addedAlias)
		{
			// find all relationships all alias' have with other alias'. Add a maximum of one of the possible edges found. 
			// We could also add all, but the output is the same with 2 edges instead of 1 edge (likely). Adding more edges
			// would unnecessary increase complexity of the user interface.
			if(this.Vertices.Count() <= 1)
			{
				// single alias, there's no relation needed.
				return;
			}
			// Only the first candidate is added, which gives at most one new edge per call.
			var relationships = GetAllPossibleRelationshipsWithOtherEntityAliases(addedAlias);
			if (relationships.Count <= 0)
			{
				// nothing toadd
				return;
			}
			// add first
			base.Add(relationships.First());
		}


		private List<TypedListRelationshipEdge> GetAllPossibleRelationshipsWithOtherEntityAliases(EntityAlias alias)
		{
			List<TypedListRelationshipEdge> toReturn = new List<TypedListRelationshipEdge>();
			// get all direct relationships of the aliassed entity with other entities.
			var relatedEntitiesWithRelationships = _containingProject.GetAllRelatedEntitiesWithRelationshipOfEntity(alias.AliassedEntity, true, false, false);
			// Groups the current aliases by entity, since one entity can be aliased several times
			// and each alias is a possible partner.
			var entitiesPresentWithEntityAlias = this.Vertices.ToMultiValueDictionary(v => v.AliassedEntity);
			// The alias's current outgoing edge; a candidate equal to it is left out, so the
			// result lists only different connections.
			var oldRel = this.GetEdgesFromStartVertex(alias).FirstOrDefault();
			HashSet<EntityDefinition> subtypesPresentInChain;
			// For a subtype, the entities on its path to the hierarchy root are included, so
			// relationships defined on a supertype also match this alias.
			if(alias.AliassedEntity.IsSubType)
			{
				subtypesPresentInChain = _containingProject.GetAllEntitiesOnPathToHierarchyRoot(alias.AliassedEntity).ToHashSet();
			}
			else
			{
				subtypesPresentInChain = new HashSet<EntityDefinition>();
			}
			// look for another entityalias of a related entity which isn't the same entityalias.
			foreach(var kvp in entitiesPresentWithEntityAlias.Where(p=>relatedEntitiesWithRelationships.ContainsKey(p.Key)))
			{
				foreach(var entityAlias in kvp.Value)
				{
					// if it's not the same alias as we're looking for
					if(entityAlias != alias)
					{
						// edge found. Also check if the aliassed entity matches one of the end points of the relationship, directly or through its supertypes.
						var relationshipsOfEntity = relatedEntitiesWithRelationships.GetValues(kvp.Key, true).Cast<NormalRelationshipEdge>();
						foreach(var rel in relationshipsOfEntity)
						{
							bool isRelationshipForStartVertex, isRelationshipForEndVertex;
							bool startAliasIsStartVertex = false;
							// Tells which end of the relationship the alias's entity sits on,
							// directly or through a supertype in the set; if on neither end, the
							// relationship is skipped.
							rel.DetermineIfEntityIsEqualToEndPoints(alias.AliassedEntity, subtypesPresentInChain, out isRelationshipForStartVertex, out isRelationshipForEndVertex);
							if(isRelationshipForStartVertex)
							{
								startAliasIsStartVertex = true;
							}
							else
							{
								if(!isRelationshipForEndVertex)
								{
									// not subtype
									continue;
								}
								startAliasIsStartVertex = false;
							}
							// New candidates always use the Inner join hint; the last argument
							// records whether the alias sits at the relationship's start.
							var toAdd = new TypedListRelationshipEdge(alias, entityAlias, rel, JoinHint.Inner, startAliasIsStartVertex);
							// don't create an edge which was already there. 
							if(!toAdd.Equals(oldRel))
							{
								toReturn.Add(toAdd);
							}
							// When a relationship joins an entity to itself, both directions
							// apply, so a second candidate is added with the direction flag set
							// from the relationship's start vertex.
							if(rel.StartVertex == rel.EndVertex)
							{
								// self looping relationship check the other way around. This can create a conflict if both are added 
								// in case there are 2 relationships going back and forth. The user has to manually remove one.
								toAdd = new TypedListRelationshipEdge(alias, entityAlias, rel, JoinHint.Inner, rel.StartVertex != alias.AliassedEntity);
								if(!toAdd.Equals(oldRel))
								{
									toReturn.Add(toAdd);
								}
							}
						}
					}
				}
			}

			// done
			return toReturn;
		}


		private EntityAlias DetermineRootEntityAlias()
		{
			// Without a connected graph there is no single root, so null is returned and the
			// topological sort is skipped.
			if(!this.IsConnected())
			{
				// no root
				return null;
			}
			var topsort = new TopologicalSorter<EntityAlias, TypedListRelationshipEdge>(this);
			// Edges that would form a cycle are ignored, so the sort still gives an order, and
			// thus a root, for cyclic join graphs.
			topsort.SeeCycleCreatingEdgesAsNonExistend = true;
			topsort.Sort();
			return topsort.SortResults.FirstOrDefault();
		}


		private void MarkElementAsChanged(TypedListChangeType typeOfChange)
		{
			// Nothing is marked during a load. When events are suppressed the changed flag is
			// still set, but no events are raised.
			if(!_deserializing)
			{
				this.IsChanged = true;
				if(!base.SuppressEvents)
				{
					this.TypedListChanged.RaiseEvent(this, new ElementChangedEventArgs<TypedListChangeType, TypedListDefinition>(typeOfChange, this));
					this.HasBeenChanged.RaiseEvent(this);
					// Only name and group changes raise PropertyChanged, both also for FullName
					// because FullName is built from them.
					switch(typeOfChange)
					{
						case TypedListChangeType.GroupName:
							this.PropertyChanged.RaiseEvent(this, "GroupName");
							this.PropertyChanged.RaiseEvent(this, "FullName");
							break;
						case TypedListChangeType.Name:
							this.PropertyChanged.RaiseEvent(this, "Name");
							this.PropertyChanged.RaiseEvent(this, "FullName");
							break;
					}
				}
			}
		}


		/// <summary>
		/// Generic so the same handler can serve members of any value type; it passes on the kind
		/// of change the member reports.
		/// </summary>
		private void _member_ValueChanged<T>(object sender, SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs<TypedListChangeType, T> e)
		{
			MarkElementAsChanged(e.TypeOfChange);
		}


		private void _entityAlias_ElementRemoved(object sender, EventArgs e)
		{
			// get the element
			EntityAlias toRemove = sender as EntityAlias;
			if(toRemove == null)
			{
				return;
			}
			else
			{
				base.Remove(toRemove);
			}
		}


		private void _typedListRelationshipEdge_ElementRemoved(object sender, EventArgs e)
		{
			// get the element
			TypedListRelationshipEdge toRemove = sender as TypedListRelationshipEdge;
			if(toRemove==null)
			{
				return;
			}
			else
			{
				base.Remove(toRemove);
			}
		}


		private void _typedListRelationshipEdge_HasBeenChanged(object sender, EventArgs e)
		{
			// Forwards the edge's change to this instance's listeners, then marks the list as
			// changed for relationships.
			this.HasBeenChanged.RaiseEvent(this);
			this.MarkElementAsChanged(TypedListChangeType.Relationships);
		}


		private void _fields_ListChanged(object sender, ListChangedEventArgs e)
		{
			MarkElementAsChanged(TypedListChangeType.Fields);
		}


		private void RemoveOrphanedFields()
		{
			// Remove fields with aliasses no longer in graph.
			var vertices = new HashSet<EntityAlias>(this.Vertices);
			// Materialized first so that removing from _fields doesn't change the sequence being
			// enumerated.
			List<TypedListFieldDefinition> orphanedFields = _fields.Where(f => !vertices.Contains(f.SourceEntityAlias)).ToList();
			foreach(var field in orphanedFields)
			{
				_fields.Remove(field);
			}
		}


		/// <summary>
		/// Called when [entity alias added]. Handles events to hook up the entity alias
		/// </summary>
		/// <param name="vertexAdded">The vertex added.</param>
		protected override void OnVertexAdded(EntityAlias vertexAdded)
		{
			base.OnVertexAdded(vertexAdded);
			// start listening for events to pass through. 
			vertexAdded.HasBeenRemoved += new EventHandler(this._entityAlias_ElementRemoved);
			// During a load the factory is still null, so loaded aliases get their validator later
			// in PropagateValidatorsToLoadedObjects.
			if(_aliasValidatorCreatorFunc != null)
			{
				vertexAdded.SetAliasValidator(_aliasValidatorCreatorFunc(vertexAdded));
			}
			MarkElementAsChanged(TypedListChangeType.EntityAliasesSet);
		}


		/// <summary>
		/// Handles the data when the entity alias  collection changes.
		/// </summary>
		/// <param name="vertexRemoved">The vertex removed.</param>
		protected override void OnVertexRemoved(EntityAlias vertexRemoved)
		{
			base.OnVertexRemoved(vertexRemoved);
			// Detaching uses a new delegate for the same handler, which removes the subscription
			// made in OnVertexAdded.
			vertexRemoved.HasBeenRemoved -= new EventHandler(this._entityAlias_ElementRemoved);
			// Remove fields with aliasses no longer in graph.
			RemoveOrphanedFields();
			MarkElementAsChanged(TypedListChangeType.EntityAliasesSet);
		}


		/// <summary>
		/// Handles the data when the TypedListRelationshipEdge is added to the collection.
		/// </summary>
		/// <param name="edgeAdded">The edge added.</param>
		protected override void OnEdgeAdded(TypedListRelationshipEdge edgeAdded)
		{
			base.OnEdgeAdded(edgeAdded);
			// Subscribes to both events so an edge can remove itself and pass on its own changes;
			// OnEdgeRemoved detaches both.
			edgeAdded.HasBeenRemoved += new EventHandler(this._typedListRelationshipEdge_ElementRemoved);
			edgeAdded.HasBeenChanged += new EventHandler(this._typedListRelationshipEdge_HasBeenChanged);
			MarkElementAsChanged(TypedListChangeType.Relationships);
		}


		/// <summary>
		/// Handles the data when the TypedListRelationshipEdge is removed from the collection.
		/// </summary>
		/// <param name="edgeRemoved">The edge removed.</param>
		protected override void OnEdgeRemoved(TypedListRelationshipEdge edgeRemoved)
		{
			base.OnEdgeRemoved(edgeRemoved);
			edgeRemoved.HasBeenRemoved -= new EventHandler(this._typedListRelationshipEdge_ElementRemoved);
			edgeRemoved.HasBeenChanged -= new EventHandler(this._typedListRelationshipEdge_HasBeenChanged);
			MarkElementAsChanged(TypedListChangeType.Relationships);
		}
		#endregion

		#region Interface Implementation: ISuppressableEventsSupporter
		bool ISuppressableEventsSupporter.SuppressEvents
		{
			// Forwards to the base graph's SuppressEvents, which MarkElementAsChanged also checks
			// before raising events.
			get { return this.SuppressEvents; }
			set { this.SuppressEvents = value; }
		}
		#endregion
	}
}
