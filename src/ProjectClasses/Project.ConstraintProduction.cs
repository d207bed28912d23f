using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.BCLExtensions.CollectionsRelated;
namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Class which implements a project and all of its data. The project contains model elements (typesystem), their mappings to target elements, grouping of these mappings and to the driver and the target meta model used.
	/// </summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Meta-data production from model and mappings / private

		/// <summary>
		/// Marks the invalid FK based and UC based constrains for deletion for all mapped target elements
		/// </summary>
		private void MarkInvalidFkAndUniqueConstraintsForDeletion(MultiValueDictionary<string, DBForeignKeyConstraint> modelBasedForeignKeyConstraints, MultiValueDictionary<string, DBUniqueConstraint> modelBasedUniqueConstraints)
		{
			IEnumerable<string> driverIDs = MappingData.GetAllDriverIDsWithMappingData();
			foreach(string driverID in driverIDs)
			{
				var mappedTargets = new HashSet<IProjectElementMapTargetElement>(MappingData.GetAllEntityMappings(driverID).Where(m => m.MappedTarget != null && m.MappedTarget.ElementType == ProjectElementMapTargetElementType.Table).Select(m=>m.MappedTarget));
				if(mappedTargets.Count > 0)
				{
					this.MetaData.MarkInvalidFkAndUniqueConstraintsForDeletion(driverID, mappedTargets, modelBasedForeignKeyConstraints, modelBasedUniqueConstraints);
				}
			}
		}
		

		/// <summary>
		/// Sets the 'is PK field' flags on the target fields of the mapped identifying fields, for all mapped target tables / views / queries.
		/// </summary>
		private void SetIsPkFieldFlagsOnTargetsOfIdentifyingFieldMappings()
		{
			IEnumerable<string> driverIDs = MappingData.GetAllDriverIDsWithMappingData();
			foreach(string driverID in driverIDs)
			{
				var mappedEntities = MappingData.GetAllEntityMappings(driverID).Where(em => em.MappedTarget != null && em.MappedTarget.ElementType == ProjectElementMapTargetElementType.Table);
				foreach(var mappedEntity in mappedEntities)
				{
					if(mappedEntity.MappedEntity == null)
					{
						continue;
					}
					if((mappedEntity.MappedEntity.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy)
						|| (mappedEntity.MappedEntity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy)
								& (GetSubHierarchyRootForEntity(mappedEntity.MappedEntity) == mappedEntity.MappedEntity))
					{
						// this entity is within the inheritance hierarchy, so all fields are PK anyway. Per subtype-hierarchy set the fields to 'is pk'
						var identifyingFieldMappings = mappedEntity.GetAllIdentifyingFieldMappings(false);
						this.MetaData.SetPkFieldsInTargetForDatabase(driverID, identifyingFieldMappings.Select(fm => fm.MappedTarget).ToList(), mappedEntity.MappedTarget);
					}
				}
			}
		}


		/// <summary>
		/// Sets the default value on the target fields of the mapped fields with a custom type shortcut, for all mapped target tables / views.
		/// </summary>
		private void SetDefaultValuesOnTargetFields()
		{
			IEnumerable<string> driverIDs = MappingData.GetAllDriverIDsWithMappingData();

			// get list of all defined custom type shortcuts
			HashSet<IFieldType> customTypeShortcuts = new HashSet<IFieldType>(TypeShortcuts.Where(tcs => !tcs.IsSystemTypeShortcut).Cast<IFieldType>());
			foreach(string driverID in driverIDs)
			{
				var mappedEntities = MappingData.GetAllEntityMappings(driverID).Where(em => em.MappedTarget != null && em.MappedTarget.ElementType == ProjectElementMapTargetElementType.Table);
				foreach(var mappedEntity in mappedEntities)
				{
					if(mappedEntity.MappedEntity == null)
					{
						continue;
					}

					// get all field mappings which use a field of a custom type
					IEnumerable<FieldMapping> fieldMappingsWithCustomTypeShortcut = mappedEntity.FieldMappings.Where(fm => customTypeShortcuts.Contains(fm.MappedFieldInstance.FieldType));
					List<Pair<IProjectElementFieldMapTargetElement, TypeShortcutDefaultValue>> mappingPairs = new List<Pair<IProjectElementFieldMapTargetElement, TypeShortcutDefaultValue>>();
					foreach(FieldMapping fieldMapping in fieldMappingsWithCustomTypeShortcut)
					{
						TypeShortcut tcs = fieldMapping.MappedFieldInstance.FieldType as TypeShortcut;
						if(tcs != null && customTypeShortcuts.Contains(tcs))
						{
							mappingPairs.Add(new Pair<IProjectElementFieldMapTargetElement, TypeShortcutDefaultValue>(fieldMapping.MappedTarget, tcs.GetDefaultValueForDriverID(driverID)));
						}
					}
					this.MetaData.SetDefaultValuesOnFieldsInTargetForDatabase(driverID, mappingPairs, mappedEntity.MappedTarget);
				}
			}
		}


		/// <summary>
		/// Sets the 'is identity' flags on the target fields of the mapped identifying fields, for all mapped target tables / views / queries.
		/// </summary>
		private void SetIdentityFlagsOnTargetsOfSequencedFieldMappings()
		{
			IEnumerable<string> driverIDs = MappingData.GetAllDriverIDsWithMappingData();
			foreach(string driverID in driverIDs)
			{
				var driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(driverID, false);
				if(driver == null)
				{
					continue;
				}
			    var foundSequences = driver.GetAllSystemSequences();
				if(foundSequences.Count <= 0)
				{
					continue;
				}

				var mappedEntities = MappingData.GetAllEntityMappings(driverID).Where(em => em.MappedTarget != null && em.MappedTarget.ElementType == ProjectElementMapTargetElementType.Table);

				// collect per target element the collection of target fields which have a link with a sequence.
				MultiValueDictionary<IProjectElementMapTargetElement, IProjectElementFieldMapTargetElement> targetElementsWithFieldTargetsWithLinkedSequence = new MultiValueDictionary<IProjectElementMapTargetElement, IProjectElementFieldMapTargetElement>();
				foreach(var mappedEntity in mappedEntities)
				{
					var fieldMappingsWithSequences = mappedEntity.GetAllFieldMappingsWhichContainASequence().Where(fm => foundSequences.Contains(fm.SequenceToUse));
					foreach(IProjectElementFieldMapTargetElement fieldTarget in fieldMappingsWithSequences.Select(fm => fm.MappedTarget))
					{
						targetElementsWithFieldTargetsWithLinkedSequence.Add(mappedEntity.MappedTarget, fieldTarget);
					}
				}
				// now loop through all elements with fields with sequence links and mark them as 'is identity' (target)
				foreach(var mappedEntity in mappedEntities)
				{
					this.MetaData.SetIdentityFieldsInTargetForDatabase(driverID, targetElementsWithFieldTargetsWithLinkedSequence.GetValues(mappedEntity.MappedTarget, true).ToList(), mappedEntity.MappedTarget);
				}
			}
		}
		/// <summary>
		/// Produces the Unique Constraint metadata for all mapped unique constraints defined in the model
		/// </summary>
		/// <param name="modelBasedUniqueConstraints">The model based unique constraints.</param>
		private void ProduceUniqueConstraintsForModelUcs(MultiValueDictionary<string, DBUniqueConstraint> modelBasedUniqueConstraints)
		{
			IEnumerable<string> driverIDs = MappingData.GetAllDriverIDsWithMappingData();

			var modelUcsPerEntity = this.EntityModel.ObtainUCsWithMappableFieldsPerEntity(true);
			foreach(var entityUcCollectionPair in modelUcsPerEntity)
			{
				var entity = entityUcCollectionPair.Key;
				foreach(string driverID in driverIDs)
				{
					var mapping = MappingData.GetGroupableModelElementMapping(entity, driverID);
					if((mapping != null)
					    && (mapping.MappedTarget != null)
						&& mapping.MappedTarget.ElementType == ProjectElementMapTargetElementType.Table)
					{
						foreach(var uniqueConstraintPair in entityUcCollectionPair.Value)
						{
							var mappedFieldsInUC = mapping.GetMappableFieldTargetMappingPairs(uniqueConstraintPair.Value);
							string [] uniqueConstraintColumns = uniqueConstraintPair.Value.Select(mfw => mfw.PathAsString).ToArray();
							// pass the fields in the unique constraint to the metadata collector in the metadata of the target framework: the target targetFrameworkAdapter
							this.MetaData.CreateUcConstraintForDatabase(driverID, mappedFieldsInUC.Values.ToList(), modelBasedUniqueConstraints, false);
						}
					}
				}
			}
		}
		
		
		/// <summary>
		/// Produces the fk and uc constraints for relationships. For all mapped relations in the model, the fk metadata and the uc metadata, if a relations is 1:1, is produced.
		/// </summary>
		/// <param name="modelBasedForeignKeyConstraints">The model based foreign key constraints.</param>
		/// <param name="modelBasedUniqueConstraints">The model based unique constraints.</param>
		private void ProduceFkAndUcsForRelationships(MultiValueDictionary<string, DBForeignKeyConstraint> modelBasedForeignKeyConstraints, MultiValueDictionary<string, DBUniqueConstraint> modelBasedUniqueConstraints)
		{
			var normalRelationships = GetAllNormalRelationships();
			foreach(NormalRelationshipEdge relationship in normalRelationships)
			{
				ProduceFkUcConstraintsForRelationship(relationship, modelBasedForeignKeyConstraints, modelBasedUniqueConstraints);
			}
		}
		
		/// <summary>
		/// Produces the fk constraints for inheritance edges.
		/// </summary>
		/// <param name="modelBasedForeignKeyConstraints">The model based foreign key constraints.</param>
		private void ProduceFkConstraintsForInheritanceEdges(MultiValueDictionary<string, DBForeignKeyConstraint> modelBasedForeignKeyConstraints)
		{
			if(Properties.TargetPerEntityEdgesRequireBackingFkConstraint)
			{
				var edges = InheritanceHierarchies.Edges.Where(e => e.StartVertex.InheritanceType == InheritanceHierarchyType.TargetPerEntity && e.EndVertex.InheritanceType == InheritanceHierarchyType.TargetPerEntity);
				foreach(InheritanceEdge edge in edges)
				{
					ProduceFkConstraintsForInheritanceEdge(edge, modelBasedForeignKeyConstraints);
				}
			}
		}

		
		/// <summary>
		/// Produces the fk and uc constraints for the relationship passed in, for all link drivers. Only for mapped fk fields, mapped target fields are producted 
		/// </summary>
		/// <param name="relationship">The relationship to produce the constraint metadata for.</param>
		/// <param name="modelBasedForeignKeyConstraints"></param>
		/// <param name="modelBasedUniqueConstraints"></param>
		private void ProduceFkUcConstraintsForRelationship(NormalRelationshipEdge relationship, MultiValueDictionary<string, DBForeignKeyConstraint> modelBasedForeignKeyConstraints, MultiValueDictionary<string, DBUniqueConstraint> modelBasedUniqueConstraints)
		{
			IEnumerable<string> driverIDs = MappingData.GetAllDriverIDsWithMappingData();
			foreach(string driverID in driverIDs)
			{
				// get the fk field / linked target field collection per driverID
				var mappedFields = GetFieldPairsForNormalRelationship(relationship, driverID);
				// if there are mapped fields, so we can creat a constraint, call the target framework to create the metadata
				if(mappedFields.Count > 0)
				{
					// pass the fields to the metadata collector for the target framework: the target framework adapter
					this.MetaData.CreateFkConstraintForDatabase(driverID, mappedFields, modelBasedForeignKeyConstraints, relationship.ModelOnly, relationship.UpdateRuleAction, relationship.DeleteRuleAction, false);
					if(relationship.RelationshipType == EntityRelationshipType.OneToOne)
					{
						// if the fields used in the relation are in a PK, and the relationship is 1:1, we have to produce a UC condition for these fields as well.
						if(relationship.EntityFkSide.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy
							|| (relationship.EntityFkSide.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy && relationship.EntityFkSide.IsHierarchyRoot))
						{
							// get the fks only, all the same per driver and the same
							var fks = relationship.FieldRelationships.Where(fr => fr.FkField != null).Select(fr => fr.FkField);
							var mappedFKFields = mappedFields.Select(p=>p.Value1).ToList();
							// pass the fields to the metadata collector for the target framework: the target framework adapter
							this.MetaData.CreateUcConstraintForDatabase(driverID, mappedFKFields, modelBasedUniqueConstraints, relationship.ModelOnly);
						}
					}
				}
			}
		}


		/// <summary>
		/// Gets the mapped target field collection with mapped fk fields for the relationship passed in specified by the driverID.
		/// </summary>
		/// <param name="relationship">The relationship to get the field pairs for</param>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>List with pairs of fk field target and related pk field target or empty list when no fields were mapped. If
		/// the kind of relationship (1:n, 1:1) prohibits the multi-pair, new pairs are made</returns>
		private List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> GetFieldPairsForNormalRelationship(NormalRelationshipEdge relationship, string driverID)
		{
			List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>> toReturn = new List<Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>>();
			EntityDefinition fkSide = relationship.EntityFkSide;
			EntityDefinition pkSide = relationship.EntityPkSide;
			if(pkSide.IsSubType && pkSide.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy)
			{
				pkSide = GetSubHierarchyRootForEntity(pkSide);
			}
			GroupableModelElementMapping fkSideMapping = MappingData.GetGroupableModelElementMapping(fkSide, driverID);
			GroupableModelElementMapping pkSideMapping = MappingData.GetGroupableModelElementMapping(pkSide, driverID);
			if(pkSideMapping == null || fkSideMapping == null)
			{
				return toReturn;
			}
			if(fkSideMapping.MappedTarget == null || (fkSideMapping.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table))
			{
				return toReturn;
			}
			if(pkSideMapping.MappedTarget == null || (pkSideMapping.MappedTarget.ElementType != ProjectElementMapTargetElementType.Table))
			{
				return toReturn;
			}

			// get the field mappings per field
			Dictionary<IFieldElementCore, IProjectElementFieldMapTargetElement> fkSideMappedFields = fkSideMapping.GetFieldTargetMappingPairs(relationship.GetFkFieldsFromFkSide().Cast<IFieldElementCore>());
			Dictionary<IFieldElementCore, IProjectElementFieldMapTargetElement> pkSideMappedFields = pkSideMapping.GetFieldTargetMappingPairs(pkSide.IdentifyingFields.Cast<IFieldElementCore>());

			// per field relationship in the FK side, look up the mapped fields: get the field pair
			foreach(FieldRelationship fieldRelationship in relationship.FieldRelationships)
			{
				FieldElement fkFieldInRelation = fieldRelationship.FkField;
				if(fkFieldInRelation == null)
				{
					continue;
				}
				IProjectElementFieldMapTargetElement fkTargetField = fkSideMappedFields.GetValue(fkFieldInRelation);
				if(fkTargetField == null)
				{
					continue;
				}
				IIdentifyingField pkFieldInRelation = fieldRelationship.PkField;
				// get the target field for the pk field mapped into the current driver.
				IProjectElementFieldMapTargetElement pkTargetField = pkSideMappedFields.GetValue(pkFieldInRelation);
				if(pkTargetField == null)
				{
					continue;
				}
				// pair is ready.
				toReturn.Add(new Pair<IProjectElementFieldMapTargetElement, IProjectElementFieldMapTargetElement>(fkTargetField, pkTargetField));
			}
			return toReturn;
		}

		/// <summary>
		/// Produces the fk constraints for inheritance edge.
		/// </summary>
		/// <param name="edge">The edge to produce the fk constrains for.</param>
		/// <param name="modelBasedForeignKeyConstraints"></param>
		private void ProduceFkConstraintsForInheritanceEdge(InheritanceEdge edge, MultiValueDictionary<string, DBForeignKeyConstraint> modelBasedForeignKeyConstraints)
		{
			IEnumerable<string> driverIDs = MappingData.GetAllDriverIDsWithMappingData();
			foreach(string driverID in driverIDs)
			{
				// get the fk field / linked target field collection per driverID
				var mappedFields = GetFieldPairsForInheritanceEdge(edge, driverID);
				// if there are mapped fields, so we can creat a constraint, call the target framework to create the metadata
				if(mappedFields.Count > 0)
				{
					// pass the fields to the metadata collector for the target framework: the target framework adapter
					this.MetaData.CreateFkConstraintForDatabase(driverID, mappedFields, modelBasedForeignKeyConstraints, false, Properties.DefaultRelationshipUpdateRuleAction, Properties.DefaultRelationshipDeleteRuleAction, true);
				}
			}
		}
		#endregion
	}
}
