namespace SD.EldeRia.Pro.Core
{
	/// <summary>
	/// The text encodings to write files with.
	/// </summary>
	public enum EncodingType
	{
		/// <summary>The default encoding of the system.</summary>
		Default,
		/// <summary>UTF-7</summary>
		UTF7,
		/// <summary>UTF-8</summary>
		UTF8,
		/// <summary>UTF-16, little endian</summary>
		Unicode,
		/// <summary>ASCII</summary>
		ASCII,
		/// <summary>UTF-16, big endian</summary>
		BigEndianUnicode
	}
}
