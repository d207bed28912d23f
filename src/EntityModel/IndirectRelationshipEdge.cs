using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.Algorithmia.Graphs;
using SD.EldeRia.Pro.ApplicationCore.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// EdgeType for indirect (m:n) relationship between two EntityDefinition objects.
	/// </summary>
	public class IndirectRelationshipEdge : RelationshipEdge
	{
		#region Class Member Declarations
		private readonly NormalRelationshipPair _relationships;
		private bool _eventsBound;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startEntity">start EntityDefinition object</param>
		/// <param name="endEntity">end EntityDefinition object</param>
		/// <param name="relationships">Indication of the inner relationships within this (M:N) relationship</param>
		public IndirectRelationshipEdge(EntityDefinition startEntity, EntityDefinition endEntity, NormalRelationshipPair relationships)
			: this(startEntity, endEntity, relationships, string.Empty, string.Empty)
		{
		}
		
		
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startEntity">start EntityDefinition object</param>
		/// <param name="endEntity">end EntityDefinition object</param>
		/// <param name="relationships">Indication of the inner relationships within this (M:N) relationship</param>
		/// <param name="startNavigator">Name for the navigator property/field on the side of the start EntityDefinition object</param>
		/// <param name="endNavigator">Name for the navigator property/field on the side of the end EntityDefinition object</param>
		/// <exception cref="ArgumentNullException"> When one or more arguments are null or empty</exception>
		public IndirectRelationshipEdge(EntityDefinition startEntity, EntityDefinition endEntity, NormalRelationshipPair relationships, string startNavigator, string endNavigator)
			: base(startEntity, endEntity, EntityRelationshipType.ManyToMany, startNavigator, endNavigator)
		{
			ArgumentVerifier.CantBeNull(relationships, "relationships");
			ArgumentVerifier.CantBeNull(relationships.Value1, "relationships.Value1");
			ArgumentVerifier.CantBeNull(relationships.Value2, "relationships.Value2");

			_relationships = relationships;
			BindEvents();
			RelationshipType = EntityRelationshipType.ManyToMany;
		}
		
		
		#region Class Property Definitions
		

		/// <summary>
		/// Gets the relationships.
		/// </summary>
		/// <value>The relationships.</value>
		public NormalRelationshipPair Relationships
		{
			get { return _relationships; }
		}
		
		
		/// <summary>
		/// Gets the first relationship.
		/// </summary>
		/// <value>The first relationship.</value>
		[AllowInFilter(1)]
		public NormalRelationshipEdge FirstRelationship
		{
			get 
			{
				if(_relationships != null)
				{
					return _relationships.Value1;
				}
				return null;
			}
		}


		/// <summary>
		/// Gets the second relationship.
		/// </summary>
		/// <value>The second relationship.</value>
		[AllowInFilter(2)]
		public NormalRelationshipEdge SecondRelationship
		{
			get 
			{
				if(_relationships != null)
				{
					return _relationships.Value2;
				}
				return null;
			}
		}
		

		/// <summary>
		/// Gets a value indicating whether this instance this (M:N) relation is a pure MN relationship.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is pure MN relation; otherwise, <c>false</c>.
		/// </value>
		[AllowInFilter(3)]
		public bool IsPureManyToMany
		{
			get { return CheckIfIsPureManyToMany(); }
		}
		
		
		/// <summary>
		/// Gets or sets a value indicating whether this instance is model only. For IndirectRelationshipEdge, the getter returns true if one of the inner
		/// relationships is model only. The setter has no content.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if model only; otherwise, <c>false</c>.
		/// </value>
		public override bool ModelOnly
		{
			get { return FirstRelationship.ModelOnly || SecondRelationship.ModelOnly;}
			set { }
		}


		#endregion


		#region Class Method Definitions


		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			string modelOnly = this.ModelOnly ? " (Model only)" : string.Empty;
			return string.Format("{0}.{1} - {2}.{3} (m:n) (via {4}){5}", this.StartVertex.FullName, this.StartEntityNavigator, this.EndVertex.FullName, this.EndEntityNavigator, this.DetermineIntermediateEntity().FullName, modelOnly);
		}


		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance where the end is regarded as the start.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance where the end is regarded as the start.
		/// </returns>
		protected override string ToStringReverse()
		{
			string modelOnly = this.ModelOnly ? " (Model only)" : string.Empty;
			return string.Format("{0}.{1} - {2}.{3} (m:n) (via {4}){5}", this.EndVertex.FullName, this.EndEntityNavigator, this.StartVertex.FullName, this.StartEntityNavigator, this.DetermineIntermediateEntity().FullName, modelOnly);
		}


		/// <summary>
		/// Determines the intermediate entity. This is the entity which is the FK side of the two inner normal relations
		/// </summary>
		/// <returns>The FK side EntityDefinition object of the two inner NormalRelationshipEdge objects in this instance</returns>
		public EntityDefinition DetermineIntermediateEntity()
		{
			return this.Relationships.Value1.EntityFkSide;
		}
		
		
		/// <summary>
		/// Serializes this instance to the writer object passed in, using the serializer instance passed in. This is the inverse of DeserializeFromXml
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public override void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("IndirectRelationship");
			serializer.Writer.WriteAttributeString("Start", this.StartVertex.FullNameForXml);
			serializer.Writer.WriteAttributeString("End", this.EndVertex.FullNameForXml);
			serializer.Writer.WriteOptionalAttributeString("StartNavigator", this.StartEntityNavigator);
			serializer.Writer.WriteOptionalAttributeString("EndNavigator", this.EndEntityNavigator);
			serializer.Writer.WriteAttributeString("Relationship1", ((ProjectSerializer)serializer).GetNameForNormalRelationshipEdgeFromDictionaries(this.Relationships.Value1));
			serializer.Writer.WriteAttributeString("Relationship2", ((ProjectSerializer)serializer).GetNameForNormalRelationshipEdgeFromDictionaries(this.Relationships.Value2));
			this.SerializeOutputSettingValues(serializer);
			serializer.Writer.WriteEndElement();	// IndirectRelationship
		}


		/// <summary>
		/// Deserializes the inner elements, if any, from the reader passed in. It's up to the implementing class to decide what it does in the case it had been deserialized
		/// from multiple sections in a project file.
		/// </summary>
		/// <param name="reader">The reader to read the inner elements from.</param>
		/// <param name="containingProject">The containing project.</param>
		internal void DeserializeInnerElements(XmlReader reader, Project containingProject)
		{
			using(XmlReader subTree = reader.GetSubtreeReader())
			{
				while(subTree.ReadNext())
				{
					this.DeserializeOutputSettingValues(subTree);
				}
			}
		}


		/// <summary>
		/// Binds the event handlers of the two relations
		/// </summary>
		internal void BindEvents()
		{
			if(!_eventsBound)
			{
				_relationships.Value1.RelationEdgeChanged += new EventHandler<ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge>>(_relationships_RelationEdgeChanged);
				_relationships.Value2.RelationEdgeChanged += new EventHandler<ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge>>(_relationships_RelationEdgeChanged);
				_eventsBound = true;
			}
		}


		/// <summary>
		/// Unbinds the event handlers of the two relations
		/// </summary>
		internal void UnbindEvents()
		{
			if(_eventsBound)
			{
				_relationships.Value1.RelationEdgeChanged -= new EventHandler<ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge>>(_relationships_RelationEdgeChanged);
				_relationships.Value2.RelationEdgeChanged -= new EventHandler<ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge>>(_relationships_RelationEdgeChanged);
				_eventsBound=false;	
			}
		}


		/// <summary>
		/// Checks if this (M:N) relationship instance is a pure M:N relationship. This is when two N side FKs are defined matched to the PK of the intermediate
		/// entity.
		/// </summary>
		/// <returns>true if this instance is pure M:N, otherwise false. Returns false as well when the intermediate entity can't be found or if one
		/// of the inner relationships is invalid (a fk relationship is missing or the unique relationship is missing).</returns>
		public bool CheckIfIsPureManyToMany()
		{
			EntityDefinition intermediateEntity = DetermineIntermediateEntity();
			if (intermediateEntity == null)
			{
				// pointless to run further code.
				return false;
			}
			IEnumerable<FieldElement> fkFields = this.Relationships.Value1.GetFkFieldsFromFkSide().Union(this.Relationships.Value2.GetFkFieldsFromFkSide());
			return fkFields.SetEqual(intermediateEntity.IdentifyingFields.Cast<FieldElement>()) && fkFields.Count()==intermediateEntity.IdentifyingFields.Count() && intermediateEntity.IdentifyingFields.Count() == intermediateEntity.Fields.Count();
		}
		#endregion
		

		#region Class Eventhandlers

		/// <summary>
		/// Handles the RelationEdgeChanged event in which an edge inside this instance had changed
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs&lt;SD.EldeRia.Pro.ApplicationCore.EntityModel.RelationshipEdgeChangeType, SD.EldeRia.Pro.ApplicationCore.EntityModel.RelationshipEdge&gt;"/> instance containing the event data.</param>
		private void _relationships_RelationEdgeChanged(object sender, ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge> e)
		{
			this.MarkElementAsChanged(RelationshipEdgeChangeType.InnerRelationship);
			if(e.TypeOfChange == RelationshipEdgeChangeType.RelationshipType)
			{
				// means an inner relationship edge's type has changed, which invalidates this relationship. Mark this instance as removed, so it will be cleaned up on the next
				// reset pass.
				this.MarkElementAsRemoved();
			}
		}
		

		#endregion
	}
}
