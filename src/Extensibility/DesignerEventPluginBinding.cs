/*
 * Pairs a designer event with the plugin that should run when that event fires, plus an enabled
 * flag. The plugin reference cannot become null: the constructor rejects null and the BoundPlugin
 * setter ignores it. Clone makes a new binding that refers to the same event and plugin.
 */
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility
{
	/// <summary>
	/// Plugin and Event combination which signals a plugin should be executed if the event is fired.
	/// </summary>
	public class DesignerEventPluginBinding
	{
		#region Class Fields
		/// <summary>
		/// Never null after construction, which ToString depends on.
		/// </summary>
		private PluginBase _boundPlugin;
		#endregion


		#region Class Constructor
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="boundEvent">The bound event.</param>
		/// <param name="boundPlugin">The bound plugin.</param>
		/// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
		public DesignerEventPluginBinding(DesignerEvent boundEvent, PluginBase boundPlugin, bool isEnabled)
		{
			ArgumentVerifier.CantBeNull(boundPlugin, "boundPlugin");
			this.BoundEvent = boundEvent;
			_boundPlugin = boundPlugin;
			this.IsEnabled = isEnabled;
		}
		#endregion


		#region Class Member Definitions
		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public DesignerEventPluginBinding Clone()
		{
			// The new binding shares the same plugin instance, while its enabled flag and event
			// can be changed independently afterwards.
			return new DesignerEventPluginBinding(this.BoundEvent, this.BoundPlugin, this.IsEnabled);
		}


		/// <summary>
		/// Returns the plugin's name
		/// </summary>
		/// <returns></returns>
		public override string  ToString()
		{
			// Uses the plugin's own ToString, so a binding displays as its plugin.
			return _boundPlugin.ToString();
		}
		#endregion


		#region Class Property Definitions
		/// <summary>
		/// Gets or sets the bound event.
		/// </summary>
		/// <value>The bound event.</value>
		public DesignerEvent BoundEvent { get; set; }


		/// <summary>
		/// Gets or sets the plugin to bind
		/// </summary>
		/// <value>The bound plugin.</value>
		public PluginBase BoundPlugin
		{
			get { return _boundPlugin; }
			set
			{
				// A null assignment is silently ignored and the previous plugin is kept, so
				// ToString and Clone never see null.
				if(value == null)
				{
					return;
				}
				_boundPlugin = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is enabled.
		/// </summary>
		/// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
		public bool IsEnabled { get; set; }
		#endregion
	}
}
