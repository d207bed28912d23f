using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses
{
	/// <summary>
	/// Data object to store the location of a 'problem' in a EldeRia Pro ormModel, in this case for a EntityDefinition instance.
	/// </summary>
	public class EntityDefinitionSourceLocationData : SourceLocationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EntityDefinitionSourceLocationData"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public EntityDefinitionSourceLocationData(EntityModel.EntityDefinition source)
			: base(SourceLocationDataType.EntityDefinition)
		{
			ArgumentVerifier.CantBeNull(source, "source");
			this.Source = source;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		public EntityModel.EntityDefinition Source { get; private set; }
		
		#endregion

	}
}
