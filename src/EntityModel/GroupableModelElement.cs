/*
 * Keeps the shared state of a named, grouped model element: its name and group name as validatable
 * members, its field list, its output setting values and a persistent object ID. Changes to any of
 * these are turned into IsChanged, GroupableModelElementChanged, PropertyChanged and
 * HasBeenChanged notifications through MarkElementAsChanged. Field-list events are wired once in
 * the constructor, but name and group-name change events are only attached by BindEvents, so
 * BindEventHandlers (and CreateValidators, for validation) must run before edits to those members
 * are reported. SerializeToWriter and DeserializeFromReader write and read one layout, and
 * deserialization silences notifications while it rebuilds the name members. The protected virtual
 * hooks return empty lists, false or null here, so derived element kinds can add containers, XML
 * data and hierarchy behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.Validation;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.Commands;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures.EventArguments;
using SD.Tools.Algorithmia.GeneralInterfaces;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
    /// <summary>
    /// Base class for elements with a name and a name of the group they're in (e.g. Entity, ValueType, Typed View)
    /// </summary>
    [FilterProperties]
    public abstract class GroupableModelElement : INotifyPropertyChanged, ISerializableToXml, IDataErrorInfo, IGroupableElement, INotifyAsChanged, ISuppressableEventsSupporter, INotifyAsRemoved, IOutputSettingValuesTarget
    {
        #region class members
        /// <summary>
        /// Not readonly because DeserializeFromReader replaces both instances with new ones built
        /// from the XML attributes. Both members log validation failures into _loggedErrors, which
        /// backs Error and the indexer.
        /// </summary>
        private ValidatableMember<string, GroupableModelElementChangeType> _name, _groupName;
        /// <summary>
        /// Created once in the constructor and never replaced, so the four list event subscriptions
        /// made there stay valid for the lifetime of the element.
        /// </summary>
        private readonly FieldList<FieldElement> _fields;
        /// <summary>
        /// _deserializing silences MarkElementAsChanged and OnPropertyChanged. _eventsBound makes
        /// BindEvents and UnbindEvents idempotent. _isChanged is the dirty flag that
        /// SerializeToWriter clears.
        /// </summary>
        private bool _deserializing, _isChanged, _eventsBound;
        /// <summary>
        /// Shared error sink: the name, group name and validators attached later all report into
        /// this one container.
        /// </summary>
        private readonly ErrorContainer _loggedErrors;
        /// <summary>
        /// Wrapped as a commandified member rather than a plain bool, so toggling suppression goes
        /// through the same member-change machinery as other element members.
        /// </summary>
        private readonly CommandifiedMember<bool, GroupableModelElementChangeType> _suppressEvents;
        /// <summary>
        /// Starts as an empty string and is updated only by OnPropertyChanged outside
        /// deserialization, so it holds the last property name that was actually announced.
        /// </summary>
        private string _lastChangedProperty;
        /// <summary>
        /// Holds the element-level settings (custom properties, additional interfaces, namespaces,
        /// attributes and string settings). Its ForTargetElementType is also the source of
        /// TargetElementType.
        /// </summary>
        private readonly OutputSettingValuesContainer _outputSettingValues;
        /// <summary>
        /// Target element type given to every field this element creates, both through the list's
        /// factory and through CreateFieldElement.
        /// </summary>
        private readonly FrameworkSettingTargetElementType _fieldsTargetElementType;
        /// <summary>
        /// Identity written to and read from the ObjectID XML attribute. It gets a fresh GUID on
        /// construction and when the XML carries none.
        /// </summary>
        private Guid _objectID;
        #endregion
        
        #region Events
        /// <summary>
        /// Event which is raised when the MarkElementAsChanged method is called
        /// </summary>
        public event EventHandler<ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>> GroupableModelElementChanged;
        /// <summary>
        /// Raised by OnPropertyChanged with names such as Name, GroupName, FullName and Fields. It
        /// is not raised while deserializing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised at the end of every MarkElementAsChanged call that is not silenced, after the
        /// typed change event and any property notifications.
        /// </summary>
        public event EventHandler HasBeenChanged;
        /// <summary>
        /// Raised only through MarkElementAsRemoved, which has no guard for deserializing or
        /// suppressed events.
        /// </summary>
        public event EventHandler HasBeenRemoved;
        #endregion


        /// <summary>
		/// CTor
		/// </summary>
        /// <param name="groupName">name of the element group</param>
        /// <param name="name">name of the element</param>
        /// <param name="targetElementType">target element type this GM element is mapped to</param>
        /// <param name="fieldsTargetElementType">target element type the fields this GM element contains are mapped to</param>
        protected GroupableModelElement(string groupName, string name, FrameworkSettingTargetElementType targetElementType, FrameworkSettingTargetElementType fieldsTargetElementType)
        {
            // Created first because both validatable members below take this container as their
            // error sink.
            _loggedErrors = new ErrorContainer("This element has some invalid properties");
            // Assigned before _fields is built, so the factory closure at the next step already
            // sees the right type when it runs.
            _fieldsTargetElementType = fieldsTargetElementType;
            // Name and group name start with the constructor arguments but without a validator.
            // Their ValueChanged events are not hooked until BindEvents runs.
            _name = new ValidatableMember<string, GroupableModelElementChangeType>("Name", GroupableModelElementChangeType.Name, _loggedErrors, name);
            _groupName = new ValidatableMember<string, GroupableModelElementChangeType>("GroupName", GroupableModelElementChangeType.GroupName, _loggedErrors, groupName);
            // New fields the list creates itself get this element as owner and the field target
            // type. FieldRootNameForXml "Fields" is the element name DeserializeFromReader matches
            // to hand reading over to the list.
            _fields = new FieldList<FieldElement>(this) {NewElementFactoryFunc = () => new FieldElement(this, _fieldsTargetElementType), FieldRootNameForXml = "Fields"};
            // These four subscriptions are never removed by UnbindEvents; deserialization mutes
            // their effect only through the _deserializing flag checked in MarkElementAsChanged.
            _fields.ListChanged += _fields_ListChanged;
            _fields.FieldInListChanged += _fields_FieldInListChanged;
            _fields.ElementRemoved += _fields_ElementRemoved;
            // Index updates reach HandleFieldIndexesUpdated, which marks the element changed with
            // FieldIndexes as the change type.
            _fields.FieldIndexesUpdated += _fields_FieldIndexesUpdated;
            // Suppression starts off, so a fresh element reports changes as soon as its events are
            // bound.
            _suppressEvents = new CommandifiedMember<bool, GroupableModelElementChangeType>("SuppressEvents", GroupableModelElementChangeType.None, false);
            _lastChangedProperty = string.Empty;
            // The container gets a back-reference to this element as its containing element, and
            // it fixes the element's TargetElementType for its whole lifetime.
            _outputSettingValues = new OutputSettingValuesContainer(targetElementType) { ContainingElement = this };
            // Every new instance gets a unique ID, which DeserializeFromReader overwrites when the
            // XML supplies one.
            _objectID = Guid.NewGuid();
        }
        

        /// <summary>
		/// Clear logged errors
		/// </summary>
		public void ClearErrors()
        {
            // Only the shared error container is cleared; validators stay attached and can log new
            // errors on the next validation.
            _loggedErrors.ClearErrors();
        }


        /// <summary>
        /// Returns the full name as the string representation of the instance.
        /// </summary>
        public override string ToString()
        {
            // For example, group "Sales" and name "Order" print as "Sales.Order", and an empty
            // group prints just "Order".
            return FullName;
        }


        /// <summary>
        /// Set new field order. Provide null to use alphabetical order
        /// </summary>
        /// <param name="fieldsInCorrectFieldOrder">enumerable with field elements which contain the correct field order for 
        /// the fields in this GM element. Can be null, which will set sort results in alphabetical ordering.</param>
        public void SetNewFieldOrder(IEnumerable<FieldElement> fieldsInCorrectFieldOrder)
        {
            // The new order is computed fully before the command runs, so the command works on a
            // fixed list and not on a live query over Fields.
            List<FieldElement> toProcess = null;
            if(fieldsInCorrectFieldOrder == null)
            {
                // With null input the fields are sorted by name using the application's name
                // comparer, and that sorted list becomes the new order.
                toProcess = Fields.OrderBy(f => f.Name, ApplicationUtils.GetNameOrderingComparer()).ToList();
            }
            else
            {
                // Copies the caller's sequence, so later changes to that sequence do not affect
                // the order applied.
                toProcess = new List<FieldElement>(fieldsInCorrectFieldOrder);
            }
            // Runs the reorder through the Algorithmia command mechanism under the description
            // "Set new field order". The second delegate raises a reset on the list and then the
            // field-indexes event, so views rebuild the whole element.
            Command<GroupableModelElement>.DoNow(() => Fields.SetNewFieldOrder(toProcess), () =>
                    {
                        // custom invalidate action reports the complete Entity has to be reloaded. In normal circumstance we can update the trees differently.
                        // we don't have to mark the gm element as changed, because we know the subelements are sorted with a property in their elementmodel
                        // child. The actual gm element doesn't need additional sort values.
                        Fields.RaiseReset();
                        // Raised after the reset so handlers of the index event see the list
                        // already re-announced in its new order.
                        Fields.RaiseFieldIndexesUpdated();
                    }, "Set new field order");
        }


        /// <summary>
        /// Removes the fieldElement passed in into the Fields field list, but doesn't mark the element as changed (the element is removed, not the list)
        /// </summary>
        /// <remarks>Subclasses like GroupableModelElementWithSubTypes should override protected virtual method RemoveFieldElementFromAdditionalContainers to also remove the fieldelement from other internal containers in those
        /// subclasses.</remarks>
        /// <param name="toRemove">element to remove</param>
        public void RemoveFieldElement(IFieldElementCore toRemove)
        {
            // Anything that is not a FieldElement cannot be in Fields, so it is passed to the
            // derived-class hook instead. In this base class that hook does nothing.
            var field = toRemove as FieldElement;
            if(field == null)
            {
                RemoveFieldElementFromAdditionalContainers(toRemove);
                return;
            }
            // Only the local Fields list is searched here. A FieldElement held in a derived
            // class's extra container is not removed by this branch.
            Fields.Remove(field);
        }


        /// <summary>
        /// Serializes this instance to an XmlWriter accessible from the ISerializer instance passed in
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        /// <remarks>SerializerToWriter of class RelationCollection automatically calls SerializeToWriter of all Relations added to it.</remarks>
        public virtual void SerializeToWriter(ISerializer serializer)
        {
            // Layout written: an element named by GetElementNameForXml with Name, an optional
            // GroupName and ObjectID attributes, then derived attributes, then the fields, then
            // derived data and finally the output settings. DeserializeFromReader reads the
            // attributes in this order and the child elements by name.
            serializer.Writer.WriteStartElement(GetElementNameForXml());
            serializer.Writer.WriteAttributeString("Name", this.Name);
            serializer.Writer.WriteOptionalAttributeString("GroupName", this.GroupName);
            // XmlConvert gives a culture-independent GUID string that XmlConvert.ToGuid can parse
            // back on load.
            serializer.Writer.WriteAttributeString("ObjectID", XmlConvert.ToString(_objectID));
            // Derived attributes must be written here, before any child element, because an
            // XmlWriter cannot add attributes once content has started.
            SerializeAdditionalAttributes(serializer);
            _fields.SerializeToWriter(serializer);
            SerializeAdditionalData(serializer);
            _outputSettingValues.SerializeToWriter(serializer);
            serializer.Writer.WriteEndElement();
            // The dirty flag is cleared only after the whole element has been written, so an
            // exception partway through leaves the element marked changed.
            this.IsChanged = false;
        }



        /// <summary>
        /// Deserializes the this instance from the xml reader passed in. If one or more errors occurred during deserialization, the error is thrown in a 
        /// XmlReadException, which contains the outer xml text of the element as caused the error. 
        /// </summary>
        /// <param name="reader">The reader containing xml with which the instance has to be updated.</param>
        /// <param name="containingProject">the project in which this GM Element is located</param>
        public virtual void DeserializeFromReader(XmlReader reader, Project containingProject)
        {
            // The outer try exists only so the finally block always resets _deserializing, even
            // when an XmlReadException escapes.
            try
            {
                // first remove all eventhandlers from the fields* members
                _deserializing = true;
                // Must run before _name and _groupName are replaced below, otherwise the handlers
                // would stay attached to the old instances and never be removed.
                UnbindEvents();
                // Positions the reader on this element before a subtree reader is taken, so the
                // subtree covers exactly this element and its children.
                reader.PrepareReaderForFirstRead();
                // The subtree reader stops at this element's end tag, so the loop below cannot
                // read into sibling elements. Disposing it leaves the outer reader positioned at
                // this element.
                using(var subreader = reader.GetSubtreeReader())
                {
                    try
                    {
                        // A missing Name attribute makes GetMandatoryAttribute fail, and that
                        // failure is wrapped into an XmlReadException below. Validators attached
                        // earlier through CreateValidators stayed on the replaced instances.
                        _name = new ValidatableMember<string, GroupableModelElementChangeType>("Name", GroupableModelElementChangeType.Name, _loggedErrors, subreader.GetMandatoryAttribute("Name"));
                        // A missing GroupName becomes an empty string, which FullName relies on
                        // when it reads GroupName.Length.
                        _groupName = new ValidatableMember<string, GroupableModelElementChangeType>("GroupName", GroupableModelElementChangeType.GroupName, _loggedErrors, subreader.GetOptionalAttribute("GroupName", s => s, string.Empty));
                        var objectIDValue = subreader.GetAttribute("ObjectID") ?? string.Empty;
                        // For example, an absent or empty attribute yields a new GUID, while a
                        // malformed value makes XmlConvert.ToGuid throw, which is then wrapped
                        // with the element's outer XML.
                        _objectID = string.IsNullOrEmpty(objectIDValue) ? Guid.NewGuid() : XmlConvert.ToGuid(objectIDValue);
                        // Runs while the reader is still on the start element, so derived classes
                        // can read further attributes before the child loop moves the reader on.
                        DeserializeAdditionalAttributes(subreader, containingProject);
                        // Child elements are dispatched by local name and in any order. Any name
                        // other than the fields root or OutputSettingValues goes to the
                        // derived-data hook.
                        while(subreader.ReadNext())
                        {
                            if(subreader.LocalName == _fields.FieldRootNameForXml)
                            {
                                // The field list reads its own subtree, including creating
                                // FieldElements through the factory set in the constructor.
                                Fields.DeserializeFromReader(subreader, containingProject);
                            }
                            else if(subreader.LocalName == "OutputSettingValues")
                            {
                                _outputSettingValues.DeserializeFromReader(subreader);
                            }
                            else
                            {
                                // In this base class the hook does nothing, so unknown child
                                // elements are skipped by the loop.
                                DeserializeAdditionalData(subreader, containingProject);
                            }
                        }
                    }
                    catch(XmlReadException)
                    {
                        // An XmlReadException from a nested reader is rethrown unchanged, which
                        // keeps the outer XML of the innermost element that failed instead of
                        // wrapping it again.
                        throw;
                    }
                    catch(Exception ex)
                    {
                        // Any other failure is wrapped together with the outer XML of the element
                        // being read. Because ReadOuterXml reads from the current reader position,
                        // the text may cover only part of the element.
                        throw new XmlReadException(subreader.ReadOuterXml(), ex);
                    }
                }
                // Reattaches handlers to the new name members and the fields. This is reached only
                // when reading succeeded, since an exception skips it.
                BindEvents();
            }
            finally
            {
                // Turning the flag off restores normal change and property notifications for edits
                // made after loading.
                _deserializing = false;
            }
        }


        /// <summary>
        /// Gets all field elements this instance has, in the correct field order.
        /// </summary>
        /// <param name="includeInherited">when true, all field elements from inherited elements are included</param>
        /// <returns>list of all field elements this GM element contains, ordered by correct field order</returns>
        public IEnumerable<IFieldElementCore> GetAllFieldsInElement(bool includeInherited)
        {
            // Includes identifying fields by default. In this base class both flags are ignored
            // anyway.
            return GetAllFieldsInElement(includeInherited, true);
        }
        

        /// <summary>
        /// Gets all field elements this instance has, in the correct field order.
        /// </summary>
        /// <param name="includeInherited">when true, all field elements from inherited elements are included</param>
        /// <param name="includeIdentifyingFieldsForSubtypes">if true, includes the identifying fields in the result set. </param>
        /// <returns>list of all field elements this GM element contains, ordered by correct field order</returns>
        public virtual IEnumerable<IFieldElementCore> GetAllFieldsInElement(bool includeInherited, bool includeIdentifyingFieldsForSubtypes)
        {
            // The base implementation returns only the local Fields, in the order
            // ApplyFieldOrdering gives. Derived hierarchy types override this to add inherited or
            // identifying fields.
            return Fields.Cast<IFieldElementCore>().ApplyFieldOrdering();
        }


        /// <summary>
        /// Convenience method which invokes GetAllMappableFields(false) (no inherited fields)
        /// </summary>
        /// <returns></returns>
        public IEnumerable<MappableFieldWrapper> GetAllMappableFields()
        {
            // Local fields plus the derived-class additional fields, with identifying fields
            // included because the inherited flag is false.
            return GetAllMappableFields(false);
        }
        

        /// <summary>
        /// Returns all  <see cref="IMappableField" />s which represent the fields this <see cref="GroupableModelElement" /> maps to in the database
        /// </summary>
        /// <param name="includeInheritedFields"></param>
        /// <returns></returns>
        public IEnumerable<MappableFieldWrapper> GetAllMappableFields(bool includeInheritedFields)
        {
            // The method is a lazy iterator: nothing below runs until the caller enumerates, and
            // the fields are read at that time, not at the call.
            if(includeInheritedFields)
            {
                // Inherited fields come first in the sequence, then local fields, then the
                // additional fields of derived classes.
                foreach(var inheritedField in GetInheritedMappableFields())
                {
                    yield return inheritedField;
                }
            }
            foreach(var field in _fields)
            {
                // A field whose type is a value type is expanded into one wrapper per mappable
                // field inside that value type. A field with no type, or any other type, becomes
                // one wrapper. For example, a value type with three mappable fields yields three
                // wrappers, each naming this field as the outer field.
                if(field.FieldType != null && field.FieldType.KindOfType == FieldTypeKind.ValueTypeDefinition)
                {
                    var fieldTypeAsValueType = field.FieldType as ValueTypeDefinition;
                    if(fieldTypeAsValueType != null)
                    {
                        // This recursion descends through value types nested inside value types,
                        // because each nested definition expands its own fields the same way.
                        foreach(var wrappedContainedField in fieldTypeAsValueType.GetAllMappableFields())
                        {
                            yield return new MappableFieldWrapper(field, wrappedContainedField);
                        }
                    }
                }
                else
                {
                    // A field with a null FieldType also ends up here and is wrapped on its own.
                    yield return new MappableFieldWrapper(field);
                }
            }
            // Identifying fields of derived types are included only when inherited fields were not
            // requested. Inherited fields already cover them, so they are not returned twice.
            foreach(var additionalField in GetAdditionalMappableFields(!includeInheritedFields))
            {
                yield return additionalField;
            }
        }


        /// <summary>
        /// Gets all names in use by owned elements inside element. The owned elements are not checked with any pattern. The names are all code-names, not names as
        /// they're used in the database. 
        /// </summary>
        /// <returns>list of all names of the elements owned by this element</returns>
        public IEnumerable<string> GetAllNamesInUseByOwnedElements()
        {
            // Names are returned exactly as stored, with case kept and duplicates possible, then
            // followed by names from derived-class containers. The base class adds no extra names.
            foreach(var field in _fields)
            {
                yield return field.Name;
            }
            foreach(var additionalName in GetAdditionalNamesInUseByOwnedElements()) 
            {
                yield return additionalName;
            }
        }


        /// <summary>
        /// Creates a new instance of the SourceLocationData class for this class instance. This instance is typically used to store a location of this
        /// instance to raise a GoLocation event for this instance.
        /// </summary>
        /// <returns></returns>
        public virtual SourceLocationData CreateSourceLocationDataObject()
        {
            // The base returns a location of type Unknown, so a GoLocation request from base-class
            // validation has no specific target.
            return new SourceLocationData(SourceLocationDataType.Unknown);
        }


        /// <summary>
        /// gets the additional interfaces, already corrected for names in the OutputSettingValues.AdditionalInterfaces container of this instance
        /// </summary>
        /// <param name="containingProject">The currently active project</param>
        /// <returns>list of additional interfaces for this element, with their names already converted to their real names with pattern replacements.</returns>
        public virtual IEnumerable<string> GetAdditionalInterfaces(Project containingProject)
        {
            // The empty final argument leaves the schema macro unresolved, as the next comment
            // says. Name, group name and full name macros are replaced.
            var additionalInterfaces = this._outputSettingValues.GetRealAdditionalInterfaces(containingProject);
            // also convert the name placeholder macro's for interfaces: these might refer to something. We don't resolve Schema here, as that's unknown here. 
            // it can be extended so it will be resolved. Schema isn't resolved in the first place.
            return ApplicationUtils.ConvertNameMacrosToRealValues(additionalInterfaces, Name, GroupName, FullName, string.Empty);
        }
        
        
        /// <summary>
        /// gets the additional namespaces in the OutputSettingValues.AdditionalNamespaces container of this instance
        /// </summary>
        /// <param name="containingProject">The currently active project</param>
        /// <returns>list of additional namespaces for this element</returns>
        public virtual IEnumerable<string> GetAdditionalNamespaces(Project containingProject)
        {
            // Same resolution as GetAdditionalInterfaces but for namespaces: the container's
            // resolved list, then name macros replaced with this element's values.
            var additionalNamespaces = this._outputSettingValues.GetRealAdditionalNamespaces(containingProject);
            // also convert the name placeholder macro's for namespaces: these might refer to something. We don't resolve Schema here, as that's unknown here. 
            // it can be extended so it will be resolved. Schema isn't resolved in the first place.
            return ApplicationUtils.ConvertNameMacrosToRealValues(additionalNamespaces, Name, GroupName, FullName, string.Empty);
        }


        /// <summary>
        /// gets the attributes in the OutputSettingValues.Attributes container of this instance
        /// </summary>
        /// <param name="containingProject">The currently active project</param>
        /// <returns>list of attributes for this element</returns>
        public virtual IEnumerable<string> GetAttributes(Project containingProject)
        {
            // Same resolution again for attributes, so all three lists get their name macros
            // filled in the same way.
            var attributes = this._outputSettingValues.GetRealAttributes(containingProject);
            // also convert the name placeholder macro's for attributes: these might refer to something. We don't resolve Schema here, as that's unknown here. 
            // it can be extended so it will be resolved. Schema isn't resolved in the first place.
            return ApplicationUtils.ConvertNameMacrosToRealValues(attributes, Name, GroupName, FullName, string.Empty);
        }


        /// <summary>
        /// Gets the real inheritance type. If the setting in the OutputSettingValues container isn't set to the inherit setting, the value of that
        /// setting is returned, otherwise the value is inherited from the project-level.
        /// </summary>
        /// <param name="settingName"></param>
        /// <param name="currentProject"></param>
        /// <returns></returns>
        public virtual string GetRealStringSettingValueWithMacrosResolved(string settingName, Project currentProject)
        {
            // get the real setting value
            var value = _outputSettingValues.GetRealStringSettingValue(settingName, currentProject) ?? string.Empty;
            
            // replace macros for model (name)
            return ApplicationUtils.ConvertNameMacrosToRealValuesForString(value, GroupName, Name, FullName, string.Empty);
        }
        
        
        /// <summary>
        /// Checks if the fields in the set of fields passed in can be moved from their origin to the super subtype instance of this instance. Virtual as default is
        /// false, but for types which support a hierarchy and have super type capabilities has to return true.
        /// This method is an option check: it checks if the current hierarchy inside this GM Element can accommodate the fields in this list. This method
        /// checks various aspects, including all aspects of  <see cref="CheckIfFieldsCanBeBouncedToLocalFields" />, plus if the target hierarchy has a mapping
        /// which allows the move.
        /// </summary>
        /// <param name="fields">the fields to move</param>
        /// <returns>true if the fields specified can be moved to a degree ignoring mappings, false otherwise</returns>
        /// <remarks>used by refactoring operation <see cref="MoveFieldsToSuperSubTypeElementCommand" /></remarks>
        public virtual bool CheckIfFieldsCanBeMovedToSuperSubType(List<FieldElement> fields)
        {
            // The base element has no hierarchy, so moving fields to a super or subtype is always
            // refused here.
            return false;
        }


        /// <summary>
        /// Checks if the fields in the set of fields passed in are fields of a subtype, ignoring mappings, which allow
        /// a move to the local fields container of this instance. Virtual as default is false, but for types which support a hierarchy and have subtype capabilities has to return true.
        /// </summary>
        /// <param name="fields">the fields to move</param>
        /// <returns>true if the fields specified can be moved to a degree ignoring mappings, false otherwise</returns>
        /// <remarks>used by refactoring operation <see cref="MoveFieldsToLocalFieldContainerCommand" /></remarks>
        public virtual bool CheckIfFieldsCanBeBouncedToLocalFields(List<FieldElement> fields)
        {
            // Always false in the base class: there are no subtype fields that could be moved into
            // the local fields.
            return false;
        }


        /// <summary>
        /// Checks if the fields passed in, which point to the local fields, can be converted to a value type instance. Virtual as default is false, but for types which support a value type
        /// container and GMEs in which you can store fields (so not so for example typed views).
        /// </summary>
        /// <param name="fields">the fields to convert</param>
        /// <returns>true if the fields specified can be moved to a degree ignoring mappings, false otherwise</returns>
        /// <remarks>used by refactoring operation <see cref="ConvertFieldsToValueTypeCommand" /></remarks>
        public virtual bool CheckIfFieldsCanBeConvertedToValueType(List<FieldElement> fields)
        {
            // Always false in the base class, so the value-type conversion refactoring is never
            // offered for this element kind unless overridden.
            return false;
        }


        /// <summary>
        /// Creates the fields to map for this GroupableModelElement instance and makes the mapping for those fields as well between the IProjectElementFieldMapTargetElement
        /// and the fieldlements in this element.
        /// </summary>
        /// <param name="fieldsToMap">The fields to map.</param>
        /// <param name="mapping">The mapping.</param>
        /// <param name="givenNames">Names given to elements which represent members of typeddata objects (e.g. fields of typed entity). This is to check name overlap.</param>
        /// <param name="typeShortcutsPerType">Dictionary with type (key) -> TypeShortcut definition (value(s))</param>
        /// <param name="mapFKFields">if mapping project has FK mapping enabled.</param>
        public void PopulateAndMap(IEnumerable<IProjectElementFieldMapTargetElement> fieldsToMap, GroupableModelElementMapping mapping, HashSet<string> givenNames, MultiValueDictionary<Type, TypeShortcut> typeShortcutsPerType, bool mapFKFields)
        {
            // Fields are created in the order the sequence gives, so later fields get the
            // underscore suffixes when names clash. Any null returned for a skipped foreign key is
            // ignored.
            foreach(var field in fieldsToMap)
            {
                CreateAndMapField(field, this.ContainingProject, givenNames, typeShortcutsPerType, mapping, mapFKFields);
            }
        }


        /// <summary>
        /// Gets the type name as used for error reporting to the user
        /// </summary>
        /// <returns></returns>
        public virtual string GetElementNameForErrorReporting()
        {
            // Derived classes return their own kind name. IGroupableElement.ElementTypeName
            // exposes this value to callers.
            return "GroupableModelElement";
        }


        /// <summary>
        /// Updates the output setting values containers with the defaults out of the default container passed in
        /// </summary>
        /// <param name="defaultsContainer">The defaults container with real default values.</param>
        protected internal virtual void UpdateOutputSettingValuesContainersWithDefaults(OutputSettingValuesContainer defaultsContainer)
        {
            // The defaults container's own target type decides where its values go, not this
            // element's TargetElementType.
            var targetElementType = defaultsContainer.ForTargetElementType;
            switch(targetElementType)
            {
                // Element-level default containers update this element's own output settings.
                case FrameworkSettingTargetElementType.Entity:
                case FrameworkSettingTargetElementType.ValueType:
                case FrameworkSettingTargetElementType.TypedView:
                case FrameworkSettingTargetElementType.SPCall:
                case FrameworkSettingTargetElementType.TvfCall:
                    _outputSettingValues.UpdateContainedDataWithDefaults(defaultsContainer);
                    break;
                // Field-level default containers are applied to every local field's settings.
                // Fields in derived-class containers are not reached by this loop.
                case FrameworkSettingTargetElementType.NormalField:
                case FrameworkSettingTargetElementType.TypedViewField:
                    foreach(var field in Fields)
                    {
                        field.OutputSettingValues.UpdateContainedDataWithDefaults(defaultsContainer);
                    }
                    // Any other target type is ignored, so passing defaults for an unrelated
                    // element kind changes nothing.
                    break;
            }             
        }


        /// <summary>
        /// Creates the mapping object for this type of GME, if the concrete instance supports it.
        /// </summary>
        /// <param name="driverID">driver id to use for the creation of the mapping object</param>
        /// <returns>the created mapping, or null if this GME instance doesn't support it.</returns>
        internal virtual GroupableModelElementMapping CreateMappingObjectForThisInstance(string driverID)
        {
            // Null means this element kind cannot be mapped, so callers must check the result
            // before use.
            return null;
        }
        
        
        /// <summary>
        /// Populates this instance with the mapped elements of the element from which the Mapping object, passed in, was created from. 
        /// </summary>
        /// <param name="mapping"></param>
        /// <param name="target">The IProjectElementMapTargetElement instance which represents the source of the mapping and the object to pull the mapped fields from.</param>
        /// <param name="typeShortcutsPerType">Dictionary with type (key) -> TypeShortcut definition (value(s))</param>
        /// <param name="mapFKFields">if mapping project has FK mapping enabled.</param>
        internal void PopulateAndMap(GroupableModelElementMapping mapping, IProjectElementMapTargetElement target, MultiValueDictionary<Type, TypeShortcut> typeShortcutsPerType, bool mapFKFields)
        {
            // A new name set per call keeps field names unique within this element only. Names
            // used by other elements do not affect these fields.
            HashSet<string> givenNames = new HashSet<string>();
            PopulateAndMap(target.Fields.Cast<IProjectElementFieldMapTargetElement>(), mapping, givenNames, typeShortcutsPerType, mapFKFields);
            // Reads ContainingProject, so the element must already belong to a project before this
            // overload is called.
            if(ContainingProject.Properties.RetrieveDBCustomProperties)
            {
                // Database custom properties of the mapped object are merged into the
                // element-level settings, and per-field ones are handled in CreateAndMapField.
                _outputSettingValues.CustomProperties.MergeCustomProperties(target.CustomProperties);
            }
        }


        /// <summary>
        /// Creates a new field element based on the target field passed in (which is a IFieldElement instance), make it map to that field and add it to this instance.
        /// </summary>
        /// <param name="targetField"></param>
        /// <param name="containingProject">Project holding this instance</param>
        /// <param name="namesAlreadyInUse">list of names already in use, to make the field name unique</param>
        /// <param name="typeShortcutsPerType">The type shortcuts per type.</param>
        /// <param name="mapping">The mapping.</param>
        /// <param name="mapFKFields">if mapping project has FK mapping enabled.</param>
        /// <returns>The field created and added to the Fields container.</returns>
        internal IFieldElementCore CreateAndMapField(IProjectElementFieldMapTargetElement targetField, Project containingProject, HashSet<string> namesAlreadyInUse, MultiValueDictionary<Type, TypeShortcut> typeShortcutsPerType, GroupableModelElementMapping mapping, bool mapFKFields)
        {
            // Returns null without adding anything, so callers get no field and the name set is
            // left unchanged.
            if(targetField.IsForeignKey && !mapFKFields)
            {
                // this fk will be handled later or not at all (because it orginates from an entity which isn't part of the current mapping definition)
                return null;
            }
            var currentProjectProperties = containingProject.Properties;
            // The database name goes through several steps: the derived class's strip pattern is
            // removed (the base pattern is empty), then it is made CLS-compliant using the
            // project's abbreviations, pascal-casing and underscore-removal settings.
            string fieldName = CoreUtils.MakeCLSCompliantName(CoreUtils.StripName(targetField.FieldName, GetFieldNameStripPattern(currentProjectProperties)), currentProjectProperties.Abbreviations, true, currentProjectProperties.MakeElementNamePascalCasing, currentProjectProperties.RemoveUnderscoresFromElementName);

            // make field names unique within this element
            while(namesAlreadyInUse.Contains(fieldName))
            {
                fieldName += "_";
            }

            // Mapping is the only thing left to do, which determines which type converter / if fits a type converter instead of application default / is 
            // auto assigned the type converter.
            Type resultType = targetField.TypeDefinition.DBTypeAsNETType;
            // Null unless a type conversion is matched, in which case the mapping is created with
            // that converter.
            TypeConverterDefinition defToUse = null;
            // With auto-assign on, a matching conversion for this driver replaces the database
            // type's .NET type with the converter's core type. Type shortcuts are then looked up
            // for that core type.
            if(containingProject.Properties.AutoAssignTypeConverterToFieldMapping)
            {
                var matchingTypeDef = containingProject.FindMatchingTypeConversion(null, targetField.TypeDefinition, mapping.DriverID);
                if(matchingTypeDef != null)
                {
                    resultType = matchingTypeDef.ConverterCoreType;
                    defToUse = matchingTypeDef.ConverterToUse;
                }
            }

            // Per result type find the fitting shortcuts defined. 
            HashSet<TypeShortcut> typeShortcutsForThisType = resultType != null ? typeShortcutsPerType.GetValues(resultType, true) : new HashSet<TypeShortcut>();

            IFieldType selectedFieldType = typeShortcutsForThisType.FirstOrDefault();
            // The chosen shortcut is the first one the set returns, or null when no shortcut
            // exists for the result type or the result type itself is null.
            var toReturn = CreateFieldElement(fieldName, targetField, selectedFieldType);
            // add it to the list of fields in this element
            Fields.Add(toReturn);

            // add the mapping
            mapping.CreateNewFieldMapping(toReturn, targetField, this.ContainingProject, defToUse);

            // add the fieldname to the list of fields created for this element (so this is a per element check)
            namesAlreadyInUse.Add(fieldName);

            // finally merge custom properties with the fields' output setting values (only if the setting is enabled)
            if(currentProjectProperties.RetrieveDBCustomProperties)
            {
                // Per-field database custom properties are merged only when the project is set to
                // retrieve them, matching the element-level merge in the other PopulateAndMap
                // overload.
                toReturn.OutputSettingValues.CustomProperties.MergeCustomProperties(targetField.CustomProperties);
            }
            // The field has already been added to Fields and mapped, and its name recorded, before
            // it is returned.
            return toReturn;
        }


        /// <summary>
        /// Validates this instance
        /// </summary>
        protected internal virtual bool Validate(Project containingProject)
        {
            // Uses &= and not &&, so every field is validated and logs its errors even after an
            // earlier field has failed.
            bool toReturn = true;
            foreach(var field in _fields)
            {
                // The delegate is handed to each field so a failing field can request navigation
                // to this element's source location.
                toReturn &= field.Validate(() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(this.CreateSourceLocationDataObject()));
            }
            return toReturn;
        }


        /// <summary>
        /// Creates a field element to add to the internal container for this GM element.
        /// </summary>
        /// <param name="fieldName">Name to use.</param>
        /// <param name="targetField">Target field the field element has to map to.</param>
        /// <param name="fieldType">Type to use for the current driver and its mapping to the field type defined in the target field.</param>
        /// <returns>fieldelemnet instance not yet added to this element but ready to do so (all init done)</returns>
        protected virtual FieldElement CreateFieldElement(string fieldName, IProjectElementFieldMapTargetElement targetField, IFieldType fieldType)
        {
            // The new field is built from the target field and the chosen type, but it is not
            // added to Fields here.
            return new FieldElement(this, fieldName, targetField, fieldType, _fieldsTargetElementType);
        }


        /// <summary>
        /// Gets the field name strip pattern - the pattern to strip away from a candidate name of a new field. Derived classes should implement this method if
        /// they provide this functionality.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetFieldNameStripPattern(ProjectProperties properties)
        {
            // The base returns an empty pattern, so this class adds no prefix or suffix of its own
            // to strip.
            return string.Empty;
        }


        /// <summary>
        /// Gets all mappable fields which represent elements in this element which already existed in a parent element and therefore those fields are now inherited
        /// fields. Only GroupableModelElement instances which support a hierarchy can return values. For all other element types this method returns an empty list.
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerable<MappableFieldWrapper> GetInheritedMappableFields()
        {
            // Empty here, so GetAllMappableFields(true) gives the same result as false for the
            // local fields of a non-hierarchical element.
            return new List<MappableFieldWrapper>();
        }
        

        /// <summary>
        /// Gets all additional mappable fields this derived-class instance has. Derived class can inherit from this class and if they have fields in their elements,
        /// which are not in the local set of fields of those instances, these method should return those fields.
        /// </summary>
        /// <param name="includeIdentifyingFields">if true, return the identifying fields as well, otherwise ignore them and return the rest</param>
        /// <returns>list of mappable fields</returns>
        protected virtual IEnumerable<MappableFieldWrapper> GetAdditionalMappableFields(bool includeIdentifyingFields)
        {
            // Empty here; derived types return fields held outside the local Fields list.
            return new List<MappableFieldWrapper>();
        }


        /// <summary>
        /// Gets all additional names in use by owned elements inside element. The owned elements are not checked with any pattern. The names are all code-names, not names as
        /// they're used in the database. Derived classes should override this method to add additional elements like containers and other owned elements.
        /// </summary>
        /// <returns>list of all names of the elements owned by this element, empty in this class</returns>
        protected virtual IEnumerable<string> GetAdditionalNamesInUseByOwnedElements()
        {
            // Empty here, so only local field names are reported by
            // GetAllNamesInUseByOwnedElements.
            return new List<string>();
        }


        /// <summary>
        /// Creates and sets the custom validators for the Fields and the name member and also per subtype, the directly owned fields. For performance neither
        /// the fields' name validators are set here nor name validators for the owned field containers. These are set during execution of SetInheritedValuesDownwards().
        /// </summary>
        protected internal virtual void CreateValidators(Project containingProject)
        {
            // create custom validators, one for FieldElement.Name, one for all child elements in "Fields"
            this.Fields.NameValidatorToUse = new FieldNameValidator(this, containingProject);
            // Numeric field values must be zero or greater: 0 passes and -1 is rejected.
            this.Fields.NumericValidatorToUse = new FuncBasedValidator<int>(v => v >= 0);
            // Replaces any validator set earlier through NameValidatorToUse, and must run again
            // after deserialization because the name members are then new instances.
            this._name.ValidatorToUse = new GroupableElementNameValidator(this, containingProject);
            this._groupName.ValidatorToUse = new GroupNameValidator(this, containingProject);
        }


        /// <summary>
        /// Binds event handlers defined in the persistent instance to the members in this instance.
        /// </summary>
        protected internal virtual void BindEventHandlers()
        {
            // Safe to call repeatedly, since BindEvents does nothing while _eventsBound is set.
            BindEvents();
        }


        /// <summary>
        /// Unbinds event handlers bound to members.
        /// </summary>
        protected internal virtual void UnbindEventHandlers()
        {
            // Safe to call repeatedly, since UnbindEvents does nothing when no events are bound.
            UnbindEvents();
        }


        /// <summary>
        /// Propagates the validators in this instance to all loaded objects. Fields and subtypes are already handled. Patterns should be handled here, if 
        /// a field or element is bound to a pattern.
        /// </summary>
        protected internal virtual void PropagateValidatorsToLoadedObjects()
        {
            // Pushes the validators set by CreateValidators down to the fields already loaded in
            // the list.
            this.Fields.PropagateValidatorsToLoadedObjects();
        }


        /// <summary>
        /// Removes the field element passed in from fields containers in derived classes. This method is called by RemoveFieldElement and if the Fields container
        /// doesn't contain the FieldElement instance to remove, this method is called for derived classes with subtypes, which would store fields locally in the
        /// subtype's fields container.
        /// </summary>
        /// <param name="toRemove">The instance to remove.</param>
        protected virtual void RemoveFieldElementFromAdditionalContainers(IFieldElementCore toRemove)
        {
        }
        
        
        /// <summary>
        /// Deserializes T-SQL specific data of this instance from the xml reader passed in. Virtual because only classes with T-SQL
        /// specific data have to implement this method.
        /// </summary>
        /// <param name="reader">The reader containing the xml text which holds the serialized instance.</param>
        /// <param name="containingProject">the project in which this GM Element is located</param>
        protected virtual void DeserializeAdditionalData(XmlReader reader, Project containingProject)
        {
        }


        /// <summary>
        /// Serializes T-SQL data of this instance. 
        /// </summary>
        /// <param name="serializer">Serializer instance to use for serialization</param>
        protected virtual void SerializeAdditionalData(ISerializer serializer)
        {
        }


        /// <summary>
        /// Serializes the additional attributes of the outermost element.
        /// </summary>
        /// <param name="serializer">Serializer instance to use for serialization</param>
        protected virtual void SerializeAdditionalAttributes(ISerializer serializer)
        {
        }


        /// <summary>
        /// Deserializes the additional attributes of the outermost element.
        /// </summary>
        /// <param name="reader">The reader that is about to read the current element. Move to the next element when done, otherwise a dead-lock can occur.</param>
        /// <param name="containingProject">the project in which this GM Element is located</param>
        protected virtual void DeserializeAdditionalAttributes(XmlReader reader, Project containingProject)
        {
        }


        /// <summary>
        /// Called when _fields (the FieldList instance) raises the FieldInListChanged event
        /// </summary>
        /// <param name="e">The parameter passed to the FieldInListChanged event</param>
        protected virtual void HandleFieldInFieldsChanged(ElementInListChangedEventArgs<FieldElementChangeType, FieldElement> e)
        {
        }


        /// <summary>
        /// Called when _fields (the FieldList instance) raises the CollectionElementRemoved event
        /// </summary>
        /// <param name="e">The parameter passed to the CollectionElementRemoved event</param>
        protected virtual void HandleFieldRemoved(CollectionElementRemovedEventArgs<FieldElement> e)
        {
        }
                        

        /// <summary>
        /// Called if the fields values are changed.
        /// </summary>
        protected virtual void HandleFieldIndexesUpdated()
        {
            // Marks the element changed with FieldIndexes. That value falls to
            // HandleUnhandledMarkElementAsChanged, so no PropertyChanged is raised for it in this
            // class.
            MarkElementAsChanged(GroupableModelElementChangeType.FieldIndexes);
        }


        /// <summary>
        /// Event firing method for GroupableModelElementChanged
        /// </summary>
        /// <param name="typeOfChange">type of change which resulted in the call of this method.</param>
        protected virtual void OnGroupableModelElementChanged(GroupableModelElementChangeType typeOfChange)
        {
            // Carries both the change type and this element, so one handler can serve many
            // elements.
            this.GroupableModelElementChanged.RaiseEvent(this, new ElementChangedEventArgs<GroupableModelElementChangeType, GroupableModelElement>(typeOfChange, this));
        }


        /// <summary>
        /// Mark the element as removed via events.
        /// </summary>
        protected internal virtual void MarkElementAsRemoved()
        {
            // Removal is announced even while deserializing or with suppressed events, unlike
            // changes.
            this.HasBeenRemoved.RaiseEvent(this);
        }


        /// <summary>
        /// Used by internal members of this class to notify that a value of the instance has changed. If a notify-member can be changed in multiple ways
        /// this method should be used by the other members to invoke the IsChanged flag update. 
        /// </summary>
        /// <param name="typeOfChange">GroupableModelElementChangeType value indicating what is changed.</param>
        protected internal virtual void MarkElementAsChanged(GroupableModelElementChangeType typeOfChange)
        {
            // no flags if we're deserializing.
            if(!_deserializing && !this.SuppressEvents)
            {
                // only touch IsChanged flag of element if the flag is NOT InheritanceHierarchy. The reason why we on purpose bypass the fact that the 
                // InheritanceHierarchy can change, by the fact that the hierarchy actually changes, is because we're a generating EldeRia Pro element and we want
                // an element to be marked dirty when the user changes its masters. Otherwise your changes would be discarded without being saved, which
                // could result in user frustration :) Worse, it'd leave the patterns in this instance point to other patterns than the user sees/sets, and therefore
                // when the user later changes some pattern values, the new pattern values could point to old patterns, which might not exist anymore because
                // masters could have disappeared.
                if(typeOfChange != GroupableModelElementChangeType.InheritanceHierarchy)
                {
                    // IsChanged is set before any event is raised, so handlers already see the
                    // element as dirty.
                    this.IsChanged = true;
                }
                
                // notify event handlers
                this.OnGroupableModelElementChanged(typeOfChange);
                // Name and group-name changes also announce FullName, because FullName is derived
                // from both. For example, renaming "Order" to "Orders" in group "Sales" changes
                // FullName from "Sales.Order" to "Sales.Orders".
                switch(typeOfChange)
                {
                    case GroupableModelElementChangeType.GroupName:
                        this.OnPropertyChanged("GroupName");
                        this.OnPropertyChanged("FullName");
                        break;
                    case GroupableModelElementChangeType.Name:
                        this.OnPropertyChanged("FullName");
                        this.OnPropertyChanged("Name");
                        break;
                    case GroupableModelElementChangeType.Fields:
                        this.OnPropertyChanged("Fields");
                        break;
                    default:
                        // Every change type without its own case here, such as FieldIndexes or
                        // InheritanceHierarchy, is passed to this hook, which does nothing in the
                        // base class.
                        this.HandleUnhandledMarkElementAsChanged(typeOfChange);
                        break;
                }
                // Raised last, after the typed event and any property notifications.
                this.HasBeenChanged.RaiseEvent(this);
            }
        }


        /// <summary>
        /// Helper method to determine if the ElementModel of this instance should be created with field sort values (per field a Sort value for the user
        /// defined field order) or without sort values (sorting is always in alphabetical order)
        /// </summary>
        /// <returns></returns>
        protected internal virtual bool DetermineIfElementShouldHaveFieldOrdering()
        {
            // False means views sort the fields alphabetically and no per-field sort value is
            // kept.
            return false;
        }


        /// <summary>
        /// Handles an unhandled change notification.
        /// </summary>
        /// <param name="typeOfChange">The type of change which is received by MarkElementAsChanged.</param>
        protected virtual void HandleUnhandledMarkElementAsChanged(GroupableModelElementChangeType typeOfChange)
        {
        }


        /// <summary>
        /// Method which calls PropertyChanged or PropertyChanging for a certain property, by its name
        /// </summary>
        /// <param name="propertyName">Property name to use in the eventargs</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // During deserialization nothing is raised, and LastChangedProperty keeps its previous
            // value.
            if(!_deserializing)
            {
                _lastChangedProperty = propertyName;
                this.PropertyChanged.RaiseEvent(this, propertyName);
            }
        }


        /// <summary>
        /// Invoked when the members of the element have been changed so the fields list is changed.
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs" /> instance containing the event data.</param>
        protected virtual void HandleFieldsListChanged(ListChangedEventArgs e)
        {
            // Any list change, such as an add, removal or reset, counts as a Fields change and
            // raises PropertyChanged("Fields").
            MarkElementAsChanged(GroupableModelElementChangeType.Fields);
        }


        /// <summary>
        /// returns the name of the XML element for serialization. 
        /// </summary>
        /// <returns></returns>
        protected internal virtual string GetElementNameForXml()
        {
            // Derived classes return their own element name. That name becomes the outer XML
            // element that SerializeToWriter writes.
            return "GroupableModelElement";
        }


        /// <summary>
        /// Performs the actual work to fix the duplicate names after a refresh. Derived classes should implement this without calling the blueprint base method.
        /// If derived classes want to 'sneak in' code a bit more, they have to first call the blueprint base method, then place their code in this virtual.
        /// This method is invoked by FixDuplicateNamesAfterRefresh(LogNode parentLogNode)
        /// </summary>
        /// <param name="parentLogNode">The parent node, which optionally contains extra info nodes explaining what is changed by this method. </param>
        protected virtual void PerformFixDuplicateNamesAfterRefresh(LogNode parentLogNode)
        {
            // create a list of all names inside this GM element and if we find ones which already exists, raise an event, but otherwise continue checking and stop only
            // when we've resolved the name (added _ til it doesn't exist anymore)
            HashSet<string> namesFound = new HashSet<string>();
            // case is important only in this scope. 
            var namesToCheck = Fields.Cast<IFieldElementCore>();
            // Names are compared in lowercase but renamed with their original case. For example,
            // fields "Id", "ID" and "id_" become "Id", "ID_" and "id__": "id" is seen first, "ID"
            // collides and gets "_", then "id_" collides with the recorded "id_" and gets a second
            // "_".
            foreach(var currentName in namesToCheck)
            {
                // ToLowerInvariant makes the comparison the same in every culture.
                var nameToCheck = currentName.Name.ToLowerInvariant();
                var extension = string.Empty;
                // The underscore keeps growing until the lowercase name plus suffix is free, so
                // the loop always ends with a name not yet recorded.
                while(namesFound.Contains(nameToCheck + extension))
                {
                    extension += "_";
                }
                if(extension.Length > 0)
                {
                    // Each rename is logged as a change-description node under the given parent,
                    // using the element's full name and the old and new field names.
                    var infoNode = new LogNode("Field '{0}.{1}' has been renamed to '{2}' because its name was already in use by another element in its containing element".AsFormatted(this.FullName, currentName.Name, currentName.Name + extension), LogNodeType.ChangeDescription);
                    parentLogNode.Nodes.Add(Guid.NewGuid(), infoNode);
                    // Renaming through the Name property goes through the field's own change
                    // handling, which can reach this element through FieldInListChanged.
                    currentName.Name += extension;
                }
                // add our version (lowercase, but with extension)
                namesFound.Add(nameToCheck + extension);
            }
        }
        
        
        /// <summary>
        /// Shared handler for the name and group-name members. The change type carried by the event
        /// arguments decides which notifications MarkElementAsChanged raises.
        /// </summary>
        protected void _member_ValueChanged<TValue>(object sender, MemberChangedEventArgs<GroupableModelElementChangeType, TValue> e)
        {
            this.MarkElementAsChanged(e.TypeOfChange);
        }


        /// <summary>
        /// The flag makes repeated calls harmless. Without it, each call would add another
        /// subscription and every change would be reported several times.
        /// </summary>
        private void BindEvents()
        {
            if(!_eventsBound)
            {
                _name.ValueChanged += _member_ValueChanged;
                _groupName.ValueChanged += _member_ValueChanged;
                this._fields.BindEventHandlers();
                _eventsBound = true;
            }
        }


        /// <summary>
        /// The null check on _name protects the unbinding step, while the flag is reset in either
        /// case.
        /// </summary>
        private void UnbindEvents()
        {
            if(_eventsBound)
            {
                if(_name != null)
                {
                    _name.ValueChanged -= _member_ValueChanged;
                    _groupName.ValueChanged -= _member_ValueChanged;
                    this._fields.UnbindEventHandlers();
                }
                _eventsBound = false;
            }
        }


        /// <summary>
        /// called when the fields list has changed
        /// </summary>
        private void _fields_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Forwards to the virtual hook, so derived classes can change how list changes are
            // reported without touching the subscription.
            this.HandleFieldsListChanged(e);
        }


        /// <summary>
        /// called when a field has been changed in the fields list
        /// </summary>
        private void _fields_FieldInListChanged(object sender, ElementInListChangedEventArgs<FieldElementChangeType, FieldElement> e)
        {
            // The base hook ignores changes to individual fields, so those do not mark the element
            // changed in this class.
            this.HandleFieldInFieldsChanged(e);
        }


        /// <summary>
        /// called when a field has been removed from the fields list.
        /// </summary>
        private void _fields_ElementRemoved(object sender, CollectionElementRemovedEventArgs<FieldElement> e)
        {
            // The base hook does nothing on removal. Derived classes use it to clean up state that
            // refers to the removed field.
            this.HandleFieldRemoved(e);
        }


        /// <summary>
        /// called when the index values in the fields list have changed
        /// </summary>
        private void _fields_FieldIndexesUpdated(object sender, EventArgs e)
        {
            // Forwards to the virtual hook, which in this class marks the element changed with
            // FieldIndexes.
            this.HandleFieldIndexesUpdated();
        }


        /// <summary>
        /// Gets the error message for the property name passed in. Not a safe way to check whether an instance is correct or not, as it only returns
        /// error messages for validators which have finished already. Due to the multithreaded nature of the validators, it's possible that an error
        /// is not yet there while the validation process is still running. 
        /// </summary>
        /// <value>The error.</value>
        public string Error
        {
            get
            {
                // IDataErrorInfo summary error for the whole element, taken from the shared error
                // container.
                return _loggedErrors.Error;
            }
        }


        /// <summary>
        /// Gets the error message for the property name passed in. Not a safe way to check whether an instance is correct or not, as it only returns
        /// error messages for validators which have finished already. Due to the multithreaded nature of the validators, it's possible that an error
        /// is not yet there while the validation process is still running. 
        /// </summary>
        /// <value></value>
        public string this[string columnName]
        {
            get
            {
                // IDataErrorInfo per-property error, looked up by the member names given to the
                // validatable members, such as "Name" and "GroupName".
                return _loggedErrors[columnName];
            }
        }


        /// <summary>
        /// Explicit implementation that only delegates, so derived classes change the behaviour by
        /// overriding PerformFixDuplicateNamesAfterRefresh.
        /// </summary>
        void IGroupableElement.FixDuplicateNamesAfterRefresh(LogNode parentLogNode)
        {
            this.PerformFixDuplicateNamesAfterRefresh(parentLogNode);
        }


        /// <summary>
        /// the element type name of this element as used by the user
        /// </summary>
        string IGroupableElement.ElementTypeName
        {
            get
            {
                // Same string as GetElementNameForErrorReporting, so an override there also
                // changes this value.
                return this.GetElementNameForErrorReporting();
            }
        }


        /// <summary>
        /// The element type of this GM element.
        /// </summary>
        FrameworkSettingTargetElementType IGroupableElement.ElementType
        {
            get 
            {
                // Comes from the output settings container and is fixed at construction.
                return TargetElementType;
            }
        }


        /// <summary>
        /// Gets or sets the project which contains this instance. Can be null if this instance wasn't added to any project yet. Should be made
        /// non-virtual, but that breaks serializers
        /// </summary>
        protected internal virtual Project ContainingProject
        {
            // Auto property with no default: it stays null until set, and PopulateAndMap and
            // CreateAndMapField read its Properties.
            get; set;
        }
        

        /// <summary>
        /// Gets or sets a flag indicating whether events should be suppressed
        /// </summary>
        protected internal bool SuppressEvents
        {
            // While true, MarkElementAsChanged neither sets IsChanged nor raises any event.
            get { return _suppressEvents.MemberValue; }
            set { _suppressEvents.MemberValue = value; }
        }


        /// <summary>
        /// Gets or sets a flag indicating whether events should be suppressed
        /// </summary>
        bool ISuppressableEventsSupporter.SuppressEvents
        {
            // Explicit interface version that uses the same commandified member as the protected
            // property.
            get { return SuppressEvents; }
            set { SuppressEvents = value; }
        }


        /// <summary>
        /// Gets a flag indicating if the instance is deserializing
        /// </summary>
        internal bool Deserializing
        {
            // The setter lets other code silence change and property notifications the same way
            // deserialization does.
            get { return this._deserializing; }
            set { this._deserializing = value; }
        }


        /// <summary>
        /// Gets/sets the name of the element.
        /// </summary>
        [AllowInFilterAttribute(1)]
        [AllowInSettingRule("Name")]
        public string Name
        {
            // Setting the value goes through the validatable member, which validates it and, once
            // events are bound, raises ValueChanged with change type Name.
            get { return _name.MemberValue; }
            set { _name.MemberValue = value; }
        }

		
		/// <summary>
		/// Gets/sets the name of the group the element is in.
		/// </summary>
        [AllowInFilterAttribute(0)]
        [AllowInSettingRule("Group name")]
		public string GroupName
		{
			// The group name may be empty. FullName then shows just the name.
			get { return _groupName.MemberValue; }
			set { _groupName.MemberValue = value; }
		}

		
		/// <summary>
		/// Gets the fields of this element.
		/// </summary>
		public FieldList<FieldElement> Fields
		{
			// Always the same list instance, since the field is readonly and set only in the
			// constructor.
			get { return _fields; }
		}


		/// <summary>
		/// Returns the total number of fields in this GM Element instance. 
		/// </summary>
		[AllowInSettingRule("Field count")]
		public int FieldCount
		{
			// Counts only local fields. Fields in derived-class containers are not counted.
			get { return this.Fields.Count; }
		}


		/// <summary>
        /// Gets the full name which is the combination of the group name and the name of the element.
        /// </summary>
        public string FullName
		{
			get
			{
				// Reads Length directly, so GroupName must be non-null. Deserialization supplies
				// an empty string when the attribute is absent.
				if(this.GroupName.Length <= 0)
				{
					return this.Name;
				}
				// For example, group "Sales" and name "Order" give "Sales.Order".
				return string.Format("{0}.{1}", this.GroupName, this.Name);
			}
		}


        /// <summary>
        /// Gets the full name which is the combination of the group name and the name of the element. Mainly used in Xml serialization.
        /// </summary>
        public string FullNameForXml
        {
            get
            {
                // Uses a colon and always includes the group, so group "Sales" gives "Sales:Order"
                // and an empty group gives ":Order".
                return string.Format("{0}:{1}", this.GroupName, this.Name);
            }
        }


		/// <summary>
		/// Gets or sets a flag indicating whether the instance has been changed since the last save action.
		/// </summary>
		public bool IsChanged
		{
            // Plain flag: set by MarkElementAsChanged, cleared by SerializeToWriter, and writable
            // by any caller.
            get { return _isChanged; }
            set { _isChanged = value; }
		}


	    /// <summary>
	    /// Gets or sets the Validator to use for the Name member of this element.
	    /// </summary>
	    public IValidator<string> NameValidatorToUse
	    {
	        // Works on the current _name instance, so a validator set here is lost when
	        // deserialization replaces that member.
	        get { return this._name.ValidatorToUse; }
	        set { this._name.ValidatorToUse = value; }
	    }
        
        
	    /// <summary>
        /// Gets the name of the last changed property. returns string.Empty if no property was changed yet
        /// </summary>
        public string LastChangedProperty
        {
            // The value is not reset after serialization, so it keeps the last announced name
            // until another property change is raised.
            get { return _lastChangedProperty; }
        }


		/// <summary>
		/// Gets the output setting values.
		/// </summary>
        public OutputSettingValuesContainer OutputSettingValues
		{
			// The same container instance for the element's lifetime; deserialization fills it in
			// place and does not replace it.
			get { return _outputSettingValues; }
		}


        /// <summary>
        /// Gets the type of the target element.
        /// </summary>
        public FrameworkSettingTargetElementType TargetElementType
        {
            // Fixed by the target type given to the constructor, because the container is never
            // replaced.
            get { return this._outputSettingValues.ForTargetElementType; }
        }


        /// <summary>
        /// Gets the name of the target (e.g. EntityName). If AutoSubTypeNamingOnCreation is set, this set name is used during InitFramework()
        /// </summary>
        string IOutputSettingValuesTarget.TargetName
        {
            // Returns the bare name without the group.
            get { return Name; }
        }
        
        
        /// <summary>
        /// The unique ID of the GML instance.
        /// </summary>
        public Guid ObjectID
        {
            // The setter lets callers assign an identity directly, which SerializeToWriter then
            // writes as the ObjectID attribute.
            get { return _objectID; }
            set { _objectID = value; }
        }
    }
}
