using SD.EldeRia.Pro.ApplicationCore.EntityModel.TypedLists;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses
{
	/// <summary>
	/// Data object to store the location of a 'problem' in a EldeRia Pro ormModel, in this case for a TypedListDefinition instance.
	/// </summary>
	public class TypedListDefinitionSourceLocationData : SourceLocationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TypedListDefinitionSourceLocationData"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public TypedListDefinitionSourceLocationData(TypedListDefinition source)
			: base(SourceLocationDataType.TypedListDefinition)
		{
			ArgumentVerifier.CantBeNull(source, "source");
			this.Source = source;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		public TypedListDefinition Source { get; private set; }
		
		#endregion
	}
}
