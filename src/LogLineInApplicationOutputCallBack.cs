using System;

namespace SD.EldeRia.Pro.ApplicationCore
{
	/// <summary>
	/// Delegate for a method which accepts a line to log in the application output.
	/// </summary>
	/// <param name="lineToLog">The line to log</param>
	/// <param name="source">The source of the line</param>
	/// <param name="isVerboseMessage">true if the line is a verbose message</param>
	/// <param name="appendNewLine">true if a new line should be appended after the line</param>
	public delegate void LogLineInApplicationOutputCallBack(string lineToLog, string source, bool isVerboseMessage, bool appendNewLine);
}
