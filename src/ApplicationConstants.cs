using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Contains messagesource constants for the MessageManager
	/// </summary>
	public static class MessageSourceConstants
	{
		/// <summary>Messages related to project file operations</summary>
		public static readonly string ProjectIO = "Project File I/O";

		/// <summary>Messages related to project validation</summary>
		public static readonly string ProjectValidation = "Project Validation";

		/// <summary>Messages related to project model data adjustment</summary>
		public static readonly string ProjectMetaDataAdjustment = "Project Relational Model Data Adjustment";

		/// <summary>Messages related to metadata retrieval</summary>
		public static readonly string MetaDataRetrieval = "Relational Model data Retrieval";

		/// <summary>Messages related to metadata refresh</summary>
		public static readonly string MetaDataRefresh = "Relational Model Data Refresh";

		/// <summary>Messages related to code generation</summary>
		public static readonly string SourceCodeGeneration = "Source code Generation";

		/// <summary>Messages related to Element Searching from the GUI</summary>
		public static readonly string ElementSearch = "Element Search";

		/// <summary>Messages related to importing</summary>
		public static readonly string Import = "Import of external data";

		/// <summary>Messages related to general operations</summary>
		public static readonly string GeneralOperations = "General operations";
	}


	/// <summary>
	/// Contains constant values for the application. 
	/// </summary>
	public static class ApplicationConstants
	{
		/// <summary>The designer version</summary>
		public static readonly string EldeRiaProVersion = "4.2";
		
		/// <summary>The build type: Final if it is the release version.</summary>
		public static readonly string EldeRiaProBuildType = "Final";
		
		/// <summary>The release date of this build</summary>
		public static readonly string EldeRiaProReleaseDate = "July 29th, 2015";

		/// <summary>The license filename</summary>
		public static readonly string LicenseFilename = "EldeRiaPro4*.license";

		/// <summary>The filename pattern used for finding a user's v3 Preferences file.</summary>
		public static readonly string Preferencesv3FilePattern = "Preferences3*.xml";

		/// <summary>The filename pattern used for finding a user's v3 GUIState file.</summary>
		public static readonly string GuiStatev3FilePattern = "Guistate3*.xml";

		/// <summary>The user Preferences filename</summary>
		public static readonly string PreferencesFilename = "Preferences42.xml";

		/// <summary>The user usage stats</summary>
		public static readonly string UsageStatsFileName = "UsageStats42.xml";

		/// <summary>Default taskgroup fullname</summary>
		public static readonly string DefaultGenericTaskGroupName = "BRINENOR.Tasks.Base.GenericTaskGroup";

		/// <summary>Default length to use for generic types</summary>
		public static readonly int DefaultStringTypeLength = 50;

		/// <summary>Default length to use for generic types</summary>
		public static readonly int DefaultByteArrayTypeLength = 20;

		/// <summary>Default precision to use for generic types</summary>
		public static readonly int DefaultDecimalPrecision = 18;

		/// <summary>Default scale to use for generic types</summary>
		public static readonly int DefaultDecimalScale = 0;

		/// <summary>BRINENOR's Algorithmia library has LF as its PublicKeytoken</summary>
		public static readonly byte[] PublicTokenLF = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	}
}
