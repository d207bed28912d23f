using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses
{
	/// <summary>
	/// Data object to store the location of a 'problem' in a EldeRia Pro ormModel, in this case for a RelationshipEdge instance.
	/// </summary>
	public class RelationshipSourceLocationData : SourceLocationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RelationshipSourceLocationData"/> class.
		/// </summary>
		/// <param name="source">The source.</param>
		public RelationshipSourceLocationData(EntityModel.RelationshipEdge source)
			: base(SourceLocationDataType.Relationship)
		{
			ArgumentVerifier.CantBeNull(source, "source");
			this.Source = source;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		public EntityModel.RelationshipEdge Source { get; private set; }
		
		#endregion
	}
}
