using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// A TypeConverterDefinition instance contains the class full name and assembly name where a certain TypeConverter live in
	/// and a flag to indicate if the type is a design-time only type. 
	/// </summary>
	public class TypeConverterDefinition
	{
		#region Class Member Declarations
		private TypeConverter _converterInstance;
		#endregion

		#region Class Constructor
		/// <summary>
		/// Ctor
		/// </summary>
		public TypeConverterDefinition()
		{
			_converterInstance = null;
			this.AssemblyName = string.Empty;
			this.TypeFullName = string.Empty;
			this.CoreType = null;
			this.Description = string.Empty;
		}
		#endregion

		#region Overridden public methods
		/// <summary>
		/// Shows the full name of the TypeConverter class.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return this.TypeFullName;
		}

		/// <summary>
		/// Equalses the specified obj.
		/// </summary>
		/// <param name="obj">The obj.</param>
		/// <returns></returns>
		[SuppressMessage("Microsoft.Usage", "CA2231:OverloadOperatorEqualsOnOverridingValueTypeEquals", Justification = "Passes all the tests.")]
		public override bool Equals(object obj)
		{
			if(!(obj is TypeConverterDefinition))
			{
				return false;
			}

			var def = obj as TypeConverterDefinition;
			if(def == null)
			{
				return false;
			}

			return ((this.CoreType == def.CoreType) &&
					this.TypeFullName.Equals(def.TypeFullName) && 
					this.AssemblyName.Equals(def.AssemblyName));
		}

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return (this.CoreType == null ? 0 : this.CoreType.GetHashCode()) ^ this.TypeFullName.GetHashCode() ^ this.AssemblyName.GetHashCode();
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Indicates whether the type is a design-time type or not
		/// </summary>
		public bool DesignOnly { get; set; }

		/// <summary>
		/// Description of the TypeConverter.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the name of the assembly the type converter class is found in
		/// </summary>
		/// <value>The name of the assembly.</value>
		public string AssemblyName { get; set; }

		/// <summary>
		/// Gets or sets the full name of the type converter class
		/// </summary>
		/// <value>The type full name.</value>
		public string TypeFullName { get; set; }

		/// <summary>
		/// Gets or sets the System.Type of the instantiated type this type converter converts
		/// </summary>
		/// <value>The core type.</value>
		public Type CoreType { get; set; }

		/// <summary>
		/// Gets or sets the converter instance.
		/// </summary>
		/// <value>The converter instance.</value>
		public TypeConverter ConverterInstance 
		{
			get { return _converterInstance;}
			set 
			{ 
				_converterInstance = value;
				if(value != null)
				{
					var coreObject = value.CreateInstance(null, null);
					if(coreObject != null)
					{
						CoreType = coreObject.GetType();
					}
				}
			}
		}

		/// <summary>
		/// Returns a description value to a databinding object, usually a combobox. The value returned is the same as the ToString()
		/// method returns. This property simply exists for human readibility.
		/// </summary>
		/// <value>The data binding description.</value>
		public string DataBindingDescription
		{
			get { return this.ToString(); }
		}
		#endregion
	}
}
