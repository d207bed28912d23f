using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Xml.Serialization;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.Graphs;
using RawEntityDefinition=SD.EldeRia.Pro.ApplicationCore.EntityModel.RawElementDefinition;
using System.Windows.Forms;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// Project class, contains all data for the current project
	/// </summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Class Member Methods

		/// <summary>
		/// Gets type converter definitions using specific Core Type from a given type e.g. from Int32 , to Int64.
		/// </summary>
		/// <param name="coreType">Wanted type of core language useful for template 
		/// eg: Core type of Int32 is Integer,Core type of Int16 is Short  </param>  
		/// <param name="fromType">Database type that we want to convert from type in Full Framework.</param>
		/// <returns>List of TypeConverter Definitions</returns>
		public List<TypeConverterDefinition> GetTypeConvertersUsingTypeFilter(Type coreType, Type fromType)
		{
			// get the system type converter instances. Design-only type converters are only usable if they're known as
			// system type converters, all other type converters are always usable.
            var systemTypeConverters = GetSystemTypeConverters();
            return CoreStateSingleton.GetInstance().LoadedTypeConverterStore.GetTypeConvertersUsingTypeFilter(coreType, fromType).Union(
                AdditionalTypeConverters.GetTypeConvertersUsingTypeFilter(coreType, fromType))
                .Where(tc=>(!tc.DesignOnly) || (tc.DesignOnly && systemTypeConverters.ContainsKey(tc)))
				.ToList();
		}


		/// <summary>
		/// Gets the type converter definition with the specified name using the additional type converters and the loaded type converters.
		/// </summary>
		/// <param name="typeConverterName">Name of the type converter.</param>
		/// <returns>Instance if found, otherwise null</returns>
		public TypeConverterDefinition GetTypeConverterDefinition(string typeConverterName)
		{
            var instanceToReturn = AdditionalTypeConverters.GetValue(typeConverterName);
		    if(instanceToReturn != null)
			{
				return instanceToReturn;
			}
            return CoreStateSingleton.GetInstance().LoadedTypeConverterStore.GetValue(typeConverterName);
		}


		/// <summary>
		/// Gets all type conversions for a database
		/// </summary>
		/// <param name="driverId">UsedDriverID</param>
		/// <returns>List of TypeConversionDefinition</returns>
		public List<TypeConversionDefinition> GetAllTypeConversionDefinitionsForDatabase(string driverId)
		{
			return MappingData.GetAllTypeConversionDefinitionsForDatabase(driverId);
		}


		/// <summary>
		/// Updates the edited type conversion definitions.
		/// </summary>
		/// <param name="editedConversions">The edited conversions.</param>
		public void UpdateEditedTypeConversionDefinitions(Dictionary<string, List<TypeConversionDefinition>> editedConversions)
		{
			if(editedConversions == null)
			{
				return;
			}
			this.MappingData.UpdateEditedTypeConversionDefinitions(editedConversions);
		}

        /// <summary>
        /// Gets all foreign key constraints in the meta data that are targeted by relationships in the model, using the inheritance as well. 
        /// </summary>
        /// <param name="driverID">The driver ID.</param>
        public MultiValueDictionary<string, DBForeignKeyConstraint> GetAllForeignKeyConstraintsTargetedByModelRelationships(string driverID)
        {
            var relationshipsToMetaDataElements = this.RetrieveNormalRelationshipEdgesToMetaDataElementsPairs(driverID);
            var inheritanceEdgesToMetaDataElements = this.RetrieveInheritanceEdgesToMetaDataElementPairs(driverID);
            return GetAllForeignKeyConstraintsTargetedByModelRelationships(relationshipsToMetaDataElements, inheritanceEdgesToMetaDataElements);
        }


        /// <summary>
        /// Gets all foreign key constraints in the meta data that are targeted by relationships in the model, using the inheritance as well. 
        /// The pairs of relationships to metadata elements and inheritance edges to metadata elements are given in the parameters.
        /// </summary>
        /// <param name="relationshipsToMetaDataElements">The relationships to meta data elements.</param>
        /// <param name="inheritanceEdgesToMetaDataElements">The inheritance edges to meta data elements.</param>
        public static MultiValueDictionary<string, DBForeignKeyConstraint> GetAllForeignKeyConstraintsTargetedByModelRelationships(Dictionary<NormalRelationshipEdge, Pair<DBForeignKeyConstraint, DBUniqueConstraint>> relationshipsToMetaDataElements, 
                                                                                                                          Dictionary<InheritanceEdge, DBForeignKeyConstraint> inheritanceEdgesToMetaDataElements)
        {
            var toReturn = new MultiValueDictionary<string, DBForeignKeyConstraint>();
            var relationshipsPerGroup = from kvp in relationshipsToMetaDataElements group kvp by kvp.Key.StartVertex.GroupName into g select g;
            var inheritancePerGroup = from kvp in inheritanceEdgesToMetaDataElements group kvp by kvp.Key.StartVertex.GroupName into g select g;
            foreach(var group in relationshipsPerGroup)
            {
                foreach(var fk in from kvp in @group where kvp.Value != null select kvp.Value.Value1)
                {
                    toReturn.Add(group.Key, fk);
                }
            }
            foreach(var group in inheritancePerGroup)
            {
                foreach(var fk in from kvp in @group where kvp.Value != null select kvp.Value)
                {
                    toReturn.Add(group.Key, fk);
                }
            }
            return toReturn;
        }
        

        /// <summary>
        /// Creates the raw element definitions from targets. The passed list of targets are new added targets, predefined for this project. The ElementType value
        /// is a hint of the type of the targets in the list.
        /// </summary>
        /// <param name="targetsToMap">The targets to map.</param>
        /// <param name="preCheckAddToProject">if set to <c>true</c> [precheck add to project].</param>
        /// <param name="elementType">Type of the element.</param>
        public List<RawEntityDefinition> CreateRawElementDefinitionsFromTargets(List<IProjectElementMapTargetElement> targetsToMap, bool preCheckAddToProject, ProjectElementType elementType)
        {
            var toReturn = new List<RawEntityDefinition>();
            if(targetsToMap.Count <= 0)
            {
                return toReturn;
            }
            var driverID = targetsToMap[0].ContainingSchema.ParentCatalog.UsedDriverID;
            // map for mapped elements per target
		    Dictionary<IProjectElementMapTargetElement, HashSet<EntityDefinition>> allMappedEntitiesSets;
            Dictionary<IProjectElementMapTargetElement, HashSet<TypedViewDefinition>> allMappedTypedViewSets;
            Dictionary<IProjectElementMapTargetElement, HashSet<SPCallDefinition>> allMappedSPCallSets;
            Dictionary<IProjectElementMapTargetElement, HashSet<TvfCallDefinition>> allMappedTvfCallSets;
            HashSet<IProjectElementMapTargetElement> mappedTargets;
            Func<IProjectElementMapTargetElement, string> targetNameRetriever;
            switch(elementType)
            {
                case ProjectElementType.Entity:
                    allMappedEntitiesSets = GetAllMappedEntitiesPerTarget(driverID);
                    mappedTargets = new HashSet<IProjectElementMapTargetElement>(allMappedEntitiesSets.Keys);
                    targetNameRetriever = t=> ApplicationUtils.CreateEntityName(t, this.Properties);
                    break;
                case ProjectElementType.TypedView:
                    allMappedTypedViewSets = GetAllMappedTypedViewsPerTarget(driverID);
                    mappedTargets = new HashSet<IProjectElementMapTargetElement>(allMappedTypedViewSets.Keys);
                    targetNameRetriever = t=> ApplicationUtils.CreateTypedViewName(t, this.Properties);
                    break;
                case ProjectElementType.SPCall:
                    allMappedSPCallSets = GetAllMappedSPCallsPerTarget(driverID);
                    mappedTargets = new HashSet<IProjectElementMapTargetElement>(allMappedSPCallSets.Keys);
                    targetNameRetriever = t=> ApplicationUtils.CreateSPCallName(t, this.Properties);
                    break;
                case ProjectElementType.TvfCall:
                    allMappedTvfCallSets = GetAllMappedTvfCallsPerTarget(driverID);
                    mappedTargets = new HashSet<IProjectElementMapTargetElement>(allMappedTvfCallSets.Keys);
                    targetNameRetriever = t=> ApplicationUtils.CreateTvfCallName(t, this.Properties);
                    break;
                default:
                    mappedTargets = new HashSet<IProjectElementMapTargetElement>();
                    targetNameRetriever = t=> ApplicationUtils.CreateElementName(t, this.Properties, string.Empty);
                    break;
            }

            var driver = CoreStateSingleton.GetInstance().GetDriverInstanceFromCache(driverID, false);
            var supportsRowValueConstructorsAndInValues = false;
            if(driver != null)
            {
                supportsRowValueConstructorsAndInValues = driver.RdbmsFunctionalityAspects.Contains(RdbmsFunctionalityAspect.RowValueConstructors)
                    && driver.RdbmsFunctionalityAspects.Contains(RdbmsFunctionalityAspect.InValues);
            }                        
            var setGroupNameAfterSchemaName = this.Properties.SetGroupNameAfterSchemaName;
            var defaultSchemaName = (driver == null ? string.Empty : driver.GetDefaultSchemaName().ToLowerInvariant());

            // create a full list of unique model element names per model element type we already know. Names
            // from project elements we don't know of aren't taken into this list. Entities are all of the same type, as well as 
            // typed views, sp calls and tvf calls
            var uniqueModelElementNames = GetAllUniqueGroupableModelElementNames();
            var uniqueModelElementNamesCopy = new HashSet<string>(uniqueModelElementNames);
            foreach(var targetToMap in targetsToMap)
            {
                var sqlSchemaName = string.Empty;
                if(setGroupNameAfterSchemaName && (targetToMap.ContainingSchema != null) && (targetToMap.ContainingSchema.SchemaOwner.ToLowerInvariant() != defaultSchemaName))
                {
                    sqlSchemaName = targetToMap.ContainingSchema.SchemaOwner;
                }

                // create name for this model add on
                var shortName = targetNameRetriever(targetToMap);
                var outUniqueShortName = string.Empty;
                var uniqueModelElementName = ApplicationUtils.CreateUniqueElementName(targetNameRetriever, uniqueModelElementNamesCopy, targetToMap, sqlSchemaName, this.Properties, true, out outUniqueShortName);
                uniqueModelElementNamesCopy.Add(outUniqueShortName);

                // create The RawEntityDefinition object
                toReturn.Add(new RawEntityDefinition(targetToMap, 
                                                     sqlSchemaName, 
                                                     uniqueModelElementName, 
                                                     supportsRowValueConstructorsAndInValues, 
                                                     toReturn, 
                                                     this, 
                                                     mappedTargets.Contains(targetToMap), 
                                                     uniqueModelElementNames, 
                                                     shortName) { AddToProject = preCheckAddToProject });
            }
            return toReturn;
        }
		#endregion
	}
}
