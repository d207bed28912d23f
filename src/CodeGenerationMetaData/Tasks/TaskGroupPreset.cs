/*
 * Group-level preset that holds an ordered list of task and group presets, plus the extra
 * destination folder and root namespace to apply to the group. Elements are added, inserted and
 * removed as plain list operations, with no ownership links or change events, and ParseXml adds
 * the group-only attributes on top of the shared ones. GetContainedNames gathers the names of the
 * direct children.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	/// <summary>
	/// TaskGroupPresetElement for groups. TaskPresets and TaskGroupPresets can be nested in a TaskGroupPreset.
	/// </summary>
	public class TaskGroupPreset : TaskGroupPresetElement
	{
		#region Class Member Declarations
		private readonly List<TaskGroupPresetElement> _contents;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		public TaskGroupPreset() : base(TaskGroupElementType.TaskGroup)
		{
			_contents = new List<TaskGroupPresetElement>();
			this.AdditionalDestinationFolder = string.Empty;
			this.AdditionalRootNamespace = string.Empty;
		}


		/// <summary>
		/// Gets an enumerator instance, used for iterating over the contained task group element presets
		/// </summary>
		/// <returns>IEnumerator instance</returns>
		public IEnumerator GetEnumerator()
		{
			// A non-generic enumerator, so foreach over this preset gives object items;
			// GetContainedNames relies on the loop variable type to cast them.
			return _contents.GetEnumerator();
		}


		/// <summary>
		/// Adds the specified element to the end of the task group.
		/// </summary>
		/// <param name="elementToAdd">element to add to the end of the group</param>
		public void Add(TaskGroupPresetElement elementToAdd)
		{
			// No duplicate check here, unlike TaskGroup.Add; the same element or name can appear
			// more than once.
			_contents.Add(elementToAdd);
		}


		/// <summary>
		/// Inserts the specified element to the task group. 
		/// </summary>
		/// <param name="index">index of the position to insert the new element</param>
		/// <param name="elementToAdd">element to insert</param>
		public void Insert(int index, TaskGroupPresetElement elementToAdd)
		{
			_contents.Insert(index, elementToAdd);
		}


		/// <summary>
		/// Removes the specified element from the task group. 
		/// </summary>
		/// <param name="elementToRemove">element to remove</param>
		public void Remove(TaskGroupPresetElement elementToRemove)
		{
			_contents.Remove(elementToRemove);
		}


		/// <summary>
		/// Gets all names of the sub task elements
		/// </summary>
		/// <returns></returns>
		internal HashSet<string> GetContainedNames()
		{
			// Only direct children are included, not names inside nested group presets, and a name
			// used more than once appears once.
			var toReturn = new HashSet<string>();
			foreach(TaskGroupPresetElement taskElement in this)
			{
				toReturn.Add(taskElement.Name);
			}
			return toReturn;
		}


		/// <summary>
		/// Parses element node. Called from specialized class. This method populates the object with the values in the
		/// xml element node specified. 
		/// </summary>
		/// <param name="elementNode">The element node.</param>
		internal protected override void ParseXml(XmlNode elementNode)
		{
			// Shared attributes are read first, then the group-only ones.
			base.ParseXml(elementNode);
			// Both attributes are assigned unconditionally, so a missing attribute leaves whatever
			// GetAttributeValue returns for it and not the empty defaults set in the constructor.
			this.AdditionalDestinationFolder = XmlUtils.GetAttributeValue(elementNode, "additionalDestinationFolder");
			this.AdditionalRootNamespace = XmlUtils.GetAttributeValue(elementNode, "additionalRootNamespace");
		}


		/// <summary>
		/// Indexer
		/// </summary>
		public TaskGroupPresetElement this[int index]
		{
			// Read-only indexer; replacing an element goes through Remove and Insert.
			get { return _contents[index]; }
		}


		#region Class Member Property Definitions
		/// <summary>
		/// Gets and sets the additional root namespace
		/// </summary>
		public string AdditionalRootNamespace { get; set; }


		/// <summary>
		/// Gets and sets the additional destination folder
		/// </summary>
		public string AdditionalDestinationFolder { get; set; }
		#endregion
	}
}
