namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
	using System;
	using System.Xml;

	using SD.EldeRia.Pro.Core;
	using SD.EldeRia.Pro.Core.Xml;
	using SD.EldeRia.Pro.ApplicationCore.EntityModel.ModelViews;
	using SD.EldeRia.Pro.ApplicationCore.EntityModel;
	using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
	using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
	using SD.EldeRia.Pro.ApplicationCore.Mapping;
	using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
	using SD.EldeRia.Pro.ApplicationCore.MetaData;
	using SD.EldeRia.Pro.ApplicationCore.Search;
	using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
	using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
	using SD.EldeRia.Pro.ApplicationCore.TypedViews;
	using SD.EldeRia.Pro.DBDriverCore;
	using SD.Tools.BCLExtensions.CollectionsRelated;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using Interfaces;
	using Xml;
	using Configuration;
	using CodeGenerationMetaData;
	using CodeGenerationMetaData.Frameworks;
	using SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation;
	using SD.EldeRia.Pro.Core.Exceptions;
	using Extensibility;

	using SD.Tools.Algorithmia.Commands;
	using SD.Tools.Algorithmia.UtilityClasses;


	/// <summary>Representation of one project in this tool.</summary>
	public partial class Project : ISerializableToXml, IOutputSettingValuesTarget
	{
		#region Events
		/// <summary>
		/// Event which is raised when the project content is changed.
		/// </summary>
		public event EventHandler ProjectChanged;

		/// <summary>
		/// Event which is raised when the dotNET target framework version of the project has changed. 
		/// Type shortcuts are re-set to the default and tabs in a view are removed.
		/// </summary>
		public event EventHandler TypeShortcutsInvalidated;

		/// <summary>
		/// Event which is raised when the dotNET target framework version of the project has changed. 
		/// </summary>
		public event EventHandler TargetFrameworkChanged;
		
		/// <summary>
		/// Event which is raised when one or more values of the the values defined per target ElementType is changed.
		/// </summary>
		public event EventHandler DefaultsPerTargetElementTypeChanged;
		#endregion

		#region Constructor
		/// <summary>Public constructor</summary>
		public Project()
		{
			_projectID = Guid.NewGuid();
			this.ValueTypes = new ValueTypeDefinitionList(this);
			this.EntityModel = new EntityModelGraph(this);
			this.InheritanceHierarchies = new InheritanceHierarchiesGraph(this);
			this.TypeShortcuts = new List<TypeShortcut>();
			this.Properties = new ProjectProperties();
			this.MetaData = new MetaDataStore(this);
			this.MappingData = new MappingDataStore(this);
			this.AdditionalTypeConverters = new TypeConverterStore();
			this.TypedLists = new TypedListDefinitionList();
			this.TypedViews = new TypedViewDefinitionList(this);
			this.SPCalls = new SPCallDefinitionList(this);
			this.TvfCalls = new TvfCallDefinitionList(this);
			this.SavedElementSearchQueries = new SavedElementSearchQueryList();
			this.CodeGenerationCyclePreferencesPerOutputType = new Dictionary<CodeGenerationCycleOutputType, CodeGenerationCyclePreferences>();
			this.ModelViews = new ModelViewList();

			_outputSettingValues = new OutputSettingValuesContainer(FrameworkSettingTargetElementType.Project) { ContainingElement = this};
			_defaultsPerTargetElementType = new Dictionary<FrameworkSettingTargetElementType, OutputSettingValuesContainer>();
			foreach(FrameworkSettingTargetElementType targetElementType in Enum.GetValues(typeof(FrameworkSettingTargetElementType)).Cast<FrameworkSettingTargetElementType>())
			{
				switch (targetElementType)
				{
					case FrameworkSettingTargetElementType.None:
					case FrameworkSettingTargetElementType.Project:
						break;
					default:
						_defaultsPerTargetElementType.Add(targetElementType, new OutputSettingValuesContainer(targetElementType, "Defaults"));
						break;
				}
			}

			this.FillDefaultTypeShortcuts();
			this.EntityModel.SetModelValidator();
			this.SavedElementSearchQueries.QueriesChanged += new EventHandler(SavedElementSearchQueries_QueriesChanged);
		}
		#endregion


		#region Class Method Implementations

		#region Save / Load / Rename Methods

		/// <summary>
		/// Loads the project specified. This selected project (determined by filename) is entirely set up during 
		/// Deserialization
		/// from xml.
		/// </summary>
		/// <param name="filename">The filename.</param>
		/// <exception cref="T:System.IO.FileNotFoundException">If the file specified by Filename doesn't exist</exception>
		/// <exception cref="T:System.Xml.XmlException">If the file specified by Filename is not a valid xml file</exception>
		/// <remarks> Please note: file information like 'Inheritance info' is also loaded, which can overrule properties that
		/// are loaded separately. For example, Field properties can be overruled by Inheritance information.</remarks>
		public static Project Load(string filename)
		{
			return Project.Load(filename, string.Empty);
		}


		/// <summary>
		/// Loads the project specified. This selected project (determined by filename) is entirely set up during 
		/// Deserialization
		/// from xml.
		/// </summary>
		/// <param name="filename">The filename of the project to load.</param>
		/// <param name="additionalTypeConverterFolder">folder to load type converter DLL's from, in case the project needs it.</param>
		/// <exception cref="T:System.IO.FileNotFoundException">If the file specified by Filename doesn't exist</exception>
		/// <exception cref="T:System.Xml.XmlException">If the file specified by Filename is not a valid xml file</exception>
		/// <remarks> Please note: file information like 'Inheritance info' is also loaded, which can overrule properties that
		/// are loaded separately. For example, Field properties can be overruled by Inheritance information.</remarks>
		public static Project Load(string filename, string additionalTypeConverterFolder)
		{
			Project loadedProject = null;
			XmlReader projectReader = null;

			CommandQueueManagerSingleton.GetInstance().BeginNonUndoablePeriod();
			CommandQueueManagerSingleton.GetInstance().RaiseEvents = false;
			try
			{
				if(System.IO.File.Exists(filename))
				{
					loadedProject = new Project();
					loadedProject.Properties.ProjectLocationPathFilename = filename;
					projectReader = XmlUtils.CreateXmlReader(filename);

					loadedProject.DeserializeFromReader(projectReader, additionalTypeConverterFolder);
					loadedProject.DateTimeOnLoad = DateTime.Now;

					loadedProject.ResetSortOrderPerDBTypeListsForLoadedDrivers();
					loadedProject.AutoAddEnumTypesAsShortcuts();

					MessageManagerSingleton.GetInstance().DispatchNormalMessage(MessageSourceConstants.ProjectIO, 
						"Project '{0}' loaded successfully", loadedProject.ProjectName);
				}
			}
			catch
			{
				CommandQueueManagerSingleton.GetInstance().RaiseEvents = true;
				CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
				throw;
			}
			finally
			{
				if(projectReader != null)
				{
					projectReader.Close();	// releases the lock on the file
				}
			}
			if(loadedProject != null)
			{
				string layoutFilename = filename + ".layout";
				projectReader = null;
				try
				{
					if(System.IO.File.Exists(layoutFilename))
					{
						projectReader = XmlUtils.CreateXmlReader(layoutFilename);
						loadedProject.DeserializeLayoutInformation(projectReader);
					}
				}
				catch
				{
					CommandQueueManagerSingleton.GetInstance().RaiseEvents = true;
					CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
					throw;
				}
				finally
				{
					if(projectReader != null)
					{
						projectReader.Close();
					}
				}
			}

			CommandQueueManagerSingleton.GetInstance().RaiseEvents = true;
			CommandQueueManagerSingleton.GetInstance().EndNonUndoablePeriod();
			DesignerEventController.OnProjectAfterLoad(loadedProject);
			return loadedProject;
		}


		/// <summary>Gets all system.type converters available in the project by gathering it from the target DNF assembly(ies),
		/// and the additional type converters in the project.</summary>
		/// <returns>Dictionary with as key the typeconverter definition and as value the fullname of the type which
		/// is handled by the typeconverter.</returns>
		public Dictionary<TypeConverterDefinition, string> GetSystemTypeConverters()
		{
			Framework framework = CoreStateSingleton.GetInstance().LoadedCodeGenerationMetaDataStore.Frameworks.FindFirstByKey(this.TargetFrameworkName);
			if(framework == null)
			{
				return new Dictionary<TypeConverterDefinition, string>();
			}
			return framework.GetSystemTypeConverters(this.AdditionalTypeConverters);
		}


		/// <summary>Resets the sort order for per DB metadata type lists for the loaded db driver store.</summary>
		public void ResetSortOrderPerDBTypeListsForLoadedDrivers()
		{
			CoreStateSingleton.GetInstance().LoadedDriverStore.ResetSortOrderPerDBTypeListsForLoadedDrivers(this.Properties);
		}


		/// <summary>Performs the rename group method.</summary>
		/// <param name="oldName">The old name.</param>
		/// <param name="newName">The new name.</param>
		public void RenameGroup(string oldName, string newName)
		{
			if(newName.Length > 0)
			{
				EntityModelNameValidator validator = new EntityModelNameValidator(this);
				string toReturn;
				bool result = validator.Validate(newName, false, out toReturn);
				if(!result)
				{
					throw new ValidationException(validator.ValidationError, "GroupName");
				}
			}
			Command<string>.DoNow(() => this.PerformRenameGroup(oldName, newName), null, string.Format("Renaming group '{0}' to '{1}'", oldName, newName));
		}


		/// <summary>
		/// Renames the catalog specified if the catalog is found in the project
		/// </summary>
		/// <param name="catalogToRename">The type system reference to the catalog to rename.</param>
		/// <param name="newName">The new name.</param>
		public void RenameCatalog(DBCatalog catalogToRename, string newName)
		{
			this.MetaData.RenameCatalog(catalogToRename, newName);
		}


		/// <summary>
		/// Renames the schema specified if the schema is found in the project
		/// </summary>
		/// <param name="schemaToRename">The type system reference to the schema to rename.</param>
		/// <param name="newName">The new name.</param>
		public void RenameSchema(DBSchema schemaToRename, string newName)
		{
			this.MetaData.RenameSchema(schemaToRename, newName);
		}


		/// <summary>
		/// Renames the sequence specified if the sequence is found in the project
		/// </summary>
		/// <param name="sequenceToRename">The type system reference to the table to rename.</param>
		/// <param name="newName">The new name.</param>
		public void RenameSequence(DBSequence sequenceToRename, string newName)
		{
			this.MetaData.RenameSequence(sequenceToRename, newName);
		}


		/// <summary>
		/// Renames the table specified if the table is found in the project
		/// </summary>
		/// <param name="tableToRename">The type system reference to the table to rename.</param>
		/// <param name="newName">The new name.</param>
		public void RenameTable(DBTable tableToRename, string newName)
		{
			this.MetaData.RenameTable(tableToRename, newName);
		}


		/// <summary>
		/// Renames the table's field specified if the field is found in the project
		/// </summary>
		/// <param name="fieldToRename">The type system reference to the tableFieldToRename to rename.</param>
		/// <param name="newName">The new name.</param>
		public void RenameTableField(DBTableField fieldToRename, string newName)
		{
			this.MetaData.RenameTableField(fieldToRename, newName);
		}
		#endregion


		#region Save Methods

		/// <summary>Saves this project to the file. The file is specified by the properties of this project.
		/// Uses UTF-8 encoding by default</summary>
		/// <returns>true if the file is successfully saved, false otherwise</returns>
		public bool Save()
		{
			return this.Save(false);
		}


		/// <summary>
		/// Saves this project under the filename currently specified.
		/// </summary>
		/// <param name="keepMarkedAsChanged">Flag to indicate if project should be marked as changed afterwards or not.</param>
		/// <returns>If save was successful, true</returns>
		public bool Save(bool keepMarkedAsChanged)
		{
			return this.Save(keepMarkedAsChanged, this.Properties.EncodingToUse);
		}


		/// <summary>Saves this project under a filename specified.
		/// Set overwriteExisting to true to overwrite an existing file or to false to throw an exception if a file with
		/// the specified filename already exists.
		/// Project is marked as changed (not changed) afterwards.
		/// </summary>
		/// <param name="encodingToUse">encoding to use</param>
		/// <returns>true if the file is successfully saved, false otherwise</returns>
		public bool Save(EncodingType encodingToUse)
		{
			return this.Save(false, encodingToUse);
		}


		/// <summary>
		/// Saves this project under the filename currently specified.
		/// </summary>
		/// <param name="keepMarkedAsChanged">Flag to indicate if project should be marked as changed afterwards or not.</param> 
		/// <param name="encodingToUse">encoding to use</param>
		/// <returns>If save was successful, true</returns>
		public bool Save(bool keepMarkedAsChanged, EncodingType encodingToUse)
		{
			return this.Save(keepMarkedAsChanged, (m, c) =>
										   MessageBox.Show(m, c, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2),
												(m, c) => MessageBox.Show(m, c, MessageBoxButtons.OK, MessageBoxIcon.Error), encodingToUse);
		}


		/// <summary>
		/// Saves this project under the filename currently specified.
		/// </summary>
		/// <param name="warningDisplayFunc">The warning display function, taking two strings, message and caption</param>
		/// <param name="errorDisplayFunc">The error display function, taking two strings, message and caption</param>
		/// <param name="encodingToUse">encoding to use</param>
		/// <returns>If save was successful, true</returns>
		public bool Save(Func<string, string, DialogResult> warningDisplayFunc, Action<string, string> errorDisplayFunc, EncodingType encodingToUse)
		{
			return this.Save(false, warningDisplayFunc, errorDisplayFunc, encodingToUse);
		}


		/// <summary>
		/// Saves this project under the filename currently specified.
		/// </summary>
		/// <param name="keepMarkedAsChanged">Flag to indicate if project should be marked as changed afterwards or not.</param>
		/// <param name="warningDisplayFunc">The warning display function, taking two strings, message and caption</param>
		/// <param name="errorDisplayFunc">The error display function, taking two strings, message and caption</param>
		/// <param name="encodingToUse">encoding to use</param>
		/// <returns>If save was successful, true</returns>
		public bool Save(bool keepMarkedAsChanged, Func<string, string, DialogResult> warningDisplayFunc, Action<string, string> errorDisplayFunc, EncodingType encodingToUse)
		{
			return this.Save(keepMarkedAsChanged, warningDisplayFunc, errorDisplayFunc, encodingToUse, this.Properties.ProjectLocationPathFilename);
		}
		
		
		/// <summary>
		/// Saves this project under the destination filename currently specified.
		/// </summary>
		/// <param name="keepMarkedAsChanged">Flag to indicate if project should be marked as changed afterwards or not.</param>
		/// <param name="warningDisplayFunc">The warning display function, taking two strings, message and caption</param>
		/// <param name="errorDisplayFunc">The error display function, taking two strings, message and caption</param>
		/// <param name="encodingToUse">encoding to use</param>
		/// <param name="destinationFileName">Name of the destination file.</param>
		/// <returns>If save was successful, true</returns>
		public bool Save(bool keepMarkedAsChanged, Func<string, string, DialogResult> warningDisplayFunc,
						 Action<string, string> errorDisplayFunc, EncodingType encodingToUse, string destinationFileName)
		{
			ArgumentVerifier.CantBeNull(warningDisplayFunc, "warningDisplayFunc");
			ArgumentVerifier.CantBeNull(errorDisplayFunc, "errorDisplayFunc");
			if(!DesignerEventController.OnProjectBeforeSave(this))
			{
				// abort
				return false;
			}
			if(System.IO.File.Exists(destinationFileName))
			{
				// check if it's read-only, if so, abort
				FileAttributes fileAttributes = System.IO.File.GetAttributes(destinationFileName);
				if((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					errorDisplayFunc("The file is marked readonly. Save can't continue.", "Save error.");
					return false;
				}
				// check if the file on disk is newer than the last moment we read it.
				// if so, it means another instance MAY have modified the file on disk. 
				// in that case we should warn the user BUT only after the file is saved the first time, otherwise
				// the file doesn't exist and it's a lot slower, we can therefore then avoid the disk operations.
				if(this.DateTimeOnLoad != null)
				{
					DateTime dateModified = System.IO.File.GetLastWriteTime(destinationFileName);
					TimeSpan timeDifference = this.DateTimeOnLoad.Value.Subtract(dateModified);
					if(timeDifference.TotalSeconds < 0.0d)
					{
						// another instance modified this file in the meantime.
						DialogResult result = warningDisplayFunc(
							string.Format("The file to save to has been saved by another instance of EldeRia Pro after it was loaded in " +
										  "this instance of the designer. Overwriting{0}this file will have the effect that the changes made by the other " +
										  "user will be lost.{0}{0}Do you want to proceed with the save? {0}{0}Selecting Yes will overwrite the file: " +
										  "'{1}'{0}Selecting No will abort the save process.", Environment.NewLine, destinationFileName), "Destination file was modified by another instance after it was loaded into this instance.");

						if(result == DialogResult.No)
						{
							return false;
						}
					}
				}

				// now check if the file on disk is created with a previous version of EldeRia Pro. If so, ask user if s/he wants to proceed
				// as it means the file will then not be openable anymore with previous versions, and only be openable in this version.
				string usedEldeRiaProVersion;
				bool isFileOnDiskCreatedWithSameVersion = CheckIfExistingFileIsSavedWithSameVersion(destinationFileName, out usedEldeRiaProVersion);
				if(!isFileOnDiskCreatedWithSameVersion)
				{
					// different version, warn user first
					DialogResult result = warningDisplayFunc(
						string.Format("The file to save to has been saved with a different version of EldeRia Pro, namely v{1}. Overwriting{0}" +
									  "this file will have the effect that you can only open the file again in EldeRia Pro v{2} or higher.{0}{0}Do " +
									  "you want to proceed with the save? {0}{0}Selecting Yes will overwrite the file: '{3}'{0}Selecting No will " +
									  "abort the save process.", Environment.NewLine, usedEldeRiaProVersion, 
									  ApplicationConstants.EldeRiaProVersion, destinationFileName), "Destination file is saved with a different EldeRia Pro version.");

					if(result == DialogResult.No)
					{
						return false;
					}
				}
			}

			// now check the directory of the destination, if it doesn't exist, create it.
			string directory = System.IO.Path.GetDirectoryName(destinationFileName);
			if(directory.Length > 0 && !System.IO.Directory.Exists(directory))
			{
				System.IO.Directory.CreateDirectory(directory);
			}

			ProjectSerializer serializer = new ProjectSerializer(XmlUtils.CreateXmlWriter(destinationFileName, CoreUtils.EncodingTypeToTextEncoding(encodingToUse)));
			try
			{
				this.SerializeToWriter(serializer);
				MessageManagerSingleton.GetInstance().DispatchMessage(new NormalMessage(MessageSourceConstants.ProjectIO, 
					"Project '{0}' saved successfully to '{1}'", this.ProjectName, destinationFileName));
			}
			catch(System.IO.DirectoryNotFoundException)
			{
				errorDisplayFunc("The path specified for this project is not found. Save can't continue.", "Save error.");
				return false;
			}
			finally
			{
				serializer.Close();		// close writer, releases the file.
			}

			// take care of the layout information 
			string layoutInfoFilename = destinationFileName + ".layout";
			if(this.ModelViews.Any(mv => !mv.PerformFullInitialLayoutIfDisplayed))
			{
				// at least one model view has manual layout, so we have layout info to save.			
				XmlWriter writer = null;
				try
				{
					writer = XmlUtils.CreateXmlWriter(layoutInfoFilename, CoreUtils.EncodingTypeToTextEncoding(encodingToUse));
					writer.WriteStartElement("LayoutInfo");
					this.ModelViews.SaveLayoutInformation(writer);
					writer.WriteEndElement();
				}
				catch(Exception ex)
				{
					// ignore exceptions on this one, the project is saved now.
					MessageManagerSingleton.GetInstance().DispatchMessage(new NormalMessage(MessageSourceConstants.ProjectIO,
																							"Project layout information could not be saved to file '{0}' due to the following error: '{1}'", 
																							layoutInfoFilename, ex.Message));
				}
				finally
				{
					if(writer != null)
					{
						writer.Close();
					}
				}

			}
			else
			{
				// we can delete the existing layout information if it exists. All model views will have the layout they will have after loading
				// if layout info file isn't there.
				if(System.IO.File.Exists(layoutInfoFilename))
				{
					try
					{
						System.IO.File.Delete(layoutInfoFilename);
						MessageManagerSingleton.GetInstance().DispatchMessage(new NormalMessage(MessageSourceConstants.ProjectIO,
																								"Project layout file '{0}' was successfully removed because there's no " +
																								"layout information (anymore) in the project", layoutInfoFilename));
					}
					catch(Exception ex)
					{
						// ignore exceptions on this one. All that matters is that the layout info filename is removed, otherwise it's out of sync.
						// the project is saved now.
						MessageManagerSingleton.GetInstance().DispatchMessage(new NormalMessage(MessageSourceConstants.ProjectIO,
																								"Project layout file '{0}' could not be removed, even though there's " +
																								"no layout information (anymore) in the project, " +
																								"due to the following error: '{1}'", layoutInfoFilename, ex.Message));
					}
				}
			}

			if(!keepMarkedAsChanged)
			{
				this.Properties.IsChanged = false;
				this.IsChanged = false;
				// as the project is saved here by the project itself, the last modified date has changed, so we set the last
				// write date of the file we loaded as dateonload.
				this.DateTimeOnLoad = System.IO.File.GetLastWriteTime(destinationFileName);
			}
			DesignerEventController.OnProjectAfterSave(this);
			return true;
		}



		/// <summary>
		/// First calls SaveAs and saves the current project to a file in the backup folder with created timestamp. It then returns the filename of the saved backup file.
		/// A single '\' or double '\\' dot denotes the current folder. When it's a single dot it'll be converted into a double dot (path escape character).
		/// </summary>
		/// <param name="backupFilename">the actual file to create. removed if file exists.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool SaveAndCreateBackup(out string backupFilename)
		{
			return this.SaveAndCreateBackup(string.Empty, out backupFilename);
		}


		/// <summary>
		/// First calls SaveAs and saves the current project to a file in the backup folder with created timestamp. It then returns the filename of the saved backup file.
		/// </summary>
		/// <param name="defaultBackupFolder">The default backup folder to look at. If this project was already saved, the backup folder specified is used, however
		/// if no backup folder is specified or set, this value is used. A single '\' or double '\\' dot denotes the current folder. When it's a single dot it'll be converted into a double dot (path escape character).</param>
		/// <param name="backupFilename">the actual file to create. removed if file exists.</param>
		/// <returns>true if succeeded, false otherwise</returns>
		public bool SaveAndCreateBackup(string defaultBackupFolder, out string backupFilename)
		{
			string backupFolder = ".\\";
			if(!string.IsNullOrEmpty(defaultBackupFolder))
			{
				backupFolder = defaultBackupFolder;
			}
			if(backupFolder.StartsWith(".\\") || backupFolder.StartsWith("..\\"))
			{
				// adjust path to be relative from the project file
				backupFolder = Path.Combine(Path.GetDirectoryName(this.Properties.ProjectLocationPathFilename), backupFolder);
			}
			if(!Directory.Exists(backupFolder))
			{
				Directory.CreateDirectory(backupFolder);
			}
			backupFilename = Path.Combine(backupFolder, Path.GetFileNameWithoutExtension(this.Properties.ProjectLocationPathFilename));
			backupFilename = backupFilename + DateTime.Now.ToString("yyyyMMddHHmmss");

			// in a rare situation the backup filename might book on in multiple, so we double check if the file exists already, if so, add 1 to avoid overwriets.
			if(File.Exists(backupFilename + ".elderiaproj"))
			{
				backupFilename = backupFilename + "1";
			}
			backupFilename = backupFilename + ".elderiaproj";
			// make it a full path
			backupFilename = Path.GetFullPath(backupFilename);
			bool toReturnSave = false;
			if(CoreStateSingleton.GetInstance().StartedFromVSNet)
			{
				// user doesn't have to please anything, not interactive.
				toReturnSave = this.Save(true, (m, c) => MessageBox.Show(m, c, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2),
													(m, c) => MessageBox.Show(m, c, MessageBoxButtons.OK, MessageBoxIcon.Error), 
													this.Properties.EncodingToUse, backupFilename);
			}
			else
			{
				toReturnSave = this.Save();
				if(toReturnSave)
				{
					File.Copy(this.Properties.ProjectLocationPathFilename, backupFilename);
					toReturnSave = toReturnSave && File.Exists(backupFilename);
				}
			}
			return toReturnSave;
		}
		#endregion
		
		
		#region Serialization methods


		/// <summary>Serializes this instance using the writer object passed in</summary>
		/// <param name="serializer">serializer object to use for serialization</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteComment(string.Format("EldeRia Pro v{0} project file. Do not manually edit this file. " + 
				"Incorrect references could lead to an unloadable project file.", ApplicationConstants.EldeRiaProVersion));
			serializer.Writer.WriteStartElement("Project");
			serializer.Writer.WriteAttributeString("Version", ApplicationConstants.EldeRiaProVersion);
			serializer.Writer.WriteAttributeString("TargetFrameworkName", this.TargetFrameworkName);

			this.Properties.SerializeToWriter(serializer);
			this.SerializeTypeShortcuts(serializer);
			// serialize ignored warning IDs
			MessageManagerSingleton.GetInstance().SerializeIgnoredWarningIDs(serializer);
			this.SavedElementSearchQueries.SerializeToWriter(serializer);
			this.SerializeCodeGenerationCyclePreferences(serializer);
			// The element output setting containers are now part of the project element
			this.OutputSettingValues.SerializeToWriter(serializer);
			// New as of 2.5.
			this.SerializeCodeGenerationMetaDataDefaults(serializer);

			this.SerializeEntityModel(serializer);
			this.TypedLists.SerializeToWriter(serializer);
			this.TypedViews.SerializeToWriter(serializer);
			this.SPCalls.SerializeToWriter(serializer);
			this.TvfCalls.SerializeToWriter(serializer);
			this.MetaData.SerializeToWriter(serializer);
			this.MappingData.SerializeToWriter(serializer);
			this.ModelViews.SerializeToWriter(serializer);
			serializer.Writer.WriteEndElement();
		}

		/// <summary>
		/// Deserializes the project object from the reader object passed in
		/// </summary>
		/// <param name="reader">Xml reader to use for deserialization</param>
		/// <param name="additionalTypeConverterFolder">folder to load type converter DLL's from, in case the project needs it.</param>
		public void DeserializeFromReader(XmlReader reader, string additionalTypeConverterFolder)
		{
			try
			{
				this._deserializing = true;
				this.DeserializationTempData = new DeserializationTempDataContainer();

				reader.PrepareReaderForFirstRead();
				using(XmlReader innerReader = reader.GetSubtreeReader())
				{
					this.TargetFrameworkName = reader.GetOptionalAttribute("TargetFrameworkName", s => s, string.Empty);

					while(innerReader.ReadNext())
					{
						switch(innerReader.LocalName)
						{
							case "CodeGenerationCyclePreferences":
								this.DeserializeCodeGenerationCyclePreferences(innerReader);
								break;
							case "CodeGenerationMetaDataDefaults":
								this.DeserializeCodeGenerationMetaDataDefaults(innerReader);
								break;
							case "EntityModel":
								this.DeserializeEntityModel(innerReader);
								break;
							case "IgnoredWarnings":
								MessageManagerSingleton.GetInstance().DeserializeIgnoredWarnings(innerReader);
								break;
							case "MappingStores":
								this.MappingData.DeserializeFromReader(innerReader);
								break;
							case "OutputSettingValues":
								this.OutputSettingValues.DeserializeFromReader(innerReader);
								break;
							case "Properties":
								this.Properties.DeserializeFromReader(innerReader);
								if(!string.IsNullOrEmpty(additionalTypeConverterFolder))
								{
									// tell it to additional TC's are saved there.
									this.Properties.AdditionalTypeConverterFolder = additionalTypeConverterFolder;
								}
								// it's handy to do this right away.
								this.AdditionalTypeConverters.ProbeTypeConvertersAndTypeImports(this.Properties);
								break;
							case "SPCallDefinitions":
								this.SPCalls.DeserializeFromReader(innerReader, this);
								break;
							case "TvfCallDefinitions":
								this.TvfCalls.DeserializeFromReader(innerReader, this);
								break;
							case "TargetDatabases":
								this.MetaData.DeserializeFromReader(innerReader);
								break;
							case "TypedListDefinitions":
								this.TypedLists.DeserializeFromReader(innerReader, this);
								break;
							case "TypedViewDefinitions":
								this.TypedViews.DeserializeFromReader(innerReader, this);
								break;
							case "TypeShortcuts":
								this.DeserializeTypeShortcuts(innerReader);
								break;
							case "SavedSearchQueries":
								this.SavedElementSearchQueries.DeserializeFromReader(innerReader);
								break;
							case "ModelViews":
								this.ModelViews.DeserializeFromReader(innerReader, this);
								break;
						}
					}
				}
				// set the model validator
				this.EntityModel.SetModelValidator();
				// hook up empty mappingdata objects for the dependent elements and create new mapping maps for the fields, which are needed for project->element feedback.
				IEnumerable<string> driverIDs = this.GetAllDriverIDsOfDatabasesWithMetaDataInProject();
				foreach(string driverID in driverIDs)
				{
					this.MappingData.GetOrCreateMappingData(driverID);
				}
			}
			finally
			{
				this.DeserializationTempData = null;
				this._deserializing = false;
			}
		}

		#endregion

		public IEnumerable<string> GetOutputSettingValuesFilteredForTargetElementType(Func<OutputSettingValuesContainer, List<string>> defaultsRetrieverFunc,
			FrameworkSettingTargetElementType targetElementType, IEnumerable<string> ignoredValues, IEnumerable<string> elementSpecificValues)
		{
			OutputSettingValuesContainer defaultsContainer = this.GetDefaultsForTargetElementType(targetElementType);
			if(defaultsContainer == null)
			{
				return new List<string>();
			}

			return defaultsRetrieverFunc(defaultsContainer).Except(ignoredValues).Union(elementSpecificValues).Distinct();
		}


		/// <summary>
		/// Gets the defaults for target element type.
		/// </summary>
		/// <param name="targetElementType">Type of the target element.</param>
		/// <returns></returns>
		public OutputSettingValuesContainer GetDefaultsForTargetElementType(FrameworkSettingTargetElementType targetElementType)
		{
			return this._defaultsPerTargetElementType.GetValue(targetElementType);
		}

		
		/// <summary>
		/// Gets the boolean value for the setting with the name specified. If model element specific settings are active,
		/// it first looks there and otherwise falls back to the project setting.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <returns></returns>
		/// <exception cref="OutputSettingNotFoundException">Thrown if no such setting was found with the specified name.</exception>
		public bool GetRealBoolSettingValue(string settingName)
		{
			return this.OutputSettingValues.GetRealBoolSettingValue(settingName, this);
		}
		
		
		/// <summary>
		/// Gets the string value for the setting with the name specified. If model element specific settings are active,
		/// it first looks there and otherwise falls back to the project setting.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <returns></returns>
		/// <exception cref="OutputSettingNotFoundException">Thrown if no such setting was found with the specified name.</exception>
		public string GetRealStringSettingValue(string settingName)
		{
			return this.OutputSettingValues.GetRealStringSettingValue(settingName, this);
		}
		
		
		/// <summary>
		/// Gets the int value for the setting with the name specified. If model element specific settings are active,
		/// it first looks there and otherwise falls back to the project setting.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <returns></returns>
		/// <exception cref="OutputSettingNotFoundException">Thrown if no such setting was found with the specified name.</exception>
		public int GetRealIntSettingValue(string settingName)
		{
			return this.OutputSettingValues.GetRealIntSettingValue(settingName, this);
		}
		
		
		/// <summary>
		/// Gets the value for the setting with the name specified. If model element specific settings are active,
		/// it first looks there and otherwise falls back to the project setting.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <returns></returns>
		/// <exception cref="OutputSettingNotFoundException">Thrown if no such setting was found with the specified name.</exception>
		public object GetRealSettingValue(string settingName)
		{
			return this.OutputSettingValues.GetRealSettingValue(settingName, this);
		}
		
		
		/// <summary>
		/// returns a clone of the value currently set in _defaultsPerTargetElementType
		/// </summary>
		/// <param name="switchOffNotifications">if true, all notifications are switched off for the clones because they're only used on-the-fly to base other
		/// structures on.</param>
		/// <returns></returns>
		public Dictionary<FrameworkSettingTargetElementType, OutputSettingValuesContainer> GetDefaultsPerTargetElementTypeClone(bool switchOffNotifications)
		{
			Dictionary<FrameworkSettingTargetElementType, OutputSettingValuesContainer> toReturn = 
				new Dictionary<FrameworkSettingTargetElementType, OutputSettingValuesContainer>();
			OutputSettingValuesContainer c;
			foreach(KeyValuePair<FrameworkSettingTargetElementType, OutputSettingValuesContainer> keyValue in this._defaultsPerTargetElementType)
			{
				c = keyValue.Value.Clone();
				if(switchOffNotifications)
				{
					c.NotifyProjectIfValueChanges = false;
				}
				toReturn.Add(keyValue.Key, c);
			}
			return toReturn;
		}

		#endregion
	}
}
