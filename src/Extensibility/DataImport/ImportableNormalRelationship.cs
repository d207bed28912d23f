using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.Core;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds directly containing relationship information. 
	/// </summary>
	[Serializable]
	public class ImportableNormalRelationship : ImportableRelationship
	{
		/// <summary>
		/// ctor
		/// </summary>
		public ImportableNormalRelationship()
		{
			this.FieldRelationships = new List<Pair<ImportableField,ImportableField>>();
			this.UpdateRuleAction = ForeignKeyRuleAction.NoAction;
			this.DeleteRuleAction = ForeignKeyRuleAction.NoAction;
		}

		/// <summary>
		/// Gets the field relationships, i.e. the fields from the entity defined by StartEntity are on the left side of the pairs and for FK/PK pairs this is the FK side, the right side of
		/// the pair holds the PK side field.
		/// </summary>
		public List<Pair<ImportableField, ImportableField>> FieldRelationships { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the start entity is optional. 
		/// </summary>
		public bool StartEntityIsOptional {  get;  set;  }

		/// <summary>
		/// Gets or sets a value indicating whether the end entity is optional. 
		/// </summary>
		public bool EndEntityIsOptional {  get;  set;  }

		/// <summary>
		/// Gets or sets a value indicating whether the start entity is on the PK/1 side. 
		/// </summary>
		public bool StartEntityIsPkSide {  get;  set;  }

		/// <summary>
		/// Gets or sets a value indicating whether this element is to be added to the meta-data model but dot create real DB schema changes. Use in cases where overlapping relationships
		/// are discovered.
		/// </summary>
		public bool ModelOnly { get; set;  }

		/// <summary>
		/// Gets or sets the update rule action.
		/// </summary>
		public ForeignKeyRuleAction UpdateRuleAction { get; set;  }

		/// <summary>
		/// Gets or sets the delete rule action.
		/// </summary>
		public ForeignKeyRuleAction DeleteRuleAction { get; set; }
	}
}
