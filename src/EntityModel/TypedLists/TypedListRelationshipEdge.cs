/*
 * Represents one join between two entity aliases of a typed list: a directed edge from StartVertex
 * to EndVertex that wraps a relationship of the entity model and carries a join hint that can be
 * changed. The edge may run in either direction relative to the wrapped relationship. The
 * _startVertexIsRelationshipStartVertex flag therefore drives every derived value: which side's
 * fields, navigators and quantifiers belong to which end, and whether the relationship type is
 * flipped. Changes to the hint and removal of the relationship are surfaced as HasBeenChanged,
 * PropertyChanged and HasBeenRemoved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.Algorithmia.Graphs;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.SystemRelated;


namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// Edge class for the typed list model definition. This edge defines how individual entities relate to each other using a relationship defined in the
	/// model. This relationship has a join hint which is the hint how to join two entities together, it is used at runtime to join entities during the fetch of
	/// a type list. 
	/// </summary>
	public class TypedListRelationshipEdge : DirectedEdge<EntityAlias>, ISerializableToXml, IRelationshipEdge, INotifyAsChanged, INotifyAsRemoved, INotifyPropertyChanged
	{
		#region Class Member Declarations
		/// <summary>
		/// Shared with the entity model, not owned by the edge: the edge only subscribes to its
		/// HasBeenRemoved event and reads its fields, sides and navigators.
		/// </summary>
		private readonly NormalRelationshipEdge _representedRelationship;				// relationship instance in the underlying entity model.
		/// <summary>
		/// Because the hint is held in a CommandifiedMember, changes go through that member and
		/// raise ValueChanged, which BindEvents hooks so the change can be reported.
		/// </summary>
		private readonly CommandifiedMember<JoinHint, TypedListRelationshipEdgeChangeType> _hintForJoins;		// the hint how to join the entities together who are represented by the vertices this edge connects.
		/// <summary>
		/// Fixed at construction. When true, the edge runs in the same direction as the wrapped
		/// relationship; when false, every side-dependent value is read from the opposite side.
		/// </summary>
		private readonly bool _startVertexIsRelationshipStartVertex;	// indicates if the startvertex of this edge is the startentity of the represented relationship or not.
		/// <summary>
		/// Guards BindEvents and UnbindEvents so that repeated calls neither subscribe twice nor
		/// try to remove handlers that were never added.
		/// </summary>
		private bool _eventsBound;		// used to remember which events are bound or not.

		/// <summary>
		/// Event raised when the element represented by this instance has been removed.
		/// </summary>
		public event EventHandler HasBeenRemoved;

		/// <summary>
		/// event raised when the element represented by this instance has been changed
		/// </summary>
		public event EventHandler HasBeenChanged;

        /// <summary>
        /// Event which is raised when a property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
		#endregion


		#region Class Constructor
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="startVertex">Start entity</param>
		/// <param name="endVertex">End entity</param>
		/// <param name="representedRelationshipEdge">The relationship with which startvertex and endvertex are connected.</param>
		/// <param name="hintForJoins">The join hint to use when entities are joined who are connected through this edge.</param>
		/// <param name="startVertexIsRelationshipStartVertex">if true, this indicates this.StartVertex is the startentity of the represented relationship, otherwise false.
		/// When the underlying relationship is between two instances of the same entity, this parameter will never to false, but true, as GetInstanceParameters
		/// can determine the correct situation.</param>
		public TypedListRelationshipEdge(EntityAlias startVertex, EntityAlias endVertex, NormalRelationshipEdge representedRelationshipEdge, JoinHint hintForJoins, bool startVertexIsRelationshipStartVertex)
			: base(startVertex, endVertex)
		{
			// The base constructor has already run with the vertices by the time these checks
			// happen; a null argument still throws before any field is set or any event is bound.
			ArgumentVerifier.CantBeNull(startVertex, "startVertex");
			ArgumentVerifier.CantBeNull(endVertex, "endVertex");
			ArgumentVerifier.CantBeNull(representedRelationshipEdge, "representedRelationshipEdge");
			_representedRelationship = representedRelationshipEdge;
			// The name and change type given here are what the member reports in its ValueChanged
			// event, and MarkElementAsChanged uses the change type to pick the property
			// notifications.
			_hintForJoins = new CommandifiedMember<JoinHint, TypedListRelationshipEdgeChangeType>("HintForJoins", TypedListRelationshipEdgeChangeType.JoinHint, hintForJoins);
			_startVertexIsRelationshipStartVertex = startVertexIsRelationshipStartVertex;
			// Binding is the last step, so a new edge reacts to hint changes and to removal of the
			// relationship from the start.
			BindEvents();
		}
		#endregion


		#region Class Properties
		/// <summary>
		/// Gets or sets the hint represented by this instance.
		/// </summary>
		public JoinHint HintForJoins
		{
			get { return _hintForJoins.MemberValue; }
			// Setting goes through the commandified member, so a new value raises ValueChanged
			// and, through the bound handler, HasBeenChanged and PropertyChanged.
			set { _hintForJoins.MemberValue = value;}
		}


		/// <summary>
		/// Gets the edge/relationship represented by this instance.
		/// </summary>
		public NormalRelationshipEdge RepresentedRelationship
		{
			get { return _representedRelationship; }
		}


		/// <summary>
		/// Returns the represented relationship instance as a string which shows left alias, left side items, quantifier, right side items and right alias
		/// </summary>
		public string RepresentedRelationshipAsString
		{
			get { return GetRepresentedRelationshipAsString(); }
		}

		
		/// <summary>
		/// Gets the full description which describes this relationship and its join type, used within the editor.
		/// </summary>
		public string FullDescription
		{
			// Recomputed on every read; a PropertyChanged notification for it is raised whenever
			// the join hint changes.
			get { return GetFullDescription(); }
		}


		/// <summary>
		/// Gets a value indicating whether [start vertex is relationship start vertex].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [start vertex is relationship start vertex]; otherwise, <c>false</c>.
		/// </value>
		public bool StartVertexIsRelationshipStartVertex
		{
			get
			{
				return _startVertexIsRelationshipStartVertex;
			}
		}
		#endregion


		#region Interface Implementations
		#region ISerializableToXml Members
		/// <summary>
		/// Serializes this instance to the specifed XmlWriter using the serializer specified
		/// </summary>
		/// <param name="serializer">The serializer to use</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("Relationship");
			// The relationship is stored by its XML full name and both aliases by their textual
			// representation, so loading has to find them again by those strings.
			serializer.Writer.WriteAttributeString("Name", _representedRelationship.FullNameForXml);
			serializer.Writer.WriteAttributeString("StartAlias", this.StartVertex.TextualRepresentation);
			serializer.Writer.WriteAttributeString("EndAlias", this.EndVertex.TextualRepresentation);
			// The hint is stored as its integer enum value, so the numeric values of JoinHint
			// decide what existing files mean when they are loaded.
			serializer.Writer.WriteAttributeString("JoinHint", XmlConvert.ToString((int)this.HintForJoins));
			// The flag is passed both as the condition and as the value of the optional attribute,
			// so whether the attribute is written depends on the flag itself.
			serializer.Writer.WriteOptionalAttributeString("StartAliasIsStartVertex", _startVertexIsRelationshipStartVertex, XmlConvert.ToString(_startVertexIsRelationshipStartVertex));
			serializer.Writer.WriteEndElement();
		}
		#endregion

		#region IRelationshipEdge Members
		/// <summary>
        /// Gets the relationship type of the virtual relationship represented by base.StartVertex(left side of this edge) in relation to base.EndVertex (right side of this edge)
        /// </summary>
        /// <returns>
        /// The Relationship Type of this relationship.
        /// </returns>
        EntityRelationshipType IRelationshipEdge.RelationshipType
	    {
	        get
	        {
		        // Flipped relative to the wrapped relationship when the edge runs in the
		        // relationship's direction; see GetRelationshipType.
		        return this.GetRelationshipType();
	        }
	    }


		/// <summary>
        /// Returns quantifier string of relationship between left side entity and right side entity, e.g. 0..1, 1..*.
        /// </summary>
        /// <returns>relationship quantifier string of relationship between left side entity and right side entity, e.g. 0..1, 1..*.</returns>
		string IRelationshipEdge.LeftQuantifierString
		{
			// The left quantifier is the start vertex's quantifier and the right one is the end
			// vertex's. Both are taken from the wrapped relationship, with sides swapped as in
			// DetermineQuantifierString.
			get { return this.DetermineQuantifierString(true); }
		}


		/// <summary>
		/// Returns quantifier string of relationship between right side entity and left side entity, e.g. 0..1, 1..*.
		/// </summary>
		/// <returns>relationship quantifier string of relationship between right side entity and left side entity, e.g. 0..1, 1..*.</returns>
		string IRelationshipEdge.RightQuantifierString
		{
			get { return this.DetermineQuantifierString(false); }
		}


		/// <summary>
		/// Determines the fields used to connect aliasStart with aliasEnd. The resulting Enumerable will contain IFieldElement objects or EntityField2 objects
		/// if the underlying model is an extended entity model. The fields returned are from the StartAlias. 
		/// </summary>
		/// <returns>IEnumerable with IFieldElementCore objects or EntityField2 objects, containing the fields used to connect StartAlias with EndAlias</returns>
		public IEnumerable<IFieldElementCore> GetRelationshipFieldsFromStartEntityAlias()
		{
			// Both queries are deferred and cast each element to IFieldElementCore, so the
			// relationship's fields are read when the caller enumerates the result, not when this
			// method returns.
			var pkFields = from IFieldElementCore pkField in this.RepresentedRelationship.EntityPkSide.IdentifyingFields 
						   select pkField;
			var fkFields = from IFieldElementCore fkField in this.RepresentedRelationship.GetFkFieldsFromFkSide() 
						   select fkField;
			// The result is the PK side's fields when the two flags are equal (both true or both
			// false) and the FK side's fields otherwise. For example, an edge in the
			// relationship's direction whose start entity is the PK side returns the PK fields.
			if(this.StartVertexIsRelationshipStartVertex)
			{
				return this.RepresentedRelationship.StartEntityIsPkSide ? pkFields : fkFields;
			}
			else
			{
				// opposite
				return this.RepresentedRelationship.StartEntityIsPkSide ? fkFields : pkFields;
			}
		}


		/// <summary>
		/// Determines the fields used to connect aliasStart with aliasEnd. The resulting Enumerable will contain IFieldElement objects or EntityField2 objects
		/// if the underlying model is an extended entity model. The fields returned are from the EndAlias.
		/// </summary>
		/// <returns>IEnumerable with IFieldElementCore objects or EntityField2 objects containing the fields used to connect StartAlias with EndAlias</returns>
		public IEnumerable<IFieldElementCore> GetRelationshipFieldsFromEndEntityAlias()
		{
			var pkFields = from IFieldElementCore pkField in this.RepresentedRelationship.EntityPkSide.IdentifyingFields 
						   select pkField;
			var fkFields = from IFieldElementCore fkField in this.RepresentedRelationship.GetFkFieldsFromFkSide() 
						   select fkField;
			// Mirror of GetRelationshipFieldsFromStartEntityAlias: for the same flags the two
			// methods always return opposite sides, and here the FK fields are returned when the
			// flags are equal.
			if(this.StartVertexIsRelationshipStartVertex)
			{
				return this.RepresentedRelationship.StartEntityIsPkSide ? fkFields : pkFields;
			}
			else
			{
				// opposite
				return this.RepresentedRelationship.StartEntityIsPkSide ? pkFields : fkFields;
			}
		}

		/// <summary>
		/// Gets name of the left part of the vertex represented by this edge, e.g. the left side of EmployeeId - OrderId
		/// </summary>
		string IRelationshipEdge.LeftVertexFullName														
		{
			// Left is reported as the EndVertex and right as the StartVertex, the same order in
			// which GetFullDescription prints them.
			get { return this.EndVertex.TextualRepresentation; }
		}


		/// <summary>
		/// Gets name of the right part of the vertex represented by this edge, e.g. the right side of CustomerId - CustomerId2
		/// </summary>
		string IRelationshipEdge.RightVertexFullName														
		{
			get { return this.StartVertex.TextualRepresentation; }
		}


		/// <summary>
		/// Gets the navigator name at the left side. The Name of this navigator will be used for navigation from right to left, it is
		/// the name which will appear at the right side of resultset objects when lazy loading is used.
		/// </summary>
		string IRelationshipEdge.LeftNavigator														
		{
			// With the edge in the relationship's direction, the left navigator is the
			// relationship's end navigator and the right one is its start navigator; against that
			// direction they swap.
			get { return this.StartVertexIsRelationshipStartVertex ? this.RepresentedRelationship.EndEntityNavigator : this.RepresentedRelationship.StartEntityNavigator; }
		}


		/// <summary>
		/// Gets the navigator name at the right side. The Name of this navigator will be used for navigation from left to right, it is
		/// the name which will appear at the left side of resultset objects when lazy loading is used.
		/// </summary>
		string IRelationshipEdge.RightNavigator														
		{
			get { return this.StartVertexIsRelationshipStartVertex ? this.RepresentedRelationship.StartEntityNavigator : this.RepresentedRelationship.EndEntityNavigator; }
		}


		/// <summary>
		/// Gets a value indicating whether this instance is a model only relationship.
		/// </summary>
		bool IRelationshipEdge.ModelOnly
		{
			get { return this.RepresentedRelationship.ModelOnly; }
		}


		/// <summary>
		/// Gets the full description which describes this relationship and its join type, used within the editor.
		/// </summary>
		string IRelationshipEdge.FullDescription														
		{
			get { return this.FullDescription; }
		}
		#endregion
		#endregion


		#region Extra overrides
		/// <summary>
		/// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
		/// <returns>
		/// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
		/// </returns>
		public override bool Equals(object obj)
		{
			// Equality compares the wrapped relationship and both aliases by reference, plus the
			// direction flag. The join hint is ignored, so two edges that differ only in their
			// hint are equal.
			var toTest = obj as TypedListRelationshipEdge;
			if(toTest == null)
			{
				return false;
			}

			return (object.ReferenceEquals(_representedRelationship, toTest.RepresentedRelationship) && 
				object.ReferenceEquals(this.StartVertex, toTest.StartVertex) && 
				object.ReferenceEquals(this.EndVertex, toTest.EndVertex) &&
				_startVertexIsRelationshipStartVertex == toTest._startVertexIsRelationshipStartVertex);
		}


		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"></see>.
		/// </returns>
		public override int GetHashCode()
		{
			// XOR is symmetric, so an edge from A to B and one from B to A over the same
			// relationship get the same hash, although Equals tells them apart. Neither the
			// direction flag nor the hint is part of the hash.
			return this.StartVertex.GetHashCode() ^ this.EndVertex.GetHashCode() ^ this.RepresentedRelationship.GetHashCode();
		}
		#endregion


		#region Class Protected/Private methods
        /// <summary>
        /// Binds the events. 
        /// </summary>
        internal void BindEvents()
        {
            // Both handlers are added together and the flag is set last, so the edge is either
            // fully subscribed or not subscribed at all.
            if (!_eventsBound)
            {
                this._hintForJoins.ValueChanged += new EventHandler<MemberChangedEventArgs<TypedListRelationshipEdgeChangeType, JoinHint>>(_hintForJoins_ValueChanged);
                _representedRelationship.HasBeenRemoved += new EventHandler(_representedRelationship_ElementRemoved);
                _eventsBound = true;
            }
        }


	    /// <summary>
        /// Unbinds the events.
        /// </summary>
        internal void UnbindEvents()
        {
            if (_eventsBound)
            {
                // Removal uses new delegate instances, which works because delegates for the same
                // target and method compare equal.
                this._hintForJoins.ValueChanged -= new EventHandler<MemberChangedEventArgs<TypedListRelationshipEdgeChangeType, JoinHint>>(_hintForJoins_ValueChanged);
                _representedRelationship.HasBeenRemoved -= new EventHandler(_representedRelationship_ElementRemoved);
                _eventsBound = false;
            }
        }


	    /// <summary>
		/// Returns the represented relationship instance as a string.
		/// </summary>
		/// <returns>String representation of the underlying relationship</returns>
		private string GetRepresentedRelationshipAsString()
		{
			// 'set up' left & right entity name, quantifier and fields.
			string aliasStart = this.StartVertex.TextualRepresentation;
			string aliasEnd = this.EndVertex.TextualRepresentation;
			// These hold the PK side's fields and the FK side's fields of the wrapped
			// relationship; the branches below decide which of them is printed next to which
			// alias.
			string startSidePkFields = this._representedRelationship.GetPkFieldsAsStringFromPkSide(true);
			string endSideFkFields = this._representedRelationship.GetFkFieldsAsStringFromFkSide(true);
			EntityRelationshipType relationshipType = this._representedRelationship.RelationshipType;

			string left, right;
			// Example: aliases O (start) and C (end), edge in the relationship's direction, start
			// entity on the PK side, gives "O.<pk fields> - C.<fk fields> (type)". Against the
			// direction with the same relationship, the FK fields go left, the PK fields go right
			// and the type is flipped.
			if(this.StartVertexIsRelationshipStartVertex)
			{
				// left is start side of relationship, right is end side
				if(this._representedRelationship.StartEntityIsPkSide)
				{
					left = startSidePkFields;
					right = endSideFkFields;
				}
				else
				{
					left = endSideFkFields;
					right = startSidePkFields;
				}
			}
			else
			{
				// left is opposite of start side, right is opposite of end side
				relationshipType = ApplicationUtils.GetOppositeRelationshipType(relationshipType);
				if(this._representedRelationship.StartEntityIsPkSide)
				{
					left = endSideFkFields;
					right = startSidePkFields;
				}
				else
				{
					left = startSidePkFields;
					right = endSideFkFields;
				}
			}

			// The text is the start alias with the left fields, the end alias with the right
			// fields, then the relationship type.
			return string.Format("{0}.{1} - {2}.{3} ({4})", aliasStart, left, aliasEnd, right, relationshipType);
		}


        /// <summary>
        /// Marks this instance as dirty.
        /// </summary>
        /// <param name="typeOfChange">type of change which should be reported</param>
        private void MarkElementAsChanged(TypedListRelationshipEdgeChangeType typeOfChange)
        {
			// HasBeenChanged is raised for every change type; the property notifications below are
			// raised only for join hint changes.
			EventHandler changedEvent = this.HasBeenChanged;
			changedEvent.RaiseEvent(this);
			if(typeOfChange == TypedListRelationshipEdgeChangeType.JoinHint)
			{
				// FullDescription is notified as well because its text contains the hint, so
				// anything bound to it refreshes.
				this.OnPropertyChanged("HintForJoins");
                this.OnPropertyChanged("FullDescription");
			}
        }


        /// <summary>
        /// Raises the PropertyChanged event
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged.RaiseEvent(this, propertyName);
        }


        /// <summary>
        /// Gets a description of this relationship including a description of the join hint.
        /// </summary>
        /// <returns>full textual description of this relationship</returns>
        private string GetFullDescription()
        {
            // The end alias comes first, then the hint, then the start alias and the relationship
            // type as text, which matches LeftVertexFullName being the end vertex.
            return string.Format("{0} - {1} Join - {2} {3}", this.EndVertex.TextualRepresentation, this.HintForJoins, this.StartVertex.TextualRepresentation, ApplicationUtils.RelationshipType2String(this.GetRelationshipType(), true));
        }


        /// <summary>
        /// Gets the relationship type of the virtual relationship represented by this instance in relation to EndVertex
        /// </summary>
        /// <returns>The Relationship Type of this relationship.</returns>
        private EntityRelationshipType GetRelationshipType()
        {
            // The opposite type is returned when the edge runs in the relationship's direction,
            // and the relationship's own type otherwise.
            if(this._startVertexIsRelationshipStartVertex)
			{
				return ApplicationUtils.GetOppositeRelationshipType(this._representedRelationship.RelationshipType);
			}
			else
			{
				return this._representedRelationship.RelationshipType;
			}
        }


        /// <summary>
        /// Determines the quantifier string for the start vertex or the end vertex of this edge, based on the represented relationship.
        /// </summary>
        /// <param name="forStartVertex">if set to true, the quantifier string for the start vertex is returned, otherwise the one for the end vertex.</param>
        /// <returns>the quantifier string, e.g. 0..1, 1..*</returns>
        private string DetermineQuantifierString(bool forStartVertex)
        {
			string startQuantifier, endQuantifier;
			// Read through the IRelationshipEdge interface so that the relationship's own left and
			// right quantifiers are used.
			IRelationshipEdge representedEdge = _representedRelationship;
			if(_startVertexIsRelationshipStartVertex)
			{
				// In the relationship's direction the start vertex takes the relationship's right
				// quantifier and the end vertex its left one; against that direction they map
				// straight across.
				startQuantifier = representedEdge.RightQuantifierString;
				endQuantifier = representedEdge.LeftQuantifierString;
			}
			else
			{
				startQuantifier = representedEdge.LeftQuantifierString;
				endQuantifier = representedEdge.RightQuantifierString;
			}
			return forStartVertex ? startQuantifier : endQuantifier;
        }
        #endregion


		#region Class Event Handlers
        /// <summary>
        /// Handles the ValueChanged event of the HintForJoins member.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.MemberChangedEventArgs{TypedListRelationshipEdgeChangeType, JoinHint}"/> instance containing the event data.</param>
        private void _hintForJoins_ValueChanged(object sender, MemberChangedEventArgs<TypedListRelationshipEdgeChangeType, JoinHint> e)
        {
            // Passes on the change type the member reports, which MarkElementAsChanged compares
            // with JoinHint to decide on property notifications.
            this.MarkElementAsChanged(e.TypeOfChange);
        }


        /// <summary>
        /// Handles the ElementRemoved event of the _representedRelationship.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _representedRelationship_ElementRemoved(object sender, EventArgs e)
        {
			// raise our own event
			EventHandler raise = this.HasBeenRemoved;
			// Removal of the wrapped relationship becomes this edge's own HasBeenRemoved with the
			// edge as sender, so listeners on the edge learn of it without watching the
			// relationship.
			raise.RaiseEvent(this);
        }
        #endregion
    }
}
