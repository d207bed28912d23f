using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.MetaData;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// A list of field mappings for a mapping to a target
	/// </summary>
	public class FieldMappingList : CommandifiedList<FieldMapping>, ISerializableToXml
	{
		#region Events
		/// <summary>
		/// Added to signal that an item was added, removed or updated in the list.
		/// </summary>
		public event EventHandler<ElementInListChangedEventArgs<FieldMappingChangeType, FieldMapping>> FieldMappingInListChanged;
		#endregion
		

		#region Class Member Declarations
		private bool _eventsBound;
		private readonly GroupableModelElementMapping _containingMapping;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="containingMapping">The containing mapping.</param>
		public FieldMappingList(GroupableModelElementMapping containingMapping)
		{
			SD.Tools.Algorithmia.UtilityClasses.ArgumentVerifier.CantBeNull(containingMapping, "containingMapping");
			this._containingMapping = containingMapping;
		}


		/// <summary>
		/// Serializes the object to the Serializer passed in.
		/// </summary>
		/// <param name="serializer">Serializer to use</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("FieldMappings");
			foreach(FieldMapping fieldMapping in this.OrderBy(efm => efm.MappedFieldName, ApplicationUtils.GetNameOrderingComparer()))
			{
				fieldMapping.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes the object from the reader passed in.
		/// </summary>
		/// <param name="reader">Reader to use</param>
		/// <param name="containingProject">The containing project for this mapping set's mapping instance</param>
		/// <param name="containingMapping">The containing mapping instance for this fieldmapping list.</param>
		public void DeserializeFromReader(XmlReader reader, Project containingProject, GroupableModelElementMapping containingMapping)
		{
			try
			{
				this.SuppressEvents = true;
				reader.PrepareReaderForFirstRead();
				Dictionary<string, FieldMapping> pathValueSet = this.ToDictionary(efm => efm.MappedFieldWrapper.PathAsStringForXml);
				using(XmlReader localReader = reader.GetSubtreeReader())
				{
					while(localReader.ReadNext())
					{
						string fieldName = localReader.GetAttribute("FieldName");
						FieldMapping toSetup = pathValueSet.GetValue(fieldName);
						if(toSetup == null)
						{
							throw new XmlException(string.Format("The FieldMapping for the field with Xml field reference '{0}' wasn't found.", fieldName));
						}
						toSetup.DeserializeFromReader(localReader, containingProject, containingMapping);
					}
				}
			}
			finally
			{
				this.SuppressEvents = false;
			}
		}
		

		#region Class Property Declarations

		/// <summary>
		/// Gets the containing mapping.
		/// </summary>
		/// <value>The containing mapping.</value>
		internal GroupableModelElementMapping ContainingMapping
		{
			get { return this._containingMapping; }
		}


		/// <summary>
		/// Binds the events to the field mappings in the list.
		/// </summary>
		internal void BindEvents()
		{
			if(this._eventsBound)
			{
				return;
			}
			foreach(FieldMapping eFM in this)
			{
				eFM.BindEvents();
				eFM.FieldMappingChanged += this.item_FieldMappingChanged;
			}
			this._eventsBound = true;
		}


		/// <summary>
		/// Unbinds the events to the field mappings in the list.
		/// </summary>
		internal void UnbindEvents()
		{
			if(!this._eventsBound)
			{
				return;
			}
			foreach(FieldMapping eFM in this)
			{
				eFM.UnbindEvents();
				eFM.FieldMappingChanged -= this.item_FieldMappingChanged;
			}
			this._eventsBound = false;
		}
		#endregion


		/// <summary>
		/// Raises the Reset event, so the grid can refreshed in full.
		/// </summary>
		internal void RaiseReset()
		{
			this.NotifyChange(ListChangedType.Reset);
		}


		/// <summary>
		/// Override, to bind events on item added.
		/// </summary>
		/// <param name="item">The item to be added.</param>
		protected override void OnAddingItem(FieldMapping item)
		{
			item.FieldMappingChanged += this.item_FieldMappingChanged;
			item.ContainingList = this;
			item.BindEvents();
			base.OnAddingItem(item);
		}


		/// <summary>
		/// Override, to unbind events on item removed.
		/// </summary>
		/// <param name="item">The item to be removed.</param>
		protected override void OnRemovingItem(FieldMapping item)
		{
			item.FieldMappingChanged -= this.item_FieldMappingChanged;
			item.ContainingList = null;
			item.UnbindEvents();
			base.OnRemovingItem(item);
		}


		/// <summary>
		/// Override, to unbind any events on items currently in the list
		/// </summary>
		protected override void OnClearing()
		{
			foreach(FieldMapping toRemove in this)
			{
				toRemove.FieldMappingChanged -= this.item_FieldMappingChanged;
				toRemove.ContainingList = null;
				toRemove.UnbindEvents();
			}
			base.OnClearing();
		}


		/// <summary>
		/// Handles the FieldMappingChanged event of items in this list.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs{TChangeType,TElementType}"/> instance containing the event data.</param>
		private void item_FieldMappingChanged(object sender, ElementChangedEventArgs<FieldMappingChangeType, FieldMapping> e)
		{
			this.FieldMappingInListChanged.RaiseEvent(this, new ElementInListChangedEventArgs<FieldMappingChangeType, FieldMapping>(e.TypeOfChange, e.InvolvedElement));
		}
	}
}
