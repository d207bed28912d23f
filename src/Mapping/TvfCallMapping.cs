using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// TvfCallMapping specialized class which represents the mapping from the model element to the target project element.
	/// </summary>
	public class TvfCallMapping : GroupableModelElementMapping
	{
		internal const string MappedElementAttributeNameForXml = "TvfCallName";

		public TvfCallMapping(TvfCallDefinition mappedTvfCall, string driverID)
			: this(mappedTvfCall, null, driverID, true)
		{
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets the target element types a Tvf call can be mapped on: table valued functions.
		/// </summary>
		public override List<ProjectElementMapTargetElementType> UsableTargetTypes
		{
			get
			{
				List<ProjectElementMapTargetElementType> toReturn = new List<ProjectElementMapTargetElementType>();
				toReturn.Add(ProjectElementMapTargetElementType.TableValuedFunction);
				return toReturn;
			}
		}

		/// <summary>
		/// Gets the mapped type def.
		/// </summary>
		public TvfCallDefinition MappedTvfCall
		{
			get
			{
				return this.MappedElement as TvfCallDefinition;
			}
		}


		#endregion

		/// <summary>
		/// C'tor for creating a new mapping but postponing the field mapping creation. Created for the GUI.
		/// </summary>
		/// <param name="mappedTvfCall">The mapped Tvf call.</param>
		/// <param name="mappedTarget">Instance of mapped target.</param>
		/// <param name="driverID">The driver id.</param>
		/// <param name="initFieldMappings">To init field mappings or postpone field mapping creation.</param>
		internal TvfCallMapping(TvfCallDefinition mappedTvfCall, IProjectElementMapTargetElement mappedTarget, string driverID, bool initFieldMappings)
			: base(mappedTvfCall, mappedTarget, driverID, initFieldMappings, MappingType.TvfCallMapping, ActionCombinationType.Retrieve)
		{
		}

		/// <summary>
		/// Gets the name of the element, which is used for serializing the element.
		/// </summary>
		/// <returns>the name of the element</returns>
		protected override string GetElementNameForXml()
		{
			return "TvfCallMapping";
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
