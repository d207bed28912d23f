/*
 * Represents a mapped field as an ordered path of fields, starting at a field of the owning class
 * and ending at the field actually mapped, along with the referred field the whole path stands
 * for. The path is held in a BindingList, so any change to it, including through the Path
 * property, raises PropertyChanged for PathAsString. Text forms of the path, flags and the field
 * index are all computed from the path's first or last element on each read. Equality compares the
 * referred field and every path element by reference, and the hash code is built to agree with
 * that.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SD.EldeRia.Pro.ApplicationCore.Interfaces;
using SD.Tools.Algorithmia.UtilityClasses;
using SD.Tools.BCLExtensions.CollectionsRelated;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Mapping
{
	/// <summary>
	/// Wrapper class which wraps references to IMappableFields. This class is mainly wrapped around references to IMappableFields to leave the original IMappableField
	/// intact, or when referred to valuetype contained fields / persistent property fields / navigator type fields. 
	/// 
	/// When the instance of this class is wrapped around an existing MappableFieldWrapper instance, a new path is created which starts with the field provided,
	/// followed by the elements of the existing wrapper's path. The referred field is taken from the existing wrapper.
	/// </summary>
	public class MappableFieldWrapper : INotifyPropertyChanged, IEquatable<MappableFieldWrapper>
	{
		/// <summary>
		/// For a wrapper built around another wrapper, this is the inner wrapper's referred field,
		/// not the first path element.
		/// </summary>
		private readonly IMappableField _referredField;
		/// <summary>
		/// Starts with at least one element, the field passed to the constructor; it can change
		/// later because Path hands out this same list.
		/// </summary>
		private readonly BindingList<IMappableField> _path; 



		#region Events

		/// <summary>
		/// Event which is raised when a property of this instance is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion


		/// <summary>
		/// CTor. Creates a new instance of this class from a referred field without a path, meaning the path will consist of the referred field only.
		/// </summary>
		/// <param name="referredField">The referred field.</param>
		public MappableFieldWrapper(IMappableField referredField) : this(referredField, null)
		{
		}
		

		/// <summary>
		/// CTor. Creates a new instance of this class around an existing field. The path will be initialized to contain the specified field as the first element.
		/// If a wrapped mappable field is specified, the elements of its path are appended to the new path and the referred field of this instance is the referred
		/// field of the wrapped mappable field. Otherwise the referred field is the specified field.
		/// </summary>
		/// <param name="referredField">The referred field.</param>
		/// <param name="wrappedMappableField">The wrapped mappable field.</param>
		public MappableFieldWrapper(IMappableField referredField, MappableFieldWrapper wrappedMappableField)
		{
			referredField.CantBeNull("referredField");
			// The given field always becomes element 0, so wrapping a wrapper with path [f0,f1] in
			// field g gives the path [g,f0,f1].
			_path = new BindingList<IMappableField> {referredField};
			if(wrappedMappableField == null)
			{
				_referredField = referredField;
			}
			else
			{
				_referredField = wrappedMappableField.ReferredField;
				_path.AddRange(wrappedMappableField.Path);
			}
			// Subscribed only after the path is filled, so building the initial path raises no
			// change notifications.
			_path.ListChanged += _path_ListChanged;
		}
		

		/// <summary>
		/// Determines wheter the specified target type is equals the current instance.
		/// </summary>
		/// <param name="obj">The target object to check for equality.</param>
		/// <returns>True if both objects are equal, false otherwise.</returns>
		public override bool Equals(object obj)
		{
			var wrapper = obj as MappableFieldWrapper;
			if(wrapper == null)
			{
				return false;
			}
			// Different lengths can't be equal, and the check keeps the index loop below within
			// range for both paths.
			if(wrapper.Path.Count != this.Path.Count)
			{
				return false;
			}
			// Identity, not value equality, is compared: two distinct field objects with the same
			// name still make the wrappers unequal.
			var isEqual = (object.ReferenceEquals(wrapper.ReferredField, this.ReferredField));
			for(int i = 0; i < wrapper.Path.Count; i++)
			{
				isEqual &= object.ReferenceEquals(wrapper.Path[i], this.Path[i]);
			}
			return isEqual;
		}


		/// <summary>
		/// Gets the hash code of this instance.
		/// </summary>
		/// <returns>The hashcode of this instance.</returns>
		public override int GetHashCode()
		{
			// A single-element path adds nothing here, so its hash comes only from the referred
			// field.
			int hashCode = 0;
			if(_path.Count > 1)
			{
				// gets the hashcode of the path. Equal paths have equal hashcodes.
				hashCode = GetPathAsString(".").GetHashCode();
			}
			if(this.ReferredField != null)
			{
				// combine with the referred field's hashcode, it's reference will make the result of the hashcode
				// unique between alike paths with a different referred field.
				hashCode ^= this.ReferredField.GetHashCode();
			}
			return hashCode;
		}


		/// <summary>
		/// Converts the path to a simple string where each name of each element is separated by the specified separator
		/// </summary>
		/// <param name="separator">The separator.</param>
		/// <returns>Concatenation of the path with the separator.</returns>
		public string GetPathAsString(string separator)
		{
			// Element names joined in order, e.g. [Address, City] with "." gives "Address.City".
			return String.Join(separator, this._path.Select(f => f.Name).ToArray());
		}


		/// <summary>
		/// Gets the path as string for target field name. The field name is formed by taking the base field name and appending the last element
		/// to it, so e.g. for a path A.B, it will yield "AB", which is a unique field name to refer a valuetype field that doesn't get a field in an
		/// entity class, but as subfields in object instances of some class. 
		/// </summary>
		/// <returns>The path as a simple string with the last field appended to the base field.</returns>
		private string GetPathAsStringForTargetFieldName()
		{
			if(_path.Count == 1)
			{
				// With a single element there is nothing to append, so the name is used as is.
				return _path[0].Name;
			}
			// Only the first and last names are used, so [A,B,C] yields "AC" and any middle
			// elements are dropped.
			return _path[0].Name + _path[_path.Count-1].Name;
		}


		/// <summary>
		/// Handles the ListChanged event of the _path control, in which case it will raise a PropertyChanged event for the property PathAsString
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
		private void _path_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Every kind of list change, whether an add, remove or move, is reported as a change
			// of PathAsString only.
			this.PropertyChanged.RaiseEvent(this, "PathAsString");
		}


		#region IEquatable implementation
		bool IEquatable<MappableFieldWrapper>.Equals(MappableFieldWrapper other)
		{
			// Delegates to the override, so typed and untyped equality always agree.
			return this.Equals(other);
		}
		#endregion


		#region Class property Definitions

		/// <summary>
		/// Gets the path. The path is defined as a list of IMappableField instances. 
		/// A field in an entity class has a path with one element, the reference to the field. When a field is a valuetype object with contained fields, the
		/// field itself is again an IMappableField, recursively. For example, a class "E" has a field f0, which is a valuetype object containing fields f1 and f2.
		/// Then f1 and f2 can be located with the path [f0,f1] / [f0,f2]. 
		/// </summary>
		/// <value>The path.</value>
		public IList<IMappableField> Path
		{
			// This is the live backing list, not a copy; changes made through it alter equality,
			// hashing and every derived property.
			get { return _path; }
		}

		/// <summary>
		/// Gets the referred field.
		/// </summary>
		/// <value>The referred field.</value>
		public IMappableField ReferredField
		{
			get { return _referredField; }
		}

		/// <summary>
		/// Gets the path as a target field name, which is the name of the first element of the path with the name of the last element appended.
		/// </summary>
		/// <value>The path as target field name.</value>
		public string PathAsStringForTargetFieldName
		{
			get { return this.GetPathAsStringForTargetFieldName(); }
		}

		/// <summary>
		/// Gets the path as a string with each field name separated by '.'.
		/// </summary>
		/// <value>The path as string.</value>
		public string PathAsString
		{
			get { return this.GetPathAsString(".");}
		}
		

		/// <summary>
		/// Gets the path as a string with each field name separated by ':'.
		/// </summary>
		/// <value>The path as string.</value>
		public string PathAsStringForXml
		{
			// The same names as PathAsString, joined with ':' instead of '.'.
			get { return this.GetPathAsString(":");}
		}


		/// <summary>
		/// Gets a value indicating whether this field is optional.
		/// </summary>
		public bool IsOptional
		{
			get
			{
				// Guards against a path emptied through Path; an empty path is reported as not
				// optional.
				if(_path.Count == 0)
				{
					return false;
				}
				// Taken from the last element, the field actually mapped: for [f0,f1] it is f1's
				// optionality that counts.
				return _path[_path.Count-1].IsOptional;
			}
		}


		/// <summary>
		/// Gets a value indicating whether this field is part of identfiying fields of an object.
		/// </summary>
		public bool IsPartOfIdentifyingFields
		{
			get
			{
				if(_path.Count == 0)
				{
					return false;
				}
				// Taken from the first element, the field on the owning class: for [f0,f1] it is
				// f0 that decides.
				return _path[0].IsPartOfIdentifyingFields;
			}
		}


		/// <summary>
		/// Gets a property indicating whether this path points to or represents a value type contained field.
		/// </summary>
		public bool RepresentsValueTypeContainedField
		{
			// True whenever the path goes beyond the single starting field, e.g. [f0,f1].
			get { return _path.Count > 1;}
		}


		/// <summary>
		/// Gets the field index for visualization purposes, which is the fieldindex of the first element of the path, or -1 if the path is empty.
		/// </summary>
		public int FieldIndexForVisualization
		{
			get 
			{
				if(_path.Count > 0)
				{
					// The index of the outermost field, so every field contained in f0 shares f0's
					// index.
					return _path[0].FieldIndex;
				}
				return -1;
			}
		}
		#endregion
	}
}
