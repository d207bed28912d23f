using System.Linq;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Change type for change Notifier.MappingDataChanged
	/// </summary>
	public enum MappingDataChangeType
	{
		/// <summary>A new piece of MappingData is added</summary>
		MappingDataAdded=0,
		/// <summary>A piece of MappingData is removed from MappingData</summary>
		MappingDataRemoved
	};

}
