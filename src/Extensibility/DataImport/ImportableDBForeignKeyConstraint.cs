using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds the information of a foreign key constraint
	/// </summary>
	[Serializable]
	public class ImportableDBForeignKeyConstraint
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableDBForeignKeyConstraint()
		{
			this.FieldPairs = new List<Pair<ImportableDBField, ImportableDBField>>();
		}

		/// <summary>
		/// Gets the key-value pairs of the key fields combined in this FK constraint. Key is the PK field, the value the FK field.
		/// </summary>
		public List<Pair<ImportableDBField, ImportableDBField>> FieldPairs { get; private set; }

		/// <summary>
		/// Gets or sets the table a foreign key constraint is applied to. The FK field is created in the AppliedToTable table.
		/// </summary>
		public ImportableDBTable AppliedToTable { get; set; }

		/// <summary>
		/// Gets or sets the name of this foreign key constraint. In some databases constraints have no names. In those cases a generated name which is unique is constructed.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the customproperties of this object
		/// </summary>
		public CustomProperties CustomProperties { get; set; }
	}
}
