using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.Graphs.Algorithms;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Central class which controls ValueTypeDefinition instances. This class holds all the value types defined in the various groups.
	/// </summary>
	public class ValueTypeDefinitionList : CommandifiedList<ValueTypeDefinition>, ISerializableToXml
	{
		#region Class Member Declarations
		private bool _deserializing = false;
		private readonly Project _containingProject;

		/// <summary>
		/// Fired when a ValueTypeDefinition instance raised an event.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>> ValueTypeDefinitionChanged;
		#endregion
	
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingProject">The project on which this definition list list operates</param>
		public ValueTypeDefinitionList(Project containingProject)
		{
			_containingProject = containingProject;
		}


		/// <summary>
		/// Gets a list with all the value types which have a reference to the valueTypeToAvoid. This is the list
		/// of all value types which are the source of an edge ending in valueTypeToAvoid in the graph which represents
		/// the value types adorned with the dependencies between these. The dependencies between the value types are
		/// determined by the value types used as types for fields. If a field has as field type another value type, that
		/// value type is a 'dependency' for the value type containing that field. For example, if value type A contains a
		/// field of type value type B, value type A has a dependency on value type B. If value type B also contains
		/// a field based on a value type, value type B has a dependency on that value type too, that is, value type A has
		/// a transitive dependency on that value type.<br/><br/>
		/// If a value type is deleted, the resulting list of value types with References To It can be used to change the type
		/// of the fields using it into a different type.
		/// Note: self referencing value types always have a Reference to themselves.
		/// </summary>
		/// <param name="valueTypeToAvoid">The value type to which the value types should hold a Reference.</param>
		/// <returns>A list with all the value types with a Reference to the value type passed in, or null if the value type
		/// passed in was null.</returns>
		public List<ValueTypeDefinition> GetAllValueTypesReferringToValueType(ValueTypeDefinition valueTypeToAvoid)
		{
			List<ValueTypeDefinition> toReturn = null;
			if(valueTypeToAvoid == null)
			{
				return toReturn;
			}
			var graph = GetTransitiveClosureOfDependencyGraph();
			toReturn = graph.Vertices.Where(v => graph.ContainsEdge(v, valueTypeToAvoid) && (v!=valueTypeToAvoid)).ToList();
			return toReturn;
		}


		/// <summary>
		/// Gets the transitive closure of the graph created by CreateDirectedGraphFromKnownValueTypes and returns that.
		/// </summary>
		public DirectedGraph<ValueTypeDefinition, DirectedEdge<ValueTypeDefinition>> GetTransitiveClosureOfDependencyGraph()
		{
			var dependencyGraph = CreateDirectedGraphFromKnownValueTypes();
			dependencyGraph.EdgeProducerFunc = (a, b) => new DirectedEdge<ValueTypeDefinition>(a, b);
			return dependencyGraph.TransitiveClosure();
		}


		/// <summary>
		/// Creates a DirectedGraph instance from the value types known in this instance. The graph will include the references between
		/// the value types determined by the fields of value types based on a value type.
		/// </summary>
		private DirectedGraph<ValueTypeDefinition, DirectedEdge<ValueTypeDefinition>> CreateDirectedGraphFromKnownValueTypes()
		{
			var toReturn = new DirectedGraph<ValueTypeDefinition, DirectedEdge<ValueTypeDefinition>>();
			foreach(var valueType in this.OrderBy(vt=>vt.GroupName, ApplicationUtils.GetNameOrderingComparer()).ThenBy(vt=>vt.Name, ApplicationUtils.GetNameOrderingComparer()))
			{
				// first add the value type itself
				toReturn.Add(valueType);

				// then loop through its fields and add all fields which are value types to the graph too, as well as the edge between the two which
				// is the actual dependency, i.e. A() based on B -> add edge from A to B.
				foreach(var field in valueType.Fields)
				{
					if(field.FieldType != null && field.FieldType.KindOfType == FieldTypeKind.ValueTypeDefinition)
					{
						toReturn.Add(new DirectedEdge<ValueTypeDefinition>(valueType, (ValueTypeDefinition)field.FieldType));
					}
				}
			}
			return toReturn;
		}


		#region Class Method Definitions
		/// <summary>
		/// Serializes the contents of this instance to the serializer passed in. The serializer has to provide the XmlWriter which is to be used.
		/// The element returned by serializer.Writer after completion should be left with its the current node state being the the parent node
		/// of the element written. E.g. if the element is a complex type, the serializer.Writer.WriteEndElement should be called, if the
		/// element is an empty element, the caller should call serializer.Writer.Skip().
		/// </summary>
		/// <param name="serializer">The serializer object which has the XmlWriter which should be used</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("ValueTypeDefinitions");
			// create and sort a directed graph from the known value types. 
			// The sorting guarantees that if a value type A is based on B and B is based on C,
			// then C will be redefined before B, B before A. This to make sure that if a definition's
			// field is based on another value type, and that value type is defined after the definition itself,
			// on a reload the definition's validators couldn't be set.
			DirectedGraph<ValueTypeDefinition, DirectedEdge<ValueTypeDefinition>> graph = CreateDirectedGraphFromKnownValueTypes();
			TopologicalSorter<ValueTypeDefinition, DirectedEdge<ValueTypeDefinition>> sorter = new TopologicalSorter<ValueTypeDefinition, DirectedEdge<ValueTypeDefinition>>(graph);
			sorter.Sort();
			foreach(ValueTypeDefinition value in sorter.SortResults)
			{
				value.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();	// ValueTypeDefinitions
		}

		
		/// <summary>
		/// Deserializes the contents of this instance from the reader passed in.
		/// </summary>
		/// <param name="reader">The xmlreader to use to deserialize the values from</param>
		/// <param name="containingProject">The project which serves as the container for the valuetype definitions</param>
		public void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
			try
			{
				_deserializing = true;
				this.SuppressEvents = true;
				reader.PrepareReaderForFirstRead();		// position the reader to the first element
				using(XmlReader readerSubTree = reader.GetSubtreeReader())
				{
					while(readerSubTree.ReadNext())
					{
						// read element
						ValueTypeDefinition definition = new ValueTypeDefinition();
						definition.DeserializeFromReader(readerSubTree, containingProject);
						definition.CreateValidators(containingProject);
						definition.PropagateValidatorsToLoadedObjects();
						this.Add(definition);
					}
				}
			}
			finally
			{
				this.SuppressEvents = false;
				_deserializing = false;
			}
		}


		/// <summary>
		/// Gets all the value types in this list in this list which have fields matching the fields in parameter fields. If 'fields' is empty, an empty list
		/// is returned. 
		/// </summary>
		/// <param name="fields">The fields.</param>
		internal List<ValueTypeDefinition> GetAllMatchingValueTypes(List<FieldElement> fields)
		{
			var toReturn = new List<ValueTypeDefinition>();
			if(fields == null || fields.Count <= 0)
			{
				return toReturn;
			}
			
			// get all value types with a subset or equal set of fields as fields passed in. First copy over the list, sort
			// that on the fieldtype's typename and then get the field names of the copied list. These will be used to check
			// the list.
			var fieldTypes = fields.Select(f => f.FieldType).OrderBy(t => t.TypeName, ApplicationUtils.GetNameOrderingComparer()).ToList();
			var fieldTypesList = this.Where(vt => vt.Fields.Select(f => f.FieldType).OrderBy(t => t.TypeName, ApplicationUtils.GetNameOrderingComparer()).SequenceEqual(fieldTypes)).ToList();

			// create a dictionary with as key the fieldtype and as value all the fields of that fieldtype in 'fields'. This is used to validate
			// if a value type in the fieldTypeList has a set of fields whose field names match the same number of items.
			var fieldNamesPerFieldType = fields.GroupBy(f => f.FieldType).Select(g => g).ToDictionary(x => x.Key);
			bool foundMismatch;
			foreach(var fieldTypeSet in fieldTypesList)
			{
				// get all groups with field count > 1, which means more than 1 field in the value type have that fieldtype
				var groups = fieldTypeSet.Fields.GroupBy(f => f.FieldType).Select(g => g).Where(g => g.Count() > 1);
				foundMismatch = false;
				foreach(var groupWithMultipleFields in groups)
				{
					// get fields in the dictionary for that field type and check if all fields are present with the same name. 
					var setOfFieldsWithFieldType = fieldNamesPerFieldType.GetValue(groupWithMultipleFields.Key);
					if(setOfFieldsWithFieldType == null)
					{
						foundMismatch = true;
						break;
					}
					var setOfFieldsWithFieldTypeNames = setOfFieldsWithFieldType.Select(f => f.Name.ToLowerInvariant()).ToHashSet();
					foreach(var f in groupWithMultipleFields)
					{
						if(!setOfFieldsWithFieldTypeNames.Contains(f.Name.ToLowerInvariant()))
						{
							foundMismatch = true;
							break;
						}
					}
					if(foundMismatch)
					{
						break;
					}
				}
				if(!foundMismatch)
				{
					// it's a match!
					toReturn.Add(fieldTypeSet);
				}
			}
			
			return toReturn;
		}


		/// <summary>
		/// Validates this instance, returns true if fine, false otherwise
		/// </summary>
		internal bool Validate()
		{
			bool toReturn = true;
			foreach(var valueType in this)
			{
				toReturn &= valueType.Validate(_containingProject);
			}
			
			// Check whether groups are used as opposed to GroupUsage == AsVisualGroupingMechanism. In case AsVisualGroupingMechanism is used, the 
			// names of the value types have to be unique across the entire project
			if(_containingProject.Properties.GroupUsage == GroupUsageType.AsVisualGroupingMechanism)
			{
				// get each name with count > 1, i.e. duplicated value types.
				var groupedItems = this.GroupBy(v => v.Name).Where(g => g.Count() > 1);
				foreach(var item in groupedItems)
				{
					toReturn = false;
					int i = 1;
					string valueTypeName = item.Key;
					var message = new ErrorMessage("The name '{0}'", true,
													"The name '{0}' is used by multiple value types across different groups. This isn't allowed as the project's GroupUsage setting is set to 'AsVisualGroupingMechanism'.",
													valueTypeName);
					foreach(var duplicatedElement in item)
					{
						// create a reference
						ValueTypeDefinition involvedElementTmpVariable = duplicatedElement;
						message.AddCorrection(string.Format("Open '{0}' in its editor and manually correct the name into a unique name.", involvedElementTmpVariable.FullName),
											i, 
											() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(involvedElementTmpVariable.CreateSourceLocationDataObject()));
						i++;
					}
					MessageManagerSingleton.GetInstance().DispatchMessage(message);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Updates the output setting values containers with defaults. The defaultsContainer object passed in is the Defaults container singleton instance.
		/// </summary>
		/// <param name="defaultsContainer">The defaults container.</param>
		internal void UpdateOutputSettingValuesContainersWithDefaults(OutputSettingValuesContainer defaultsContainer)
		{
			foreach(var valueType in this)
			{
				valueType.UpdateOutputSettingValuesContainersWithDefaults(defaultsContainer);
			}
		}
		#endregion


		#region Eventhandlers and overridden methods
		/// <summary>
		/// Called when [adding item]. Binds event handlers to item.
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnAddingItem(ValueTypeDefinition item)
		{
			item.GroupableModelElementChanged += new EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(_valueTypeDefinition_GroupableModelElementChanged);
			// bind event handlers now, which is done upon add, to avoid conflicts with deserialize. 
			item.BindEventHandlers();
			item.ContainingProject = _containingProject;
			base.OnAddingItem (item);
		}


		/// <summary>
		/// Called when [clearing].
		/// </summary>
		protected override void OnClearing()
		{
			foreach(var element in this)
			{
				element.ContainingProject = null;
				element.GroupableModelElementChanged -= new EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(_valueTypeDefinition_GroupableModelElementChanged);
				element.UnbindEventHandlers();
			}
			base.OnClearing();
		}


		/// <summary>
		/// Called when [removing item].
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnRemovingItem(ValueTypeDefinition item)
		{
			item.GroupableModelElementChanged -= new EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>>(_valueTypeDefinition_GroupableModelElementChanged);
			item.ContainingProject = null;
			item.UnbindEventHandlers();
			base.OnRemovingItem (item);
		}


		/// <summary>
		/// Handles the GroupableModelElementChanged event of the ValueTypeDefinition control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs&lt;GroupableModelElementChangeType, GroupableModelElement&gt;"/> instance containing the event data.</param>
		private void _valueTypeDefinition_GroupableModelElementChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			if(_deserializing)
			{
				return;
			}

			ValueTypeDefinitionChanged.RaiseEvent(sender, e);
		}
		#endregion
	}
}
