using System;
using System.Collections;
using System.Reflection;
using SD.EldeRia.Pro.Core;
using SD.EldeRia.Pro.Core.Xml;

namespace SD.EldeRia.Pro.ApplicationCore.Configuration
{
	/// <summary>
	/// Class which represents one rule expression which resolves to a boolean value. 
	/// </summary>
	public class SettingRuleExpression
	{
	    #region Class Member Declarations
        private PropertyInfo _property;
        private SettingRuleExpressionOperator _operator;
        private Object _value;
        private SettingRuleOperator _concatenationOperator;
		#endregion

		/// <summary>
		/// CTor
		/// </summary>
		public SettingRuleExpression(PropertyInfo property, SettingRuleExpressionOperator operatorToUse, Object value)
		{
			_property = property;
			_operator = operatorToUse;
			_value = value;
			_concatenationOperator = SettingRuleOperator.NoOp;
		}


		/// <summary>
		/// Returns a textual representation.
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}{1} {2} {3}", 
									this.ConcatenationOperator==SettingRuleOperator.NoOp ? string.Empty : string.Format("{0} ", this.ConcatenationOperator),
									this.Property == null ? "<unknown>" : this.Property.Name, 
									this.Operator, 
									(this.Operator == SettingRuleExpressionOperator.IsFalse || this.Operator == SettingRuleExpressionOperator.IsTrue || this.Operator == SettingRuleExpressionOperator.NoOp) ? string.Empty : this.Value==null ? "<null>" : this.Value.ToString());
		}


		/// <summary>
		/// Equality checker
		/// </summary>
		public override bool Equals(Object obj)
		{
			var toCheckWith = obj as SettingRuleExpression;
			if(toCheckWith == null)
			{
				return false;
			}
			return this.Property == toCheckWith.Property &&
					this.Operator == toCheckWith.Operator &&
					Object.Equals(this.Value, toCheckWith.Value) &&
					this.ConcatenationOperator == toCheckWith.ConcatenationOperator;
		}
		
		
		/// <summary>
		/// GetHasCode override
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}


        /// <summary>
        /// Evaluates the result of this expression on the source object passed in
		/// based on the configuration of this rule expression. Will not evaluate the concatenation operator.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>result of the evaluation of the rule</returns>
		public bool Resolve(Object source)
		{
			if(source == null || !this.IsValid)
			{
				return false;
			}

			bool toReturn = false;
			try
			{
				// first fetch the property value of 'source'
				object propertyValue = this.Property.GetValue(source, null);
				if(propertyValue == null)
				{
					return false;
				}
				if(this.Property.PropertyType == typeof(IFieldType))
				{
					// value to compare with should be string
					propertyValue = ((IFieldType)propertyValue).TypeName;
				}
				Comparer c = Comparer.Default;
				// evaluate the property value with the rule expression value using the rule operator
				switch(this.Operator)
				{
					 case SettingRuleExpressionOperator.Equal:
						toReturn = (c.Compare(propertyValue, this.Value) == 0);
						break;
					case SettingRuleExpressionOperator.GreaterEqual:
						toReturn = (c.Compare(propertyValue, this.Value) >= 0);
						break;
					case SettingRuleExpressionOperator.GreaterThan:
						toReturn = (c.Compare(propertyValue, this.Value) > 0);
						break;
					case SettingRuleExpressionOperator.IsFalse:
						toReturn = (c.Compare(propertyValue, false) == 0);
						break;
					case SettingRuleExpressionOperator.IsTrue:
						toReturn = (c.Compare(propertyValue, true) == 0);
						break;
					case SettingRuleExpressionOperator.LesserEqual:
						toReturn = (c.Compare(propertyValue, this.Value) <= 0);
						break;
					case SettingRuleExpressionOperator.LesserThan:
						toReturn = (c.Compare(propertyValue, this.Value) < 0);
						break;
					case SettingRuleExpressionOperator.NotEqual:
						toReturn = (c.Compare(propertyValue, this.Value) != 0);
						break;
				}
			}
			catch
			{
				toReturn = false;
			}
			
			return toReturn;
		}


		/// <summary>
		/// Clones this SettingRuleExpression
		/// </summary>
		/// <returns>a new, cloned expression</returns>
		internal SettingRuleExpression Clone()
		{
			return new SettingRuleExpression(this.Property, this.Operator, this.Value) { ConcatenationOperator = this.ConcatenationOperator};
		}


		/// <summary>
		/// Fixes a null value for this rule expression. If the property is numeric, the value is set to 0 if it was null. If the property
		/// is a boolean, the value is set to null (as there' no  sensible other value for a boolean). If the property is a string, and the value is null,
		/// the value is set to string.Empty.
		/// </summary>
		internal void FixNullValue()
		{
			if(_property == null)
			{
				_value = null;
				return;
			}
			var ptype = _property.PropertyType;
			switch(Type.GetTypeCode(ptype))
			{
				case TypeCode.String:
					_value = _value == null ? string.Empty : _value;
					break;
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
					_value = _value == null ? 0 : _value;
					break;
				case TypeCode.Boolean:
					_value = null;
					break;
			}
		}


		/// <summary>
		/// Serializes this setting rule to the writer of the used serializer
		/// </summary>
		/// <param name="serializer">serializer to use</param>
		internal void SerializeToXml(ISerializer serializer)
		{
			if(!this.IsValid)
			{
				// set property is invalid, don't serialize expression
				return;
			}
			serializer.Writer.WriteStartElement("RuleExpression");
			serializer.Writer.WriteOptionalAttributeString("ConcatenateOperator", this.ConcatenationOperator, ((int)this.ConcatenationOperator).ToString(), SettingRuleOperator.NoOp);
			serializer.Writer.WriteAttributeString("Property", this.Property.Name);
			serializer.Writer.WriteAttributeString("Operator", ((int)this.Operator).ToString());
			object value = this.Value;
			if(this.Property.PropertyType.IsEnum && this.Value!=null)
			{
				value = (int)this.Value;
			}
			serializer.Writer.WriteOptionalAttributeString("Value", value);
			serializer.Writer.WriteEndElement();
		}


		/// <summary>
		/// Determines whether this expression is valid.
		/// </summary>
		private bool DetermineRuleValidity()
		{
			if(this.Property == null)
			{
				return false;
			}
			if(this.Operator == SettingRuleExpressionOperator.NoOp)
			{
				return false;
			}
			return this.Value != null || (this.Operator == SettingRuleExpressionOperator.IsTrue || this.Operator == SettingRuleExpressionOperator.IsFalse);
		}


		#region Properties
		/// <summary>
		/// Determines if this expression is valid.
		/// </summary>
		public bool IsValid
		{
			get
			{
				return this.DetermineRuleValidity();
			}
		}

		/// <summary>
		/// Gets or sets the property.
		/// </summary>
		/// <value>The property.</value>
		public PropertyInfo Property
		{
			get { return _property; }
			set { _property = value; }
		}


		/// <summary>
		/// Gets or sets the operator.
		/// </summary>
		/// <value>The operator.</value>
		public SettingRuleExpressionOperator Operator
		{
			get { return _operator; }
			set { _operator = value; }
		}


		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public Object Value
		{
			get { return _value; }
			set { _value = value; }
		}


        /// <summary>
        /// Gets or sets the concatenation operator. 
        /// </summary>
        /// <value>The concatenation operator</value>
		public SettingRuleOperator ConcatenationOperator
		{
			get { return _concatenationOperator; }
			set { _concatenationOperator = value; }
		}
		#endregion
	}
}
