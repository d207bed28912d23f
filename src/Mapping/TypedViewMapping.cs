using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// TypedViewMapping specialized class which represents the mapping from the model element to the target project element.
	/// </summary>
	public class TypedViewMapping : GroupableModelElementMapping
	{
		internal const string MappedElementAttributeNameForXml = "TypedViewName";

		public TypedViewMapping(TypedViewDefinition mappedTypedView, string driverID)
			: this(mappedTypedView, null, driverID, true)
		{
		}

		/// <summary>
		/// Gets the target element types a typed view can be mapped on. Auto-created typed views can also be mapped on a typed view entity.
		/// </summary>
		public override List<ProjectElementMapTargetElementType> UsableTargetTypes
		{
			get
			{
				List<ProjectElementMapTargetElementType> toReturn = new List<ProjectElementMapTargetElementType>();
				toReturn.Add(ProjectElementMapTargetElementType.Table);
				toReturn.Add(ProjectElementMapTargetElementType.View);
				toReturn.Add(ProjectElementMapTargetElementType.StoredProcedureResultset);
				if(IsAutoCreated)
				{
					toReturn.Add(ProjectElementMapTargetElementType.TableValuedFunctionResultset);
				}
				return toReturn;
			}
		}

		/// <summary>
		/// C'tor which creates an instance using the model element mapped, as well as the specified target project element. Optionally also initializes the field mappings.
		/// </summary>
		/// <param name="mappedTypedView">The mapped typed view.</param>
		/// <param name="mappedTarget">Instance of mapped target.</param>
		/// <param name="driverID">The driver id.</param>
		/// <param name="initFieldMappings">To init field mappings or postpone field mapping creation.</param>
		internal TypedViewMapping(TypedViewDefinition mappedTypedView, IProjectElementMapTargetElement mappedTarget, string driverID, bool initFieldMappings)
			: base(mappedTypedView, mappedTarget, driverID, initFieldMappings, MappingType.TypedViewMaping, ActionCombinationType.Retrieve)
		{
		}


		/// <summary>
		/// Gets the field strip pattern for mapped element. Can be overridden in derived classes, otherwise the default is used.
		/// </summary>
		/// <param name="properties">Current ProjectProperties instance, to use for fetching field strip pattern</param>
		/// <returns>the field strip pattern for typed view fields</returns>
		protected internal override string GetFieldStripPatternForMappedElement(ProjectProperties properties)
		{
			return properties.TypedViewFieldNameStripPattern;
		}


		/// <summary>
		/// Gets the name of the element, which is used for serializing the element.
		/// </summary>
		/// <returns>the name of the element</returns>
		protected override string GetElementNameForXml()
		{
			return "TypedViewMapping";
		}

		/// <summary>
		/// Gets the name of the element property which binds the child element to the current one.
		/// </summary>
		/// <returns>the name of the attribute</returns>
		protected override string GetMappedElementAttributeNameForXml()
		{
			return MappedElementAttributeNameForXml;
		}
	}
}
