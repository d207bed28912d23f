using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;


namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// Collection of TypedListFieldDefinition objects.
	/// </summary>
	public class TypedListFieldList : CommandifiedList<TypedListFieldDefinition>, ISerializableToXml
	{
		#region Class Member Declarations
		private bool _deserializing;
		private IValidator<string> _fieldAliasValidator;
		private TypedListDefinition _containingTypedList;

		/// <summary>
		/// Fires the TypedListFieldInListChanged event.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<TypedListFieldChangeType, TypedListFieldDefinition>>
			TypedListFieldInListChanged;
		#endregion


		/// <summary>CTor</summary>
		/// <param name="containingTypedList">typed list which instantiated this list.</param>
		public TypedListFieldList(TypedListDefinition containingTypedList)
		{
			_containingTypedList = containingTypedList;
		}


		/// <summary>
		/// Serializes the current object to the serializer's XmlWriter.
		/// </summary>
		/// <param name="serializer"></param>
		/// <remarks>The fields are written inside a &lt;Fields&gt; element. Nothing is written if the list is empty.</remarks>
		public void SerializeToWriter(ISerializer serializer)
		{
			if(this.Count<=0)
			{
				return;
			}
			serializer.Writer.WriteStartElement("Fields");
			foreach(TypedListFieldDefinition toWrite in this)
			{
				toWrite.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		#region Class Deserialize method
		/// <summary>
		/// Deserializes target field mapping and postfix in additional attributes
		/// </summary>
		/// <param name="reader">Reader for which the current node is a typed list field</param>
		/// <param name="containingTypedList">containing typed list as new instances might have to be pulled from the stores based on their ID values in the deserialized XML</param>
		/// <param name="containingProject">containing project as new instances might have to be pulled from the stores based on their ID values in the deserialized XML</param>
		/// <remarks>It's assumed the stores are loaded (so GetEntity() etc. works).</remarks>
		internal void DeserializeFromReader(XmlReader reader, TypedListDefinition containingTypedList, Project containingProject)
		{
			try
			{
				_deserializing = true;
				// create a dictionary which makes a lookup of PotentialTypedListWrapper possible based on their textual representation.
				// this is necessary as typelists can be defined by a user (added objects), and when a typelist is already loaded, a new
				// mapped field wrapper instance will have been created, which has to be swapped in with the same instance as the one which
				// has been defined by the user. The textual representation is a perfect way to describe the element as it's already
				// used in the entire typelist editor program.
				Dictionary<string, TypedListFieldDefinition> potentialFields = containingTypedList.GetAllPotentialTypedListFields().ToDictionary(f => f.MappedFieldWithSourceEntityAliasAsString);
				using(XmlReader typedListFieldReader = reader.GetSubtreeReader())
				{
					while(typedListFieldReader.ReadNext())
					{
						string aliasName = typedListFieldReader.GetAttribute("FieldAlias");
						string targetField = typedListFieldReader.GetAttribute("TargetField");
						TypedListFieldDefinition potentialField = potentialFields.GetValue(targetField);
						if(potentialField == null)
						{
							// not found
							throw new XmlReadException(string.Empty, new XmlException(string.Format("The target field '{0}' for the typed list field '{1}' in Typed List '{2}' wasn't found.", targetField, aliasName, containingTypedList.FullName)));
						}
						// create a new typed list field for this typed list.
						string customCaption = typedListFieldReader.GetOptionalAttribute("Caption", s => s, aliasName);
						AggregateFunction aggregationFunction = typedListFieldReader.GetOptionalAttribute("AggregateFunction", s=> (AggregateFunction)XmlConvert.ToInt32(s), AggregateFunction.None);
						// we use the potential field as the source, cloning it to get an empty ctor.
						TypedListFieldDefinition toAdd = new TypedListFieldDefinition(potentialField.MappedFieldWrapper, potentialField.SourceEntityAlias, aliasName, customCaption, aggregationFunction);
						// read the output values, leave the reader at the end of this field element.
						toAdd.DeserializeOutputSettingValues(typedListFieldReader);
						// add it, this will resolve the targetentity. (it's outside the deserialize from xml as it's possible that the entities aren't loaded yet. If they are
						// loaded already the resolve below doesn't work)
						this.Add(toAdd);
					}
				}
			}
			catch(XmlReadException)
			{
				// already detailed, just rethrow
				throw;
			}
			catch(Exception ex)
			{
				// something went wrong, return an xml read exception
				throw new XmlReadException(reader.ReadOuterXml(), ex);
			}
			finally
			{
				_deserializing = false;
			}
		}
		#endregion


		/// <summary>
		/// Takes care of setting the field alias validator used for the contained aliases to the loaded fields.
		/// </summary>
		internal void PropagateValidatorsToLoadedObjects()
		{
			foreach(TypedListFieldDefinition toSet in this)
			{
				// set the duplicate checking validator object, which does the real work
				toSet.FieldAliasValidatorToUse = _fieldAliasValidator;
			}
		}


		/// <summary>
		/// Instruments the item
		/// </summary>
		/// <param name="item"></param>
		protected override void OnAddingItem(TypedListFieldDefinition item)
		{
			item.TypedListFieldChanged += this._typedListField_TypedListFieldChanged;
			item.ContainingList = this;
			item.ContainingTypedList = _containingTypedList;
			item.FieldAliasValidatorToUse = _fieldAliasValidator;
			item.BindEvents();
			base.OnAddingItem(item);
		}


		/// <summary>Called when [clearing].</summary>
		protected override void OnClearing()
		{
			foreach(TypedListFieldDefinition toRemove in this)
			{
				toRemove.TypedListFieldChanged -= this._typedListField_TypedListFieldChanged;
				toRemove.ContainingList = null;
				toRemove.ContainingTypedList = null;
				toRemove.FieldAliasValidatorToUse = null;
				toRemove.UnbindEvents();
			}
			base.OnClearing();
		}


		/// <summary>
		/// Called when [removing item].
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnRemovingItem(TypedListFieldDefinition item)
		{
			item.TypedListFieldChanged -= this._typedListField_TypedListFieldChanged;
			item.ContainingList = null;
			item.FieldAliasValidatorToUse = null;
			item.UnbindEvents();
			base.OnRemovingItem(item);
		}


		/// <summary>
		/// Handles the TypedListFieldChanged of the contained items.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ElementChangedEventArgs&lt;TypedListFieldChangeType, TypedListFieldDefinition&gt;"/> instance containing the event data.</param>
		private void _typedListField_TypedListFieldChanged(object sender, ElementChangedEventArgs<TypedListFieldChangeType, TypedListFieldDefinition> e)
		{
			if(_deserializing)
			{
				return;
			}
			this.TypedListFieldInListChanged.RaiseEvent(sender, e);
		}


		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the field alias validator to use
		/// </summary>
		internal IValidator<string> FieldAliasValidatorToUse
		{
			get { return _fieldAliasValidator; }
			set { _fieldAliasValidator = value; }
		}
		#endregion
	}
}
