using System;
using System.Collections.Generic;

namespace SD.EldeRia.Pro.Core.Xml
{
	/// <summary>
	/// Definition of how the data of an element is set on the object being deserialized (see XmlReader.DeserializeXmlToData).
	/// </summary>
	public class DeserializationDefinition
	{
		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="memberSetFunc">Not used: the callers set values per name (target type PropertyValue).</param>
		/// <param name="targetType">How the element's data is set: PropertyValue.</param>
		public DeserializationDefinition(Action<string> memberSetFunc, SerializationDefinitionTargetType targetType)
		{
			this.MemberSetFuncPerNameValue = new Dictionary<string, Action<string>>();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the setters per value of the element's Name attribute, receiving its Value attribute (target type PropertyValue).
		/// </summary>
		public Dictionary<string, Action<string>> MemberSetFuncPerNameValue { get; set; }
		#endregion
	}
}
