// Replaces SD.Tools.BCLExtensions (SystemRelated): stand-in written from its callers.
using System;

namespace SD.Tools.BCLExtensions.SystemRelated
{
	/// <summary>
	/// Extension methods for Type.
	/// </summary>
	public static class TypeExtensionMethods
	{
		#region Public methods
		/// <summary>
		/// Gets the full name of the type, in the form Type.GetType resolves (Type.FullName).
		/// </summary>
		/// <param name="type">The type.</param>
		/// <returns>the full name, or an empty string if type is null</returns>
		public static string GetFullTypeName(this Type type)
		{
			if(type == null)
			{
				return string.Empty;
			}
			return type.FullName ?? type.Name;
		}


		/// <summary>
		/// Gets the default value of the type: null for reference types and Nullable types, the zero-initialized value for other value types.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="createInstanceForValueTypes">If false, null is returned for value types too.</param>
		public static object GetDefaultValue(this Type type, bool createInstanceForValueTypes)
		{
			if((type == null) || !type.IsValueType || !createInstanceForValueTypes)
			{
				return null;
			}
			return Activator.CreateInstance(type);
		}
		#endregion
	}
}
