/*
 * Builds entity-model unique constraints from the database unique constraints of mapping targets,
 * as part of the partial Project class. For each target, each listed entity that has an entity
 * mapping for the given driver receives one constraint per valid, non-ignored target constraint.
 * The constraint holds the entity fields mapped to the constraint's columns.
 */
#region Using directives

using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.ApplicationCore;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using DbType=System.Data.DbType;
using SD.Tools.Algorithmia.GeneralDataStructures;

#endregion
namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	/// <summary>
	/// The root project.
	/// </summary>
	public partial class Project: ISerializableToXml, Interfaces.IOutputSettingValuesTarget
	{
        #region Class Member Declarations
		#endregion


		#region Class Property Declarations
		#endregion
		
		#region Class Constructor
		#endregion
	
		#region Methods
        #region Structural reversing methods
        /// <summary>
        /// The dictionary groups entities by the target they map to, so one target's constraints
        /// are copied onto every entity listed under it.
        /// </summary>
        internal void ReverseEngineerUniqueConstraints(MultiValueDictionary<IProjectElementMapTargetElement, EntityDefinition> entitiesToProcessPerTarget, HashSet<DBUniqueConstraint> ucsToIgnore, string driverID)
        {
            foreach(var targetAndEntity in entitiesToProcessPerTarget)
            {
                foreach(EntityDefinition entity in targetAndEntity.Value)
                {
                    // Entities without an entity mapping for this driver are skipped.
                    var entityMapping = MappingData.GetGroupableModelElementMapping(entity, driverID) as EntityMapping;
                    if(entityMapping != null)
                    {
                        // A null ignore set excludes nothing, and constraints failing
                        // CheckIfIsValid are always skipped.
                        var ucs = targetAndEntity.Key.UniqueConstraints.Where(u => ((ucsToIgnore == null) || ((ucsToIgnore != null) && !ucsToIgnore.Contains(u))) && u.CheckIfIsValid());
                        foreach(var uc in ucs)
                        {
                            // Only constraint fields that this mapping maps are kept.
                            var mappedFields = entityMapping.GetAllMappedFieldsForGivenTargets(uc.Fields.Cast<IProjectElementFieldMapTargetElement>());
                            // The name follows the project's Pascal-casing and underscore-removal
                            // settings.
                            var newUC = new EntityModel.UniqueConstraint(uc.ConstraintName.MakeCLSCompliantName(this.Properties.MakeElementNamePascalCasing, this.Properties.RemoveUnderscoresFromElementName));
                            newUC.SetAsNewContents(mappedFields.Select(w => w.ReferredField).Cast<IFieldElementCore>());
                            // If none of the constraint's columns is mapped, the new constraint
                            // stays empty and is not added.
                            if(newUC.Count > 0)
                            {
                                entityMapping.MappedEntity.UniqueConstraints.Add(newUC);
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
