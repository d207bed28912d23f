using System;
using System.Linq;
using System.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Abstract base class for model element definition lists with groupable model elements.
	/// </summary>
	/// <typeparam name="TElement">Type of the element to hold.</typeparam>
	public abstract class GroupableModelElementDefinitionList<TElement> : CommandifiedList<TElement>, ISerializableToXml where TElement : GroupableModelElement, new()
	{
		#region Events
		/// <summary>
		/// Event for when an element contained signaled it has changed.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>> ContainedElementDefinitionChanged;

		#endregion

		#region Class Member Declarations
		private readonly Project _containingProject;
		private bool _deserializing;
		#endregion

		/// <summary>
		/// CTor. 
		/// </summary>
		/// <param name="containingProject">The project containing the GroupableModelEntityDefinitionList. Can be empty.</param>
		protected GroupableModelElementDefinitionList(Project containingProject)
		{
			_containingProject = containingProject;
		}


		#region Class Interface
		/// <summary>
		/// Serializes to a writer
		/// </summary>
		/// <param name="serializer">Serialization constructs to use</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			// write contained elements, in ascending order and in a separate tag
			if (this.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement(this.GetElementNameForXml());
			foreach(TElement element in this.OrderBy(e=>e.FullName, ApplicationUtils.GetNameOrderingComparer()))
			{
				element.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes from the reader passed in.
		/// </summary>
		/// <param name="reader">XMLReader to read from</param>
		/// <param name="containingProject">The project containing the element.</param>
		public void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
			try
			{
				_deserializing = true;
				this.SuppressEvents = true;
				// foreach element start tag encountered call the deserialize method of the contained type to deserialize it and
				// add the element to this list of elements.
				reader.PrepareReaderForFirstRead();
				using(XmlReader sr = reader.GetSubtreeReader())
				{
					while(sr.ReadNext())
					{
						TElement e = new TElement();
						e.DeserializeFromReader(sr, containingProject);
						e.CreateValidators(containingProject);
						// propagate custom validator instances if any, to the loaded objects, if any.
						e.PropagateValidatorsToLoadedObjects();
						this.Add(e);
					}
				}
			}
			finally
			{
				this.SuppressEvents = false;
				_deserializing = false;
			}
		}


		/// <summary>
		/// Validates this list using the containing project
		/// </summary>
		/// <returns>true if all elements are valid, false otherwise</returns>
		protected internal virtual bool Validate()
		{
			bool toReturn = true;
			foreach(TElement element in this)
			{
				toReturn &= element.Validate(_containingProject);
			}

			// When GroupUsage == AsVisualGroupingMechanism, all elements in the list need to have unique names. 
			if(_containingProject.Properties.GroupUsage == GroupUsageType.AsVisualGroupingMechanism)
			{
				// get the names which are used multiple times
				var duplicateNames = from v in this group v by v.Name into g where g.Count() > 1 select g;
				foreach(var duplicateName in duplicateNames)
				{
					toReturn = false;
					string nameUsed = duplicateName.Key;
					int linkIndex = 1;
					ErrorMessage errorMessage = new ErrorMessage("The name '{0}'", true,
																 "The name '{0}' is used by multiple {1}s across different groups. This isn't allowed as the project's GroupUsage setting is set to 'AsVisualGroupingMechanism'.", 
																 nameUsed, duplicateName.First().GetElementNameForErrorReporting());
					foreach(TElement duplicateUse in duplicateName)
					{
						TElement involvedElementTmpVariable = duplicateUse;
						errorMessage.AddCorrection(string.Format("Open '{0}' in its editor and manually correct the name into a unique name.", involvedElementTmpVariable.FullName), linkIndex, ()=>MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(involvedElementTmpVariable.CreateSourceLocationDataObject()));
						linkIndex++;
					}
					MessageManagerSingleton.GetInstance().DispatchMessage(errorMessage);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Updates all element's output setting values containers with the defaults passed in. Only updates those output settings which 
		/// override their containing project's settings.
		/// </summary>
		/// <param name="defaultsContainer">The defaults container with default values to use</param>
		internal void UpdateOutputSettingValuesContainersWithDefaults(OutputSettingValuesContainer defaultsContainer)
		{
			foreach(TElement e in this)
			{
				e.UpdateOutputSettingValuesContainersWithDefaults(defaultsContainer);
			}
		}


		/// <summary>
		/// Returns the name used in serialization for the element in serialized XML.
		/// </summary>
		/// <returns></returns>
		protected virtual string GetElementNameForXml()
		{
			// default name: the name of this type. Do not promote to property.
			return "GroupableModelElementDefinitionList";
		}
		#endregion


		#region Custom eventhandler invokers
		/// <summary>
		/// Called when [adding item]. Overriden by derived classes to form a custom validation. Called inside critical section, before add is done.
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnAddingItem(TElement item)
		{
			item.GroupableModelElementChanged += this.OnContainedElementChanged;
			item.BindEventHandlers();
			item.ContainingProject = _containingProject;
			base.OnAddingItem(item);
		}


		/// <summary>
		/// Called when [clearing]. Overridden by derived classes to form a custom validation. Called inside critical section, before clear is done.
		/// </summary>
		protected override void OnClearing()
		{
			// first unbind event handlers
			foreach(TElement element in this)
			{
				element.ContainingProject = null;
				element.GroupableModelElementChanged -= this.OnContainedElementChanged;
				element.UnbindEventHandlers();
			}
			base.OnClearing();
		}


		/// <summary>
		/// Called when [removing item]. Overridden by derived classes to form a custom validation. Called inside critical section, before removal
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnRemovingItem(TElement item)
		{
			item.GroupableModelElementChanged -= this.OnContainedElementChanged;
			item.UnbindEventHandlers();
			item.ContainingProject = null;
			base.OnRemovingItem(item);
		}


		/// <summary>
		/// Called when [removing item complete]. Overridden by derived classes to form a custom validation. Called inside critical section, after removal.
		/// </summary>
		/// <param name="item">The item.</param>
		protected override void OnRemovingItemComplete(TElement item)
		{
			base.OnRemovingItemComplete(item);
			if(item != null)
			{
				// signal it was removed
				item.MarkElementAsRemoved();
			}
		}


		/// <summary>
		/// Handler for when an entity definition changed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event data.</param>
		protected virtual void OnContainedElementChanged(object sender, ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement> e)
		{
			// don't raise the event if we're deserializing
			if(_deserializing)
			{
				return;
			}
			this.ContainedElementDefinitionChanged.RaiseEvent(sender, e);
		}
		#endregion
	}
}
