// Replaces SD.Tools.Algorithmia (GeneralDataStructures): stand-in written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SD.Tools.Algorithmia.GeneralDataStructures
{
	/// <summary>
	/// Container of error texts per property name, for objects implementing IDataErrorInfo.
	/// </summary>
	public class ErrorContainer
	{
		#region Class Member Declarations
		private readonly Dictionary<string, string> _errorsPerProperty;
		private readonly string _defaultErrorMessage;
		#endregion

		#region Constructors
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="defaultErrorMessage">The message returned by Error when there are errors.</param>
		public ErrorContainer(string defaultErrorMessage)
		{
			_defaultErrorMessage = defaultErrorMessage;
			_errorsPerProperty = new Dictionary<string, string>();
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Sets the error of the property passed in, replacing an error already set. An empty or null error removes the error of the property.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="errorText">The error text.</param>
		public void SetPropertyError(string propertyName, string errorText)
		{
			if(string.IsNullOrEmpty(errorText))
			{
				_errorsPerProperty.Remove(propertyName ?? string.Empty);
			}
			else
			{
				_errorsPerProperty[propertyName ?? string.Empty] = errorText;
			}
		}


		/// <summary>
		/// Appends the error to the error already set for the property passed in, on a new line.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="errorText">The error text to append.</param>
		public void AppendPropertyError(string propertyName, string errorText)
		{
			string existing = this[propertyName];
			this.SetPropertyError(propertyName, string.IsNullOrEmpty(existing) ? errorText : existing + Environment.NewLine + errorText);
		}


		/// <summary>
		/// Removes all errors.
		/// </summary>
		public void ClearErrors()
		{
			_errorsPerProperty.Clear();
		}


		/// <summary>
		/// Gets the names of all properties which have an error.
		/// </summary>
		public IEnumerable<string> GetAllPropertyNamesWithErrors()
		{
			return _errorsPerProperty.Keys.ToList();
		}


		/// <summary>
		/// Converts the errors to one text with one error per line.
		/// </summary>
		/// <param name="prefixWithPropertyName">If true, each error is prefixed with the name of its property.</param>
		public string ConvertToNewLineDelimitedList(bool prefixWithPropertyName)
		{
			return string.Join(Environment.NewLine, _errorsPerProperty.Select(p => prefixWithPropertyName ? p.Key + ": " + p.Value : p.Value));
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the error of the property passed in, or an empty string if the property has no error.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		public string this[string propertyName]
		{
			get
			{
				string toReturn;
				return _errorsPerProperty.TryGetValue(propertyName ?? string.Empty, out toReturn) ? toReturn : string.Empty;
			}
		}


		/// <summary>
		/// Gets the default error message if there are errors, otherwise an empty string.
		/// </summary>
		public string Error
		{
			get { return _errorsPerProperty.Count > 0 ? _defaultErrorMessage : string.Empty; }
		}
		#endregion
	}
}
