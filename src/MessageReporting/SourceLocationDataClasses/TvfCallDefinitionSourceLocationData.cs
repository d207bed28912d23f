using SD.EldeRia.Pro.ApplicationCore.TvfCalls;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses
{
	/// <summary>
	/// Data object to store the location of a 'problem' in a EldeRia Pro ormModel, in this case for a TvfCallDefinition instance.
	/// </summary>
	public class TvfCallDefinitionSourceLocationData : SourceLocationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TvfCallDefinitionSourceLocationData"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public TvfCallDefinitionSourceLocationData(TvfCallDefinition source)
			: base(SourceLocationDataType.TvfCallDefinition)
		{
			ArgumentVerifier.CantBeNull(source, "source");
			this.Source = source;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		public TvfCallDefinition Source { get; private set; }
		
		#endregion
	}
}
