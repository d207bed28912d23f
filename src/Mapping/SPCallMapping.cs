using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// SPCallMapping specialized class which represents the mapping from the model element to the target project element.
	/// </summary>
	public class SPCallMapping : GroupableModelElementMapping
	{
		internal const string MappedElementAttributeNameForXml = "SPCallName";

		public SPCallMapping(SPCallDefinition mappedSPCall, string driverID)
			: this(mappedSPCall, null, driverID, true)
		{
		}

		/// <summary>
		/// Gets the target element types a stored procedure call can be mapped on: stored procedures.
		/// </summary>
		public override List<ProjectElementMapTargetElementType> UsableTargetTypes
		{
			get
			{
				List<ProjectElementMapTargetElementType> toReturn = new List<ProjectElementMapTargetElementType>();
				toReturn.Add(ProjectElementMapTargetElementType.StoredProcedure);
				return toReturn;
			}
		}


		/// <summary>
		/// Gets the mapped type def.
		/// </summary>
		public SPCallDefinition MappedSPCall
		{
			get
			{
				return this.MappedElement as SPCallDefinition;
			}
		}

		/// <summary>
		/// C'tor which creates a new mapping but optionally postpones the field mapping creation. Created for the GUI.
		/// </summary>
		/// <param name="mappedSPCall">The mapped stored procedure call.</param>
		/// <param name="mappedTarget">Instance of mapped target.</param>
		/// <param name="driverID">The driver id.</param>
		/// <param name="initFieldMappings">To init field mappings or postpone field mapping creation.</param>
		internal SPCallMapping(SPCallDefinition mappedSPCall, IProjectElementMapTargetElement mappedTarget, string driverID, bool initFieldMappings)
			: base(mappedSPCall, mappedTarget, driverID, initFieldMappings, MappingType.SPCallMapping, ActionCombinationType.Retrieve)
		{
		}

		/// <summary>
		/// Gets the name of the element, which is used for serializing the element.
		/// </summary>
		/// <returns>the name of the element</returns>
		protected override string GetElementNameForXml()
		{
			return "SPCallMapping";
		}

		/// <summary>
		/// Gets the name of the element property which binds the child element to the current one.
		/// </summary>
		/// <returns>the name of the attribute</returns>
		protected override string GetMappedElementAttributeNameForXml()
		{
			return MappedElementAttributeNameForXml;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is mapped on a storedprocedure to get a resultset for it.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is a mapping for a retrieval storedproc; otherwise, <c>false</c>.
		/// </value>
		public bool IsMappingForRetrievalStoredProc
		{
			get
			{
				DBStoredProcedure sproc = MappedTarget as DBStoredProcedure;
				if(sproc == null)
				{
					return false;
				}
				return (sproc.Resultsets.Count > 0) || (sproc.NumberOfResultsets > 0);
			}
		}
	}
}
