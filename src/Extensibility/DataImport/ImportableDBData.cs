using System;
using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.DBDriverCore;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds information about the data found in the database 
	/// </summary>
	[Serializable]
	public class ImportableDBData
	{
		/// <summary>
		/// ctor
		/// </summary>
		public ImportableDBData()
		{
			this.Sequences = new HashSet<ImportableDBSequence>();
			this.Tables = new HashSet<ImportableDBTable>();
			this.StoredProcedures = new HashSet<ImportableDBStoredProcedure>();
			this.Views = new HashSet<ImportableDBView>();
			this.ForeignKeyConstraints = new List<ImportableDBForeignKeyConstraint>();
		}


		/// <summary>
		/// Determines whether this instance is empty.
		/// </summary>
		public bool IsEmpty()
		{
			return !this.Sequences.Any() && !this.Tables.Any() && !Views.Any() && !this.StoredProcedures.Any();
		}


		/// <summary>
		/// Adds the specified target to this object.
		/// </summary>
		public void Add(ImportableDBTarget target)
		{
			if(target==null)
			{
				return;
			}
			switch(target.ElementType)
			{
				case DBElementType.StoredProcedure:
					this.Add(target as ImportableDBStoredProcedure);
					break;
				case DBElementType.Table:
					this.Add(target as ImportableDBTable);
					break;
				case DBElementType.View:
					this.Add(target as ImportableDBView);
					break;
				case DBElementType.StoredProcedureResultset:
					this.Add(target as ImportableDBResultset);
					break;
			}
		}


		/// <summary>
		/// Adds the specified resultset, i.e. its owner called 
		/// </summary>
		public void Add(ImportableDBResultset resultset)
		{
			if(resultset==null)
			{
				return;
			}
			this.Add(resultset.ParentStoredProcedure);
		}


		/// <summary>
		/// Adds the specified table.
		/// </summary>
		public void Add(ImportableDBTable table)
		{
			if(table==null)
			{
				return;
			}
			this.Tables.Add(table);
		}


		/// <summary>
		/// Adds the specified view.
		/// </summary>
		public void Add(ImportableDBView view)
		{
			if(view==null)
			{
				return;
			}
			this.Views.Add(view);
		}


		/// <summary>
		/// Adds the specified stored procedure.
		/// </summary>
		public void Add(ImportableDBStoredProcedure storedProcedure)
		{
			if(storedProcedure==null)
			{
				return;
			}
			this.StoredProcedures.Add(storedProcedure);
		}


		/// <summary>
		/// Adds the specified sequence.
		/// </summary>
		public void Add(ImportableDBSequence sequence)
		{
			if(sequence==null)
			{
				return;
			}
			this.Sequences.Add(sequence);
		}


		/// <summary>
		/// Adds the specified FK constraint. 
		/// </summary>
		/// <param name="fkConstraint">The fk constraint.</param>
		public void Add(ImportableDBForeignKeyConstraint fkConstraint)
		{
			if(fkConstraint == null)
			{
				return;
			}

			this.ForeignKeyConstraints.Add(fkConstraint);
		}


		/// <summary>
		/// Gets or sets the driver ID.
		/// </summary>
		public string DriverID { get; set; }

		/// <summary>
		/// Gets the sequences
		/// </summary>
		public HashSet<ImportableDBSequence> Sequences { get; private set; }

		/// <summary>
		/// Gets the tables
		/// </summary>
		public HashSet<ImportableDBTable> Tables { get; private set; }

		/// <summary>
		/// Gets the views
		/// </summary>
		public HashSet<ImportableDBView> Views { get; private set; }

		/// <summary>
		/// Gets the stored procedures
		/// </summary>
		public HashSet<ImportableDBStoredProcedure> StoredProcedures { get; private set; }

		/// <summary>
		/// Gets the FK constraints
		/// </summary>
		public List<ImportableDBForeignKeyConstraint> ForeignKeyConstraints { get; private set; }
	}
}
