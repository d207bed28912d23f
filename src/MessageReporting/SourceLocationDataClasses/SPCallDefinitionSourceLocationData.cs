using SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses
{
	/// <summary>
	/// Data object to store the location of a 'problem' in a EldeRia Pro ormModel, in this case for a SPCallDefinition instance.
	/// </summary>
	public class SPCallDefinitionSourceLocationData : SourceLocationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SPCallDefinitionSourceLocationData"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public SPCallDefinitionSourceLocationData(SPCallDefinition source)
			: base(SourceLocationDataType.SPCallDefinition)
		{
			ArgumentVerifier.CantBeNull(source, "source");
			this.Source = source;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		public SPCallDefinition Source { get; private set; }
		
		#endregion
	}
}
