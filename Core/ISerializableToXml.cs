namespace SD.EldeRia.Pro.Core
{
	/// <summary>
	/// Interface for objects which write their content as XML to a serializer.
	/// </summary>
	public interface ISerializableToXml
	{
		/// <summary>
		/// Serializes the content of this object to the writer of the serializer specified.
		/// </summary>
		/// <param name="serializer">The serializer to write the XML to.</param>
		void SerializeToWriter(ISerializer serializer);
	}
}
