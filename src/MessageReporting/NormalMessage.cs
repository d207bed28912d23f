using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.MessageReporting
{
	/// <summary>
	/// Message type which is used for general information messages. It is not an error or a warning to correct.
	/// </summary>
	public class NormalMessage : Message
	{
		#region Class Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="source">Source (textual) of the message</param>
		/// <param name="messageText">Message text</param>
		/// <param name="messageTextArgs">Optional args to use inside the messageText</param>
		public NormalMessage(string source, string messageText, params object[] messageTextArgs) : 
			base(MessageType.NormalMessage, source, messageText, messageTextArgs)
		{
		}
		#endregion


		#region Properties
		/// <summary>
		/// Gets / sets a flag indicating that the message contains error information. This flag is used to filter messages out in certain scenario's
		/// if only errors are interesting.
		/// </summary>
		public bool ContainsErrorInformation { get; set; }


		/// <summary>
		/// Gets / sets a flag indicating that the message is verbose information. This is used as a filter in scenario's in which only important
		/// information is important. This clears up the report significantly.
		/// </summary>
		public bool IsVerboseInformation { get; set; }
		#endregion
	}
}
