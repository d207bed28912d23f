using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.ContextSensitiveActions
{
	/// <summary>
	/// class for an action which is available for the user to do in a certain context
	/// </summary>
	public class AvailableAction
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">Name of the action, used to identify the action.</param>
		/// <param name="description">Description of the action, a longer description which can be optionally used somehwere.</param>
		/// <param name="toExecute">Actual code to execute when this action is executed.</param>
		public AvailableAction(string name, string description, System.Action toExecute) : this(name, description, toExecute, string.Empty)
		{
		}
		

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="name">Name of the action, used to identify the action.</param>
		/// <param name="description">Description of the action, a longer description which can be optionally used somehwere.</param>
		/// <param name="toExecute">Actual code to execute when this action is executed.</param>
		/// <param name="moreInformationURL">The more information URL to use to link to more information about this action</param>
		public AvailableAction(string name, string description, System.Action toExecute, string moreInformationURL)
		{
			ArgumentVerifier.CantBeNull(toExecute, "toExecute");
			ArgumentVerifier.ShouldBeTrue(s => !string.IsNullOrEmpty(s), name, "Name can't be empty");
			ArgumentVerifier.ShouldBeTrue(s=>!string.IsNullOrEmpty(s), description, "Description can't be empty");

			this.Name = name;
			this.Description = description;
			this.ToExecute = toExecute;
			this.MoreInformationURL = moreInformationURL ?? string.Empty;
		}


		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets to execute.
		/// </summary>
		/// <value>To execute.</value>
		public System.Action ToExecute
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the more information URL.
		/// </summary>
		public string MoreInformationURL
		{
			get;
			set;
		}


		/// <summary>
		/// Gets the more information text.
		/// </summary>
		public string MoreInformationText
		{
			get
			{
				if(!string.IsNullOrEmpty(this.MoreInformationURL))
				{
					return "View";
				}
				return string.Empty;
			}
		}
	}

}
