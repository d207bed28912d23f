using System;

namespace SD.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// Definition of a named value to serialize: the name and the function producing the value as text.
	/// </summary>
	public class SerializationDefinition
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">The name of the value.</param>
		/// <param name="valueProducerFunc">The function producing the value as text.</param>
		public SerializationDefinition(string name, Func<string> valueProducerFunc)
		{
			this.Name = name;
			this.ValueProducerFunc = valueProducerFunc;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the name of the value.
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// Gets the function producing the value as text.
		/// </summary>
		public Func<string> ValueProducerFunc { get; private set; }
		#endregion
	}
}
