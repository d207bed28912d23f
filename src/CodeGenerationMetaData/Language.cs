using System.Collections.Generic;
using SD.Tools.BCLExtensions.CollectionsRelated;
using System.Xml;

using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData
{
	/// <summary>
	/// Class for describing a language used in the generator framework. The idea is that
	/// one task builds a language structure (say in .Net) and another task (loop) can save that
	/// structure for each language it finds, using other tasks. 
	/// The language information is stored in the .frameworkdefinition file for a given
	/// framework.
	/// </summary>
	public class Language
	{
		private readonly Dictionary<string, string> _keywords;

		/// <summary>
		/// CTor
		/// </summary>
		public Language()
		{
			_keywords = new Dictionary<string, string>();
			this.Name = string.Empty;
			this.FileExtension = string.Empty;
			this.ArrayIndexOperatorCloseChar = "]";
			this.ArrayIndexOperatorOpenChar = "[";
			this.HasArrayIndexOperatorOnIdentifier = false;
			this.LineConcatenator = string.Empty;
			this.SupportsNamespaces = true;
		}

		/// <summary>
		/// Parses the language definition node specified. It will create keywords in that language as well.
		/// </summary>
		/// <param name="languageNode"></param>
		/// <returns></returns>
		public static Language ParseLanguageDefinitionNode(XmlNode languageNode)
		{
			XmlNamespaceManager nsManager = XmlUtils.GetNamespaceManager(languageNode.OwnerDocument);
			Language toReturn = new Language();
			toReturn.Name = XmlUtils.GetAttributeValue(languageNode, "name");
			toReturn.FileExtension = XmlUtils.GetAttributeValue(languageNode, "fileExtension");
			toReturn.ArrayIndexOperatorCloseChar = XmlUtils.GetAttributeValue(languageNode, "arrayIndexOperatorCloseChar");
			toReturn.ArrayIndexOperatorOpenChar = XmlUtils.GetAttributeValue(languageNode, "arrayIndexOperatorOpenChar");
			toReturn.HasArrayIndexOperatorOnIdentifier = XmlConvert.ToBoolean(XmlUtils.GetAttributeValue(languageNode, "hasArrayIndexOperatorOnIdentifier"));
			toReturn.LineConcatenator = XmlUtils.GetAttributeValue(languageNode, "lineConcatenator");
			toReturn.SupportsNamespaces = XmlConvert.ToBoolean(XmlUtils.GetAttributeValue(languageNode, "supportsNamespaces"));
			toReturn.AttributeAssignmentOperator = XmlUtils.GetAttributeValue(languageNode, "attributeAssignmentOperator");
			if(toReturn.AttributeAssignmentOperator.Length <= 0)
			{
				toReturn.AttributeAssignmentOperator = "=";
			}
			toReturn.AttributePattern = XmlUtils.GetAttributeValue(languageNode, "attributePattern");
			if(toReturn.AttributePattern.Length <= 0)
			{
				toReturn.AttributePattern = "[{0}]";
			}
			// read keywords
			XmlNodeList keywordNodes = languageNode.SelectNodes("/sd:language/sd:keywords/*", nsManager);
			if(keywordNodes != null)
			{
				foreach(XmlNode node in keywordNodes)
				{
					string name = XmlUtils.GetAttributeValue(node, "name");
					string value = XmlUtils.GetAttributeValue(node, "value");
					if(name.Length > 0)
					{
						toReturn.Keywords[name] = value;
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the keyword value with the name specified. If the keyword isn't defined, it will
		/// return string.Empty
		/// </summary>
		/// <param name="keywordName">Name of the keyword.</param>
		/// <returns></returns>
		public string GetKeyword(string keywordName)
		{
			return _keywords.GetValue(keywordName) ?? string.Empty;
		}

		#region Class Property Definitions

		/// <summary>
		/// Gets or sets the array index expression close char.
		/// </summary>
		/// <value>The array index expression close char.</value>
		public string ArrayIndexOperatorCloseChar
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the array index expression open char.
		/// </summary>
		/// <value>The array index expression open char.</value>
		public string ArrayIndexOperatorOpenChar
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets a value indicating whether this language has array index operator on identifier.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this language has an array index operator on an identifier e.g. "a[..]"; otherwise, <c>false</c>.
		/// </value>
		public bool HasArrayIndexOperatorOnIdentifier
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the file extension.
		/// </summary>
		public string FileExtension
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the keywords of this language.
		/// </summary>
		public Dictionary<string, string> Keywords
		{
			get { return _keywords; }
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the line concatenator.
		/// </summary>
		public string LineConcatenator
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets a value indicating whether this language supports namespaces, this is
		/// to specify whether a namespace declaration for a full type reference is required or allowed.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [supports namespace declarations]; otherwise, <c>false</c>.
		/// </value>
		public bool SupportsNamespaces
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the attribute pattern for this language e.g. [{0}] in which {0} will be replaced by the actual attribute string representation. {0} is optional.
		/// </summary>
		public string AttributePattern
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the attribute default argument assignment operator, e.g. <c>= "a"</c>.
		/// </summary>
		public string AttributeAssignmentOperator
		{
			get;
			set;
		}

		#endregion
	}
}
