using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews
{
	/// <summary>
	/// Element list. List is polymorph, meaning that different types of interface elements can be contained in the list.
	/// </summary>
	public class ModelViewList : CommandifiedList<ModelView>, ISerializableToXml
	{
		#region Events
		/// <summary>
		/// Event which fires if a ModelView is changed.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<ModelViewChangeType, ModelView>> ModelViewChanged;
		#endregion

		#region Class Member Declarations
		private bool _deserializing;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public ModelViewList()
		{ }

		#region ISerializableToXml interface implementation
		/// <summary>
		/// Serializes this object to the writer specified
		/// </summary>
		/// <param name="serializer">serializer to use as a wrapper for the used XmlTextWriter and contains appropriate methods</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("ModelViews");
			foreach(ModelView m in this.OrderBy(v => v.Name, ApplicationUtils.GetNameOrderingComparer()))
			{
				m.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Creates an object out of the XmlReader specified.
		/// </summary>
		/// <param name="reader">Reader to get the to-read values from. The reader is positioned at the start element before deserialization.</param>
		/// <param name="containingProject">The containing project for this ModelViewList instance</param>
		public void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
			try
			{
				_deserializing = true;
				base.SuppressEvents = true;
				// position the reader into the container for the ModelViews
				reader.PrepareReaderForFirstRead();
				using(XmlReader subTreeReader = reader.GetSubtreeReader())
				{
					while(subTreeReader.ReadNext())
					{
						ModelView newModelView = new ModelView(containingProject, string.Empty);
						newModelView.DeserializeFromReader(subTreeReader, containingProject);
						newModelView.CreateValidators(containingProject);
						this.Add(newModelView);
					}
				}
			}
			finally
			{
				base.SuppressEvents = false;
				_deserializing = false;
			}
		}
		#endregion

		/// <summary>
		/// Saves the layout information of the model view to the writer specified, 
		/// but only for those ModelView instances that have performFullInitialLayoutIfDisplayed set to false.
		/// </summary>
		internal void SaveLayoutInformation(XmlWriter writer)
		{
			if(this.Any(mv => !mv.PerformFullInitialLayoutIfDisplayed))
			{
				// save using the xml texts here.
				writer.WriteStartElement("ModelViews");
				foreach(ModelView modelView in this.Where(mv => !mv.PerformFullInitialLayoutIfDisplayed))
				{
					modelView.SaveLayoutInformation(writer);
				}
				writer.WriteEndElement();
			}
		}
		
		
		/// <summary>
		/// Deserializes the layout information of the model views from the reader specified
		/// </summary>
		/// <param name="reader">The reader to read the layout information from. It's assumed the reader is positioned at a 
		/// start element and no information has been read yet.</param>
		/// <param name="containingProject">The project containing the model views contained in this list.</param>
		internal void DeserializeLayoutInformation(XmlReader reader, Project containingProject)
		{
			var modelViewNameModelViewMap = this.ToDictionary(mv=>mv.Name);
			var entitiesPerXmlRepresentation = containingProject.EntityModel.Vertices.ToDictionary(e => e.FullNameForXml);
			using(XmlReader subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					// use the attribute from the element we're reading in reader as that's what we're passing to the call
					var modelViewName = reader.GetAttribute("Name");
					var modelView = modelViewNameModelViewMap.GetValue(modelViewName) ?? new ModelView(containingProject, "dummy");
					modelView.DeserializeLayoutInformation(subTreeReader, entitiesPerXmlRepresentation);
				}
			}
		}
		

		#region Handlers
		/// <summary>
		/// Called by base class when an item is added to the list.
		/// </summary>
		/// <param name="item">item added to the list.</param>
		protected override void OnAddingItem(ModelView item)
		{
			item.ModelViewChanged += modelView_ModelViewChanged;
			item.BindEventHandlers();
			base.OnAddingItem(item);
		}


		/// <summary>
		/// Called by base class when clearing the list.
		/// </summary>
		protected override void OnClearing()
		{
			// unbind all events
			foreach(ModelView mv in this)
			{
				mv.ModelViewChanged -= modelView_ModelViewChanged;
				mv.UnbindEventHandlers();
			}
			base.OnClearing();
		}


		/// <summary>
		/// Called by base class when an item is removed from the list.
		/// </summary>
		/// <param name="item">item removed from the list.</param>
		protected override void OnRemovingItemComplete(ModelView item)
		{
			base.OnRemovingItemComplete(item);
			item.ModelViewChanged -= modelView_ModelViewChanged;
			item.UnbindEventHandlers();
		}
		#endregion


		private void modelView_ModelViewChanged(object sender, ElementChangedEventArgs<ModelViewChangeType, ModelView> e)
		{
			if(!_deserializing)
			{
				this.ModelViewChanged.RaiseEvent(sender, e);
			}
		}
	}
}
