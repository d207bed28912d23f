using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.Core.GeneralDataStructures;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility.DataImport
{
	/// <summary>
	/// Element which holds data about a type shortcut
	/// </summary>
	[Serializable]
	public class ImportableTypeShortcut
	{
		/// <summary>
		/// Ctor
		/// </summary>
		public ImportableTypeShortcut(TypeShortcut toImport)
		{
			ArgumentVerifier.CantBeNull(toImport, "toImport");
			this.Shortcut = toImport.Shortcut;
			this.RepresentedType = toImport.RepresentedType;
			this.DefaultLength = toImport.DefaultLength;
			this.DefaultPrecision = toImport.DefaultPrecision;
			this.DefaultScale = toImport.DefaultScale;
			this.IsSystemTypeShortcut = toImport.IsSystemTypeShortcut;
			this.DefaultValuesPerDriverID = new Dictionary<string, TypeShortcutDefaultValue>(toImport.DefaultValuesPerDriverID);
		}

		/// <summary>
		/// Converts this instance back into a type shortcut.
		/// </summary>
		/// <returns></returns>
		public TypeShortcut ToTypeShortcut()
		{
			TypeShortcut toReturn = new TypeShortcut(this.Shortcut, this.RepresentedType, this.IsSystemTypeShortcut);
			toReturn.ID = this.ID;
			toReturn.DefaultLength = this.DefaultLength;
			toReturn.DefaultPrecision = this.DefaultPrecision;
			toReturn.DefaultScale = this.DefaultScale;
			foreach(var defaultValue in this.DefaultValuesPerDriverID)
			{
				toReturn.DefaultValuesPerDriverID.Add(defaultValue.Key, defaultValue.Value);
			}
			return toReturn;
		}


		/// <summary>
		/// Gets or sets the ID. Used when type shortcuts are to be updated, only.
		/// </summary>
		public Guid ID { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is system type shortcut.
		/// </summary>
		public bool IsSystemTypeShortcut { get; set; }

		/// <summary>
		/// Gets or sets the shortcut.
		/// </summary>
		public string Shortcut { get; set; }

		/// <summary>
		/// Gets or sets the type of the represented.
		/// </summary>
		public Type RepresentedType { get; set; }
		
		/// <summary>
		/// Gets or sets the length of the default.
		/// </summary>
		public int DefaultLength { get; set; }

		/// <summary>
		/// Gets or sets the precision of the default.
		/// </summary>
		public int DefaultPrecision { get; set; }

		/// <summary>
		/// Gets or sets the scale of the default.
		/// </summary>
		public int DefaultScale { get; set; }

		/// <summary>
		/// Gets or sets the type shortcut default values per driver ID.
		/// </summary>
		public Dictionary<string, TypeShortcutDefaultValue> DefaultValuesPerDriverID;
	}
}
