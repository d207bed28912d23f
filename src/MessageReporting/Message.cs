/*
 * Holds the data every message shares: its kind, its text, its textual source and the local time
 * it was created, all fixed at construction. The text is formatted once in the constructor, so
 * later reads of MessageText cost nothing, and derived types can only decorate it through the
 * virtual getter. Property change notification is available to derived types for bindable state.
 * The internal Handled event lets the owning list learn that a message has been dealt with.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using SD.Tools.BCLExtensions.SystemRelated;


namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Base class for all message classes. Defines the generic properties of a message.
	/// </summary>
	public abstract class Message : INotifyPropertyChanged
	{
		#region Class Member Declarations
		private string _messageText;
		#endregion


		#region Events
		/// <summary>Occurs when a Property Value is Changed</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>Event which is raised when the message has been handled</summary>
		internal event EventHandler Handled;
		#endregion


		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="typeOfMessage">Type of message.</param>
		/// <param name="source">Source (textual) of the message</param>
		/// <param name="messageText">Message text, optionally with format markers for messageTextArgs</param>
		/// <param name="messageTextArgs">optional args to use inside the messageText</param>
		/// <remarks>messageText will be formatted using messageTextArgs, if they're available.</remarks>
		protected Message(MessageType typeOfMessage, string source, string messageText, params object[] messageTextArgs)
		{
			TypeOfMessage = typeOfMessage;
			// Formatting only runs when arguments are given, so text with literal braces and no
			// arguments stays as it is. For example, "Use {0}" with no args keeps the "{0}", while
			// with the arg "X" it becomes "Use X". The args array must not be null, since its
			// Length is read.
			_messageText = messageTextArgs.Length>0 ? String.Format(messageText, messageTextArgs) : messageText;
			this.Source = source;
			// DateTime.Now gives local time, and GetFullMessageText prints it in that form.
			this.CreatedOn = DateTime.Now;
		}
		#endregion


		#region Methods
		/// <summary>
		/// Called when a property is set and should notifies databinding interested parties of the change
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <remarks>
		/// Guaranteed to be called on the UI thread.
		/// </remarks>
		protected void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged.RaiseEvent(this, propertyName);
		}


		/// <summary>
		/// Raises the <see cref="Handled"/> event of this instance.
		/// </summary>
		protected void OnHandled()
		{ 
			// Only CorrectableMessage raises this, after a correction reports success; the list
			// holding the message then removes it.
			this.Handled.RaiseEvent(this);
		}
		#endregion


		#region Class Property Declarations

		/// <summary>Gets the type of the message.</summary>
		public MessageType TypeOfMessage{ get; private set;}

		/// <summary>Gets text of the message.</summary>
		public virtual string MessageText
		{
			get { return _messageText; }
		}

		/// <summary>Gets the source of the message.</summary>
		public string Source{ get; private set;}

		/// <summary>Gets the time of creation of the message.</summary>
		public DateTime CreatedOn{ get; private set;}

		
		/// <summary>Gets the <i>integer</i> equivalent of <see cref="TypeOfMessage"/></summary>
		public int TypeOfMessageAsInt
		{
			get { return (int)this.TypeOfMessage;}
		}
		#endregion
	}
}
