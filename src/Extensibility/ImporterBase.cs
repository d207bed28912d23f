using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Policy;
using System.Windows.Forms;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.EldeRia.Pro.ApplicationCore.Exceptions;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.EldeRia.Pro.Core;
using DataImportDTO = SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Abstract base class for importers.
	/// </summary>
	/// <typeparam name="TRetriever">The type of the T retriever.</typeparam>
	public abstract class ImporterBase<TRetriever> : IImporter where TRetriever : ImportInformationRetrieverBase
	{
		private TRetriever _retriever;
		private AppDomain _retrieverAppDomain;

		/// <summary>
		/// CTor.
		/// </summary>
		protected ImporterBase()
		{
		}


		/// <summary>
		/// Creates the source locator control. This method is called before the locator control is shown to the user. 
		/// </summary>
		/// <returns></returns>
		public abstract Control CreateSourceLocatorControl();


		/// <summary>
		/// Resets the importer for reuse.
		/// </summary>
		public virtual void Reset()
		{
			if(this.Locator != null)
			{
				this.Locator.Dispose();
				this.Locator = null;
			}
			if(_retriever != null)
			{
				_retriever = null;
			}
			if(_retrieverAppDomain != null)
			{
				AppDomain.Unload(_retrieverAppDomain);
				_retrieverAppDomain = null;
			}
		}
		
		
		/// <summary>
		/// Retrieves the first level data, which is a list of raw importable element definitions
		/// </summary>
		/// <returns></returns>
		public virtual List<DataImportDTO.RawImportableElementDefinition> GetFirstLevelInfo()
		{
			TaskProgressInitHandler(2);
			TaskProgressTaskStartHandler("Creating data info retriever in second appdomain");
			this.CreateRetriever();
			TaskProgressTaskCompletedHandler();
			
			TaskProgressTaskStartHandler("Retrieving first-level data from the importer.");
			var toReturn = _retriever.GetFirstLevelInfo();
			TaskProgressTaskCompletedHandler();
			return toReturn;
		}

		
		/// <summary>
		/// Retrieves the second level data, which is the whole graph of data, based on the elements passed in.
		/// </summary>
		/// <param name="elementsToImport">The elements to import.</param>
		/// <returns></returns>
		public virtual DataImportDTO.ImportableData GetSecondLevelInfo(List<DataImportDTO.RawImportableElementDefinition> elementsToImport)
		{
			TaskProgressInitHandler(1);
			TaskProgressTaskStartHandler("Retrieving second-level data from importer.");
			if(_retriever == null)
			{			
				this.CreateRetriever();
			}
			_retriever.ImportMappingsAndRelationalModelData = this.ImportMappingsAndRelationalModelData;
			_retriever.ImportSuperTypesAutomatically = this.ImportSuperTypesAutomatically;
			var toReturn = _retriever.GetSecondLevelInfo(elementsToImport);
			TaskProgressTaskCompletedHandler();
			return toReturn;
		}

		
		/// <summary>
		/// Returns the description of this importer instance. Base behavior returns <see cref="Description"/>
		/// </summary>
		/// <returns>Description of this importer.</returns>
		public override string ToString()
		{
			return this.Description;
		}


		/// <summary>
		/// Sets the call backs to use during the action phase of the importer.
		/// </summary>
		/// <param name="callBacks">The call backs.</param>
		public void SetCallBacks(Dictionary<ProgressCallBack, object> callBacks)
		{
			this.TaskProgressInitHandler = (Action<int>)callBacks.GetValue(ProgressCallBack.TaskInit);
			this.TaskProgressTaskStartHandler = (Action<string>)callBacks.GetValue(ProgressCallBack.TaskStart);
			this.TaskProgressTaskCompletedHandler = (Action)callBacks.GetValue(ProgressCallBack.TaskComplete);
			this.SubTaskProgressInitHandler = (Action<int>)callBacks.GetValue(ProgressCallBack.SubTaskInit);
			this.SubTaskProgressTaskStartHandler = (Action<string>)callBacks.GetValue(ProgressCallBack.SubTaskStart);
			this.SubTaskProgressTaskCompletedHandler = (Action)callBacks.GetValue(ProgressCallBack.SubTaskComplete);
		}


		/// <summary>
		/// Creates the information retriever in the app-domain.
		/// </summary>
		/// <exception cref="ImporterAbortException">Thrown when the information retriever type cannot be instantiated.</exception>
		protected virtual void CreateRetriever()
		{
			 string entryExeLocation = Assembly.GetEntryAssembly().Location;
			_retrieverAppDomain = AppDomain.CreateDomain(string.Format("ImporterDomain for '{0}'", this.Description), (Evidence)null,
														AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath, false);
			try
			{
				_retriever = (TRetriever)_retrieverAppDomain.CreateInstanceAndUnwrap(typeof(TRetriever).Assembly.FullName, typeof(TRetriever).FullName);
				_retriever.SubTaskProgressInitHandler = this.SubTaskProgressInitHandler;
				_retriever.SubTaskProgressTaskCompletedHandler = this.SubTaskProgressTaskCompletedHandler;
				_retriever.SubTaskProgressTaskStartHandler = this.SubTaskProgressTaskStartHandler;
				_retriever.EntryExeLocation = entryExeLocation;
			}
			catch(Exception ex)
			{
				throw new ImporterAbortException(string.Format("Could not create instance of type '{0}' in separate app-domain", typeof(TRetriever).FullName), ex);
			}
		}


		#region Class properties
		/// <summary>
		/// Gets or sets the locator control.
		/// </summary>
		/// <value>The locator control.</value>
		protected Control Locator { get; set; }
		
		/// <summary>
		/// Gets the information retriever instance which is used to retrieve the data.
		/// </summary>
		/// <value>The information retriever instance to use.</value>
		protected TRetriever InformationRetriever
		{
			get { return _retriever; }
		}
		
		/// <summary>
		/// Gets the description of the importer.
		/// </summary>
		/// <value>The description.</value>
		public virtual string Description
		{
			get { return "ImporterBase"; }
		}
		
		/// <summary>
		/// Gets the first level data retrieval message.
		/// </summary>
		/// <value>The first level data retrieval message.</value>
		public virtual string FirstLevelDataRetrievalMessage
		{
			get { return "Obtaining first level data..."; }
		}

		/// <summary>
		/// Gets or sets the task progress init handler.
		/// </summary>
		/// <value>The task progress init handler.</value>
		public Action<int> TaskProgressInitHandler { get; set; }

		/// <summary>
		/// Gets or sets the task progress task start handler.
		/// </summary>
		/// <value>The task progress task start handler.</value>
		public Action<string> TaskProgressTaskStartHandler { get; set; }

		/// <summary>
		/// Gets or sets the task progress task completed handler.
		/// </summary>
		/// <value>The task progress task completed handler.</value>
		public Action TaskProgressTaskCompletedHandler { get; set; }
		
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
		#endregion
	}
}
