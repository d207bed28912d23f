using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses
{
	/// <summary>
	/// Data object to store the location of a 'problem' in a EldeRia Pro ormModel, in this case for a ValueTypeDefinition instance.
	/// </summary>
	public class ValueTypeDefinitionSourceLocationData : SourceLocationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ValueTypeDefinitionSourceLocationData"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public ValueTypeDefinitionSourceLocationData(EntityModel.ValueTypeDefinition source)
			: base(SourceLocationDataType.ValueTypeDefinition)
		{
			ArgumentVerifier.CantBeNull(source, "source");
			this.Source = source;
		}
		
		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		public EntityModel.ValueTypeDefinition Source { get; private set; }
	
		#endregion
	}
}
