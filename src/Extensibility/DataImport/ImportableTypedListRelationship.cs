using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds data about a relationship between two typed list entity alias instances.
	/// </summary>
	[Serializable]
	public class ImportableTypedListRelationship
	{
		/// <summary>
		/// Gets or sets the start entity alias.
		/// </summary>
		public ImportableTypedListEntityAlias StartEntityAlias { get; set; }

		/// <summary>
		/// Gets or sets the end entity alias.
		/// </summary>
		public ImportableTypedListEntityAlias EndEntityAlias { get; set; }

		/// <summary>
		/// Gets or sets the represented relationship.
		/// </summary>
		public ImportableNormalRelationship RepresentedRelationship { get; set; }

		/// <summary>
		/// Gets or sets the hint for joins.
		/// </summary>
		public JoinHint HintForJoins { get; set; }
		
		/// <summary>
		/// Gets or sets a value indicating whether [start alias is relationship start entity].
		/// </summary>
		public bool StartAliasIsRelationshipStartEntity { get; set; }

	}
}
