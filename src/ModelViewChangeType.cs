namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Change type for change notifier.ModelViewChanged
	/// </summary>
	public enum ModelViewChangeType
	{ 
		/// <summary>Name property was changed</summary>
		Name = 0,
		/// <summary>Documentation property was changed</summary>
		Documentation,
		/// <summary>Layout coordinates property was changed</summary>
		LayoutCoordinates
	};
}
