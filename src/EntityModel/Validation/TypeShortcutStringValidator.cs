using System.Collections.Generic;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.EntityModel;
using SD.EldeRia.Pro.Core;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel.Validation
{
	/// <summary>
	/// TypeShortcutStringValidator, validator specifically for validating shortcuts for editing in the TypeShortcutControl
	/// </summary>
	public class TypeShortcutStringValidator : IValidator<string>
	{
		private readonly TypeShortcutBindingList _customTypeShortcuts;
		private readonly List<TypeShortcut> _systemShortcuts;
		private string _validationError;

		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="customTypeShortcuts">TypeShortcutBindingList</param>
		/// <param name="systemShortcuts">list of System type shortcuts</param>
		public TypeShortcutStringValidator(TypeShortcutBindingList customTypeShortcuts, List<TypeShortcut> systemShortcuts)
		{
			_systemShortcuts = systemShortcuts;
			_customTypeShortcuts = customTypeShortcuts;
		}


		/// <summary>
		/// Validates a value
		/// </summary>
		/// <param name="valueToValidate">Value to validate</param>
		/// <param name="checkForDuplicates">if set to true, duplicates are checked</param>
		/// <param name="correctValue">the correct value.</param>
		/// <returns>
		/// true if valid, false otherwise
		/// </returns>
		public bool Validate(string valueToValidate, bool checkForDuplicates, out string correctValue)
		{
			bool toReturn = true;
			_validationError = string.Empty;
			correctValue = valueToValidate;
			if(string.IsNullOrEmpty(valueToValidate))
			{
				toReturn = false;
				_validationError = "Shortcut can't be an empty string";
			}
			else
			{
				string trimmedValue = valueToValidate.Trim();
				if(trimmedValue.Length != valueToValidate.Length)
				{
					toReturn = false;
					_validationError = "Shortcut can't be prefixed nor suffixed with spaces";
				}
				else
				{
					// no duplicate checks on empty values
					if(checkForDuplicates)
					{
						if(_systemShortcuts.Any(tsc => tsc.Shortcut.ToLowerInvariant() == trimmedValue.ToLowerInvariant()) ||
							_customTypeShortcuts.Any(tsc => tsc.Shortcut.ToLowerInvariant() == trimmedValue.ToLowerInvariant()))
						{
							toReturn = false;
							_validationError = string.Format("The shortcut value '{0}' is already specified.", trimmedValue);
						}
					}
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Gets the validation error if the validation fails
		/// </summary>
		public string ValidationError
		{
			get { return _validationError; }
		}
	}
}
