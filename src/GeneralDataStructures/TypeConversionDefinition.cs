/*
 * Holds one rule that pairs a type converter with the db .NET type it converts, plus four optional
 * filters on db type, length, precision and scale. Each filter keeps a value and a separate Set
 * flag, and only the flag decides whether the filter is written to project XML. New rules come
 * from the public constructor; loaded rules come from the internal constructor followed by
 * DeserializeFromReader. If the converter or the db .NET type can't be resolved during loading,
 * ConverterToUse is left null, and SerializeToWriter then writes nothing, so the rule is gone
 * after the next save. The filter setters set IsChanged and raise PropertyChanged only when the
 * value actually differs, while ConverterToUse and DbDotNetType raise nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures
{
	/// <summary>
	/// Class which is used as data container for a Type conversion definition, to specify how a type should be converted using a type converter.
	/// </summary>
	public class TypeConversionDefinition : ISerializableToXml, INotifyPropertyChanged
	{
		#region Local members
		/// <summary>
		/// -1 marks this filter as disabled, both here and after loading.
		/// </summary>
		private int _filterDbType;
		/// <summary>
		/// For length, precision and scale, 0 is the disabled value, but an explicit 0 is told
		/// apart from "absent" by the matching Set flag.
		/// </summary>
		private int _filterLength;
		private int _filterPrecision;
		private int _filterScale;
		/// <summary>
		/// These flags, not the values, decide which filter attributes SerializeToWriter writes.
		/// </summary>
		private bool _filterLengthSet, _filterPrecisionSet, _filterScaleSet, _filterDbTypeSet;
		#endregion

		/// <summary>
		/// Occurs when a property value changes.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#region Class constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="TypeConversionDefinition"/> class.
		/// </summary>
		/// <param name="converterToUse">The type converter to use.</param>
		/// <param name="dbDotNetType">Type of the db .NET.</param>
		public TypeConversionDefinition(TypeConverterDefinition converterToUse, Type dbDotNetType)
		{
			ArgumentVerifier.CantBeNull(converterToUse, "converterToUse");
			ArgumentVerifier.CantBeNull(dbDotNetType, "dbDotNetType");

			this.ConverterToUse = converterToUse;
			// Fields are assigned directly, not through the setters, so construction raises no
			// PropertyChanged event.
			_filterDbType = -1;		// disabled
			_filterLength = 0;	
			_filterPrecision = 0;	
			_filterScale = 0;
			this.DbDotNetType = dbDotNetType;
			_filterLengthSet = _filterPrecisionSet = _filterScaleSet = _filterDbTypeSet = false;
			// A freshly built rule starts out unchanged, with every filter off.
			this.IsChanged = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TypeConversionDefinition"/> class.
		/// </summary>
		internal TypeConversionDefinition()
		{
		}
		#endregion

		#region Public serialization methods
		/// <summary>
		/// Serializes the member data to the writer specified
		/// </summary>
		/// <param name="serializer">ISerializer instance to use as serializer.</param>
		public void SerializeToWriter(ISerializer serializer)
		{
			// A rule whose converter could not be resolved during loading is dropped from the
			// output here.
			if(this.ConverterToUse == null)
			{
				// don't write it
				return;
			}

			serializer.Writer.WriteStartElement("TypeConversionDefinition");
			serializer.Writer.WriteAttributeString("TypeConverter", this.ConverterToUse.TypeFullName);
			// DeserializeFromReader reads this back through Type.GetType, and if that fails,
			// through the known converter core types keyed by this same string.
			serializer.Writer.WriteAttributeString("DbDotNetType", this.DbDotNetType.GetFullTypeName());

			// Each filter attribute is written only when its flag is set, whatever its value is.
			if(this.FilterDbTypeSet)
			{
				serializer.Writer.WriteAttributeString("FilterDbType", XmlConvert.ToString(this.FilterDbType));
			}
			if(this.FilterLengthSet)
			{
				serializer.Writer.WriteAttributeString("FilterLength", XmlConvert.ToString(this.FilterLength));
			}
			if(this.FilterPrecisionSet)
			{
				serializer.Writer.WriteAttributeString("FilterPrecision", XmlConvert.ToString(this.FilterPrecision));
			}
			if(this.FilterScaleSet)
			{
				serializer.Writer.WriteAttributeString("FilterScale", XmlConvert.ToString(this.FilterScale));
			}
			serializer.Writer.WriteEndElement();
		}
		#endregion

		#region Serialization methods
		/// <summary>
		/// Deserializes from reader passed in the values are read into this instance.
		/// </summary>
		/// <param name="localReader">The local reader.</param>
		/// <param name="typeConverterCoreTypes">Dictionary with all known type converters</param>
		/// <param name="containingProject">The containing project, used for resolving references.</param>
		internal void DeserializeFromReader(XmlReader localReader, Dictionary<string, Type> typeConverterCoreTypes, Project containingProject)
		{
			// The converter is looked up by name in the containing project; if it is missing, the
			// warning is sent and every other field keeps the defaults of the internal
			// constructor.
			string typeConverterStringToLoad = localReader.GetAttribute("TypeConverter");
			this.ConverterToUse = containingProject.GetTypeConverterDefinition(typeConverterStringToLoad);
			if(this.ConverterToUse == null)
			{
				// type not found, data for this is skipped.
				MessageManagerSingleton.GetInstance().DispatchMessage(new WarningMessage(MessageSourceConstants.ProjectIO, "DZ0004", false, "The type converter type '{0}' was not found. The associated type conversion definition was removed.", typeConverterStringToLoad));
				return;
			}

			string typeToLoad = localReader.GetAttribute("DbDotNetType");
			if(!string.IsNullOrEmpty(typeToLoad))
			{
				// A missing or empty attribute leaves DbDotNetType null, which leads to the
				// removal below.
				this.DbDotNetType = Type.GetType(typeToLoad) ?? typeConverterCoreTypes.GetValue(typeToLoad);
			}
			if(this.DbDotNetType == null)
			{
				// db .net type not found, so type converter not found either
				this.ConverterToUse = null;
				MessageManagerSingleton.GetInstance().DispatchMessage(new WarningMessage(MessageSourceConstants.ProjectIO, "DZ0006", false, "The db .NET type '{0}' used in a type conversion definition for type converter '{1}' was not found. The associated type conversion definition was removed.", typeToLoad, typeConverterStringToLoad));
				return;
			}

			// A missing attribute yields -1: FilterDbType="3" gives value 3 with the flag set,
			// while an absent attribute gives -1 with the flag clear, the same disabled marker the
			// constructor uses.
			_filterDbType = localReader.GetOptionalAttribute<int>("FilterDbType", s=>XmlConvert.ToInt32(s), -1);
			_filterDbTypeSet = (_filterDbType >= 0);
			
			_filterLength = localReader.GetOptionalAttribute<int>("FilterLength", s=>XmlConvert.ToInt32(s), -1);
			_filterLengthSet = (_filterLength >= 0);
			// Negative values become the disabled 0: an absent FilterLength loads as 0 with the
			// flag clear, while FilterLength="0" loads as 0 with the flag set. Fields are assigned
			// directly, so loading raises no events and leaves IsChanged as it was.
			_filterLength = (_filterLength < 0) ? 0 : _filterLength;
			
			_filterPrecision = localReader.GetOptionalAttribute<int>("FilterPrecision", s => XmlConvert.ToInt32(s), -1);
			_filterPrecisionSet = (_filterPrecision >= 0);
			_filterPrecision = (_filterPrecision < 0) ? 0 : _filterPrecision;
			
			_filterScale = localReader.GetOptionalAttribute<int>("FilterScale", s => XmlConvert.ToInt32(s), -1);
			_filterScaleSet = (_filterScale >= 0);
			_filterScale = (_filterScale < 0) ? 0 : _filterScale;
		}
		#endregion


		#region Class Property Definitions
		/// <summary>
		/// Marks this element as changed and raises the PropertyChanged event
		/// </summary>
		/// <param name="propertyName"></param>
		private void MarkElementAsChanged(string propertyName)
		{
			// Nothing in this class ever sets IsChanged back to false except the public
			// constructor.
			this.IsChanged = true;
			this.PropertyChanged.RaiseEvent(this, propertyName);
		}
		
		/// <summary>
		/// Returns the core type of the type converter to use, because that is shown as the main type.
		/// </summary>
		public Type ConverterCoreType
		{
			// Null while no converter is set, as happens after a failed load.
			get { return this.ConverterToUse == null ? null : this.ConverterToUse.CoreType; }
		}
		
		/// <summary>
		/// Returns the name of the type converter to use
		/// </summary>
		public string ConverterToUseName
		{
			// The runtime type name of the converter instance is used, not the TypeFullName that
			// serialization writes.
			get { return this.ConverterToUse==null ? string.Empty : this.ConverterToUse.ConverterInstance.GetType().ToString(); }
		}
		
		/// <summary>
		/// Gets the converter to use description.
		/// </summary>
		/// <value>The converter to use description.</value>
		public string ConverterToUseDescription
		{
			get { return this.ConverterToUse==null ? string.Empty : this.ConverterToUse.Description; }
		}
		
		/// <summary>
		/// The Type converter to use
		/// </summary>
		public TypeConverterDefinition ConverterToUse { get; set; }
		
		/// <summary>
		/// The db .NET type to convert the type from
		/// </summary>
		public Type DbDotNetType { get; set; }
		
		/// <summary>
		/// The db type to use as a filter to select this type converter to be used for the db type specified. -1 means disabled.
		/// </summary>
		public int FilterDbType
		{
			get { return _filterDbType; }
			set
			{
				// The old value is compared first, so assigning the same value raises nothing and
				// leaves IsChanged alone.
				bool _elementMarkedAsChanged = (_filterDbType != value);
				_filterDbType = value;
				if(_elementMarkedAsChanged)
				{
					MarkElementAsChanged("FilterDbType");
				}
			}
		}
		
		/// <summary>
		/// the length of the type to use as a filter to select this type converter to be used. 0 means disabled.
		/// </summary>
		public int FilterLength
		{
			get { return _filterLength; }
			set
			{
				// Setting a filter value does not set its flag; FilterLengthSet must also be true
				// for the length to be saved.
				bool _elementMarkedAsChanged = (_filterLength != value);
				_filterLength = value;
				if(_elementMarkedAsChanged)
				{
					MarkElementAsChanged("FilterLength");
				}
			}
		}
		
		/// <summary>
		/// The precision of the type to use as a filter to select this type converter to be used. 0 means disabled.
		/// </summary>
		public int FilterPrecision
		{
			get { return _filterPrecision; }
			set
			{
				bool _elementMarkedAsChanged = (_filterPrecision != value);
				_filterPrecision = value;
				if(_elementMarkedAsChanged)
				{
					MarkElementAsChanged("FilterPrecision");
				}
			}
		}
		
		/// <summary>
		/// The scale of the type to use as a filter to select this type converter to be used. 0 means disabled.
		/// </summary>
		public int FilterScale
		{
			get { return _filterScale; }
			set
			{
				bool _elementMarkedAsChanged = (_filterScale != value);
				_filterScale = value;
				if(_elementMarkedAsChanged)
				{
					MarkElementAsChanged("FilterScale");
				}
			}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether [filter db type set] is true.
		/// </summary>
		/// <value><c>true</c> if [filter db type set]; otherwise, <c>false</c>.</value>
		public bool FilterDbTypeSet 
		{
			get { return _filterDbTypeSet; }
			set
			{
				// The flag setters report the flag's own property name, separately from the
				// value's change event.
				bool elementMarkedAsChanged = (_filterDbTypeSet !=value);
				_filterDbTypeSet = value;
				if(elementMarkedAsChanged)
				{
					MarkElementAsChanged("FilterDbTypeSet");
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether [filter length set] is true, otherwise false.
		/// </summary>
		/// <value><c>true</c> if [filter length set]; otherwise, <c>false</c>.</value>
		public bool FilterLengthSet 
		{
			get { return _filterLengthSet; }
			set
			{
				bool elementMarkedAsChanged = (_filterLengthSet != value);
				_filterLengthSet = value;
				if(elementMarkedAsChanged)
				{
					MarkElementAsChanged("FilterLengthSet");
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether [filter precision set] is true, otherwise false.
		/// </summary>
		/// <value><c>true</c> if [filter precision set]; otherwise, <c>false</c>.</value>
		public bool FilterPrecisionSet 
		{
			get { return _filterPrecisionSet; }
			set
			{
				bool elementMarkedAsChanged = (_filterPrecisionSet != value);
				_filterPrecisionSet = value;
				if(elementMarkedAsChanged)
				{
					MarkElementAsChanged("FilterPrecisionSet");
				}
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether [filter scale set] is true, otherwise false.
		/// </summary>
		/// <value><c>true</c> if [filter scale set]; otherwise, <c>false</c>.</value>
		public bool FilterScaleSet 
		{
			get { return _filterScaleSet; }
			set
			{
				bool elementMarkedAsChanged = (_filterScaleSet != value);
				_filterScaleSet = value;
				if(elementMarkedAsChanged)
				{
					MarkElementAsChanged("FilterScaleSet");
				}
			}
		}

	
		/// <summary>
		/// Gets if changed.
		/// </summary>
		public bool IsChanged { get; set; }
		#endregion

	}
}
