using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SD.EldeRia.Pro.Core.Exceptions;
using SD.Tools.Algorithmia.GeneralDataStructures;

namespace SD.EldeRia.Pro.Core
{
	/// <summary>
	/// General helper methods: name construction rules, validation and conversions.
	/// </summary>
	public static class CoreUtils
	{
		#region Class Member Declarations
		private static readonly Regex _stripPatternRegex = new Regex(@"^\s*\{(?<prefixes>[^}]*)\}\s*\{(?<suffixes>[^}]*)\}\s*$");
		#endregion

		#region Public methods
		/// <summary>
		/// Makes the name specified CLS compliant (see the 4 argument overload), without pascal casing or underscore removal.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="makeFirstCharacterUpperCase">if set to true, the first character is made upper case.</param>
		public static string MakeCLSCompliantName(string name, bool makeFirstCharacterUpperCase)
		{
			return MakeCLSCompliantName(name, null, makeFirstCharacterUpperCase, false, false);
		}


		/// <summary>
		/// Makes the element name specified CLS compliant (see the 4 argument overload), with an upper case first character.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="makePascalCase">if set to true, the name is pascal cased.</param>
		/// <param name="removeUnderscores">if set to true, single underscores are removed.</param>
		public static string MakeCLSCompliantName(this string name, bool makePascalCase, bool removeUnderscores)
		{
			return MakeCLSCompliantName(name, null, true, makePascalCase, removeUnderscores);
		}


		/// <summary>
		/// Makes the name specified CLS compliant: spaces and characters which can't be in an identifier are removed and a name starting
		/// with a digit gets a '_' prefix. Pascal casing lower cases every character except the first character and the first character
		/// after each word boundary (' ', '_' or a removed character), which are upper cased. Underscore removal removes single underscores
		/// (not those next to another underscore).
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="makeFirstCharacterUpperCase">if set to true, the first character is made upper case.</param>
		/// <param name="makePascalCase">if set to true, the name is pascal cased.</param>
		/// <param name="removeUnderscores">if set to true, single underscores are removed.</param>
		public static string MakeCLSCompliantName(string name, bool makeFirstCharacterUpperCase, bool makePascalCase, bool removeUnderscores)
		{
			return MakeCLSCompliantName(name, null, makeFirstCharacterUpperCase, makePascalCase, removeUnderscores);
		}


		/// <summary>
		/// Makes the name specified CLS compliant (see the 4 argument overload), after replacing each word in the name which is an
		/// abbreviation (a key in the abbreviations specified) with its full form.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="abbreviations">The full form per abbreviation. Can be null.</param>
		/// <param name="makeFirstCharacterUpperCase">if set to true, the first character is made upper case.</param>
		/// <param name="makePascalCase">if set to true, the name is pascal cased.</param>
		/// <param name="removeUnderscores">if set to true, single underscores are removed.</param>
		public static string MakeCLSCompliantName(string name, IDictionary<string, string> abbreviations, bool makeFirstCharacterUpperCase, bool makePascalCase,
												  bool removeUnderscores)
		{
			string toProcess = name;
			if((abbreviations != null) && (abbreviations.Count > 0))
			{
				toProcess = Regex.Replace(toProcess, @"[^\s_]+", m => { string fullForm; return abbreviations.TryGetValue(m.Value, out fullForm) ? fullForm : m.Value; });
			}
			var toReturn = new StringBuilder(toProcess.Length);
			bool atWordStart = true;
			for(int i = 0; i < toProcess.Length; i++)
			{
				char current = toProcess[i];
				if(current == '_')
				{
					bool isSingle = ((i == 0) || (toProcess[i - 1] != '_')) && ((i == toProcess.Length - 1) || (toProcess[i + 1] != '_'));
					if(!(removeUnderscores && isSingle))
					{
						toReturn.Append(current);
					}
					atWordStart = true;
					continue;
				}
				if(!char.IsLetterOrDigit(current))
				{
					atWordStart = true;
					continue;
				}
				if(makePascalCase)
				{
					current = atWordStart ? char.ToUpperInvariant(current) : char.ToLowerInvariant(current);
				}
				toReturn.Append(current);
				atWordStart = false;
			}
			if((toReturn.Length > 0) && makeFirstCharacterUpperCase)
			{
				toReturn[0] = char.ToUpperInvariant(toReturn[0]);
			}
			if((toReturn.Length > 0) && char.IsDigit(toReturn[0]))
			{
				toReturn.Insert(0, '_');
			}
			return toReturn.ToString();
		}


		/// <summary>
		/// Strips the name specified with the strip pattern specified, of the form "{prefix1, prefix2}{suffix1, suffix2}": the longest
		/// prefix and the longest suffix the name starts resp. ends with (ignoring case) are removed. If nothing would be left, the name is
		/// returned as is.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="stripPattern">The strip pattern.</param>
		public static string StripName(string name, string stripPattern)
		{
			var match = _stripPatternRegex.Match(stripPattern ?? string.Empty);
			if(!match.Success || string.IsNullOrEmpty(name))
			{
				return name;
			}
			string toReturn = name;
			string prefix = SplitPatternFragments(match.Groups["prefixes"].Value).FirstOrDefault(p => toReturn.StartsWith(p, StringComparison.OrdinalIgnoreCase));
			if(prefix != null)
			{
				toReturn = toReturn.Substring(prefix.Length);
			}
			string suffix = SplitPatternFragments(match.Groups["suffixes"].Value).FirstOrDefault(s => toReturn.EndsWith(s, StringComparison.OrdinalIgnoreCase));
			if(suffix != null)
			{
				toReturn = toReturn.Substring(0, toReturn.Length - suffix.Length);
			}
			return toReturn.Length > 0 ? toReturn : name;
		}


		/// <summary>
		/// Splits the string specified into words: at spaces and underscores (which are removed) and, if specified, where the casing changes,
		/// e.g. "EntityNameDBType" gives "Entity", "Name", "DB", "Type".
		/// </summary>
		/// <param name="toFragmentize">The string to split.</param>
		/// <param name="splitOnCasingChange">if set to true, an upper case letter after a lower case letter or digit starts a new word.</param>
		/// <param name="keepUpperCaseSequencesTogether">if set to true, a run of upper case letters is one word (its last letter starts
		/// the next word when a lower case letter follows it); if false, each upper case letter starts a new word.</param>
		public static List<string> FragmentizeString(string toFragmentize, bool splitOnCasingChange, bool keepUpperCaseSequencesTogether)
		{
			var toReturn = new List<string>();
			var current = new StringBuilder();
			for(int i = 0; i < toFragmentize.Length; i++)
			{
				char c = toFragmentize[i];
				if(char.IsWhiteSpace(c) || (c == '_'))
				{
					AddFragment(toReturn, current);
					continue;
				}
				if(splitOnCasingChange && char.IsUpper(c) && (current.Length > 0))
				{
					char previous = toFragmentize[i - 1];
					bool nextIsLower = (i < toFragmentize.Length - 1) && char.IsLower(toFragmentize[i + 1]);
					if(!char.IsUpper(previous) || !keepUpperCaseSequencesTogether || nextIsLower)
					{
						AddFragment(toReturn, current);
					}
				}
				current.Append(c);
			}
			AddFragment(toReturn, current);
			return toReturn;
		}


		/// <summary>
		/// Makes the name specified unique among the names in use specified, by appending a counter (1, 2, ...) if needed.
		/// </summary>
		/// <param name="namesInUse">The names in use.</param>
		/// <param name="name">The name.</param>
		/// <param name="ignoreCase">if set to true, names which differ only in casing are the same.</param>
		public static string MakeUniqueName(IEnumerable<string> namesInUse, string name, bool ignoreCase)
		{
			var names = new HashSet<string>(namesInUse, ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
			string toReturn = name;
			for(int counter = 1; names.Contains(toReturn); counter++)
			{
				toReturn = name + counter;
			}
			return toReturn;
		}


		/// <summary>
		/// Makes the name specified unique by appending a counter (1, 2, ...) until the validator specified accepts the name when checking
		/// for duplicates. A name the validator rejects by itself is first replaced by the validator's corrected version of it.
		/// </summary>
		/// <param name="validator">The validator which checks whether a name is valid and not yet used.</param>
		/// <param name="name">The name.</param>
		public static string MakeUniqueName(IValidator<string> validator, string name)
		{
			string correctedName;
			if(!validator.Validate(name, false, out correctedName) && !string.IsNullOrEmpty(correctedName))
			{
				name = correctedName;
			}
			string toReturn = name;
			for(int counter = 1; !validator.Validate(toReturn, true, out correctedName); counter++)
			{
				toReturn = name + counter;
			}
			return toReturn;
		}


		/// <summary>
		/// Validates the value specified with the validator specified and logs the validation error (or the lack of it) for the property
		/// specified in the error container specified. Duplicates are only checked if the value differs from the original value: an
		/// unchanged value can't conflict with itself.
		/// </summary>
		/// <typeparam name="T">The type of the value.</typeparam>
		/// <param name="value">The value to validate.</param>
		/// <param name="originalValue">The value before the change.</param>
		/// <param name="validator">The validator. If null, the value is valid.</param>
		/// <param name="checkForDuplicates">if set to true, a changed value is checked for being a duplicate.</param>
		/// <param name="throwOnError">if set to true, an invalid value throws a ValidationException.</param>
		/// <param name="propertyName">The name of the property the value is of.</param>
		/// <param name="errorContainer">The error container to log the error in.</param>
		/// <param name="appendError">if set to true, the error is appended to the error logged for the property, otherwise it replaces it.</param>
		/// <returns>true if the value is valid</returns>
		public static bool Validate<T>(T value, T originalValue, IValidator<T> validator, bool checkForDuplicates, bool throwOnError, string propertyName,
									   ErrorContainer errorContainer, bool appendError)
		{
			if(validator == null)
			{
				return true;
			}
			T correctedValue;
			bool toReturn = validator.Validate(value, checkForDuplicates && !EqualityComparer<T>.Default.Equals(value, originalValue), out correctedValue);
			string error = toReturn ? string.Empty : validator.ValidationError;
			if(!toReturn && throwOnError)
			{
				throw new ValidationException(error, propertyName);
			}
			if(appendError)
			{
				if(!toReturn)
				{
					errorContainer.AppendPropertyError(propertyName, error);
				}
			}
			else
			{
				errorContainer.SetPropertyError(propertyName, error);
			}
			return toReturn;
		}


		/// <summary>
		/// Pairs the values of the two dictionaries specified which are stored under the same key: for each key of the first dictionary
		/// which is also a key of the second, a pair of the first's value and the second's value, in the order of the first dictionary.
		/// </summary>
		/// <typeparam name="TKey">The type of the key.</typeparam>
		/// <typeparam name="TValue">The type of the values.</typeparam>
		/// <param name="first">The first dictionary.</param>
		/// <param name="second">The second dictionary.</param>
		public static List<Pair<TValue, TValue>> CreatePairsFromSubSetDictionaries<TKey, TValue>(Dictionary<TKey, TValue> first, Dictionary<TKey, TValue> second)
		{
			var toReturn = new List<Pair<TValue, TValue>>();
			foreach(var pair in first)
			{
				TValue secondValue;
				if(second.TryGetValue(pair.Key, out secondValue))
				{
					toReturn.Add(new Pair<TValue, TValue>(pair.Value, secondValue));
				}
			}
			return toReturn;
		}


		/// <summary>
		/// Determines whether the type specified (or the type of the Nullable specified) is a numeric type.
		/// </summary>
		/// <param name="toCheck">The type to check.</param>
		public static bool CheckIfTypeIsNumericType(Type toCheck)
		{
			if(toCheck == null)
			{
				return false;
			}
			switch(Type.GetTypeCode(Nullable.GetUnderlyingType(toCheck) ?? toCheck))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}


		/// <summary>
		/// Gets the text encoding for the encoding type specified.
		/// </summary>
		/// <param name="encodingType">The encoding type.</param>
		public static Encoding EncodingTypeToTextEncoding(EncodingType encodingType)
		{
			switch(encodingType)
			{
				case EncodingType.UTF7:
					return Encoding.UTF7;
				case EncodingType.UTF8:
					return Encoding.UTF8;
				case EncodingType.Unicode:
					return Encoding.Unicode;
				case EncodingType.ASCII:
					return Encoding.ASCII;
				case EncodingType.BigEndianUnicode:
					return Encoding.BigEndianUnicode;
				default:
					return Encoding.Default;
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Splits the comma separated fragments of a strip pattern part, longest first.
		/// </summary>
		private static IEnumerable<string> SplitPatternFragments(string patternPart)
		{
			return patternPart.Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).OrderByDescending(f => f.Length);
		}


		/// <summary>
		/// Adds the fragment built so far to the fragments, if it's not empty, and starts a new one.
		/// </summary>
		private static void AddFragment(List<string> fragments, StringBuilder current)
		{
			if(current.Length > 0)
			{
				fragments.Add(current.ToString());
				current.Length = 0;
			}
		}
		#endregion
	}
}
