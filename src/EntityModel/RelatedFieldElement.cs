/*
 * Wraps a field of another entity that is reached through one relationship and turns changes on
 * that field or relationship into this element's own notifications. BindEvents subscribes four
 * handlers to the field and the relationship, and UnbindEvents must later remove the same four.
 * Those handlers decide whether a change means "changed", "removed" or nothing, based on which
 * side's navigator is used and on the two removal flags fixed at construction. Listeners see
 * PropertyChanged for the derived display properties, plus HasBeenChanged and HasBeenRemoved.
 * Equality and hashing rest only on the identity of the field and relationship pair.
 */
namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	using System;
	using SD.EldeRia.Pro.DBDriverCore;
	using SD.Tools.Algorithmia.UtilityClasses;
	using System.ComponentModel;
	using SD.Tools.Algorithmia.GeneralInterfaces;
	using SD.Tools.BCLExtensions.SystemRelated;

	/// <summary>
	/// Implementation of the IRelatedFieldElement interface for a RelatedFieldElement, representing a field of an entity which is related to the current entity either vertically/downwards or vertically/upwards. This 
	/// type is already implemented as used by an entity. This class is not for external use.
	/// </summary>
	public class RelatedFieldElement : INotifyPropertyChanged, INotifyAsChanged, INotifyAsRemoved
	{
		#region Class Member Declarations
		/// <summary>
		/// The wrapped field on the related entity; never null after construction, and the source
		/// of FieldType and the name used in both string forms.
		/// </summary>
		private readonly IFieldElementCore _field;
		/// <summary>
		/// The relationship whose navigator leads to the field; never null after construction, and
		/// only its navigator on the chosen side is shown to users.
		/// </summary>
		private readonly NormalRelationshipEdge _relationshipUsed;
		/// <summary>
		/// Selects which navigator of _relationshipUsed names the path: true uses
		/// StartEntityNavigator, false uses EndEntityNavigator; it also decides which navigator
		/// rename in the relationship handler is relevant.
		/// </summary>
		private readonly bool _viaStartNavigator;
		/// <summary>
		/// Fixed at construction; they only take effect in the event handlers, where each one turns
		/// a pk-side flip or a lost identifying flag into HasBeenRemoved.
		/// </summary>
		private readonly bool _removeWhenPkSideOnRelationFlips, _removeWhenPkFlagOnRelatedFieldChanges;
		#endregion


		/// <summary>
		/// Constructor. This constructor is the short version and will pass false for both flags to the full ctor.
		/// </summary>
		/// <param name="field"></param>
		/// <param name="relationshipUsed"></param>
		/// <param name="viaStartNavigator"></param>
		public RelatedFieldElement(IFieldElementCore field, NormalRelationshipEdge relationshipUsed, bool viaStartNavigator) : this(field, relationshipUsed, viaStartNavigator, false, false)
		{
		}


		/// <summary>
		/// Constructor. 
		/// </summary>
		/// <param name="field">The field which is being used from the related entity</param>
		/// <param name="relationshipUsed">The relationship which makes the related side accessible</param>
		/// <param name="viaStartNavigator">When false, the relationshipUsed is traversed to obtain the field, otherwise over the start-side</param>
		/// <param name="removeWhenPkSideOnRelationFlips">When true, the related field is translated into a hide action when the entity flips from a pk-side to fk-side on a 1:1 relationship (so it gets in dangling state). If false, the element is just removed</param>
		/// <param name="removeWhenPkFlagOnRelatedFieldChanges">If true, the field is translated into a hide action when the related field's pk flag changes (so it's no longer a pk), otherwise the element isn't affected.</param>
		public RelatedFieldElement(IFieldElementCore field, NormalRelationshipEdge relationshipUsed, bool viaStartNavigator, bool removeWhenPkSideOnRelationFlips, bool removeWhenPkFlagOnRelatedFieldChanges)
		{
			// Both references are required, because every property and handler dereferences them
			// without further checks.
			ArgumentVerifier.CantBeNull(field, "field");
			ArgumentVerifier.CantBeNull(relationshipUsed, "relationshipUsed");

			_field = field;
			_relationshipUsed = relationshipUsed;
			_viaStartNavigator = viaStartNavigator;
			_removeWhenPkSideOnRelationFlips = removeWhenPkSideOnRelationFlips;
			_removeWhenPkFlagOnRelatedFieldChanges = removeWhenPkFlagOnRelatedFieldChanges;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the field.
		/// </summary>
		public IFieldElementCore Field { get{ return _field; } }


		/// <summary>
		/// Gets the relationship used.
		/// </summary>
		public NormalRelationshipEdge RelationshipUsed { get{ return _relationshipUsed; } }

		/// <summary>
		/// Gets a value indicating whether [via start navigator].
		/// </summary>
		public bool ViaStartNavigator { get{ return _viaStartNavigator; } }

		/// <summary>
		/// Gets the type of the field.
		/// </summary>
		public IFieldType FieldType { get { return _field.FieldType; } }

		/// <summary>
		/// Gets the field as string: the navigator and the field (so as you can define it when creating related fields in code).
		/// </summary>
		public string FieldAsString { get { return string.Format("{0}.{1}", this.NavigatorUsed, _field.Name); } }

		/// <summary>
		/// Gets the navigator used to get to the field (used in related field XML output as well)
		/// </summary>
		public string NavigatorUsed
		{
			// Picks the navigator on the side chosen by _viaStartNavigator, so FieldAsString
			// becomes for example "Customer.CompanyName" for navigator "Customer" and field
			// "CompanyName".
			get
			{
				string toReturn = _relationshipUsed.StartEntityNavigator;
				if(!_viaStartNavigator)
				{
					toReturn = _relationshipUsed.EndEntityNavigator;
				}

				return toReturn;
			}
		}

		/// <summary>
		/// Gets the field part of the string to output for this field as related field in xml output: entitynamefull-in-xml:fieldname
		/// </summary>
		public string FieldAsStringForXml { get { return string.Format("{0}:{1}", this._field.ContainingElement.FullNameForXml, this._field.Name); } }

		#endregion


		/// <summary>
		/// Binds the events of the field we're abstracting. Particular level 2 events
		/// </summary>
		public void BindEvents()
		{
			// Each call adds one more subscription, so calling this twice raises every
			// notification twice; every BindEvents must be matched by UnbindEvents, or the field
			// and relationship keep this instance alive through their handler lists.
			_field.IFieldElementCoreChanged += new EventHandler<global::SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore>>(_field_IFieldElementCoreChanged);
			_field.HasBeenRemoved += new EventHandler(_field_ElementRemoved);
			_relationshipUsed.RelationEdgeChanged += new EventHandler<global::SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge>>(_relationshipUsed_RelationEdgeChanged);
			_relationshipUsed.HasBeenRemoved += new EventHandler(_relationshipUsed_ElementRemoved);
		}


		/// <summary>
		/// Unbinds the events of the field we're abstracting. Particular level 2 events
		/// </summary>
		public void UnbindEvents()
		{
			// Removal works because a new delegate to the same method on the same instance
			// compares equal to the one added in BindEvents.
			_field.IFieldElementCoreChanged -= new EventHandler<global::SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore>>(_field_IFieldElementCoreChanged);
			_field.HasBeenRemoved -= new EventHandler(_field_ElementRemoved);
			_relationshipUsed.RelationEdgeChanged -= new EventHandler<global::SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge>>(_relationshipUsed_RelationEdgeChanged);
			_relationshipUsed.HasBeenRemoved -= new EventHandler(_relationshipUsed_ElementRemoved);
		}


		/// <summary>
		/// Returns a string representation of this instance. Returns the output of FieldAsString
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return this.FieldAsString;
		}


		/// <summary>
		/// equality operator. Equality is when the Field and the relationship used are Equal
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			RelatedFieldElement other = obj as RelatedFieldElement;
			if(other == null)
			{
				return false;
			}
			// Only the identities of the field and relationship count; two elements over the same
			// pair compare equal even when their navigator side or removal flags differ.
			return(object.ReferenceEquals(_field, other.Field) && object.ReferenceEquals(_relationshipUsed, other.RelationshipUsed));
		}

	    
		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			// The constructor rejects nulls, so the XOR of the two component hashes is what is
			// normally returned, which is consistent with Equals because equal elements share both
			// references.
			if(_field == null || _relationshipUsed == null)
			{
				return base.GetHashCode();
			}
			return _field.GetHashCode() ^ _relationshipUsed.GetHashCode();
		}


		#region Class Event handlers

		/// <summary>
		/// Reacts only to relationship changes that affect the path: a rename of the navigator on
		/// the side not used is ignored, and change types not listed here do nothing.
		/// </summary>
		private void _relationshipUsed_RelationEdgeChanged(object sender, global::SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<RelationshipEdgeChangeType, RelationshipEdge> e)
		{
			switch(e.TypeOfChange)
			{
				case RelationshipEdgeChangeType.EndEntityNavigator:
					{
						// The end navigator only matters when this element is reached through it;
						// an empty new name means the path no longer exists, so listeners get a
						// removal instead of a change, after FieldAsString has been refreshed.
						if(!_viaStartNavigator)
						{
							this.PropertyChanged.RaiseEvent(this, "FieldAsString");
							if(e.InvolvedElement.EndEntityNavigator.Length <= 0)
							{
								this.HasBeenRemoved.RaiseEvent(this);
							}
							else
							{
								this.HasBeenChanged.RaiseEvent(this);
							}
						}
					}
					break;
				case RelationshipEdgeChangeType.StartEntityNavigator:
					{
						// Mirror of the end-navigator case for elements reached through the start
						// side; for example, renaming "Customer" to "Buyer" raises FieldAsString
						// and then HasBeenChanged.
						if(_viaStartNavigator)
						{
							this.PropertyChanged.RaiseEvent(this, "FieldAsString");
							if(e.InvolvedElement.StartEntityNavigator.Length <= 0)
							{
								this.HasBeenRemoved.RaiseEvent(this);
							}
							else
							{
								this.HasBeenChanged.RaiseEvent(this);
							}
						}
					}
					break;
				case RelationshipEdgeChangeType.StartEntityIsPkSide:
					{
						// Any flip of which side is the pk side removes the element when the flag
						// is set, whichever navigator this element uses; with the flag off the
						// flip is ignored.
						if(_removeWhenPkSideOnRelationFlips && _field != null)
						{
							// throw it if it's dirty, by hiding it
							this.HasBeenRemoved.RaiseEvent(this);
						}
					}
					break;
			}
		}


		/// <summary>
		/// Maps field changes onto this element: metadata changes only mark it changed, while a
		/// type or name change first raises PropertyChanged for the derived property that depends
		/// on it.
		/// </summary>
		private void _field_IFieldElementCoreChanged(object sender, global::SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs<IFieldElementCoreChangeType, IFieldElementCore> e)
		{
			switch(e.TypeOfChange)
			{
				case IFieldElementCoreChangeType.MaxLength:
				case IFieldElementCoreChangeType.Precision:
				case IFieldElementCoreChangeType.Scale:
				case IFieldElementCoreChangeType.IsReadOnly:
					{
						this.HasBeenChanged.RaiseEvent(this);
					}
					break;
				case IFieldElementCoreChangeType.FieldType:
					{
						this.PropertyChanged.RaiseEvent(this, "FieldType");
						this.HasBeenChanged.RaiseEvent(this);
					}
					break;
				case IFieldElementCoreChangeType.Name:
					{
						this.PropertyChanged.RaiseEvent(this,"FieldAsString");
						this.HasBeenChanged.RaiseEvent(this);
					}
					break;
				case IFieldElementCoreChangeType.IsPartOfIdentifyingFields:
					{
						// Removal happens only when the field stops being identifying; a field
						// that becomes identifying leaves the element untouched, and with the flag
						// off the change is ignored.
						if(_removeWhenPkFlagOnRelatedFieldChanges)
						{
							// throw it if it's dirty: if the field isn't pk anymore, throw this field as well, as it's not allowed anymore.
							if(_field != null)
							{
								if(!_field.IsPartOfIdentifyingFields)
								{
									this.HasBeenRemoved.RaiseEvent(this);
								}
							}
						}
					}
					break;
			}
		}


		private void _field_ElementRemoved(object sender, EventArgs e)
		{
			// Losing the wrapped field leaves nothing to point at, so the element reports itself
			// removed as well.
			this.HasBeenRemoved.RaiseEvent(this);
		}


		private void _relationshipUsed_ElementRemoved(object sender, EventArgs e)
		{
			// Without the relationship there is no navigator to reach the field, so the element is
			// removed too.
			this.HasBeenRemoved.RaiseEvent(this);
		}
		#endregion
		

		#region Class Event declarations
		/// <summary>
		/// Called when a property value has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion


		#region INotifyAsChanged Members and event

		/// <summary>
		/// Event which is raised by the EntityElement instance when it detects one of its properties has been changed. It doesn't call this event when it's marked inactive and one of its 
		/// properties has changed.
		/// </summary>
		public event EventHandler HasBeenChanged;

		#endregion


		#region INotifyAsRemoved Members

		/// <summary>
		/// Event which is raised by the instance when it's been removed from the graph for good. This is used by the model tree node representing this instance to terminate itself gracefully.
		/// </summary>
		public event EventHandler HasBeenRemoved;

		#endregion
	}
}
