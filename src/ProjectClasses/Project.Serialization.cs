using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.Graphs.Algorithms;
using SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Simple class which holds all information about a EldeRia project. It can also store and load the project to/from a file as XML.<br/>
	/// While all files used by a project are xml based files, it's not recommended to edit the file of this class in a non-programmatic way. 
	/// Whenever possible use API calls. 
	/// </summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Class Methods

		/// <summary>
		/// Checks whether project was saved with same version as provided as file name.
		/// </summary>
		/// <param name="destinationFileName">Filename of file to read from.</param>
		/// <param name="existingFileVersion">Existing version in file.</param>
		/// <returns>True if versions match or check was skipped, false otherwise</returns>
		private static bool CheckIfExistingFileIsSavedWithSameVersion(string destinationFileName, out string existingFileVersion)
		{
			bool ret = true;
			existingFileVersion = ApplicationConstants.EldeRiaProVersion;
			XmlReader reader = XmlUtils.CreateXmlReader(destinationFileName);
			try
			{
			bool result = reader.PrepareReaderForFirstRead();
			if(result)
			{
				// read till 'project' element
				existingFileVersion = string.Empty;
				while(!reader.EOF && reader.LocalName!= "Project")
				{
					reader.Read();
				}

				if(!reader.EOF)
				{
					existingFileVersion = reader.GetAttribute("Version");
					ret = (existingFileVersion == ApplicationConstants.EldeRiaProVersion);
				}
			}
			}
			finally
			{
				reader.Close();
			}
			return ret;
		}


		#region Serialization methods

		/// <summary>
		/// Serializes the code generation cycle preferences
		/// </summary>
		/// <param name="serializer">Serializer to use.</param>
		private void SerializeCodeGenerationCyclePreferences(ISerializer serializer)
		{
			if(this.CodeGenerationCyclePreferencesPerOutputType.Count <= 0)
			{
				// no code generation cycle preferences
				return;
			}
			serializer.Writer.WriteStartElement("CodeGenerationCyclePreferences");
			foreach(var pair in this.CodeGenerationCyclePreferencesPerOutputType)
			{
				serializer.Writer.WriteStartElement("OutputType");
				serializer.Writer.WriteAttributeString("Value", XmlConvert.ToString((int)pair.Key));
				pair.Value.SerializeToWriter(serializer);
				serializer.Writer.WriteEndElement();
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Serializes the code generation metadata defaults
		/// </summary>
		/// <param name="serializer">Serializer to use.</param>
		private void SerializeCodeGenerationMetaDataDefaults(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("CodeGenerationMetaDataDefaults");
			foreach(var pair in this._defaultsPerTargetElementType)
			{
				if(pair.Value.IsEmpty)
				{
					continue;
				}
				serializer.Writer.WriteStartElement("TargetElement");
				serializer.Writer.WriteAttributeString("Type", XmlConvert.ToString((int)pair.Key));
				pair.Value.SerializeToWriter(serializer);
				serializer.Writer.WriteEndElement();
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Serializes the type shortcuts.
		/// </summary>
		/// <param name="serializer">Serializer to use.</param>
		private void SerializeTypeShortcuts(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("TypeShortcuts");
			foreach(TypeShortcut typeShortcut in this.TypeShortcuts.Where(tsc=>!tsc.IsSystemTypeShortcut).OrderBy(sc=>sc.Shortcut, ApplicationUtils.GetNameOrderingComparer()))
			{
				typeShortcut.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Serializes the entity model.
		/// </summary>
		/// <param name="serializer">Serializer to use.</param>
		private void SerializeEntityModel(ISerializer serializer)
		{
			if((this.ValueTypes.Count <= 0) && (this.EntityModel.Vertices.Count() <= 0))
			{
				// neither value types, entities, inheritances, nor relationships in the project, don't serialize anything
				return;
			}
			serializer.Writer.WriteStartElement("EntityModel");
			this.ValueTypes.SerializeToWriter(serializer);
			this.EntityModel.SerializeToWriter(serializer);
			this.InheritanceHierarchies.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement(); // </EntityModel>
		}
		#endregion

		#region De-serialization methods

		/// <summary>
		/// Deserializes the entity model from the reader specified.
		/// </summary>
		/// <param name="reader">The XmlReader to use for reading.</param>
		/// <exception cref="SerializationException">Thrown when serialized data is incorrect or missing</exception>
		/// <exception cref="XmlException">Thrown when the reader does no reference an xml document or the document is invalid xml.</exception>
		private void DeserializeEntityModel(XmlReader reader)
		{
			// should be placed on the EntityModel element in the xml string
			reader.PrepareReaderForFirstRead();
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					switch(subTreeReader.LocalName)
					{
						case "ValueTypeDefinitions":
							this.ValueTypes.DeserializeFromReader(subTreeReader, this);
							break;
						case "EntityDefinitions":
							this.EntityModel.DeserializeEntitiesFromReader(subTreeReader, this);
							break;
						case "Relationships":
							this.EntityModel.DeserializeRelationshipsFromReader(subTreeReader, this);
							break;
						case "InheritanceHierarchies":
							this.InheritanceHierarchies.DeserializeFromReader(subTreeReader, this);
							break;
					}
				}
			}

			#region Do stuff which can now be done as the model is ready for it.
			
			var entityDefinitionPerFullName = this.EntityModel.Vertices.ToDictionary(e => e.FullName);

			// Do this BEFORE the relationship field/field matches are read!
			this.DeserializeFieldsMappedOntoRelatedFields(entityDefinitionPerFullName);
			
			// deserializer FKFields BEFORE the field/field relationship bucket lists are assigns!
			this.DeserializeForeignKeyFields(entityDefinitionPerFullName);

			// now process the field-field lists of relationships
			this.DeserializeFieldFieldRelationships();

			this.DeserializeUniqueConstraints();

			#endregion
		}


		/// <summary>
		/// Deserializes the layout information. Has to be done after the entity/value-type model is deserialized.
		/// </summary>
		/// <param name="reader">The reader.</param>
		private void DeserializeLayoutInformation(XmlReader reader)
		{
			reader.PrepareReaderForFirstRead();
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					switch(subTreeReader.LocalName)
					{
						case "ModelViews":
							this.ModelViews.DeserializeLayoutInformation(subTreeReader, this);
							break;
					}
				}
			}
		}


		/// <summary>
		/// Deserializes the field field relationships.
		/// </summary>
		private void DeserializeFieldFieldRelationships()
		{
			foreach(var pair in this.DeserializationTempData.FieldFieldRelationshipsPerRelationship)
			{
				// pair.Key is relationship, pair.Value is the list of field/field name pairs.
				pair.Key.DeserializeFieldRelationships(pair.Value);
			}
		}


		/// <summary>
		/// Deserializes the unique constraints. Has to be called at a later stage in the deserialization step because all deserialization code for
		/// entity definitions depends on fields to exist when deserializing unique constraints.
		/// </summary>
		private void DeserializeUniqueConstraints()
		{
			foreach(var bucket in this.DeserializationTempData.UniqueConstraintReadXmlBuckets)
			{
				bucket.ContainingElement.DeserializeUniqueConstraintFromBucket(bucket);
			}
		}


		/// <summary>
		/// Deserializes the fields mapped onto related fields.
		/// </summary>
		/// <param name="entityDefinitionPerFullName">The entity definition per full name.</param>
		private void DeserializeFieldsMappedOntoRelatedFields(Dictionary<string, EntityDefinition> entityDefinitionPerFullName)
		{
			if(this.DeserializationTempData.ForfReadXmlBuckets.Count <= 0)
			{
				return;
			}

			bool deserializingStateStorage = false;
			EntityDefinition entityContainingFieldToMap = null;
			foreach(ForfReadXmlBucket fieldMappedOntoRelatedFieldBucket in this.DeserializationTempData.ForfReadXmlBuckets)
			{
				deserializingStateStorage = fieldMappedOntoRelatedFieldBucket.ContainingElement.Deserializing;
				fieldMappedOntoRelatedFieldBucket.ContainingElement.Deserializing = true;
				// first grab the entity which contains the field
				string entityName;
				string fieldName;
				ApplicationUtils.DetermineEntityNameAndFieldNameFromXmlName(fieldMappedOntoRelatedFieldBucket.MappedField, out entityName, out fieldName);
				if(!entityDefinitionPerFullName.TryGetValue(entityName, out entityContainingFieldToMap))
				{
					throw new XmlReadException(string.Empty, new XmlException(string.Format("The entity '{0}' referred by Field mapped onto related field '{1}' wasn't found",
																							entityName, string.Format("{0}.{1}", fieldMappedOntoRelatedFieldBucket.ContainingElement.FullName, fieldMappedOntoRelatedFieldBucket.Name))));
				}

				// grab the field
				FieldElement theField = entityContainingFieldToMap.Fields.Where(f => f.Name == fieldName).FirstOrDefault();
				if(theField == null)
				{
					throw new XmlReadException(string.Empty, new XmlException(string.Format("The field '{0}' in entity '{1}' referred by Field mapped onto related field '{2}' wasn't found",
																							fieldName, entityName, string.Format("{0}.{1}", fieldMappedOntoRelatedFieldBucket.ContainingElement.FullName, fieldMappedOntoRelatedFieldBucket.Name))));
				}
				
				// grab the relationship
				NormalRelationshipEdge relationship;
				if(!this.DeserializationTempData.NormalRelationshipPerName.TryGetValue(fieldMappedOntoRelatedFieldBucket.RelationshipName, out relationship))
				{
					throw new XmlReadException(string.Empty, new XmlException(string.Format("The relationship '{0}' referred by Field mapped onto related field '{1}' wasn't found",
																							fieldMappedOntoRelatedFieldBucket.RelationshipName, string.Format("{0}.{1}", fieldMappedOntoRelatedFieldBucket.ContainingElement.FullName, fieldMappedOntoRelatedFieldBucket.Name))));
				}

				// check whether the relationship is of the right type: not 1:n or m:1 via navigator/m:1 or 1:n via reversed navigator
				if(((fieldMappedOntoRelatedFieldBucket.ViaStartNavigator && relationship.StartEntityIsPkSide) && (relationship.RelationshipType==EntityRelationshipType.OneToMany))
					|| (!fieldMappedOntoRelatedFieldBucket.ViaStartNavigator && !relationship.StartEntityIsPkSide) && (relationship.RelationshipType==EntityRelationshipType.ManyToOne))
				{
					throw new XmlReadException(string.Empty, new XmlException(string.Format("The relationship '{0}' referred by Field mapped onto related field '{1}' isn't of the right type: the field isn't at the FK side of the relationship, while the relationship is of type m:1/1:n.",
																							fieldMappedOntoRelatedFieldBucket.RelationshipName, string.Format("{0}.{1}", fieldMappedOntoRelatedFieldBucket.ContainingElement.FullName, fieldMappedOntoRelatedFieldBucket.Name))));
				}

				// check whether the navigator is set. Checking one check is enough, as the mapping-dialog will make sure that the relationship is still pointed to
				// the same fields.
				if((fieldMappedOntoRelatedFieldBucket.ViaStartNavigator && string.IsNullOrEmpty(relationship.StartEntityNavigator)) || (!fieldMappedOntoRelatedFieldBucket.ViaStartNavigator && string.IsNullOrEmpty(relationship.EndEntityNavigator)))
				{
					throw new XmlReadException(string.Empty, new XmlException(string.Format("The FK side navigator of relationship '{0}' referred by Field mapped onto related field '{1}' is empty.",
																							fieldMappedOntoRelatedFieldBucket.RelationshipName, string.Format("{0}.{1}", fieldMappedOntoRelatedFieldBucket.ContainingElement.FullName, fieldMappedOntoRelatedFieldBucket.Name))));
				}
				
				// create a new RelatedFieldElement and bind it to the model
				RelatedFieldElement relatedFieldElement = new RelatedFieldElement(theField, relationship, fieldMappedOntoRelatedFieldBucket.ViaStartNavigator, true, false);
				relatedFieldElement.BindEvents();
				
				// Create the FieldMappedOntoRelatedField using the RelatedFieldElement and store it in the containing entity.
				FieldMappedOntoRelatedField toAdd = new FieldMappedOntoRelatedField(fieldMappedOntoRelatedFieldBucket.ContainingElement, fieldMappedOntoRelatedFieldBucket.Name,
																					relatedFieldElement, fieldMappedOntoRelatedFieldBucket.IsReadOnly,
																					fieldMappedOntoRelatedFieldBucket.OutputSettingValues);
				fieldMappedOntoRelatedFieldBucket.ContainingElement.FieldsMappedOntoRelatedFields.Add(toAdd);
				fieldMappedOntoRelatedFieldBucket.ContainingElement.Deserializing = deserializingStateStorage;
			}
		}

		/// <summary>
		/// Deserializes the foreign key fields.
		/// </summary>
		/// <param name="entityDefinitionPerFullName">The entity definition per full name.</param>
		private void DeserializeForeignKeyFields(Dictionary<string, EntityDefinition> entityDefinitionPerFullName)
		{
			if(this.DeserializationTempData.ForeignKeyFieldReadXmlBuckets.Count <= 0)
			{
				return;
			}

			#region Sort buckets so we process FK fields in the right order. First, create graph of entity parents.

			// Create a graph of parent entities of entities which are actually in relationships. We then first process buckets with FK fields added
			// to entities which are closest to the root of the graph, so that the process of creating FK fields is done in one session.
			// e.g.: if there are 3 Fk fields mapped to PK fields in an HR relationship of Employee 1:N Project with Company, 
			// two in Project and one further away from Project: Employee.OfficeId, Project.DepartmentCompanyId and Project.DepartmentOfficeId,
			// the model of Employee/Project has to be passed before we can add the 2 Project FK Fields.
			DirectedGraph<EntityDefinition, DirectedEdge<EntityDefinition>> tempGraph = new DirectedGraph<EntityDefinition, DirectedEdge<EntityDefinition>>(false);
			var fkFieldReadBucketsGroupedPerEntity = new MultiValueDictionary<EntityDefinition, ForeignKeyFieldReadXmlBucket>();
			
			// this list is used to store entities directly, which don't have parents, otherwise these are lost in the sort of the graph.
			var entitiesWithoutParents = new List<EntityDefinition>();
			
			foreach(ForeignKeyFieldReadXmlBucket bucket in this.DeserializationTempData.ForeignKeyFieldReadXmlBuckets)
			{
				NormalRelationshipEdge normalRelationship;
				if(!this.DeserializationTempData.NormalRelationshipPerName.TryGetValue(bucket.RelationshipName, out normalRelationship))
				{
					throw new XmlReadException(string.Empty, new XmlException(string.Format("The relationship '{0}' referred by Foreign Key field '{1}' wasn't found",
																							bucket.RelationshipName, string.Format("{0}.{1}", bucket.ContainingElement.FullName, bucket.Name))));
				}

				// if both sides are the same, it's not in the graph, which means it's not possible to be added with below.
				if(normalRelationship.EntityFkSide == normalRelationship.EntityPkSide)
				{
					entitiesWithoutParents.Add(normalRelationship.EntityFkSide);
				}
				else
				{
					tempGraph.Add(new DirectedEdge<EntityDefinition>(normalRelationship.EntityFkSide, normalRelationship.EntityPkSide));
				}
				fkFieldReadBucketsGroupedPerEntity.Add(normalRelationship.EntityFkSide, bucket);
			}

			// now we have to deserialize the FK fields in the order of the entities. We do this with a topological sort
			var sorter = new TopologicalSorter<EntityDefinition, DirectedEdge<EntityDefinition>>(tempGraph){SeeCycleCreatingEdgesAsNonExistend = true};
			sorter.Sort();
			#endregion
		
			foreach(EntityDefinition entityDefinition in sorter.SortResults.Union(entitiesWithoutParents))
			{
				HashSet<ForeignKeyFieldReadXmlBucket> bucketsToProcess = fkFieldReadBucketsGroupedPerEntity.GetValue(entityDefinition);
				if(bucketsToProcess == null)
				{
					continue;
				}

				foreach(ForeignKeyFieldReadXmlBucket bucket in bucketsToProcess)
				{
					// first grab the entity which contains the field
					string entityName;
					string fieldName;
					bool deserializingStateStorage = bucket.ContainingElement.Deserializing;
					bucket.ContainingElement.Deserializing = true;
					ApplicationUtils.DetermineEntityNameAndFieldNameFromXmlName(bucket.MappedField, out entityName, out fieldName);
					EntityDefinition entityContainingFieldToBeMappedOnto;
					if(!entityDefinitionPerFullName.TryGetValue(entityName, out entityContainingFieldToBeMappedOnto))
					{
						throw new XmlReadException(string.Empty, new XmlException(string.Format("The entity '{0}' referred by Foreign Key field '{1}' wasn't found",
																								entityName, string.Format("{0}.{1}", bucket.ContainingElement.FullName, bucket.Name))));
					}

					// grab the FieldElement or IdentityFieldElement.
					// This requires we use a new select operator which finds both PK fields and normal fields. They're not treated
					// as one in the model.
					IFieldElementCore fieldToBeMappedOnto = entityContainingFieldToBeMappedOnto.Fields.Cast<IFieldElementCore>().Union(entityContainingFieldToBeMappedOnto.IdentifyingFields.Cast<IFieldElementCore>()).Where(f => f.Name == fieldName).FirstOrDefault();
					if(fieldToBeMappedOnto == null)
					{
						throw new XmlReadException(string.Empty, new XmlException(string.Format("The field '{0}' in entity '{1}' referred by Foreign Key field '{2}' wasn't found",
																								fieldName, entityName, string.Format("{0}.{1}", bucket.ContainingElement.FullName, bucket.Name))));
					}
				
					// grab the relationship
					NormalRelationshipEdge relationship;
					if(!this.DeserializationTempData.NormalRelationshipPerName.TryGetValue(bucket.RelationshipName, out relationship))
					{
						throw new XmlReadException(string.Empty, new XmlException(string.Format("The relationship '{0}' referred by Foreign Key field '{1}' wasn't found",
																								bucket.RelationshipName, string.Format("{0}.{1}", bucket.ContainingElement.FullName, bucket.Name))));
					}

					// check whether the relationship is of the right type: 1:n via navigator or reversed navigator
					if((bucket.ViaStartNavigator && relationship.StartEntityIsPkSide) || (!bucket.ViaStartNavigator && !relationship.StartEntityIsPkSide))
					{
						throw new XmlReadException(string.Empty, new XmlException(string.Format("The relationship '{0}' referred by Foreign Key field '{1}' isn't of the right type: the field isn't at the FK side of the relationship.",
																								bucket.RelationshipName, string.Format("{0}.{1}", bucket.ContainingElement.FullName, bucket.Name))));
					}

					// check whether the navigator is set. Checking one check is enough, as the mapping-dialog will make sure that the relationship is still pointed to
					// the same fields.
					if((bucket.ViaStartNavigator && string.IsNullOrEmpty(relationship.StartEntityNavigator)) || (!bucket.ViaStartNavigator && string.IsNullOrEmpty(relationship.EndEntityNavigator)))
					{
						throw new XmlReadException(string.Empty, new XmlException(string.Format("The FK side navigator of relationship '{0}' referred by Foreign Key field '{1}' is empty.",
																								bucket.RelationshipName, string.Format("{0}.{1}", bucket.ContainingElement.FullName, bucket.Name))));
					}

					// ok PK side field to map onto has been found, let's now create the FKField on our side. Use the method in Entity for this so
					// it calls into the Relationship and all logic is found in one method.
					// NOTE: bucket.OutputSettingValues is actually a mutated copy from the deserialization buffer. It MUST replace the field settings set in
					// the copy, as it can contain user set values.
					FieldElement toAdd = entityDefinition.CreateAndAddFkFieldFromPkField((FieldElement)fieldToBeMappedOnto, 
																						 relationship.NavigatorFkSide, this.Properties);
					toAdd.Deserializing = true;
					toAdd.Name = bucket.Name;
					toAdd.IsOptional = bucket.IsOptional;
					toAdd.IsPartOfIdentifyingFields = bucket.IsPartOfIdentifyingFields;
					toAdd.IsDiscriminator = bucket.IsDiscriminator;
					toAdd.IsReadOnly = bucket.IsReadOnly;
					toAdd.OutputSettingValues = bucket.OutputSettingValues;
					toAdd.Deserializing = false;

					// reset state and create the field-field pair for this relationship. As we don't store a pair for FK-side fields of relationships,
					// it has to be stored in the pair-data-container temporary object.
					bucket.ContainingElement.Deserializing = deserializingStateStorage;
					this.DeserializationTempData.AddFieldFieldNamePairForRelationship(relationship, toAdd.Name, fieldToBeMappedOnto.Name);
				}
			}
		}


		/// <summary>
		/// Deserializes the code generation cycle preferences
		/// </summary>
		/// <param name="reader">The XmlReader to use for reading.</param>
		private void DeserializeCodeGenerationCyclePreferences(XmlReader reader)
		{
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				try
				{
					while(subTreeReader.ReadNext())
					{
						switch(subTreeReader.LocalName)
						{
							case "OutputType":
								CodeGenerationCycleOutputType outputType = (CodeGenerationCycleOutputType)XmlConvert.ToInt32(subTreeReader.GetAttribute("Value"));
								CodeGenerationCyclePreferences cyclePreference = new CodeGenerationCyclePreferences();
								cyclePreference.OutputType = outputType;
								cyclePreference.DeserializeFromReader(subTreeReader);
								this.CodeGenerationCyclePreferencesPerOutputType.Add(outputType, cyclePreference);
								break;
						}
					}
				}
				catch(Exception ex)
				{
					throw new XmlReadException(subTreeReader.ReadOuterXml(), ex);
				}
			}
		}
		

		/// <summary>
		/// Deserializes the target element specific metadata defaults.
		/// </summary>
		/// <param name="reader">The XmlReader to use for reading.</param>
		private void DeserializeCodeGenerationMetaDataDefaults(XmlReader reader)
		{
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				try
				{
					while(subTreeReader.ReadNext())
					{
						if(!subTreeReader.IsEmptyElement)
						{
							var targetElementType = (FrameworkSettingTargetElementType)XmlConvert.ToInt32(subTreeReader.GetAttribute("Type"));
							var container = this._defaultsPerTargetElementType.GetValue(targetElementType);
							using(XmlReader subReader = subTreeReader.GetSubtreeReader())
							{
								while(subReader.ReadNext())
								{
									container.DeserializeFromReader(subReader);
								}
							}
						}
					}
				}
				catch(Exception ex)
				{
					throw new XmlReadException(subTreeReader.ReadOuterXml(), ex);
				}
			}
		}


		/// <summary>
		/// Deserializes the type shortcuts.<br/>
		/// Only type shortcuts which aren't already present (e.g. system type shortcuts) are added, so the TypeShortcuts list gets only the
		/// additional user defined type shortcuts.
		/// </summary>
		/// <param name="reader">The XmlReader to use for reading.</param>
		private void DeserializeTypeShortcuts(XmlReader reader)
		{
			reader.PrepareReaderForFirstRead();
			var systemTypeShortcuts = this.TypeShortcuts.ToDictionary(tsc => tsc.Shortcut.ToLowerInvariant());
			var availableTypes = this.GetAllCoreTypesOfAllTypeConvertersAndImportedTypes().ToDictionary(t => t.GetFullTypeName());
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				try
				{
					while(subTreeReader.ReadNext())
					{
						var typeShortcut = new TypeShortcut();
						typeShortcut.DeserializeFromReader(subTreeReader, availableTypes);
						if(!systemTypeShortcuts.ContainsKey(typeShortcut.Shortcut.ToLowerInvariant()))
						{
							// it's not a system shortcut, so it's not already an item in the list. Add it to the list. 
							this.TypeShortcuts.Add(typeShortcut);
							systemTypeShortcuts.Add(typeShortcut.Shortcut.ToLowerInvariant(), typeShortcut);
						}
					}
				}
				catch(Exception ex)
				{
					throw new XmlReadException(subTreeReader.ReadOuterXml(), ex);
				}
			}
		}
		#endregion

		#region Helper methods

		/// <summary> Checks if the 'toCheck' relationship relies on catalogs/schemas, meaning that the relationship can only be added to the project if the involved entities are
		/// mapped onto the same catalog (or when for some db's on the same schema).
		/// </summary>
		/// <param name="toCheck">The InheritanceEdge object containing the relationship to check.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>true if both entities are mapped and their targets aren't in different catalogs, false otherwise</returns>
		private bool CheckIfRelationshipReliesOnTargetElements(InheritanceEdge toCheck, string driverID)
		{
			// relationships can only be added between target catalogs/schemas when adapter-type supports this.
			GroupableModelElementMapping startEntityMapping = this.GetGroupableModelElementMapping(toCheck.StartVertex, driverID);
			if(startEntityMapping == null || startEntityMapping.MappedTarget == null)
			{
				return false;
			}
			if(startEntityMapping.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table)
			{
				return false;
			}

			GroupableModelElementMapping endEntityMapping = this.GetGroupableModelElementMapping(toCheck.EndVertex, driverID);
			if(endEntityMapping == null || endEntityMapping.MappedTarget == null)
			{
				return false;
			}
			if(endEntityMapping.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table)
			{
				return false;
			}

			if((endEntityMapping.MappedTarget.ContainingSchema != null) && (startEntityMapping.MappedTarget.ContainingSchema != null)
				&& endEntityMapping.MappedTarget.ContainingSchema.ParentCatalog != startEntityMapping.MappedTarget.ContainingSchema.ParentCatalog)
			{
				// different catalogs: not possible
				return false;
			}
			return true;
		}
		#endregion

		#endregion
	}
}
