/*
 * Marks a correctable message as an error, labelled "Error" in the full text report, and takes it
 * out of the ignore mechanism by pinning IsIgnored to false.
 */
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.Algorithmia.Commands;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Message type which denotes there was an error and we can't recover from that error. 
	/// </summary>
	public class ErrorMessage : CorrectableMessage
	{
		#region Class Constructor
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="source">Source (textual) of the message</param>
		/// <param name="correctionsAreChoices">If set to true, the corrections passed in are choices for the user to fix the problem.
		/// If set false, the corrections passed in are steps to follow.</param>
		/// <param name="messageText">Message text</param>
		/// <param name="messageTextArgs">Optional args to use inside the messageText</param>
		public ErrorMessage(string source, bool correctionsAreChoices, string messageText, params object[] messageTextArgs) :
			base(MessageType.ErrorMessage, source, correctionsAreChoices, messageText, messageTextArgs)
		{
		}
		#endregion


		#region Class Methods
		/// <summary>
		/// Gets the type of the message used in the full text report, see GetFullMessageText.
		/// </summary>
		/// <returns></returns>
		protected override string GetMessageType()
		{
			// Gives "Message type: Error" as the first line of GetFullMessageText.
			return "Error";
		}
		#endregion


		#region Class Property Declarations
		/// <summary>
		/// Not supported for error messages: always returns false and setting it has no effect.
		/// </summary>
		public override bool IsIgnored
		{
			get
			{
				// Errors can't be ignored. The base flag is bypassed and the setter discards
				// values, so no IsIgnored change notification is ever raised for an error.
				return false;
			}
			set
			{}
		}
		#endregion
	}
}
