using System;
using System.Windows.Forms;

namespace SD.EldeRia.Pro.ApplicationCore.EventArguments
{
	/// <summary>
	/// Class which encapsulates the data required by the Plugin OpenWindow event in the framework ApplicationLogic.
	/// </summary>
	public class PluginOpenWindowEventArgs : EventArgs
	{
		/// <summary>CTor</summary>
		/// <param name="formToOpen">the form to open</param>
		public PluginOpenWindowEventArgs(Form formToOpen)
		{
			this.FormToOpen = formToOpen;
		}

		/// <summary>
		/// Gets or sets the form to open
		/// </summary>
		public Form FormToOpen { get; set; }
	}
}
