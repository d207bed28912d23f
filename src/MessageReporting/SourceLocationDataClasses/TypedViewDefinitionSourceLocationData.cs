using SD.EldeRia.Pro.ApplicationCore.TypedViews;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses
{
	/// <summary>
	/// Data object to store the location of a 'problem' in a EldeRia Pro ormModel, in this case for a TypedViewDefinition instance.
	/// </summary>
	public class TypedViewDefinitionSourceLocationData : SourceLocationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TypedViewDefinitionSourceLocationData"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public TypedViewDefinitionSourceLocationData(TypedViewDefinition source)
			: base(SourceLocationDataType.TypedViewDefinition)
		{
			ArgumentVerifier.CantBeNull(source, "source");
			this.Source = source;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		public TypedViewDefinition Source { get; private set; }
		
		#endregion
	}
}
