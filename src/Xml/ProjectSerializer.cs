using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;

namespace SD.EldeRia.Pro.ApplicationCore.Xml
{
	/// <summary>
	/// Helper class to serialize a project to xml
	/// </summary>
	[CLSCompliant(false)]
	public class ProjectSerializer : ISerializer	
	{
		#region Nested Enumeration Declarations
		#endregion
		

		#region Class Member Declarations
		#endregion

		

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		public ProjectSerializer() : this(null)
		{
		}


		/// <summary>
		/// CTor 
		/// </summary>
		/// <param name="writer">The writer.</param>
		public ProjectSerializer(XmlWriter writer)
		{
			this.Writer = writer;
			this.NormalRelationshipEdgePerName = new Dictionary<string, NormalRelationshipEdge>();
			this.NamePerNormalRelationshipEdge = new Dictionary<NormalRelationshipEdge, string>();
		}
		#endregion

		#region Class Properties
		/// <summary>
		/// Gets or sets the writer.
		/// </summary>
		/// <value>The writer.</value>
		public System.Xml.XmlWriter Writer { get; set; }
		
		/// <summary>
		/// Gets the normal relationship edge per name.
		/// </summary>
		/// <value>The normal relationship edge per name.</value>
		public Dictionary<string, NormalRelationshipEdge> NormalRelationshipEdgePerName { get; private set; }

		/// <summary>
		/// Gets the name per normal relationship edge.
		/// </summary>
		/// <value>The name per normal relationship edge.</value>
		public Dictionary<NormalRelationshipEdge, string> NamePerNormalRelationshipEdge { get; private set; }
		#endregion


		#region Class Function Definitions
		/// <summary>
		/// Get proper string comparer to sort names.
		/// </summary>
		/// <returns></returns>
		public StringComparer GetNameOrderingComparer()
		{
			return ApplicationUtils.GetNameOrderingComparer();
		}
		

		/// <summary>
		/// Closes the underlying writer 
		/// </summary>
		public void Close()
		{
			if(this.Writer != null)
			{
				this.Writer.Close();
			}
		}


		/// <summary>
		/// Adds the given normal relationship edge to the internal dictionaries the serializer uses when referencing a normalrelationshipedge in a multifield key.
		/// </summary>
		/// <param name="toAdd">To add.</param>
		/// <returns>The unique name added or found assigned to the normalrelationshipedge.</returns>
		public string AddNormalRelationshipEdgeToDictionaries(NormalRelationshipEdge toAdd)
		{
			string toReturn;
			if(!this.NamePerNormalRelationshipEdge.TryGetValue(toAdd, out toReturn))
			{
				toReturn = ApplicationUtils.CreateUniqueNormalRelationshipName(this.NormalRelationshipEdgePerName, toAdd);
				this.NamePerNormalRelationshipEdge.Add(toAdd, toReturn);
				this.NormalRelationshipEdgePerName.Add(toReturn, toAdd);
			}
			return toReturn;
		}
		
		
		/// <summary>
		/// Gets the name for normal relationship edge from dictionaries.
		/// </summary>
		/// <param name="relationship">The relationship.</param>
		/// <returns></returns>
		public string GetNameForNormalRelationshipEdgeFromDictionaries(NormalRelationshipEdge relationship)
		{
			string toReturn;
			if(!this.NamePerNormalRelationshipEdge.TryGetValue(relationship, out toReturn))
			{
				toReturn = this.AddNormalRelationshipEdgeToDictionaries(relationship);
			}
			return toReturn;
		}
		#endregion
	}
}
