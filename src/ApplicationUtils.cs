using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.DBDriverCore;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// General utility methods of the application core: relationship types, xml conversions, file and assembly probing.
	/// The name builders are in ApplicationUtils.Names.cs.
	/// </summary>
	public static partial class ApplicationUtils
	{
		#region Class Member Declarations
		/// <summary>The discriminator value types, at the index of their DiscriminatorValueType value.</summary>
		private static readonly Type[] _discriminatorValueTypes = { null, typeof(long), typeof(int), typeof(short), typeof(byte), typeof(string), typeof(Guid), typeof(decimal), typeof(bool) };
		#endregion

		#region Public methods
		/// <summary>
		/// Gets the relationship type as seen from the other side of the relationship (1:n becomes m:1 and vice versa).
		/// </summary>
		public static EntityRelationshipType GetOppositeRelationshipType(this EntityRelationshipType relationshipType)
		{
			switch(relationshipType)
			{
				case EntityRelationshipType.OneToMany:
					return EntityRelationshipType.ManyToOne;
				case EntityRelationshipType.ManyToOne:
					return EntityRelationshipType.OneToMany;
				default:
					return relationshipType;
			}
		}


		/// <summary>
		/// Gets the short notation of the relationship type, e.g. 1:n.
		/// </summary>
		public static string RelationshipType2String(EntityRelationshipType relationshipType)
		{
			return RelationshipType2String(relationshipType, false);
		}


		/// <summary>
		/// Gets the short notation of the relationship type, e.g. 1:n, between parentheses if inParentheses is true.
		/// </summary>
		public static string RelationshipType2String(EntityRelationshipType relationshipType, bool inParentheses)
		{
			string toReturn;
			switch(relationshipType)
			{
				case EntityRelationshipType.OneToOne:
					toReturn = "1:1";
					break;
				case EntityRelationshipType.OneToMany:
					toReturn = "1:n";
					break;
				case EntityRelationshipType.ManyToOne:
					toReturn = "m:1";
					break;
				case EntityRelationshipType.ManyToMany:
					toReturn = "m:n";
					break;
				default:
					toReturn = "undefined";
					break;
			}
			return inParentheses ? "(" + toReturn + ")" : toReturn;
		}


		/// <summary>
		/// Converts the type of a relationship between tables (start is the fk side) into the entity relationship type from the start entity's view.
		/// </summary>
		public static EntityRelationshipType ConvertDBRelationshipTypeToEntityRelationshipType(DBRelationshipType relationshipType)
		{
			switch(relationshipType)
			{
				case DBRelationshipType.NormalFkPkRelationship:
					return EntityRelationshipType.ManyToOne;
				case DBRelationshipType.NormalFkUqPkRelationship:
					// the fk fields are unique themselves: every fk row points to another pk row
					return EntityRelationshipType.OneToOne;
				default:
					return EntityRelationshipType.Undefined;
			}
		}


		/// <summary>
		/// Determines the value of a setting which is set in the preferences and can be overruled in the project properties.
		/// </summary>
		/// <param name="preferenceValue">The value in the preferences.</param>
		/// <param name="projectValue">The value in the project properties. Default means: use the preference value.</param>
		public static bool DetermineRealValue(bool preferenceValue, TriStateBool projectValue)
		{
			switch(projectValue)
			{
				case TriStateBool.True:
					return true;
				case TriStateBool.False:
					return false;
				default:
					return preferenceValue;
			}
		}


		/// <summary>
		/// Gets the comparer used to order names, e.g. when elements are written to the project file.
		/// </summary>
		public static StringComparer GetNameOrderingComparer()
		{
			return StringComparer.OrdinalIgnoreCase;
		}


		/// <summary>
		/// Gets the name of the encoding to use in an xml declaration for the encoding type specified.
		/// </summary>
		public static string EncodingTypeToXmlEncoding(EncodingType encodingType)
		{
			return CoreUtils.EncodingTypeToTextEncoding(encodingType).WebName;
		}


		/// <summary>
		/// Converts a discriminator value into its xml attribute value.
		/// </summary>
		/// <param name="discriminatorValue">The value to convert.</param>
		/// <param name="discriminatorValueType">The DiscriminatorValueType value of the value's type, as a string.</param>
		/// <returns>the value as string, culture invariant</returns>
		public static string ConvertDiscriminatorValueToXmlElements(object discriminatorValue, out string discriminatorValueType)
		{
			int valueType = Array.IndexOf(_discriminatorValueTypes, discriminatorValue.GetType());
			if(valueType <= 0)
			{
				throw new ArgumentException(string.Format("The type '{0}' isn't a valid discriminator value type.", discriminatorValue.GetType().FullName), "discriminatorValue");
			}
			discriminatorValueType = XmlConvert.ToString(valueType);
			return Convert.ToString(discriminatorValue, CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Converts a discriminator value read from xml back into a value of the type specified.
		/// </summary>
		/// <param name="discriminatorValue">The value as read from the xml.</param>
		/// <param name="discriminatorValueType">The DiscriminatorValueType value of the value's type.</param>
		public static object ConvertXmlElementsToDiscriminatorValue(string discriminatorValue, int discriminatorValueType)
		{
			Type valueType = _discriminatorValueTypes[discriminatorValueType];
			if(valueType == typeof(Guid))
			{
				return new Guid(discriminatorValue);
			}
			return Convert.ChangeType(discriminatorValue, valueType, CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Splits a field reference from the project file, "Group:Entity:Field", into the entity's full name ("Group.Entity", or "Entity" if
		/// the group is empty) and the field name.
		/// </summary>
		public static void DetermineEntityNameAndFieldNameFromXmlName(string xmlName, out string entityName, out string fieldName)
		{
			int fieldSeparatorIndex = xmlName.LastIndexOf(':');
			fieldName = xmlName.Substring(fieldSeparatorIndex + 1);
			string entityFullNameForXml = fieldSeparatorIndex < 0 ? string.Empty : xmlName.Substring(0, fieldSeparatorIndex);
			int groupSeparatorIndex = entityFullNameForXml.IndexOf(':');
			string groupName = groupSeparatorIndex < 0 ? string.Empty : entityFullNameForXml.Substring(0, groupSeparatorIndex);
			entityName = entityFullNameForXml.Substring(groupSeparatorIndex + 1);
			if(groupName.Length > 0)
			{
				entityName = groupName + "." + entityName;
			}
		}


		/// <summary>
		/// Creates the name under which a normal relationship is referred to in the project file: its FullNameForXml, with a numeric
		/// suffix only if that name is already taken by another relationship.
		/// </summary>
		/// <param name="relationshipPerName">The relationships per name already named.</param>
		/// <param name="toName">The relationship to name.</param>
		public static string CreateUniqueNormalRelationshipName(Dictionary<string, NormalRelationshipEdge> relationshipPerName, NormalRelationshipEdge toName)
		{
			string baseName = toName.FullNameForXml;
			string toReturn = baseName;
			int counter = 1;
			while(relationshipPerName.ContainsKey(toReturn))
			{
				toReturn = baseName + "_" + counter.ToString(CultureInfo.InvariantCulture);
				counter++;
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the designer's own data folder in the user's documents folder, or an empty string if that folder doesn't exist.
		/// </summary>
		public static string GetOwnMyDocumentsLocatedDataFolder()
		{
			string toReturn = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "EldeRia Pro");
			return Directory.Exists(toReturn) ? toReturn : string.Empty;
		}


		/// <summary>
		/// Filters out the assembly files whose assembly is already loaded in the application domain from another location, e.g. copies
		/// of the designer's own assemblies. Files whose assembly was loaded from that same file (e.g. a plug-in assembly which also
		/// holds importers) are kept.
		/// </summary>
		/// <param name="assemblyFileNames">The assembly file names to filter.</param>
		public static List<string> FilterOutLoadedAssemblyFileNames(IEnumerable<string> assemblyFileNames)
		{
			var loadedLocationsPerName = new MultiValueDictionary<string, string>();
			foreach(Assembly loaded in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
			{
				loadedLocationsPerName.Add(loaded.GetName().Name.ToLowerInvariant(), string.IsNullOrEmpty(loaded.Location) ? string.Empty : MakePathKey(loaded.Location));
			}
			return assemblyFileNames.Where(f =>
				{
					var locations = loadedLocationsPerName.GetValues(Path.GetFileNameWithoutExtension(f.Replace('\\', '/')).ToLowerInvariant(), false);
					return (locations == null) || locations.Contains(MakePathKey(f));
				}).ToList();
		}


		/// <summary>
		/// Gets the files matching the search pattern in the folders specified and their subfolders. Empty or missing folders are skipped
		/// and every file is returned once.
		/// </summary>
		/// <param name="folders">The folders to search.</param>
		/// <param name="searchPattern">The search pattern, e.g. *.tasks.</param>
		public static List<string> GetFilesOfTypeFromFolders(IEnumerable<string> folders, string searchPattern)
		{
			var toReturn = new List<string>();
			var pathKeysFound = new HashSet<string>();
			foreach(string folder in folders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)))
			{
				toReturn.AddRange(Directory.GetFiles(folder, searchPattern, SearchOption.AllDirectories).Where(f => pathKeysFound.Add(MakePathKey(f))));
			}
			return toReturn;
		}


		/// <summary>
		/// Adds a definition to the store for every public type converter in the assembly which can be instantiated and which tells
		/// the type it converts to through CreateInstance.
		/// </summary>
		/// <param name="assemblyToProbe">The assembly to probe.</param>
		/// <param name="store">The store to add the definitions to, keyed by the converter's full type name.</param>
		public static void ProcessAssemblyForTypeConverters(Assembly assemblyToProbe, TypeConverterStore store)
		{
			foreach(Type converterType in assemblyToProbe.GetExportedTypes()
										.Where(t => typeof(TypeConverter).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && (t.GetConstructor(Type.EmptyTypes) != null)))
			{
				var definition = new TypeConverterDefinition()
									{
										AssemblyName = assemblyToProbe.FullName,
										TypeFullName = converterType.FullName,
										ConverterInstance = (TypeConverter)Activator.CreateInstance(converterType)
									};
				if(definition.CoreType == null)
				{
					continue;
				}
				var descriptionAttribute = (DescriptionAttribute)Attribute.GetCustomAttribute(converterType, typeof(DescriptionAttribute));
				definition.Description = descriptionAttribute == null ? string.Empty : descriptionAttribute.Description;
				var designOnlyAttribute = (DesignOnlyAttribute)Attribute.GetCustomAttribute(converterType, typeof(DesignOnlyAttribute));
				definition.DesignOnly = (designOnlyAttribute != null) && designOnlyAttribute.IsDesignOnly;
				store[definition.TypeFullName] = definition;
				MessageManagerSingleton.GetInstance().DispatchNormalMessage("TypeConverterStore", "Successfully loaded type converter '{0}' from assembly '{1}'.", false, true,
																			definition.TypeFullName, assemblyToProbe.Location);
			}
		}


		/// <summary>
		/// Adds the platform names in the supportedPlatforms element of the node to the supported platforms of the element.
		/// </summary>
		public static void ParseSupportedPlatforms(ISupportedAspectsInfo toFill, XmlNode nodeToParse, XmlNamespaceManager nsManager)
		{
			AddNamesFromNodes(toFill.SupportedPlatforms, nodeToParse, "sd:supportedPlatforms/sd:platform", nsManager);
		}


		/// <summary>
		/// Adds the template group names in the supportedTemplateGroups element of the node to the supported template groups of the element.
		/// </summary>
		public static void ParseSupportedTemplateGroups(ISupportedAspectsInfo toFill, XmlNode nodeToParse, XmlNamespaceManager nsManager)
		{
			AddNamesFromNodes(toFill.SupportedTemplateGroups, nodeToParse, "sd:supportedTemplateGroups/sd:templateGroup", nsManager);
		}


		/// <summary>
		/// Adds the framework names in the supportedFrameworks element of the node to the supported frameworks of the element.
		/// </summary>
		public static void ParseSupportedFrameworks(ISupportedAspectsInfo toFill, XmlNode nodeToParse, XmlNamespaceManager nsManager)
		{
			AddNamesFromNodes(toFill.SupportedFrameworks, nodeToParse, "sd:supportedFrameworks/sd:framework", nsManager);
		}


		/// <summary>
		/// Gets the type of the project element a framework setting target element type stands for.
		/// </summary>
		public static Type ConvertFrameworkSettingTargetElementTypeToRealType(FrameworkSettingTargetElementType elementType)
		{
			switch(elementType)
			{
				case FrameworkSettingTargetElementType.Project:
					return typeof(Project);
				case FrameworkSettingTargetElementType.Entity:
					return typeof(EntityDefinition);
				case FrameworkSettingTargetElementType.ValueType:
					return typeof(ValueTypeDefinition);
				case FrameworkSettingTargetElementType.NormalField:
				case FrameworkSettingTargetElementType.TypedViewField:
					return typeof(FieldElement);
				case FrameworkSettingTargetElementType.FieldMappedOntoRelatedField:
					return typeof(FieldMappedOntoRelatedField);
				case FrameworkSettingTargetElementType.NavigatorCollection:
				case FrameworkSettingTargetElementType.NavigatorSingleValue:
					return typeof(Navigator);
				case FrameworkSettingTargetElementType.TypedList:
					return typeof(TypedListDefinition);
				case FrameworkSettingTargetElementType.TypedListField:
					return typeof(TypedListFieldDefinition);
				case FrameworkSettingTargetElementType.TypedView:
					return typeof(TypedViewDefinition);
				case FrameworkSettingTargetElementType.SPCall:
					return typeof(SPCallDefinition);
				case FrameworkSettingTargetElementType.SPCallParameter:
					return typeof(SPCallParameterDefinition);
				case FrameworkSettingTargetElementType.TvfCall:
					return typeof(TvfCallDefinition);
				case FrameworkSettingTargetElementType.TvfCallParameter:
					return typeof(TvfCallParameterDefinition);
				default:
					return typeof(object);
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Makes a key for the path to compare paths with: the full path, lower case, with backslashes read as directory separators.
		/// </summary>
		private static string MakePathKey(string path)
		{
			return Path.GetFullPath(path.Replace('\\', '/')).ToLowerInvariant();
		}


		/// <summary>
		/// Adds the name attribute values of the nodes selected by the xpath query to the list, skipping empty and known names.
		/// </summary>
		private static void AddNamesFromNodes(List<string> toFill, XmlNode nodeToParse, string xpathQuery, XmlNamespaceManager nsManager)
		{
			foreach(XmlElement element in nodeToParse.SelectNodes(xpathQuery, nsManager).OfType<XmlElement>())
			{
				string name = element.GetAttribute("name");
				if((name.Length > 0) && !toFill.Contains(name))
				{
					toFill.Add(name);
				}
			}
		}
		#endregion
	}
}
