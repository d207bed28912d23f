using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.Tools.BCLExtensions.CollectionsRelated;
using System.Xml;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// A list of FieldRelationship objects, defines the field mappings for a single NRE
	/// </summary>
	public class FieldRelationshipList : CommandifiedList<FieldRelationship>, ISerializableToXml
	{
		#region Events
		/// <summary>
		/// Event for signalling the optionality change of an existing (bounddirty) FkField within a relationship (either in or out the PK). Not fired during deserialization 
		/// </summary>
		public event EventHandler FkFieldOptionalityChanged;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public FieldRelationshipList()
		{
		}
		

		#region Serialization
		/// <summary>
		/// Serializes this FieldRelationshipList to XML. 
		/// </summary>
		/// <param name="serializer">The serializer object to be used for serialization</param>
		public virtual void SerializeToWriter(ISerializer serializer)
		{
			if(this.Count <= 0)
			{
				// don't write empty fieldrelationship lists
				return;
			}
			
			XmlWriter writer= serializer.Writer;
							
			writer.WriteStartElement("FieldRelationships");
			foreach(FieldRelationship relationInfo in this.OrderBy(f => f.PkField.Name, ApplicationUtils.GetNameOrderingComparer()))
			{
				relationInfo.SerializeToWriter(serializer);
			}
			writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes information into this object from the passed in data structure. This method is normally called by Parent object(s)
		/// with the proper data.
		/// </summary>
		/// <param name="reader">Reader to read from</param>
		/// <param name="containingProject">The project which will contain this FieldRelationshipList</param>
		/// <param name="owningRelationship">The relationship which will contain this FieldRelationshipList</param>
		public void DeserializeFromReader(XmlReader reader, Project containingProject, NormalRelationshipEdge owningRelationship)
		{
			// preparation of deserialization of this object: read the data and store the read data into a key/value pair. Add that pair to the deserializationtempdata
			// in the project. In phase 2 of deserialization the Load() routine will read out the data and use it to fill this list.		
			using(XmlReader subReader = reader.GetSubtreeReader())		// read the FieldRelationship subtree.
			{
				var fieldRelationInfo = new List<Pair<string, string>>();
				while(subReader.ReadNext())
				{
					string pkFieldName = subReader.GetAttribute("PkField");
					string fkFieldName = subReader.GetAttribute("FkField") ?? string.Empty;
					fieldRelationInfo.Add(new Pair<string, string>(fkFieldName, pkFieldName));
				}
				containingProject.DeserializationTempData.FieldFieldRelationshipsPerRelationship.Add(owningRelationship, fieldRelationInfo);
			}
		}

		/// <summary>
		/// Deserializes information into the current field relationship list
		/// </summary>
		/// <param name="fkPkFieldNamePairs">The fk pk field name pairs.</param>
		/// <param name="owningRelationship">The owning relationship.</param>
		internal void DeserializeFieldRelationships(IEnumerable<Pair<string, string>> fkPkFieldNamePairs, NormalRelationshipEdge owningRelationship)
		{
			// look up existing items (if any)
			Dictionary<IIdentifyingField, FieldRelationship> existingItems = this.ToDictionary(v=>v.PkField);

			foreach(var fkPkFieldNamePair in fkPkFieldNamePairs)
			{
				// find pk field in source entity or combined primary key
				string pkFieldName = fkPkFieldNamePair.Value2;
				IIdentifyingField pkField = owningRelationship.EntityPkSide.IdentifyingFields.FirstOrDefault(f => f.Name == pkFieldName);
				if (pkField == null)
				{
					throw new XmlReadException(string.Empty, new XmlException(string.Format("The primary key field '{0}' referred by relationship '{1}' wasn't found in the Pk side '{2}'.", 
						pkFieldName, owningRelationship.FullDescription, owningRelationship.EntityPkSide.FullName)));
				}
				// find fk field, if it's not empty. If it's not found, it's an exception.
				FieldElement fkField = null;
				string fkFieldName = fkPkFieldNamePair.Value1;
				if (!string.IsNullOrEmpty(fkFieldName))
				{
					fkField = owningRelationship.EntityFkSide.GetAllFieldsInElement(true, true).Cast<FieldElement>().FirstOrDefault(f => f.Name == fkFieldName);
					if (fkField == null)
					{
						throw new XmlReadException(string.Empty, new XmlException(string.Format("The foreign key field '{0}' referred by relationship '{1}' wasn't found in the Fk side '{2}'.", 
							fkFieldName, owningRelationship.FullDescription, owningRelationship.EntityFkSide.FullName)));
					}
				}
				GroupableModelElement containerElement = fkField == null ? owningRelationship.EntityFkSide : fkField.ContainingElement;
				bool containerElementDeserializing = containerElement.Deserializing;
				try
				{
					// it's required that those are set while we also set the mapped terms fullyscoped names
					containerElement.Deserializing = true;
					var existingItem = existingItems.GetValue(pkField);
					if (existingItem == null)
					{
						// this will also cause the mapping information in Fk field to be updated.
						this.Add(new FieldRelationship(pkField, owningRelationship, fkField));
					}
					else
					{
						// only set new Fk element if the passed in relationship is non-empty: FieldRelationships specify the Mapping in full!
						if (fkField != null)
						{
							bool fkFieldDeserializing = fkField.Deserializing;
							try
							{
								// it's required that those are set while we also set the mapped terms fullyscoped names
								fkField.Deserializing = true;
								existingItem.FkField = fkField;
							}
							finally
							{
								fkField.Deserializing = fkFieldDeserializing;
							}
						}
					}
				}
				finally
				{
					containerElement.Deserializing = containerElementDeserializing;
				}
			}
		}
		#endregion


		/// <summary>
		/// Binds the event handlers to the field elements in the list
		/// </summary>
		internal void BindEventHandlers()
		{
			foreach(FieldRelationship relationship in this)
			{
				relationship.BindEvents();
			}
		}


		/// <summary>
		/// Unbinds the event handlers from the field elements in the list
		/// </summary>
		internal void UnbindEventHandlers()
		{
			foreach(FieldRelationship relationship in this)
			{
				relationship.UnbindEvents();
			}
		}


		/// <summary>
		/// Sets the ContainingList property to this object.
		/// <paramref name="item"/> FieldRelationship object to add.
		/// </summary>
		protected override void OnAddingItem(FieldRelationship item)
		{
			item.ContainingList = this;
		
			item.BindEvents();

			item.FkFieldOptionalityChanged += item_FkFieldOptionalityChanged;

			base.OnAddingItem(item);
		}


		/// <summary>
		/// Resets the ContainingList property of all items to null.
		/// </summary>
		protected override void OnClearing()
		{
			foreach(FieldRelationship item in this)
			{
				item.UnbindEvents();
				item.ContainingList = null;
				item.FkFieldOptionalityChanged -= item_FkFieldOptionalityChanged;
			}

			base.OnClearing();
		}


		/// <summary>
		/// Resets the ContainingList property to null on the item passed in, prior to its removal from the list, during callbacks on RemoveAt() and Clear().
		/// </summary>
		protected override void OnRemovingItem(FieldRelationship item)
		{
			item.ContainingList = null;
			item.UnbindEvents();
			item.FkFieldOptionalityChanged -= item_FkFieldOptionalityChanged;
			base.OnRemovingItem(item);
		}


		private void item_FkFieldOptionalityChanged(object sender, EventArgs e)
		{
			this.FkFieldOptionalityChanged.RaiseEvent(sender);
		}

		/// <summary>
		/// Gets whether Adding items to the list is allowed. When data binding is used, the data-binding engine checks this property to determine whether it can add new items to the list. This implementation returns false.
		/// </summary>
		public override bool AllowNew
		{
			get
			{
				return false;
			}
		}
	}
}
