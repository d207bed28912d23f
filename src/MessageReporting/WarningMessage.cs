/*
 * Marks a correctable message as a warning carrying an ID, which is what the ignore mechanism keys
 * on: MessageManager sets IsIgnored from whether this ID is in its ignored set. The ID is shown to
 * the user as a prefix of the message text, so the user can recognise it and ignore warnings by
 * ID.
 */
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.Algorithmia.Commands;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Message type which denotes we encountered a problem, but which we feel we can recover from. 
	/// </summary>
	public class WarningMessage : CorrectableMessage
	{
		#region Class Constructor
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="source">Source (textual) of the message</param>
		/// <param name="id">ID of the suggestion / warning. If empty, a default ID is used.</param>
		/// <param name="correctionsAreChoices">If set to true, the corrections passed in are choices for the user to fix the problem.
		/// If set false, the corrections passed in are steps to follow.</param>
		/// <param name="messageText">Message text</param>
		/// <param name="messageTextArgs">Optional args to use inside the messageText</param>
		public WarningMessage(string source, string id, bool correctionsAreChoices, string messageText, params object[] messageTextArgs) :
			base(MessageType.WarningMessage, source, correctionsAreChoices, messageText, messageTextArgs)
		{
			// A null or empty ID falls back to DZ0001, so warnings without their own ID share one
			// ignore entry, and ignoring one ignores them all.
			this.ID = string.IsNullOrEmpty(id) ? "DZ0001" : id;
		}
		#endregion


		#region Class Methods
		/// <summary>
		/// Gets the type of the message used in the full text report, see GetFullMessageText.
		/// </summary>
		/// <returns></returns>
		protected override string GetMessageType()
		{
			return "Warning";
		}
		#endregion


		#region Class Property Declarations

		/// <summary>
		/// Gets / sets the ID used to uniquely denote this warning among related messages. If the user ignores warnings with a given ID,
		/// warnings with that ID are marked as ignored in the future.
		/// See also the <see cref="MessageManager.IgnoredWarningIDsChanged"/> event which is raised when the set of ignored warning IDs is changed by a user. 
		/// </summary>
		public string ID { get; set; }


		/// <summary>
		/// Gets the message text prefixed with the ID of the warning so the user can see what ID this warning message has.
		/// </summary>
		public override string MessageText
		{
			get
			{
				// Example: ID W100 and text "Field missing" read as "W100: Field missing".
				// GetFullMessageText uses this getter, so the report carries the prefix too.
				return string.Format("{0}: {1}", this.ID, base.MessageText);
			}
		}
		#endregion
	}
}
