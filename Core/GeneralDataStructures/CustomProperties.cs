using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.Core.GeneralDataStructures
{
	/// <summary>
	/// Name/value pairs defined by the user or read from the database for an element. Raises ContentChanged when its content changes
	/// through its indexer, MergeCustomProperties or DeserializeFromReader.
	/// </summary>
	[Serializable]
	public class CustomProperties : Dictionary<string, string>
	{
		#region Events
		/// <summary>
		/// Raised when the content of this instance has changed.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler ContentChanged;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomProperties"/> class.
		/// </summary>
		public CustomProperties()
		{
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="CustomProperties"/> class from its serialized form (importable data crosses app-domains).
		/// </summary>
		protected CustomProperties(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Gets the value of the property with the name specified, or null if there's no such property.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		public string GetValue(string name)
		{
			string toReturn;
			return this.TryGetValue(name, out toReturn) ? toReturn : null;
		}


		/// <summary>
		/// Creates a copy of this instance with the same name/value pairs.
		/// </summary>
		public CustomProperties CreateDeepCopy()
		{
			var toReturn = new CustomProperties();
			foreach(var pair in this)
			{
				toReturn.Add(pair.Key, pair.Value);
			}
			return toReturn;
		}


		/// <summary>
		/// Sets the name/value pairs specified in this instance, overwriting the values of names already present.
		/// </summary>
		/// <param name="toMerge">The name/value pairs to merge into this instance. Null (e.g. an importer which read none) merges nothing.</param>
		public void MergeCustomProperties(IEnumerable<KeyValuePair<string, string>> toMerge)
		{
			bool changed = false;
			foreach(var pair in (toMerge ?? new Dictionary<string, string>()).ToList())
			{
				changed |= this.SetValue(pair.Key, pair.Value);
			}
			if(changed)
			{
				this.ContentChanged.RaiseEvent(this);
			}
		}


		/// <summary>
		/// Determines whether the object specified is a CustomProperties instance with the same name/value pairs.
		/// </summary>
		/// <param name="obj">The object to compare with.</param>
		public override bool Equals(object obj)
		{
			var other = obj as CustomProperties;
			return (other != null) && (other.Count == this.Count) &&
					this.All(pair => other.ContainsKey(pair.Key) && (string.CompareOrdinal(other[pair.Key], pair.Value) == 0));
		}


		/// <summary>
		/// Gets the hash code, based on the number of properties.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Count;
		}


		/// <summary>
		/// Writes the name/value pairs, in the order of their names, as a CustomProperties element. Nothing is written if there are none.
		/// </summary>
		/// <param name="serializer">The serializer to write to.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			if(this.Count <= 0)
			{
				return;
			}
			serializer.Writer.WriteStartElement("CustomProperties");
			XmlUtils.SerializeNameValuePairs(serializer.Writer, this, true, true, "CustomProperty");
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Reads the name/value pairs from the CustomProperties element the reader is positioned on, as written by SerializeToWriter.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			var read = new Dictionary<string, string>();
			XmlUtils.DeserializeNameValuePairs(reader, read, true);
			this.MergeCustomProperties(read);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Sets the value of the property specified.
		/// </summary>
		/// <returns>true if the content changed</returns>
		private bool SetValue(string name, string value)
		{
			string current;
			if(this.TryGetValue(name, out current) && (string.CompareOrdinal(current, value) == 0))
			{
				return false;
			}
			base[name] = value;
			return true;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets or sets the value of the property with the name specified. Setting a different value raises ContentChanged.
		/// </summary>
		/// <param name="name">The name of the property.</param>
		public new string this[string name]
		{
			get { return base[name]; }
			set
			{
				if(this.SetValue(name, value))
				{
					this.ContentChanged.RaiseEvent(this);
				}
			}
		}
		#endregion
	}
}
