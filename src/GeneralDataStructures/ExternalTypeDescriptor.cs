using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// Encapsulates a (de)serializable description of a type of EldeRia Pro.
	/// </summary>
	public class ExternalTypeDescriptor
	{
		/// <summary>
		/// C'tor. Verifies input.
		/// </summary>
		/// <param name="typeGroup">The type of the type to describe, as an indication for search purposes. Should be one of the <see cref="ExternalTypeDescriptorIdentifiers"/>-defined IDs.</param>
		/// <param name="type">The type to describe.</param>
		/// <exception cref="ArgumentNullException">Thrown when <paramref name="type"/> is null.</exception>
		public ExternalTypeDescriptor(string typeGroup, System.Type type)
		{
			// store verified data
			ArgumentVerifier.CantBeNull(type, "type");
			this.TypeGroup = typeGroup;
			this.TypeFullName = type.FullName;
			this.AssemblyFilename = type.Assembly.Location;
		}


		/// <summary>
		/// Gets or sets the type group. This is not a stored name, just an indicator for search purposes.  
		/// </summary>
		public string TypeGroup { get; set; }
	
		/// <summary>
		/// Gets or sets the full name of the type.
		/// </summary>
		public string TypeFullName { get; set; }
		
		/// <summary>
		/// Gets or sets the file name of the assembly with the type.
		/// </summary>
		public string AssemblyFilename { get; set; }
	}
}
