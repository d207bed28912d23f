using System;

namespace SD.EldeRia.Pro.Core.GeneralDataStructures
{
	/// <summary>
	/// The default value a type shortcut gives the table fields of one database type it's mapped onto.
	/// </summary>
	[Serializable]
	public class TypeShortcutDefaultValue
	{
		#region Public methods
		/// <summary>
		/// Creates a copy of this instance.
		/// </summary>
		public TypeShortcutDefaultValue Clone()
		{
			return new TypeShortcutDefaultValue() { Value = this.Value, AlsoOnPkFields = this.AlsoOnPkFields };
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the default value, as text.
		/// </summary>
		public string Value { get; set; }
		/// <summary>
		/// Gets or sets whether the default value is also set on primary key fields.
		/// </summary>
		public bool AlsoOnPkFields { get; set; }
		#endregion
	}
}
