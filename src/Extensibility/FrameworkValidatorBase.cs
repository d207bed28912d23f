using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.Mapping;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using Algo=SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Validator helper class with all different checks that can be done on a project. Used by framework drivers to 
	/// validate the project against their requirements. The frameworks can call methods from here, or implement their
	/// own checks, or not use this class at all. 
	/// </summary>
	public abstract class FrameworkValidatorBase
	{
		/// <summary>
		/// Validates the passed in project. All 'includes' are flattened, so you'll see only one project. 
		/// Also included datamodels are in the project as are included other projects and their datamodels. 
		/// The project instance passed in isn't a temporary clone: it's the actual instance. 
		/// </summary>
		/// <param name="toValidate">The project to validate.</param>
		/// <returns>true if the project is valid for usage for a particular framework, otherwise false.</returns>
		public abstract bool Validate(SD.EldeRia.Pro.ApplicationCore.ProjectClasses.Project toValidate);
	

		/// <summary>
		/// Reports entities without identifying fields as correctable message. This means that
		/// every entity which doesn't have an identifying field and does have an action combination which target framework doesn't allow,
		/// in other words, on the mapping is a mapped element and the allowed action combinations is something else than Retrieve or CreateRetrieve, is<br/>
		/// - reported as error if error == true<br/>
		/// - reported as warning if error == false<br/>
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <param name="error">if true, report as error, otherwise report as warning</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected bool ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(Project toValidate, bool error)
		{
			return ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(toValidate, error, new HashSet<ActionCombinationType> { ActionCombinationType.CreateRetrieve, ActionCombinationType.Retrieve });
		}
		
		
		/// <summary>
		/// Reports entities without identifying fields as correctable message. This means that
		/// every entity which doesn't have an identifying field and does have an action combination which target framework doesn't allow,
		/// in other words, on the mapping is a mapped element and the allowed action combinations isn't in combinationsToAllow,
		/// is<br/>
		/// - reported as error if error == true<br/>
		/// - reported as warning if error == false<br/>
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <param name="error">if true, report as error, otherwise report as warning</param>
		/// <param name="combinationsToAllow">the action combinations which are allowed for an entity without identifying fields. Entities without identifying fields which have another action combination are reported. </param>
		/// <returns>
		/// true if no error was found and error == true, false otherwise
		/// </returns>
		protected virtual bool ReportEntitiesWithoutIdentifyingFieldsAsCorrectableMessage(Project toValidate, bool error, HashSet<ActionCombinationType> combinationsToAllow)
		{
			var toReturn = true;
			var driversInProject = toValidate.GetAllDriverIDsOfDatabasesWithMetaDataInProject().ToList();
			foreach(var entityWithoutIdentifyingFields in toValidate.EntityModel.Vertices.Where(e=>!e.IdentifyingFields.Any()))
			{
				foreach(var driverID in driversInProject)
				{
					var mapping = toValidate.GetGroupableModelElementMapping(entityWithoutIdentifyingFields, driverID, false);
					if((mapping.MappedTarget.ElementType == ProjectElementMapTargetElementType.Table) &&  (!(combinationsToAllow.Contains(mapping.ActionCombination))))
					{
						// report warning, as error. 
						if(error)
						{
							toReturn = false;
						}
						var dbDescription = GetDbDescriptionForDriverID(driverID);

						var messageToReport = this.CreateCorrectableMessage(error, "DZ0016", true,
							"The entity '{0}' has on its mapping for database '{1}' to target {2} '{3}' the actions '{4}' as allowed actions, however these require that " +
							"the entity has at least one identifying field defined though currently has no field(s) set as identifying field(s). This isn't supported by the target framework.",
							entityWithoutIdentifyingFields.FullName, dbDescription, mapping.MappedTarget.ElementType.ToString().ToLowerInvariant(), mapping.MappedTarget.FullNameWithCatalog,
							mapping.ActionCombination.ToString()).AddCorrection(
							string.Format("Open entity '{0}' and define at least one field as its identifying field", entityWithoutIdentifyingFields.FullName),
							1,
							() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityWithoutIdentifyingFields.CreateSourceLocationDataObject()));
						this.DispatchCorrectableMessage(messageToReport);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Report ValueTypeDefinition type field usage as correctable messages. 
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <param name="error">if true, report as error, otherwise report as warning</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected virtual bool ReportValueTypeUsageAsCorrectableMessage(Project toValidate, bool error)
		{
			var toReturn = true;
			foreach(var entity in toValidate.EntityModel.Vertices)
			{
				foreach(var field in entity.Fields.Where(f => ((f.FieldType!=null) && f.FieldType.KindOfType == FieldTypeKind.ValueTypeDefinition)))
				{
					// type is a value type. 
					if(error)
					{
						toReturn = false;
					}
					var messageToReport = this.CreateCorrectableMessage(error, "DZ0017", true,
						"The field '{0}' in entity '{1}' has its field type a ValueTypeDefinition. This isn't supported by the target framework", field.Name, entity.FullName).AddCorrection(
						string.Format("Open entity '{0}' and refactor field '{1}' to local fields", entity.FullName, field.Name),
						1,
						() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entity.CreateSourceLocationDataObject()));
					this.DispatchCorrectableMessage(messageToReport);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Report possibly non-optional fields which are defined in split-off entities to the UI as correctable messages. These fields will lead
		/// to problems in code generation, because a field isn't marked as optional while it is generated in a
		/// constructor of the entity which doesn't have to be called, i.e. it is impossible to get an instance of
		/// this entity without it.
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <param name="error">if true, report as error, otherwise report as warning</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected virtual bool ReportNonOptionalFieldsInSplitOffEntitiesAsCorrectableMessage(Project toValidate, bool error)
		{
			var toReturn = true;
			foreach(var driverID in toValidate.GetAllDriverIDsOfDatabasesWithMetaDataInProject())
			{
				// find all split-off entity hierarchies. 
				var splitOffRootEntities = toValidate.GetAllSplitOffEntities(driverID);
				var dbDescription = GetDbDescriptionForDriverID(driverID);
				foreach(var splitOffRootEntity in splitOffRootEntities)
				{
					var baseEntityMapping = toValidate.GetGroupableModelElementMapping(splitOffRootEntity.Key, driverID);
					var fieldsInBaseHierarchy = baseEntityMapping.GetAllMappedFieldTargets();

					foreach(var splitOffEntity in splitOffRootEntity.Value)
					{
						var splitOffMapping = toValidate.GetGroupableModelElementMapping(splitOffEntity, driverID);

						// find field mappings of fields which are in the split-off entity, but not inherited from the root. 
						var fieldMappingsInSplitOffEntity = splitOffMapping.GetAllMappedFieldTargets().Except(fieldsInBaseHierarchy);
						foreach(var mappableField in splitOffMapping.GetAllMappedFieldsForGivenTargets(fieldMappingsInSplitOffEntity))
						{
							// check if field isn't optional
							if(!mappableField.IsOptional)
							{
								toReturn = false;
								var involvedEntity = splitOffEntity;
								var warning = this.CreateCorrectableMessage(error, "DZ0022", true, 
									("For the database with driver '{0}', the field '{1}' in entity '{2}' isn't marked as optional, while its containing entity is a split-off entity " +
									"of entity '{3}' which doesn't have this field mapped. Split-off entities with non-optional non-identifying fields aren't supported by the target " +
									"framework: all non-identifying fields in the split-off entity have to be optional.").AsFormatted(dbDescription, mappableField.PathAsString, involvedEntity.FullName, splitOffRootEntity.Key.FullName)).
									AddCorrection(
									"Open entity '{0}' in its editor and manually mark the field as Optional or otherwise correct the error.".AsFormatted(involvedEntity.FullName),
									1,
									() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(involvedEntity.CreateSourceLocationDataObject()));
								this.DispatchCorrectableMessage(warning);
							}
						}
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Report discriminator fields which are part of PK to the UI as correctable messages. 
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <param name="error">if true, report as error, otherwise report as warning</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected virtual bool ReportDiscriminatorFieldsInPkAsCorrectableMessage(Project toValidate, bool error)
		{
			var toReturn = true;
			foreach(var entityWithDescrField in toValidate.EntityModel.Vertices.Where(
				e => ((e.DiscriminatorField != null) && (e.InheritanceType == InheritanceHierarchyType.TargetPerEntityHierarchy) && e.DiscriminatorField.IsPartOfIdentifyingFields)))
			{
				toReturn = false;
				var entityDefinitionForClosure = entityWithDescrField;
				var errorMessage = this.CreateCorrectableMessage(error, "DZ0018", true, 
					"The entity '{0}' has as discriminator field '{1}' however that field is also part of the identifying fields, which isn't supported by the target framework",
					entityDefinitionForClosure.FullName, entityDefinitionForClosure.DiscriminatorField.Name).AddCorrection(
							string.Format("Open entity '{0}' and specify another field as discriminator field or alter the identifying fields", entityDefinitionForClosure.FullName),
							1,
							() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityDefinitionForClosure.CreateSourceLocationDataObject()));
				this.DispatchCorrectableMessage(errorMessage);
			}
			return toReturn;
		}


		/// <summary>
		/// Report the multiple inheritance types per hierarchy as correctable messages. 
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <param name="error">if true, report as error, otherwise report as warning</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected virtual bool ReportMultipleInheritanceTypesPerHierarchyAsCorrectableMessage(Project toValidate, bool error)
		{
			var toReturn = true;
			// create inheritance hierarchies, if any is present.
			var hierarchyFinder = new InheritanceHierarchiesFinder(toValidate.InheritanceHierarchies);
			hierarchyFinder.FindHierarchies();

			foreach(EntityDefinition hierarchyRoot in hierarchyFinder.HierarchyRoots)
			{
				var hierarchyView = hierarchyFinder.HierarchyPerEntity.GetValue(hierarchyRoot);
				if(hierarchyView != null)
				{
					// check all entities in the hierarchy. They should all have the same inheritance hierarchy type. 
					var hierarchyRootForClosure = hierarchyRoot;
					foreach(EntityDefinition wrongEntity in hierarchyView.Vertices.Where(v => v.InheritanceType != hierarchyRootForClosure.InheritanceType))
					{
						// type mismatch. 
						if(error)
						{
							toReturn = false;
						}
						var wrongEntityForClosure = wrongEntity;
						var messageToReport = this.CreateCorrectableMessage(error, "DZ0019", true,
							"The entity '{0}' has as inheritance hierarchy type '{1}', which is different than the inheritance hierarchy type '{2}' of the inheritance hierarchy root. " +
							"This isn't supported by the target framework",
							wrongEntity.FullName, wrongEntity.InheritanceType.ToString(), hierarchyRoot.InheritanceType.ToString(), hierarchyRoot.FullName).AddCorrection(
							string.Format("Open entity '{0}' and give it the inheritance hierarchy type '{1}', the same as the root", wrongEntity.FullName, hierarchyRoot.InheritanceType),
							1,
							() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(wrongEntityForClosure.CreateSourceLocationDataObject()));
						this.DispatchCorrectableMessage(messageToReport);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Reports subelement name conflicts as correctable messages. For instance, an entity with a field of the same name as the entity.
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <param name="error">if true, report as error, otherwise report as warning</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected virtual bool ReportSubElementNameConflictsAsCorrectableMessages(Project toValidate, bool error)
		{
			var toReturn = true;

			// relationships first.
			foreach(var relationship in toValidate.EntityModel.Edges)
			{
				toReturn &= this.ReportNavigatorNameEqualToEntityAsCorrectableMessage(relationship.EndEntityNavigator, relationship.EndVertex, relationship, error);
				toReturn &= this.ReportNavigatorNameEqualToEntityAsCorrectableMessage(relationship.StartEntityNavigator, relationship.StartVertex, relationship, error);
			}

			// entities next:
			foreach(var entity in toValidate.EntityModel.Vertices)
			{
				foreach(var field in entity.GetAllFieldsInElement(false, true))
				{
					toReturn &= this.ReportSubElementNameEqualToContainingElementNameAsCorrectableMessage(field.Name, entity, error);
				}
			}

			// value types:
			foreach(var valueType in toValidate.ValueTypes)
			{
				foreach(var field in valueType.GetAllFieldsInElement(false, true))
				{
					toReturn &= this.ReportSubElementNameEqualToContainingElementNameAsCorrectableMessage(field.Name, valueType, error);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Reports TVF calls in project as correctable messages. 
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <param name="error">if true, report as error, otherwise report as warning.</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected virtual bool ReportTvfCallsAsCorrectableMessages(Project toValidate, bool error)
		{
			var toReturn = true;
			if(toValidate.TvfCalls.Count > 0)
			{
				// error. 
				toReturn = false;
				foreach(var tvfCall in toValidate.TvfCalls)
				{
					var tvfCallForClosure = tvfCall;
					var errorMessage = this.CreateCorrectableMessage(error, "DZ0020", true,
						"The target framework chosen doesn't support Table Valued Function calls. The Table Valued Function '{0}' therefore has to be removed from the project.", 
						tvfCall.FullName).AddCorrection(
							string.Format("Remove table valued function call '{0}' from the project", tvfCall.FullName),
							1,
							() =>
							{
								toValidate.RemoveTvfCallDefinition(tvfCallForClosure);
								return true;
							});
					this.DispatchCorrectableMessage(errorMessage);
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Reports if a non-system sequence (= table field sequences) is used as a correctable message.
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected virtual bool ReportNonSystemSequenceUsageAsCorrectableMessage(Project toValidate, string driverID)
		{
			var toReturn = true;
			var dbDescription = GetDbDescriptionForDriverID(driverID);
			// all entities with a mapping for the driverID
			foreach(var entity in toValidate.EntityModel.Vertices)
			{
				foreach(var mapping in toValidate.GetAllMappingsForGroupableModelElement(entity).Where(gm=>gm.DriverID == driverID))
				{
					foreach(var fieldMapping in mapping.FieldMappings.Where(x=>(x.SequenceToUse!=null) && x.SequenceToUse.ContainingSchema!=null))
					{
						toReturn = false;
						var entityForClosure = entity;
						var warning = this.CreateCorrectableMessage(true, string.Empty, true,
							"The entity '{0}' has a non-system sequence defined on the mapping for field '{1}'. Non-system sequences are " +
							"not supported by the chosen target framework for database '{2}'", entityForClosure.FullName, fieldMapping.MappedFieldName, dbDescription).AddCorrection(
							"Open the entity '{0}' in its editor and set the sequence to a system sequence, if possible.".AsFormatted(entityForClosure.FullName),
							1,
							() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityForClosure.CreateSourceLocationDataObject()));
						this.DispatchCorrectableMessage(warning);
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Reports binary Pk fields as correctable message.
		/// </summary>
		/// <param name="toValidate">To validate.</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected virtual bool ReportBinaryPkFieldsAsCorrectableMessage(Project toValidate)
		{
			var toReturn = true;
			foreach(var entityWithByteArrayPkField in toValidate.EntityModel.Vertices.Where(
				e => e.IdentifyingFields.Any(f => ((f.FieldType.KindOfType == FieldTypeKind.DotNetType) && (f.FieldType.RepresentedType == typeof(byte[]))))))
			{
				toReturn = false;
				var entityForClosure = entityWithByteArrayPkField;
				var errorMessage = this.CreateCorrectableMessage(true, string.Empty, true,
					"The entity '{0}' has at least one field in the identifying field set which is of type byte[]. The chosen target framework doesn't support " +
					"identifying fields of type byte[]", entityForClosure.FullName).AddCorrection(
							"Open the entity '{0}' in its editor and make sure the identifying fields aren't of type byte[]".AsFormatted(entityForClosure.FullName),
							1,
							() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(entityForClosure.CreateSourceLocationDataObject()));
				this.DispatchCorrectableMessage(errorMessage);
			}
			return toReturn;
		}


		/// <summary>
		/// Reports the navigator name, named the same as an entity, as correctable message.
		/// </summary>
		/// <param name="navigator">The navigator.</param>
		/// <param name="entity">The entity.</param>
		/// <param name="relationship">The relationship the navigator belongs to.</param>
		/// <param name="error">if true, report as error, otherwise report as warning.</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected virtual bool ReportNavigatorNameEqualToEntityAsCorrectableMessage(string navigator, EntityDefinition entity, RelationshipEdge relationship, bool error)
		{
			var toReturn = true;
			if(string.IsNullOrEmpty(navigator) || entity==null)
			{
				// this was an intrinsic related relation, nothing to check. 
				return true;
			}
			if(navigator.ToLowerInvariant() == entity.Name.ToLowerInvariant())
			{
				// error. 
				toReturn = !error;
				var messageToReport = this.CreateCorrectableMessage(error, string.Empty, true, 
					"The entity '{0}' contains navigator '{1}' for relationship '{2}', however the navigator has the same name as the entity, something which isn't supported by the target framework.", 
					entity.FullName, navigator, relationship.FullDescription).AddCorrection(
					"Open the relationship '{0}' in its editor and change the navigator '{1}' into something else.".AsFormatted(relationship.FullDescription, navigator),
					1,
					() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(new RelationshipSourceLocationData(relationship)));
				this.DispatchCorrectableMessage(messageToReport);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Reports the name of a field which has the same name as the containing entity or valuetype. 
		/// </summary>
		/// <param name="subElementName">Name of the sub element.</param>
		/// <param name="containingElement">The containing element.</param>
		/// <param name="error">if true, report as error, otherwise report as warning.</param>
		/// <returns>true if no error was found and error == true, false otherwise</returns>
		protected virtual bool ReportSubElementNameEqualToContainingElementNameAsCorrectableMessage(string subElementName, GroupableModelElement containingElement, bool error)
		{
			bool toReturn = true;
			if(string.IsNullOrEmpty(subElementName) || containingElement==null)
			{
				return true;
			}
			if(subElementName.ToLowerInvariant() == containingElement.Name.ToLowerInvariant())
			{
				// error. 
				toReturn = !error;
				var messageToReport = this.CreateCorrectableMessage(error, "DZ0021", true,
					"The {0} '{1}' contains field '{2}', however the field has the same name as the {0}, something which isn't supported by the target framework.",
					containingElement.GetElementNameForErrorReporting(), containingElement.FullName, subElementName).AddCorrection(
					"Open the {0} '{1}' in its editor and change the name of field '{2}' into something else.".AsFormatted(containingElement.GetElementNameForErrorReporting(), containingElement.FullName, subElementName),
					1,
					() => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(containingElement.CreateSourceLocationDataObject()));
				this.DispatchCorrectableMessage(messageToReport);
			}
			return toReturn;
		}



		/// <summary>
		/// Gets the name for the database which has the driver which is passed in. 
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <returns>The IDatabaseDriver Name for the driver with the passed in driverID or the driverID itself if no driver could be found</returns>
		protected string GetDbDescriptionForDriverID(string driverID)
		{
			return this.GetDbDescriptionForDriverID(driverID, NameTypeToReturn.ConfigName);
		}
		
		
		/// <summary>
		/// Gets the name for the database which has the driver which is passed in. 
		/// </summary>
		/// <param name="driverID">The driver ID.</param>
		/// <param name="nameToReturn">Name of the type to return.</param>
		/// <returns>The IDatabaseDriver Name for the driver with the passed in driverID or the driverID itself if no driver could be found</returns>
		protected string GetDbDescriptionForDriverID(string driverID, NameTypeToReturn nameToReturn)
		{
			var driverConfiguration = CoreStateSingleton.GetInstance().GetDriverConfigurationFromCache(driverID);
			string dbDescription = driverID;
			if(driverConfiguration != null)
			{
				switch(nameToReturn)
				{
					case NameTypeToReturn.ConfigName:
						dbDescription = driverConfiguration.Name;
						break;
					case NameTypeToReturn.DatabaseName:
						dbDescription = driverConfiguration.DatabaseName;
						break;
					case NameTypeToReturn.DatabaseShortName:
						dbDescription = driverConfiguration.DatabaseShortName;
						break;
					default:
						dbDescription = driverConfiguration.Name;
						break;
				}
			}
			return dbDescription;
		}
		
		
		/// <summary>
		/// Dispatches the passed in string as a textual message to the message manager. 
		/// </summary>
		/// <param name="warningID">message warning ID. Should be a warning ID if error is false.
		///		might be empty string. Message source used: MessageSourceConstants.ProjectValidation (MessageSourceConstants).
		///		If error==true, creates a errorMessage.</param>
		/// <param name="error">if true, warning is reported more explicitly for Diagnostics view.</param>
		/// <param name="messageText">Text detailing the warning</param>
		/// <param name="messageTextArgs">Argument for text, similar to string.format</param>
		protected void CreateAndDispatchCorrectableMessage(bool error, string warningID, string messageText, params string[] messageTextArgs)
		{
			MessageManagerSingleton.GetInstance().DispatchMessage(this.CreateCorrectableMessage(error, warningID, false, messageText, messageTextArgs));
		}
		

		/// <summary>
		/// Creates a correctable message.
		/// </summary>
		/// <param name="error">if true, warning is reported more explicitly for Diagnostics view.</param>
		/// <param name="warningID">message warning ID. Should be a warning ID if error is false.
		///		might be empty string. Message source used: MessageSourceConstants.ProjectValidation (MessageSourceConstants).
		///		If error==true, creates a errorMessage.</param>
		/// <param name="correctionsAreChoices">if true, the corrections set will be worked like a choice list: only one
		/// of the choices should be picked. In this case the message will not use the Content property to get the
		/// description of the sender, but will use a fixed description 'pick one of the following'.</param>
		/// <param name="messageText">Text detailing the warning</param>
		/// <param name="messageTextArgs">Argument for text, similar to string.format</param>
		/// <returns></returns>
		protected CorrectableMessage CreateCorrectableMessage(bool error, string warningID, bool correctionsAreChoices, string messageText, params string[] messageTextArgs)
		{
			if(error)
			{
				return new ErrorMessage(MessageSourceConstants.ProjectValidation, correctionsAreChoices, messageText, messageTextArgs);
			}
			return new WarningMessage(MessageSourceConstants.ProjectValidation, warningID, correctionsAreChoices, messageText, messageTextArgs);
		}


		/// <summary>
		/// Dispatches the passed in string as a normal message to the message manager. 
		/// </summary>
		/// <param name="messageText">Text detailing the warning</param>
		/// <param name="messageTextArgs">Argument for text, similar to string.format</param>
		protected void CreateAndDispatchNormalMessage(string messageText, params string[] messageTextArgs)
		{
			MessageManagerSingleton.GetInstance().DispatchNormalMessage(MessageSourceConstants.ProjectValidation, messageText, messageTextArgs);
		}
		
		
		/// <summary>
		/// Dispatches the specified CorrectableMessage.
		/// </summary>
		/// <param name="toDispatch">To dispatch.</param>
		protected void DispatchCorrectableMessage(CorrectableMessage toDispatch)
		{
			if(toDispatch == null)
			{
				return;
			}
			MessageManagerSingleton.GetInstance().DispatchMessage(toDispatch);
		}
		
		#region Class Member Declarations
		/// <summary>
		/// Name type to return in the GetDbDescription(driverID, NameTypeToReturn) method. 
		/// </summary>
		protected enum NameTypeToReturn
		{
			/// <summary>
			/// The ConfigName of the driver. 
			/// </summary>
			ConfigName,

			/// <summary>
			/// The DatabaseName of the driver. 
			/// </summary>
			DatabaseName,
			
			/// <summary>
			/// The DatabaseShortName of the driver. 
			/// </summary>
			DatabaseShortName
		}
		#endregion
	}
}
