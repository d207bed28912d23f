using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.Configuration;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.EldeRia.Pro.Core.Attributes;
using SD.Tools.Algorithmia.UtilityClasses;

namespace SD.EldeRia.Pro.ApplicationCore.EntityModel
{
	/// <summary>
	/// Class which contains information about a navigator: a property on an entity which navigates through a relationship. Wraps an OutputSettingValuesContainer object.
	/// </summary>
	[FilterProperties]
	public class Navigator : IOutputSettingValuesTarget
	{
		#region Class Member Declarations
		private readonly OutputSettingValuesContainer _outputSettingValues;
		private string _navigatorName;
		private readonly RelationshipEdge _containingEdge;
		private bool _isStartNavigator;
		#endregion


		/// <summary>
		/// CTor
		/// </summary>
		internal Navigator(OutputSettingValuesContainer outputSettingValues, string navigatorName, RelationshipEdge containingEdge, bool isStartNavigator)
		{
			ArgumentVerifier.CantBeNull(outputSettingValues, "outputSettingValues");
			ArgumentVerifier.CantBeNull(containingEdge, "containingEdge");
			_outputSettingValues = outputSettingValues;
			_outputSettingValues.ContainingElement = this;
			_navigatorName = navigatorName;
			_containingEdge = containingEdge;
			_isStartNavigator = isStartNavigator;
		}


		#region Class Methods

		/// <summary>
		/// Used internally to determine whether the relationship the navigator is on is optional.
		/// </summary>
		/// <returns></returns>
		private bool DetermineIsOptional()
		{
			NormalRelationshipEdge edge = this.ContainingEdge as NormalRelationshipEdge;
			if(edge == null)
			{
				return true;
			}
			if(_isStartNavigator)
			{
				return edge.StartEntityIsOptional;
			}
			else
			{
				return edge.EndEntityIsOptional;
			}
		}


		/// <summary>
		/// Determines whether this navigator is on an FK to PK relation side
		/// </summary>
		/// <returns></returns>
		private bool DetermineIsFkSide()
		{
			NormalRelationshipEdge edge = this.ContainingEdge as NormalRelationshipEdge;
			if(edge == null)
			{
				return false;
			}
			
			if(_isStartNavigator)
			{
				return !edge.StartEntityIsPkSide;
			}
			else
			{
				return edge.StartEntityIsPkSide;
			}
		}


		/// <summary>
		/// Determines whether this navigator is on the PK side of the relation
		/// </summary>
		/// <returns></returns>
		private bool DetermineIsPkSide()
		{
			NormalRelationshipEdge edge = this.ContainingEdge as NormalRelationshipEdge;
			if(edge == null)
			{
				return false;
			}
			
			if(_isStartNavigator)
			{
				return edge.StartEntityIsPkSide;
			}
			else
			{
				return !edge.StartEntityIsPkSide;
			}
		}


		/// <summary>
		/// Determines the containing element full name
		/// </summary>
		/// <returns></returns>
		private string DetermineContainingElementFullName()
		{
			if(this.ContainingEdge == null)
			{
				return string.Empty;
			}
			EntityDefinition containingEntity = _isStartNavigator ? this.ContainingEdge.StartVertex : this.ContainingEdge.EndVertex;
			if(containingEntity == null)
			{
				return string.Empty;
			}
			return containingEntity.FullName;
		}
		
		
		/// <summary>
		/// Gets the collected additional interfaces for this model view target. 
		/// </summary>
		/// <returns>Collection of 0 or more fully qualified interface names</returns>
		public IEnumerable<string> GetAdditionalInterfaces(Project containingProject)
		{
			// no additional interfaces for this type
			return new List<string>();
		}


		/// <summary>
		/// Gets the collected additional namespaces for this model view target.
		/// </summary>
		/// <returns>Collection of 0 or more namespaces to take along</returns>
		public IEnumerable<string> GetAdditionalNamespaces(Project containingProject)
		{
			// no additional namespaces
			return new List<string>();
		}
		
		
		/// <summary>
		/// Gets the attributes collection applicable to the target based on the software design settings. This collection takes global attributes and local
		/// attributes into account and apply's macro replacing to create a list with real-value attributes to use during code generation. 
		/// </summary>
		/// <param name="containingProject">The containing project.</param>
		/// <returns>
		/// Collection of attributes to add
		/// </returns>
		public IEnumerable<string> GetAttributes(Project containingProject)
		{
			IEnumerable<string> attributes = _outputSettingValues.GetRealAttributes(containingProject);
			attributes = ApplicationUtils.ConvertNameMacrosToRealValues(attributes, this.NavigatorName, string.Empty, string.Empty, string.Empty);
			return ApplicationUtils.ConvertLengthPrecisionScaleMacrosToRealValues(attributes, 0, 0, 0);
		}


		/// <summary>
		/// Gets the real setting value by name, with macros resolved, for escaping etc. If the outputsettingvalues object doesn't contain the setting name specified, String.Empty is returned, 
		/// effectively treating all settings using this method to be having STRING types.
		/// </summary>
		/// <param name="settingName">Name of the setting.</param>
		/// <param name="currentProject">The current project.</param>
		public string GetRealStringSettingValueWithMacrosResolved(string settingName, Project currentProject)
		{
			// will resolve macros
			return _outputSettingValues.GetRealStringSettingValue(settingName, currentProject) ?? string.Empty; 
		}
		#endregion


		#region Class Property Definitions
		/// <summary>
		/// Gets the OutputSettingValues object wrapped by this class.
		/// </summary>
		public OutputSettingValuesContainer OutputSettingValues
		{
			get
			{
				return _outputSettingValues;
			}
		}


		/// <summary>
		/// Gets the target element type of this object.
		/// </summary>
		public FrameworkSettingTargetElementType TargetElementType
		{
			get
			{
				return _outputSettingValues.ForTargetElementType;
			}
		}
		
		/// <summary>
		/// Name of the navigator within the entity
		/// </summary>
		[AllowInFilter(0), AllowInSettingRule("Navigator name")]
		public string NavigatorName
		{
			get { return _navigatorName; }
			set { _navigatorName = value; }
		}


		/// <summary>
		/// Gets the full name of the containing element, if available.
		/// </summary>
		[AllowInFilter(1)]
		public string ContainingElementFullName
		{
			get { return DetermineContainingElementFullName(); }
		}


		/// <summary>
		/// Gets the containing edge of this navigator.
		/// </summary>
		[AllowInFilter(2)]
		public RelationshipEdge ContainingEdge
		{
			get { return _containingEdge; }
		}
		
		#endregion

		#region Interface property implementations
		/// <summary>
		/// Gets the name of the target element. For a navigator, this is the navigator name.
		/// </summary>
		string IOutputSettingValuesTarget.TargetName
		{
			get { return _navigatorName; }
		}


		/// <summary>
		/// Is this navigator optional?
		/// </summary>
		[AllowInSettingRule("Is optional")]
		public bool IsOptional
		{
			get { return DetermineIsOptional(); }
		}
		
		
		/// <summary>
		/// Relationship type of the containing edge of this object. 
		/// </summary>
		[AllowInSettingRule("Relationship type")]
		public EntityRelationshipType RelationshipType
		{
			get { return ContainingEdge.RelationshipType; }
		}


		/// <summary>
		/// Indicates whether this navigator is on the pk side of the relation.
		/// </summary>
		[AllowInSettingRule("Is on PK side")]
		public bool IsPkSide
		{
			get { return DetermineIsPkSide(); }
		}


		/// <summary>
		/// Indicates whether this navigator is on the fk side of the relation. 
		/// </summary>
		[AllowInSettingRule("Is on FK side")]
		public bool IsFKSide
		{
			get { return DetermineIsFkSide(); }
		}
		#endregion
	}
}
