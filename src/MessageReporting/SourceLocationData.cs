using System;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Data object to store the location of a 'problem' in a EldeRia Pro ormModel
	/// </summary>
	public class SourceLocationData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SourceLocationData"/> class.
		/// </summary>
		/// <param name="locationDataType">Type of the location data.</param>
		public SourceLocationData(SourceLocationDataType locationDataType)
		{
			this.LocationDataType = locationDataType;
		}

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the type of the location data.
		/// </summary>
		/// <value>The type of the location data.</value>
		public SourceLocationDataType LocationDataType { get; private set; }
		
		#endregion

	}
}
