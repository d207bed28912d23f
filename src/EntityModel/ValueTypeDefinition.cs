using System;
using System.Linq;
using System.Xml;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting;
using SD.EldeRia.Pro.ApplicationCore.MessageReporting.SourceLocationDataClasses;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Class which represents a valuetype definition as known by an EldeRia Pro runtime framework project
	/// </summary>
	public class ValueTypeDefinition : EntityBaseElement, IFieldType
	{
		/// <summary>
		/// Default ctor
		/// </summary>
		public ValueTypeDefinition()
			: this(string.Empty, string.Empty)
		{
		}


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		/// <param name="name">Name of the value type.</param>
		public ValueTypeDefinition(string groupName, string name)
			: base(groupName, name, FrameworkSettingTargetElementType.ValueType, FrameworkSettingTargetElementType.NormalField)
		{
		}

		/// <summary>
		/// Creates the source location data object for this object
		/// </summary>
		/// <returns></returns>
		public override SourceLocationData CreateSourceLocationDataObject()
		{
			return new ValueTypeDefinitionSourceLocationData(this);
		}


		#region Class Overriden methods
		/// <summary>
		/// Marks the element given as to be modified/ changed
		/// </summary>
		/// <param name="typeOfChange">Type of the change.</param>
		protected internal override void MarkElementAsChanged(GroupableModelElementChangeType typeOfChange)
		{
			base.MarkElementAsChanged(typeOfChange);
			switch(typeOfChange)
			{
				case GroupableModelElementChangeType.Name:
				case GroupableModelElementChangeType.GroupName:
					OnPropertyChanged("TypeName");
					break;
			}
		}


		/// <summary>
		/// Deserializes the content of this instance from the reader given, from the current position.
		/// </summary>
		/// <param name="reader">The Reader to read from.</param>
		/// <param name="containingProject">The project instance to get deserialization data from/ add deserization data to.</param>
		public override void DeserializeFromReader(XmlReader reader, Project containingProject)
		{
			base.DeserializeFromReader(reader, containingProject);
			containingProject.DeserializationTempData.ValueTypePerFullName.Add(this.FullNameForXml, this);
		}


		/// <summary>
		/// Gets the name of the element for xml serialization.
		/// </summary>
		/// <returns>the name of the element for xml serialization.</returns>
		protected internal override string GetElementNameForXml()
		{
			return "ValueTypeDefinition";
		}


		/// <summary>
		/// Gets the name of the element as it will be displayed during error reporting
		/// </summary>
		/// <returns></returns>
		public override string GetElementNameForErrorReporting()
		{
			return "Value Type";
		}


		/// <summary>
		/// Validates this value type definition using the project settings in the project given. 
		/// </summary>
		/// <param name="containingProject">The project to where this value type is related to.</param>
		/// <returns>
		/// True if the element is valid, other false.
		/// </returns>
		protected internal override bool Validate(Project containingProject)
		{
			bool overallValidationResult = true;

			if(GetAllMappableFields(false).Count() <= 0)
			{
				overallValidationResult = false;
				MessageManager mm = MessageManagerSingleton.GetInstance();
				mm.DispatchMessage(new ErrorMessage(this.FullName, true, "The value type '{0}' has no fields.", this.FullName)
					.AddCorrection(string.Format("Open '{0}' in its editor and manually add one or more fields.", this.FullName), 1, () => MessageManagerSingleton.GetInstance().RaiseGoLocationRequested(CreateSourceLocationDataObject()))
					.AddCorrection(string.Format("Remove '{0}' from the project", this.FullName), 2, () => { this.ContainingProject.RemoveValueTypeDefinition(this); return true; }));
			}

			if(!base.Validate(containingProject))
			{
				return false;
			}

			return overallValidationResult;
		}
		#endregion

		#region Class Property Declarations
		/// <summary>
		/// Gets the kind of type this instance represents
		/// </summary>
		public FieldTypeKind KindOfType
		{
			get { return FieldTypeKind.ValueTypeDefinition; }
		}


		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public string TypeName
		{
			get { return this.FullName; }
		}


		/// <summary>
		/// Gets name of this valuetype definition as it should appear in xml
		/// </summary>
		public string FieldTypeForXml
		{
			get { return this.FullNameForXml; }
		}


		/// <summary>
		/// Gets the represented type.
		/// </summary>
		/// <value>The represented type.</value>
		public Type RepresentedType
		{
			get { return typeof(ValueTypeDefinition); }
		}


		/// <summary>
		/// Gets the default length of the type, zero (0) if not applicable
		/// </summary>
		public int DefaultLength
		{
			get { return 0; }
		}


		/// <summary>
		/// Gets the default precision of the type, zero (0) if not applicable
		/// </summary>
		public int DefaultPrecision
		{
			get { return 0; }
		}

		
		/// <summary>
		/// Gets the default scale of the type, zero (0) if not applicable
		/// </summary>
		public int DefaultScale
		{
			get { return 0; }
		}
		#endregion

		/// <summary>
		/// Compares the current instance with another object of the same type.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			IFieldType ift = obj as IFieldType;
			if(ift == null)
			{
				return -1;
			}
			return this.ToString().CompareTo(ift.ToString());
		}
	}
}
