using System;
using System.Linq;
using System.Xml;

using SD.EldeRia.Pro.Core.Xml;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.EldeRia.Pro.DBDriverCore;
using SD.EldeRia.Pro.ApplicationCore;
using SD.EldeRia.Pro.ApplicationCore.ProjectClasses;
using SD.Tools.BCLExtensions;
using SD.Tools.BCLExtensions.SystemRelated;
using SD.Tools.Algorithmia.GeneralInterfaces;

namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Tasks
{
	public abstract class TaskRule : INotifyAsChanged
	{
		#region Events
		public event System.EventHandler HasBeenChanged;
		#endregion

		#region Class Member Declarations
		private bool _isEnabled;
		private string _settingName;
		private string _operand;
		private FrameworkSettingTargetElementType _targetElementType;
		private PerformRuleOperator _operatorToUse;
		#endregion
		
		public TaskRule(FrameworkSettingTargetElementType defaultElementType) 
		{ 
			_settingName = string.Empty;
			_operatorToUse = PerformRuleOperator.NoOp;
			_operand = string.Empty;
			_targetElementType = defaultElementType;
		}

		public void CopyValues(TaskRule source)
		{
			this.IsEnabled = source.IsEnabled;
			this.Operand = source.Operand;
			this.OperatorToUse = source.OperatorToUse;
			this.SettingName = source.SettingName;
			this.TargetElementType = source.TargetElementType;
		}

		/// <summary>
		/// Evaluates the perform rule contained. This method is used to check run conditions of plugins. If the rule is no-op, the method returns true. Otherwise the project's output setting values is used. If the current project doesn't contain 
		/// a key matching the rule's key to evaluate, returns true.
		/// </summary>
		/// <param name="currentProject">The current project which contains the plugin, used if objectToEvaluate is null.</param>
		/// <param name="objectToEvaluate">The object to evaluate.</param>
		/// <returns>true if rule evaluates to true (which means the plugin has to run), false otherwise.</returns>
		public bool Evaluate(Project currentProject, IOutputSettingValuesTarget objectToEvaluate)
		{
			if(!this.IsEnabled)
			{
				return true;	// not enabled.
			}
			object valueOfSetting = null;
			if((objectToEvaluate == null) || (objectToEvaluate.TargetElementType != _targetElementType))
			{
				// no setting object to evaluate against which is not a project setting. Take project: setting named after our target element type.
				valueOfSetting = currentProject.OutputSettingValues.GetSettingValue(this.SettingName);
			}
			else
			{
				// setting is available in objectToEvaluate. Use that first.
				valueOfSetting = objectToEvaluate.OutputSettingValues.GetRealSettingValue(this.SettingName, currentProject);
			}
			if((valueOfSetting == null) || (this.Operand==null))
			{
				// no setting found or no operand specified. Return true.
				return true;
			}

			string valueToEvaluate = valueOfSetting.ToString().ToLowerInvariant();
			switch(this.OperatorToUse)
			{
				case PerformRuleOperator.Equal:
					return (valueToEvaluate == this.Operand.ToLowerInvariant());
				case PerformRuleOperator.NotEqual:
					return (valueToEvaluate != this.Operand.ToLowerInvariant());
				case PerformRuleOperator.In:
					string[] inSet = this.Operand.ToLowerInvariant().Split(',');
					return (inSet.Any(s => s == valueToEvaluate));
				case PerformRuleOperator.NotIn:
					string[] notInSet = this.Operand.ToLowerInvariant().Split(',');
					return !(notInSet.Any(s => s == valueToEvaluate));
				default:
					// noop
					return true;
			}
		}


		/// <summary>
		/// Parses the xml specified and sets the fields with the processing results. The previous content of the object is cleared prior to parsing.
		/// </summary>
		/// <param name="performRuleNode">Node to parse.</param>
		internal void ParseXml(XmlNode performRuleNode)
		{
			if(performRuleNode==null)
			{
				return;
			}

			string tempAttributeValue = XmlUtils.GetAttributeValue(performRuleNode, "isEnabled");
			if(!string.IsNullOrEmpty(tempAttributeValue))
			{
				this.IsEnabled = XmlConvert.ToBoolean(tempAttributeValue);
			}
			this.SettingName = XmlUtils.GetAttributeValue(performRuleNode, "settingName");
			this.Operand = XmlUtils.GetAttributeValue(performRuleNode, "operand");
            tempAttributeValue = XmlUtils.GetAttributeValue(performRuleNode, "operator");
            if(!string.IsNullOrEmpty(tempAttributeValue))
			{
                this.OperatorToUse = (PerformRuleOperator)XmlConvert.ToInt32(tempAttributeValue);
			}
			tempAttributeValue = XmlUtils.GetAttributeValue(performRuleNode, "targetElementType");
			if(string.IsNullOrEmpty(tempAttributeValue))
			{
				this.TargetElementType = FrameworkSettingTargetElementType.Project;
			}
			else
			{
				this.TargetElementType = (FrameworkSettingTargetElementType)Convert.ToInt32(tempAttributeValue);
			}
		}


		/// <summary>
		/// Adds all data of this entity as XML nodes to the parent node specified. The XmlAttributes are added as attributes
		/// to the node specified.
		/// </summary>
		/// <param name="parentNode">Parent node.</param>
		internal void AddAsXmlNodesToNode(XmlNode parentNode)
		{
			if(this.IsEmpty()) 
			{
				// not set, no need to persist it
				return;
			}

			// add root node: this exactly represents this object.
			XmlNode performRuleRoot = XmlUtils.XmlAddNode(parentNode, this.XmlRootName);
			XmlUtils.XmlAddAttribute(performRuleRoot, "isEnabled", XmlConvert.ToString(this.IsEnabled));
			XmlUtils.XmlAddAttribute(performRuleRoot, "settingName", this.SettingName);
			XmlUtils.XmlAddAttribute(performRuleRoot, "operator", XmlConvert.ToString((int)this.OperatorToUse));
			XmlUtils.XmlAddAttribute(performRuleRoot, "operand", this.Operand);
			XmlUtils.XmlAddAttribute(performRuleRoot, "targetElementType", XmlConvert.ToString((int)this.TargetElementType));
		}


		/// <summary>
		/// Returns true if no-op. Performs no action
		/// </summary>
		public bool IsEmpty()
		{
			return _operatorToUse == PerformRuleOperator.NoOp;
		}

		/// <summary>
		/// Raises the HasBeenChanged event.
		/// </summary>
		private void OnChanged()
		{
			HasBeenChanged.RaiseEvent(this);
		}
		
		#region Class Property Declarations
		/// <summary>
		/// XML parsing: the node name of the xml starting node.
		/// </summary>
		public virtual string XmlRootName
		{
			get { return "taskRule"; }
		}


		/// <summary>
		/// Gets or sets the IsEnabled field. Mapped on field: "TaskRule.IsEnabled".<br/><br/>
		/// </summary>
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set 
			{
				bool hasChanged = _isEnabled != value;
				_isEnabled = value; 
				if(hasChanged){OnChanged();}
			}
		}

		/// <summary>
		/// Gets or sets the SettingName field. Mapped on field: "TaskRule.SettingName".<br/><br/>
		/// </summary>
		public string SettingName
		{
			get { return _settingName; }
			set 
			{
				bool hasChanged = _settingName != value;
				_settingName = value; 
				if(hasChanged){OnChanged();}
			}
		}

		/// <summary>
		/// Gets or sets the Operand field. Mapped on field: "TaskRule.Operand".<br/><br/>
		/// </summary>
		public string Operand
		{
			get { return _operand; }
			set 
			{
				bool hasChanged = _operand != value;
				_operand = value; 
				if(hasChanged){OnChanged();}
			}
		}

		/// <summary>
		/// Gets or sets the OperatorToUse field. Mapped on field: "TaskRule.OperatorToUse".<br/><br/>
		/// </summary>
		public PerformRuleOperator OperatorToUse
		{
			get { return _operatorToUse; }
			set 
			{
				bool hasChanged = _operatorToUse != value;
				_operatorToUse = value; 
				if(hasChanged){OnChanged();}
			}
		}

		/// <summary>
		/// Gets or sets the TargetElementType field. Mapped on field: "TaskRule.TargetElementType".<br/><br/>
		/// </summary>
		public FrameworkSettingTargetElementType TargetElementType
		{
			get { return _targetElementType; }
			set 
			{
				bool hasChanged = _targetElementType != value;
				_targetElementType = value; 
				if(hasChanged){OnChanged();}
			}
		}
		#endregion
	}
}
