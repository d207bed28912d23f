using System;
using System.Collections;
using System.Collections.Specialized;

namespace SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// Class which represents a log node in a logging tree of hierarchy.
	/// </summary>
	public class LogNode
	{
		#region Members
		private readonly HybridDictionary _nodes;
		private readonly long _creationTime;

		private static object _semaphore = new object();
		private static long _timeStamp = DateTime.Now.Ticks;
		#endregion

		#region Static Helper methods
		private static long GetNewTimeStamp()
		{
			long toReturn;
			lock(_semaphore)
			{
				_timeStamp++;
				toReturn = _timeStamp;
			}

			return toReturn;
		}
		#endregion

		#region Class Property Declarations
		public long CreationTimeTicks
		{
			get { return _creationTime;}
		}
		/// <summary>
		/// Gets or sets the type of the node.
		/// </summary>
		/// <value>The type of the node.</value>
		public LogNodeType NodeType { get; set; }

		/// <summary>
		/// Gets or sets the description of this LogNode.
		/// </summary>
		/// <value>The description.</value>
		public string Description { get; set; }

		/// <summary>
		/// Gets the nodes contained by this LogNode.
		/// </summary>
		/// <value>The nodes.</value>
		public HybridDictionary Nodes
		{
			get { return _nodes; }
		}
		#endregion

		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="nodeType">Type of the node.</param>
		public LogNode(string description, LogNodeType nodeType)
		{
			this.Description = description;
			this._nodes = new HybridDictionary();
			this.NodeType = nodeType;
			this._creationTime = LogNode.GetNewTimeStamp();
		}
		#endregion		
	}

	/// <summary>
	/// Comparer for comparing 2 LogNodes on their internal creationTimeStamp
	/// </summary>
	public class LogNodeCreationTimeComparer : IComparer
	{
		#region IComparer Members
		public int Compare(object x, object y)
		{
			long dtx = ((LogNode)x).CreationTimeTicks;
			long dty = ((LogNode)y).CreationTimeTicks;

			if (dtx > dty)
				return 1;
			else if (dtx < dty)
				return -1;

			return 0;
		}
		#endregion
	}
}
