/*
 * Adds two queries over the inheritance view's vertices for target-per-entity-hierarchy
 * discriminators. The first decides whether an entity may be given a discriminator value. The
 * second collects the values already set in the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SD.Tools.Algorithmia.Graphs;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Class which holds a view on a graph which contains entities. Can be used to define inheritance hierarchies on/up. It also determines if entities are part of the hierarchy
	/// which is view by this class. 
	/// </summary>
	public class SubHierarchyView : InheritanceHierarchyView
	{
		public SubHierarchyView(GraphBase<EntityDefinition, InheritanceEdge> mainGraph)
			: base(mainGraph)
		{
		}

        public bool CheckIfEntityCanHaveDiscriminatorValueSet(EntityDefinition entity)
        {
            // The entity must use target-per-entity-hierarchy and be in the view. Then either the
            // root has a discriminator field with a type, or the entity is the root itself. So
            // with no discriminator field on the root, only the root passes.
            return entity.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy &&
                   this.Vertices.Contains(entity) &&
                   ((this.HierarchyRoot != null &&
                     this.HierarchyRoot.DiscriminatorField != null && 
                     this.HierarchyRoot.DiscriminatorField.FieldType != null)
                    || (this.HierarchyRoot == entity));
        }

        public List<object> GetAllDiscriminatorValuesKnownInSubHierarchy()
        {
            // Gives an empty list when there is no root or the root isn't
            // target-per-entity-hierarchy.
            if(this.HierarchyRoot == null || this.HierarchyRoot.InheritanceType != InheritanceHierarchyType.TargetPerEntityHierarchy)
            {
                return new List<object>();
            }
            // Null values are skipped. Duplicates are kept, in the order the vertices are
            // enumerated.
            return this.Vertices.Where(v => v.DiscriminatorValue != null).Select(v => v.DiscriminatorValue).ToList();
        }
	}
}
