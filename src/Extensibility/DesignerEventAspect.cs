/*
 * Holds the settings for one designer event: which event it is, whether only the first plugin
 * implementing it is called instead of all of them, and which plugin target types it applies to.
 * The class is marked Serializable, so instances can pass through .NET serialization with their
 * three properties.
 */
using System;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility
{
	#region DesignerEventAspect

	/// <summary>
	/// Class which defines what its owner object is about: which single event, if it should be called only once
	/// for all plugins implementing it, or all, and to which element types it applies. 
	/// </summary>
	[Serializable]
	public class DesignerEventAspect
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DesignerEventAspect"/> class.
		/// </summary>
		/// <param name="e">The event to apply an aspect to.</param>
		public DesignerEventAspect(DesignerEvent e)
		{
			// A new aspect starts with SinglePlugin false, so every implementing plugin is called,
			// and with TargetTypes None until the caller assigns target types.
			this.Event = e;
			this.SinglePlugin = false;
			this.TargetTypes = PluginTargetType.None;
		}


		/// <summary>
		/// Gets or sets the event which aspects it describes.
		/// </summary>
		/// <value>The event.</value>
		public DesignerEvent Event { get; set; }
		

		/// <summary>
		/// Gets or sets a value indicating whether only the first plugin implementing the event should be called. 
		/// </summary>
		/// <value><c>true</c> if single plugin; otherwise, <c>false</c>.</value>
		public bool SinglePlugin { get; set; }


		/// <summary>
		/// Gets or sets a value indicating which target types apply for the event.
		/// </summary>
		/// <value>The target types.</value>
		public PluginTargetType TargetTypes { get; set; }
	}

	#endregion
}
