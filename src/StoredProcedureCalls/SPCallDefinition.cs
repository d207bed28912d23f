using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using SD.EldeRia.Pro.DBDriverCore;
namespace SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls
{
	/// <summary>
	/// Class for defining a stored procedure call in a stored procedure project.
	/// </summary>
	public class SPCallDefinition : GroupableModelElement
	{

		/// <summary>
		/// CTor
		/// </summary>
		public SPCallDefinition() 
			: this(string.Empty, string.Empty)
		{
		}


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="groupName">the name of the group to use, should be unique within all groups and elements</param>
		/// <param name="name">Name of the object.</param>
		public SPCallDefinition(string groupName, string name)
			: base(groupName, name, FrameworkSettingTargetElementType.SPCall, FrameworkSettingTargetElementType.SPCallParameter)
		{
			InitClass();
		}


		/// <summary>
		/// Factory method for creation of new instances of SourceLocationData for this concrete instance.
		/// </summary>
		/// <returns>Ready to use SourceLocationData instance with all required references to this instance for binding to error lists</returns>
		public override SourceLocationData CreateSourceLocationDataObject()
		{
			return new SPCallDefinitionSourceLocationData(this);
		}


		/// <summary>
		/// Creates a mapping object to hold mapping related information for the passed in ProjectElement for the passed in drivert
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>the mapping object. Should be casted in the caller code to the appropriate type with exact element mapping information</returns>
		internal override GroupableModelElementMapping CreateMappingObjectForThisInstance(string driverID)
		{
			return new SPCallMapping(this, driverID);
		}


		/// <summary>
		/// Gets the Xml element name for this element instance.
		/// </summary>
		/// <returns>Xml element name to use for storing this instance</returns>
		protected internal override string GetElementNameForXml()
		{
			return "SPCallDefinition";
		}


		/// <summary>
		/// Gets the element name for error reporting (so it doesn't have to be polymorphic), e.g. used in tree views.
		/// </summary>
		/// <returns>element name to use for error reporting</returns>
		public override string GetElementNameForErrorReporting()
		{
			return "Stored Procedure Call";
		}


		/// <summary>
		/// Creates a field element (or reverse) based on the field element type specified page.PageElementType
		/// </summary>
		/// <param name="fieldName">Name of the concrete field to produce</param>
		/// <param name="targetField">the target field for which this field is created</param>
		/// <param name="fieldType">the field type</param>
		/// <returns>a FieldElement object of the type requested</returns>
		protected override FieldElement CreateFieldElement(string fieldName, IProjectElementFieldMapTargetElement targetField, IFieldType fieldType)
		{
			return new SPCallParameterDefinition(this, fieldName, targetField, fieldType);
		}


		#region Class Member Methods

		/// <summary>
		/// Initializes the class.
		/// </summary>
		private void InitClass()
		{
			// Init fields collection.
			this.Fields.FieldRootNameForXml = "Parameters";
			this.Fields.NewElementFactoryFunc = () => new SPCallParameterDefinition(this);
		}

		#endregion
	}
}
