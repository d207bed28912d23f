/*
 * Holds the project's typed list definitions, writes them to XML in name order, rebuilds them from
 * XML and checks them for errors. Each definition added to the list has the list's change handler
 * hooked in OnAddingItem, and that handler is unhooked in OnRemovingItem and OnClearing, so item
 * changes are forwarded through TypedListDefinitionChanged. While DeserializeFromReader runs, the
 * _deserializing flag stops that forwarding and list events are suppressed, and both are reset in
 * a finally block. Validate runs each definition's own checks first. When grouping is only visual,
 * it then checks that names are unique across groups and dispatches fix-it messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists
{
	/// <summary>
	/// List of typed lists
	/// </summary>
	public class TypedListDefinitionList : CommandifiedList<TypedListDefinition>, ISerializableToXml
	{
		#region Class Member Declarations
		/// <summary>
		/// Raised with the original sender and arguments whenever a contained definition reports a
		/// change, except while the list is being loaded from XML.
		/// </summary>
		public event EventHandler<ElementChangedEventArgs<TypedListChangeType, TypedListDefinition>> TypedListDefinitionChanged;
		/// <summary>
		/// True only while DeserializeFromReader runs; the item change handler checks it so that
		/// changes raised while definitions are built are not forwarded.
		/// </summary>
		private bool _deserializing;
		#endregion


		#region Class Constructor
		/// <summary>
		/// CTor.
		/// </summary>
		public TypedListDefinitionList()
		{
		}
		#endregion
		

		#region ISerializableToXml Members
		/// <summary>
		/// Serializes this instance to the specifed XmlWriter using the serializer specified
		/// </summary>
		/// <param name="serializer">The serializer to use</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			// An empty list writes nothing at all, not even an empty wrapper element, so a project
			// without typed lists has no TypedListDefinitions element in its XML.
			if(this.Count <= 0)
			{
				// nothing to serialize
				return;
			}
			// Definitions are written sorted by FullName with the application's name comparer
			// rather than in list order, so the output is the same however the list happens to be
			// arranged.
			serializer.Writer.WriteStartElement("TypedListDefinitions");
			// write all typed list definitions
			foreach(TypedListDefinition definition in this.OrderBy(tl => tl.FullName, ApplicationUtils.GetNameOrderingComparer()))
			{
				definition.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes the instance from the xml stream passed in as an XmlReader object, using the provided containing project to reference data
		/// to link the information with.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="containingProject">The containing project.</param>
		internal void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
			try
			{
				// Both flags are set inside the try so that the finally block restores them even
				// if reading a definition throws, and the list can raise events again afterwards.
				this._deserializing = true;
				this.SuppressEvents = true;
				reader.PrepareReaderForFirstRead();
				// The subtree reader limits reading to the content of the current element; each
				// element it yields becomes one new definition.
				using(XmlReader subtreeReader = reader.GetSubtreeReader())
				{
					while(subtreeReader.ReadNext())
					{
						// The definition starts with an empty group and name, which its own
						// DeserializeFromReader fills in from the XML; it gets the project so it
						// can link what it reads.
						TypedListDefinition newTypedList = new TypedListDefinition(string.Empty, string.Empty, containingProject);
						newTypedList.DeserializeFromReader(subtreeReader);
						// Validators are created only after the definition's data has been read,
						// so they are built for the loaded values.
						newTypedList.CreateValidators(containingProject);
						// now run the original validators for this typed list object. As original validators override NEW validators
						// only if they're already defined, we have to run the original validators after EVERY single instance. 
						newTypedList.PropagateValidatorsToLoadedObjects();
						// Adding runs OnAddingItem, which hooks the change handler; because
						// _deserializing is still true, changes raised during the rest of the load
						// are not forwarded.
						this.Add(newTypedList);
					}
				}
			}
			finally
			{
				this.SuppressEvents = false;
				this._deserializing = false;
			}
		}
		#endregion


        /// <summary>
        /// Validates this element. If Group usage is set to AsVisualGroupingMechanism, Group names are ignored during validation, except when applying the 
        /// project file naming filters.
        /// </summary>
		/// <param name="containingProject">The containing project.</param>
        /// <returns>true on success, false otherwise. For each validation failure, an error message will be dispatched</returns>
        internal bool Validate(Project containingProject)
        {
            bool toReturn = true;
            foreach (TypedListDefinition typedList in this)
            {
                // The operator &= does not short-circuit, so every definition is validated and
                // reports its own messages even after an earlier one has failed.
                toReturn &= typedList.Validate();
            }
            // Grouping is by Name, not FullName, and uses default case-sensitive string
            // comparison. 'Sales.Orders' and 'Archive.Orders' form one group of two, while
            // 'Orders' and 'orders' are not grouped together.
            if (containingProject.Properties.GroupUsage == GroupUsageType.AsVisualGroupingMechanism)
            {
                // ensure all typed lists have different names. This is because the overall group is ignored and thus not
                // visible in the emitted code. 
                var multiples = from v in this
                                group v by v.Name
                                    into g
                                    where g.Count() > 1
                                    select g;
                // Each duplicated name produces one error message. Two definitions named Orders
                // give one error with corrections numbered 1 and 2, one per definition, and each
                // correction opens its own definition's editor.
                foreach (var multipleGroup in multiples)
                {
                    toReturn = false;
                    var entityName = multipleGroup.Key;
                    int sequence = 1;

                    var errorMessage = new ErrorMessage("The name '{0}'", true,
                                      "The name '{0}' is used by multiple typed lists across different groups. This isn't allowed as the project's GroupUsage setting is set to 'AsVisualGroupingMechanism'.",
                                      entityName);
                    foreach (var involvedElement in multipleGroup)
                    {
                        // The loop element is copied to a local so that each correction's lambda
                        // captures its own definition and navigates to that one.
                        var involvedElementTmpVariable = involvedElement;
                        errorMessage.AddCorrection(
                            string.Format("Open '{0}' in its editor and manually correct the name into a unique name.", involvedElementTmpVariable.FullName),
                            sequence,
                            () =>
                            MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new TypedListDefinitionSourceLocationData(involvedElementTmpVariable)));
                        sequence++;
                    }
                    MessageManagerSingleton.GetInstance().DispatchMessage(errorMessage);
                }
            }
            // False when any definition failed its own validation or when any duplicate name was
            // found.
            return toReturn;
        }
        

		#region CommandifiedList overrides

		/// <summary>
		/// Method called whenever an item is added to the list before the actual add is performed. This method can be used to act
		/// on a new item added to the list, for example to add event handlers.
		/// </summary>
		/// <param name="item">Item added to the list.</param>
		protected override void OnAddingItem(TypedListDefinition item)
		{
			// add event handlers.
			item.TypedListChanged += new EventHandler<ElementChangedEventArgs<TypedListChangeType, TypedListDefinition>>(this._typedListDefinition_EntityElementChanged);
			item.BindEvents();
			// The handler is hooked and the item's events are bound before the base call, so the
			// definition is already wired up when the actual add happens.
			base.OnAddingItem(item);
		}


		/// <summary>
		/// Called when the collection is cleared but before teh actual clear is performed. This method can be used to take action
		/// before the actual clear has been performed.
		/// </summary>
		protected override void OnClearing()
		{
			// remove event handlers
			foreach(TypedListDefinition typedListDefinition in this)
			{
				// Unsubscribing with a new delegate works because delegates for the same target
				// and method compare equal. Every item is unhooked before the base clears the
				// list, so cleared definitions no longer call back into it.
				typedListDefinition.TypedListChanged -= new EventHandler<ElementChangedEventArgs<TypedListChangeType, TypedListDefinition>>(this._typedListDefinition_EntityElementChanged);
				typedListDefinition.UnbindEvents();
			}
			base.OnClearing();
		}


		/// <summary>
		/// Method called whenever an item is removed from the list before the actual remove is performed.
		/// </summary>
		/// <param name="item">Item removed from the list.</param>
		protected override void OnRemovingItem(TypedListDefinition item)
		{
			// remove event handlers.
			item.TypedListChanged -= new EventHandler<ElementChangedEventArgs<TypedListChangeType, TypedListDefinition>>(this._typedListDefinition_EntityElementChanged);
			// Mirror of OnAddingItem: the definition is detached before the base removes it.
			item.UnbindEvents();
			base.OnRemovingItem(item);
		}
		#endregion


		#region Class Event Handlers
		/// <summary>
		/// Handles the TypedListChanged event of a typed list definition in this list.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="SD.Tools.Algorithmia.GeneralDataStructures.EventArguments.ElementChangedEventArgs{TypedListChangeType,TypedListDefinition}"/> instance containing the event data.</param>
		void _typedListDefinition_EntityElementChanged(object sender, ElementChangedEventArgs<TypedListChangeType, TypedListDefinition> e)
		{
			// Changes raised while loading are dropped rather than queued, so listeners see none
			// of them.
			if(!_deserializing)
			{
				TypedListDefinitionChanged.RaiseEvent(sender, e);
			}
		}
		#endregion

        /// <summary>
        /// This method will assign the values in the defaultsContainer to all output setting values containers in all typed list definitions in this list.
        /// </summary>
        /// <param name="defaultsContainer">The defaults container.</param>
        internal void UpdateOutputSettingValuesContainersWithDefaults(OutputSettingValuesContainer defaultsContainer)
        {
            // Each definition applies the defaults itself; the list passes the same container to
            // all of them.
            foreach (TypedListDefinition typedListDefinition in this)
            {
                typedListDefinition.UpdateOutputSettingValuesContainersWithDefaults(defaultsContainer);
            }
        }
    }
}
