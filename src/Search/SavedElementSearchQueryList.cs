using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.GeneralDataStructures;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Search
{
	/// <summary>
	/// Collection of search queries
	/// </summary>
	public class SavedElementSearchQueryList : Collection<SavedElementSearchQuery>, ISerializableToXml
	{
		/// <summary>
		/// Occurs when any query is changed in the query list
		/// </summary>
		public event EventHandler QueriesChanged;

		/// <summary>
		/// Finds the matches.
		/// </summary>
		/// <param name="language">The language.</param>
		/// <param name="elementType">Type of the element.</param>
		/// <returns>search queries matching, otherwise empty enumerable.</returns>
		public IEnumerable<SavedElementSearchQuery> FindMatches(string language, SearchableElementType elementType)
		{
			return this.Where(e => e.IsMatch(string.Empty, language, elementType));
		}


		/// <summary>
		/// Finds the match.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="language">The language.</param>
		/// <param name="elementType">Type of the element.</param>
		/// <returns>search query match, or null</returns>
		public SavedElementSearchQuery FindMatch(string name, string language, SearchableElementType elementType)
		{
			return this.FirstOrDefault(e => e.IsMatch(name, language, elementType));
		}


		/// <summary>
		/// Saves the specified name and search query text into this list
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="language">The language.</param>
		/// <param name="elementType">Type of the element.</param>
		/// <param name="queryText">The query text.</param>
		/// <returns>instance of the saved query in this list</returns>
		/// <exception cref="System.ArgumentNullException">If name, queryText or language passed in are null or string.empty</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">If elementType is 0</exception>
		public SavedElementSearchQuery Save(string name, string language, SearchableElementType elementType, string queryText)
		{
			if(string.IsNullOrEmpty(name))
			{ 
				throw new ArgumentNullException("name");
			}
			if(string.IsNullOrEmpty(language))
			{
				throw new ArgumentNullException("language");
			}
			if(string.IsNullOrEmpty(queryText))
			{
				throw new ArgumentNullException("queryText");
			}
			if(elementType == SearchableElementType.None)
			{
				throw new ArgumentOutOfRangeException("elementType");
			}
			var toSave = this.FindMatch(name, language, elementType);
			if(toSave == null)
			{
				toSave = new SavedElementSearchQuery
						{
							ElementType = elementType,
							Language = language,
							Name = name
						};
				this.Add(toSave);
			}
			toSave.QueryText = queryText;
			MarkAsChanged();
			return toSave;
		}
		

		/// <summary>
		/// Serializes to the specified serializer.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			serializer.Writer.WriteStartElement("SavedSearchQueries");
			foreach(var element in this.OrderBy(e => e.ElementType).ThenBy(e => e.Language, ApplicationUtils.GetNameOrderingComparer()).ThenBy(e => e.Name, ApplicationUtils.GetNameOrderingComparer()))
			{
				element.SerializeToWriter(serializer);
			}
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Deserializes from the specified reader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void DeserializeFromReader(XmlReader reader)
		{
			using(var subTreeReader = reader.GetSubtreeReader())
			{
				while(subTreeReader.ReadNext())
				{
					switch(subTreeReader.LocalName)
					{
						case "SavedQuery":
							var toAdd = new SavedElementSearchQuery();
							toAdd.DeserializeFromReader(subTreeReader);
							this.Add(toAdd);
							break;
					}
				}
			}
		}


		/// <summary>
		/// Removes the specified item
		/// </summary>
		/// <param name="index">The index.</param>
		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			this.MarkAsChanged();
		}


		/// <summary>
		/// Marks this list as changed.
		/// </summary>
		private void MarkAsChanged()
		{
			this.QueriesChanged.RaiseEvent(this);
		}
	}
}
