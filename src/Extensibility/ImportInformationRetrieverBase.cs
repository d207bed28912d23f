using System;
using System.Collections.Generic;
using DataImportDTO = SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Abstract base class for information retrievers which are inside the second app-domain. 
	/// </summary>
	[Serializable]
	public abstract class ImportInformationRetrieverBase : MarshalByRefObject
	{
		/// <summary>
		/// CTor.
		/// </summary>
		protected ImportInformationRetrieverBase()
		{
		}


		/// <summary>
		/// Retrieves the first level data, which is a list of raw importable element definitions. 
		/// </summary>
		/// <returns></returns>
		public abstract List<DataImportDTO.RawImportableElementDefinition> GetFirstLevelInfo();

		/// <summary>
		/// Retrieves the second level data, which is the whole graph of data, based on the elements passed in.
		/// </summary>
		/// <param name="elementsToImport">The elements to import.</param>
		/// <returns></returns>
		public abstract DataImportDTO.ImportableData GetSecondLevelInfo(List<DataImportDTO.RawImportableElementDefinition> elementsToImport);
		

		#region Class properties
		/// <summary>
		/// Gets or sets the sub task progress init handler.
		/// </summary>
		/// <value>The sub task progress init handler.</value>
		public Action<int> SubTaskProgressInitHandler { get; set; }
		
		/// <summary>
		/// Gets or sets the sub task progress task start handler.
		/// </summary>
		/// <value>The sub task progress task start handler.</value>
		public Action<string> SubTaskProgressTaskStartHandler { get; set; }

		/// <summary>
		/// Gets or sets the sub task progress task completed handler.
		/// </summary>
		/// <value>The sub task progress task completed handler.</value>
		public Action SubTaskProgressTaskCompletedHandler { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to import super type hierarchies automatically instead of letting the user select the hierarchies he wants to import.
		/// </summary>
		/// <value><c>true</c> if import super types automatically; otherwise, <c>false</c>.</value>
		public bool ImportSuperTypesAutomatically { get; set; }
		
		/// <summary>
		/// Gets or sets a value indicating whether to import the mappings and relational model data.
		/// </summary>
		/// <value><c>true</c> if mappings and relational model data should be imported; otherwise, <c>false</c>.</value>
		public bool ImportMappingsAndRelationalModelData { get; set; }

		/// <summary>
		/// Gets or sets the entry solution/exe location.
		/// </summary>
		/// <value>The entry exe location.</value>
		public string EntryExeLocation { get; set; }
		#endregion
	}
}
