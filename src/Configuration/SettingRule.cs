using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Attributes;
using SD.EldeRia.Pro.Core.Xml;
using SD.Tools.BCLExtensions.CollectionsRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// Class which encapsulates rules for a framework setting. A rule consists of a list of rule expressions and each of these expressions can
	/// concatenate the result of their resolving to the previous result. 
	/// </summary>
	public class SettingRule
	{
		#region Class Member Declarations
		private List<SettingRuleExpression> _expressions;
		#endregion

		/// <summary>
		/// CTor. Creates an empty rule;
		/// </summary>
		public SettingRule()
		{
			_expressions = new List<SettingRuleExpression>();
		}

		/// <summary>
		/// Clones this rule.
		/// </summary>
		public SettingRule Clone()
		{
			var toReturn = new SettingRule();
			foreach(var expression in _expressions)
			{
				toReturn.AddSettingRuleExpression(expression.Clone());
			}
			return toReturn;
		}

		/// <summary>
		/// Fixes null values for expressions. 
		/// </summary>
		public void FixNullValues()
		{
			foreach(var rule in _expressions)
			{
				rule.FixNullValue();
			}
		}

		/// <summary>
		/// Returns a textual representation.
		/// </summary>
		public override string ToString()
		{
			if(_expressions.Count <= 0)
			{
				return "<empty>";
			}

			var toReturn = new StringBuilder();
			foreach(var r in _expressions)
			{
				toReturn.AppendFormat("{0} ", r.ToString());
			}
			return toReturn.ToString();
		}
		
		/// <summary>
		/// Equality checker
		/// </summary>
		public override bool Equals(Object obj)
		{
			var toCompareWith = obj as SettingRule;
			if(toCompareWith == null)
			{
				return false;
			}
			bool toReturn = toCompareWith.Expressions.Count == _expressions.Count;
			if(toReturn)
			{
				for(int i = 0; i < _expressions.Count; i++)
				{
					// check for null expressions, is possible due to Resharper cleanups.
					if(toCompareWith[i] == null)
					{
						toReturn &= _expressions[i] == null;
					}
					else
					{
						toReturn &= toCompareWith[i].Equals(_expressions[i]);
					}
				}
			}

			return toReturn;
		}


		/// <summary>
		/// GetHasCode override
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}


		/// <summary>
		/// Adds a rule expression to this rule
		/// </summary>
		/// <param name="toAdd">the rule expression to add</param>
		/// <returns>the zero based index of the newly inserted rule expression in the rule</returns>
		public int AddSettingRuleExpression(SettingRuleExpression toAdd)
		{
			if(toAdd == null)
			{
				return -1;
			}

			if(_expressions.Count > 0 && toAdd.ConcatenationOperator==SettingRuleOperator.NoOp)
			{
				// we're adding a rule exp to a rule with with already one or more rule exprs but this new expr has noop: that's not possible so
				// replace the operator with the AND operator. 
				toAdd.ConcatenationOperator = SettingRuleOperator.And;
			}
			_expressions.Add(toAdd);
			return _expressions.Count-1;
		}


		/// <summary>
		/// Removes the rule expression passed in from the rule if it's present in the rule. 
		/// </summary>
		/// <param name="toRemove">The rule exp to remove.</param>
		public void RemoveSettingRuleExpression(SettingRuleExpression toRemove)
		{
			if(toRemove == null)
			{
				return;
			}
			
			_expressions.Remove(toRemove);

			if(_expressions.Count > 0)
			{
				_expressions[0].ConcatenationOperator = SettingRuleOperator.NoOp;
			}
		}


		/// <summary>
		/// Removes the rule expression which is found at zero based index 'index'
		/// </summary>
		public void RemoveSettingRuleExpression(int index)
		{
			RemoveSettingRuleExpression(_expressions[index]);
		}

		
		/// <summary>
		/// Traverses the rule and evaluates each expression. Then, using the concatenation operator for each expression, it evaluates a combined
		/// result. See project documentation for details. 
		/// </summary>
		/// <param name="source">Source object</param>
		/// <returns>result of the rule evalutation</returns>
		public bool Resolve(object source)
		{
			bool toReturn = true;
			foreach(var e in _expressions)
			{
				var thisResult = e.Resolve(source);
				switch(e.ConcatenationOperator)
				{
					case SettingRuleOperator.And:
						toReturn &= thisResult;
						break;
					case SettingRuleOperator.AndNot:
						toReturn &= !thisResult;
						break;
					case SettingRuleOperator.NoOp:
						toReturn = thisResult;
						break;
					case SettingRuleOperator.Or:
						toReturn |= thisResult;
						break;
					case SettingRuleOperator.OrNot:
						toReturn |= !thisResult;
						break;
				}
			}
			return toReturn;
		}
		

		/// <summary>
		/// Serializes this setting rule to the writer of the used serializer
		/// </summary>
		/// <param name="serializer">serializer to use</param>
		/// <param name="index">index of this rule in the list</param>
		public void SerializeToWriter(ISerializer serializer, int index)
		{
			serializer.Writer.WriteStartElement("Rule");
			serializer.Writer.WriteAttributeString("Index", index.ToString());
			foreach(var r in _expressions)
			{
				r.SerializeToXml(serializer);
			}
			serializer.Writer.WriteEndElement();
		}

		
		/// <summary>
		/// Deserializes this rule from the reader provided
		/// </summary>
		/// <param name="reader">reader to use for deserializing this rule</param>
		/// <param name="elementType">the type of element for which the owning setting expression isactive for</param>
		internal void DeserializeFromReader(XmlReader reader, FrameworkSettingTargetElementType elementType)
		{
			// create a table of propertyname -> property info for the type of the elementType, to create new expressions.
			var realTypeForElementType = ApplicationUtils.ConvertFrameworkSettingTargetElementTypeToRealType(elementType);
			var properties = realTypeForElementType.GetProperties().Where(p=>p.GetCustomAttributes(typeof(AllowInSettingRuleAttribute), false).Any()).ToDictionary(p=>p.Name);
			using(var subReader = reader.GetSubtreeReader())
			{
				while(subReader.ReadNext())
				{
					SettingRuleOperator concatenateOperator = subReader.GetOptionalAttribute("ConcatenateOperator", s=>(SettingRuleOperator)XmlConvert.ToInt32(s), SettingRuleOperator.NoOp);
					var matchingProp = properties.GetValue(subReader.GetAttribute("Property"));
					var ruleOperator = (SettingRuleExpressionOperator)XmlConvert.ToInt32(subReader.GetAttribute("Operator"));
					var value = subReader.GetOptionalAttribute("Value", s=>s, (string)null);
					object valueToUse = null;
					if(!string.IsNullOrEmpty(value) && matchingProp != null)
					{
						if(matchingProp.PropertyType == typeof(IFieldType))
						{
							// has to be interpreted as the string again
							valueToUse = value;
						}
						else if(matchingProp.PropertyType.IsEnum)
						{
							// find the enum value with the Int32 value. enums will be serialized as their integer equivalent.
							valueToUse = Enum.ToObject(matchingProp.PropertyType, XmlConvert.ToInt32(value));
						}
						else
						{
							switch(Type.GetTypeCode(matchingProp.PropertyType))
							{
								case TypeCode.Boolean:
									valueToUse = XmlConvert.ToBoolean(value);
									break;
								case TypeCode.String:
									valueToUse = value;
									break;
								case TypeCode.Int16:
									valueToUse = XmlConvert.ToInt16(value);
									break;
								case TypeCode.Int32:
									valueToUse = XmlConvert.ToInt32(value);
									break;
								case TypeCode.Int64:
									valueToUse = XmlConvert.ToInt64(value);
									break;
								case TypeCode.Byte:
									valueToUse = XmlConvert.ToByte(value);
									break;
								default:
									valueToUse = value;
									break;
							}
						}
					}
					// create and add new rule expression:
					_expressions.Add(new SettingRuleExpression(matchingProp, ruleOperator, valueToUse) {ConcatenationOperator = concatenateOperator});
				}
			}
		}


		
		#region Properties
		/// <summary>
		/// Gets the expressions in this rule. 
		/// </summary>
		public List<SettingRuleExpression> Expressions
		{
			get { return _expressions.ToList(); }
		}


		/// <summary>
		/// Zero based index accessor for rule expressions.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>SettingRuleExpression instance at index 'index'</returns>
		public SettingRuleExpression this[int index]
		{
			get { return _expressions[index]; }
		}
		

		/// <summary>
		/// Gets if this rule is empty. 
		/// </summary>
		public bool IsEmpty
		{
			get { return _expressions.Count <= 0; }
		}

		#endregion
	}
}
