/*
 * Adds the typed-view-specific parts to the shared groupable element behavior: its XML element
 * name, error label, mapping object, field name strip pattern and field ordering choice. When
 * loaded from XML, the view registers itself in the project's deserialization temp data under its
 * full XML name, where it can be looked up by that name. Validation adds a no-fields check, with a
 * correction that removes the view from the project, and combines it with the base checks.
 */
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.Algorithmia.GeneralDataStructures;
using System;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using System.Linq;

namespace SD.EldeRia.Pro.ApplicationCore.TypedViews
{
	/// <summary>
	/// Class which holds definition of a typed view
	/// </summary>
	public class TypedViewDefinition : GroupableModelElement
	{
		#region Class Constructor

		/// <summary>
		/// CTor
		/// </summary>
		public TypedViewDefinition() : this(string.Empty, string.Empty)
		{
		}
        

		/// <summary>
		/// CTor
		/// </summary>
		public TypedViewDefinition(string groupName, string name)
            : base(groupName, name, FrameworkSettingTargetElementType.TypedView, FrameworkSettingTargetElementType.TypedViewField)
		{
		}

        #endregion


        #region Private Member Functions

        /// <summary>
		/// Creates an instance of ElementSourceLocationData which contains information how to jump to the element
		/// as defined in this instance.
		/// </summary>
		/// <returns>Instance of ElementSourceLocationData related to this instance.</returns>
		public override SourceLocationData CreateSourceLocationDataObject()
		{
			// Gives the message system what it needs to navigate to this typed view, for example
			// from a correction in an error message.
			return new TypedViewDefinitionSourceLocationData(this);
		}

        #endregion

        #region Class GroupableModelElement overrides



        /// <summary>
        /// Creates the mapping object for this instance. Called by TemplateBinding to map this instance to primitives, which aren't templatable.
        /// </summary>
		/// <param name="driverID">Database driver ID.</param>
		/// <returns>Instance of the TypedViewMapping object filled with the primitives of this instance.</returns>
        internal override GroupableModelElementMapping CreateMappingObjectForThisInstance(string driverID)
        {
            return new TypedViewMapping(this, driverID);
        }

        /// <summary>
        /// Gets the name of this element as it should appear in the XML.
        /// </summary>
        /// <returns>Name of the element as it should appear in the XML</returns>
        protected internal override string GetElementNameForXml()
        {
            return "TypedViewDefinition";
        }
        

        /// <summary>
		/// Gets the type of a typed view as string for error reporting.
		/// </summary>
		/// <returns>Type of typed view as string</returns>
        public override string GetElementNameForErrorReporting()
        {
            return "Typed View";
        }


        /// <summary>
		/// Deserializes the instance from the xml stream passed in as an XmlReader object, using the provided containing project to reference data
		/// to link the information with.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="containingProject">The containing project.</param>
		public override void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
            // The base reads the element first because FullNameForXml is only known once the group
            // and name have been read, so registration has to follow it.
            base.DeserializeFromReader(reader, containingProject);
			// pre-store ourselves in the deserialization temp data using our fullname as the key.
			containingProject.DeserializationTempData.TypedViewPerFullName.Add(this.FullNameForXml, this);
		}


        /// <summary>
        /// Gets the name strip pattern. This pattern is matched against all names of the fields of this typed view if
        /// stripped names are used.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <returns>the strip pattern for typed view field names</returns>
        protected override string GetFieldNameStripPattern(ProjectProperties properties)
        {
            // Typed views take their strip pattern from the project's
            // TypedViewFieldNameStripPattern setting.
            return properties.TypedViewFieldNameStripPattern;
        }


        /// <summary>
        /// Determines if newly added fields should be user reordered or sortable. Uses the project's settings to determine this.
        /// </summary>
        /// <returns>true if the element should use custom field ordering, false otherwise</returns>
        protected internal override bool DetermineIfElementShouldHaveFieldOrdering()
        {
            // Without a containing project this returns false, so new fields do not get custom
            // ordering.
            return this.ContainingProject != null && ContainingProject.Properties.UseCustomFieldOrderingOnNewElements;
        }

        /// <summary>
		/// [Internal] Validates if the instance represents valid data. If not, a message will be dispatched. Returns false if not valid, true otherwise
		/// </summary>
        /// <param name="containingProject">The containing project.</param>
		/// <returns>
		/// true if valid, false otherwise
		/// </returns>
        protected internal override bool Validate(Project containingProject)
        {
            bool allValid = true;
            // Counts the fields returned by GetAllMappableFields(false); a count of zero is
            // reported as an error.
            if (this.GetAllMappableFields(false).Count() <= 0)
            {
                allValid = false;
                MessageManagerSingleton.GetInstance().DispatchMessage(
                    new ErrorMessage(this.FullName, true,
                                     "The typed view '{0}' has no fields.", this.FullName).AddCorrection(
                                         string.Format("Remove '{0}' from the project", this.FullName), 1,
                                         () =>
                                         {
                                             // The correction removes this typed view from its
                                             // containing project and then returns true.
                                             ContainingProject.RemoveTypedViewDefinition(this);
                                             return true;
                                         }));
            }
            // base.Validate is evaluated first and always runs, so its messages are dispatched
            // even when the no-fields check has already failed. The result is true only if both
            // checks passed.
            return base.Validate(containingProject) && allValid;
        }
        #endregion
    }
}
