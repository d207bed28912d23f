using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Xml
{
	/// <summary>
	/// Temporary container used during deserialization.
	/// </summary>
	internal class DeserializationTempDataContainer
	{
		#region Class Member Declarations
		#endregion


		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		internal DeserializationTempDataContainer() : this(null)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		internal DeserializationTempDataContainer(Project containingProject)
		{
			this.ForfReadXmlBuckets = new List<ForfReadXmlBucket>();
			this.ForeignKeyFieldReadXmlBuckets = new List<ForeignKeyFieldReadXmlBucket>();
			this.UniqueConstraintReadXmlBuckets = new List<UniqueConstraintReadXmlBucket>();
			this.FieldFieldRelationshipsPerRelationship = new Dictionary<NormalRelationshipEdge, List<Pair<string, string>>>();
			if(containingProject == null)
			{
				// create empty dictionaries, as they'll be filled during deserialization.
				this.NormalRelationshipPerName = new Dictionary<string, NormalRelationshipEdge>();
				this.EntityPerFullName = new Dictionary<string, EntityDefinition>();
				this.ValueTypePerFullName = new Dictionary<string, ValueTypeDefinition>();
				this.TypedViewPerFullName = new Dictionary<string, TypedViewDefinition>();
				return;
			}
			this.EntityPerFullName = containingProject.EntityModel.Vertices.ToDictionary(e=>e.FullNameForXml);
			this.ValueTypePerFullName = containingProject.ValueTypes.ToDictionary(v=>v.FullNameForXml);
			this.TypedViewPerFullName = containingProject.TypedViews.ToDictionary(t=>t.FullNameForXml);
			this.NormalRelationshipPerName = containingProject.EntityModel.Edges.OfType<NormalRelationshipEdge>().ToDictionary(e=>e.FullNameForXml);
		}
		#endregion
		
		
		#region Class Methods
		/// <summary>
		/// Adds a field-field name pair for relationship
		/// </summary>
		/// <param name="relationship">The relationship.</param>
		/// <param name="fkFieldName">Name of the fk field.</param>
		/// <param name="pkFieldName">Name of the pk field.</param>
		internal void AddFieldFieldNamePairForRelationship(NormalRelationshipEdge relationship, string fkFieldName, string pkFieldName)
		{
			var fieldPairs = this.FieldFieldRelationshipsPerRelationship.GetValue(relationship);
			if(fieldPairs == null)
			{
				fieldPairs = new List<Pair<string,string>>();
				this.FieldFieldRelationshipsPerRelationship.Add(relationship, fieldPairs);
			}
			fieldPairs.Add(new Pair<string,string>(fkFieldName, pkFieldName));
		}
		#endregion

		
		#region Class Property Declarations
		/// <summary>
		/// The relationships to their names for lookup purposes
		/// </summary>
		internal Dictionary<string, NormalRelationshipEdge> NormalRelationshipPerName { get; private set; }

		/// <summary>
		/// The list of buckets with forf info read from xml
		/// </summary>
		internal List<ForfReadXmlBucket> ForfReadXmlBuckets { get; private set; }

		/// <summary>
		/// The list of buckets with foreign key field info read from xml
		/// </summary>
		internal List<ForeignKeyFieldReadXmlBucket> ForeignKeyFieldReadXmlBuckets { get; private set; }

		/// <summary>
		/// The list of buckets with ucon info read from xml
		/// </summary>
		internal List<UniqueConstraintReadXmlBucket> UniqueConstraintReadXmlBuckets { get; private set; }
		
		/// <summary>
		/// Dictionary of all entities accessible in this container mapped on their names.
		/// </summary>
		internal Dictionary<string, EntityDefinition> EntityPerFullName { get; private set; }

		/// <summary>
		/// Dictionary of all value types accessible in this container mapped on their names.
		/// </summary>
		internal Dictionary<string, ValueTypeDefinition> ValueTypePerFullName { get; private set; }

		/// <summary>
		/// Dictionary of all typed views accessible in this container mapped on their names.
		/// </summary>
		internal Dictionary<string, TypedViewDefinition> TypedViewPerFullName { get; private set; }
		
		/// <summary>
		/// Dictionary of all fk field - pk field name pairs for this relationship
		/// </summary>
		internal Dictionary<NormalRelationshipEdge, List<Pair<string, string>>> FieldFieldRelationshipsPerRelationship { get; private set; }
		#endregion

	}

}
