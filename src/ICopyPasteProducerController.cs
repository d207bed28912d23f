namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Importer which produces elements to copy/paste into the project.
	/// </summary>
	public interface ICopyPasteProducerController
	{
	}
}
