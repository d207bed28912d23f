using System.Linq;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Change type for change Notifier.MetaDataChanged
	/// </summary>
	public enum MetaDataChangeType
	{
		/// <summary>A new piece of MetaData is added</summary>
		MetaDataAdded=0, 
		/// <summary>A piece of MetaData is removed from MetaData</summary>
		MetaDataRemoved
	};
}
