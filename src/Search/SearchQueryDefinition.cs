/*
 * Holds one saved search query: its name, language, query text, the element kind it returns and
 * the assembly compiled from it. Setters ignore unchanged values and send every real change
 * through MarkElementAsChanged, which raises PropertyChanged, clears the query text when the
 * language or element kind changes, and always drops the compiled assembly so that
 * RequiresCompilation becomes true. Description and ToString are built from Name and ElementType,
 * so changes to those also report Description.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using SD.Tools.BCLExtensions.SystemRelated;

namespace SD.EldeRia.Pro.ApplicationCore.Search
{
	/// <summary>
	/// Contains the definition of a query.
	/// </summary>
	public class SearchQueryDefinition : INotifyPropertyChanged
	{
		private string _name, _queryText;
		private SearchableElementType _elementType;
		private Assembly _compiledAssembly;
		private bool _requiresCompilation;
		private SearchQueryLanguageType _languageType;
		/// <summary>
		/// Backing delegate for PropertyChanged; the explicit add and remove accessors combine
		/// handlers into it, and it is raised through RaiseEvent.
		/// </summary>
		private PropertyChangedEventHandler eventMulticaster;


		/// <summary>
		/// Event which is raised when a property changes
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { eventMulticaster += value; }
			remove { eventMulticaster -= value; }
		}


		/// <summary>
		/// Enum with the changes which can occur in query definitions
		/// </summary>
		private enum SearchQueryChangeType
		{
			Name,
			LanguageType,
			QueryText,
			ElementType,
		}


		/// <summary>CTor</summary>
		/// <param name="name">the name of the new query</param>
		public SearchQueryDefinition(string name) : this(name, SearchQueryLanguageType.CSharp)
		{
		}


		/// <summary>CTor</summary>
		/// <param name="name">the name of the new query</param>
		/// <param name="languageType">The language type.</param>
		public SearchQueryDefinition(string name, SearchQueryLanguageType languageType)
		{
			_name = name;
			_queryText = string.Empty;
			_languageType = languageType;
			_elementType = SearchableElementType.None;
			// A new query has empty text and element kind None, so IsRunnable is false until both
			// are set, and it starts out needing compilation.
			_requiresCompilation = true;
			_compiledAssembly = null;
		}

		/// <summary>
		/// Gets a string which represents this query definition
		/// </summary>
		/// <returns>Name of the query</returns>
		public override string ToString()
		{
			// Example: Name Orders with ElementType Scalar gives "Orders (Scalar)".
			return string.Format("{0} ({1})", Name, ElementType);
		}


		/// <summary>
		/// Marks a change in the specified element
		/// </summary>
		/// <param name="typeOfChange">Type of the change.</param>
		private void MarkElementAsChanged(SearchQueryChangeType typeOfChange)
		{
			// The side effects are applied first, and only then is the change announced, with the
			// enum member's name as the property name.
			switch(typeOfChange)
			{
				case SearchQueryChangeType.LanguageType:
					// The text is cleared through the field, not through the QueryText setter, so
					// no QueryText change is raised for it.
					_queryText = string.Empty;
					break;
				case SearchQueryChangeType.Name:
					// Description is computed from Name, so listeners to Description are notified
					// as well.
					eventMulticaster.RaiseEvent(this, "Description");
					break;
				case SearchQueryChangeType.QueryText:
					_requiresCompilation = true;
					break;
				case SearchQueryChangeType.ElementType:
					// Text written for one element kind was compiled against that kind's return
					// type, so it is discarded; Description includes the element kind, hence the
					// extra notification.
					_queryText = string.Empty;
					eventMulticaster.RaiseEvent(this, "Description");
					break;
			}
			// Runs for every change, including a rename, so through the CompiledAssembly setter
			// any change forces recompilation.
			CompiledAssembly = null;
			eventMulticaster.RaiseEvent(this, typeOfChange.ToString());
		}


		/// <summary>
		/// Gets a value indicating whether this instance has content which means it will be compiled and executed
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is runnable; otherwise, <c>false</c>.
		/// </value>
		public bool IsRunnable
		{
			// Both parts are needed: empty text or element kind None leaves nothing to compile and
			// run.
			get { return (!string.IsNullOrEmpty(QueryText) && (ElementType != SearchableElementType.None)); }
		}


		/// <summary>
		/// Gets or sets the compiled assembly. If not null, the query can be run. If set to null, RequiresCompilation
		/// is set to true. If a new value is set which isn't null, RequiresCompilation is set to false.
		/// </summary>
		public Assembly CompiledAssembly
		{
			get { return _compiledAssembly; }
			set
			{
				_compiledAssembly = value;
				// RequiresCompilation is derived here: assigning null forces recompilation, and
				// assigning an assembly clears the flag.
				_requiresCompilation = (_compiledAssembly == null);
			}
		}


		/// <summary>
		/// Gets a value indicating whether this instance requires compilation.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance requires compilation; otherwise, <c>false</c>.
		/// </value>
		public bool RequiresCompilation
		{
			get { return _requiresCompilation; }
		}


		/// <summary>
		/// Gets or sets the name of the query. Is also used as an internal ID
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				// Null and an unchanged name are ignored; only a real rename raises change events
				// and drops the compiled assembly.
				if((_name != value) && (value != null))
				{
					_name = value;
					MarkElementAsChanged(SearchQueryChangeType.Name);
				}
			}
		}


		/// <summary>
		/// Gets or sets the type of the language this query uses
		/// </summary>
		public SearchQueryLanguageType LanguageType
		{
			get { return _languageType; }
			set
			{
				if(_languageType != value)
				{
					_languageType = value;
					MarkElementAsChanged(SearchQueryChangeType.LanguageType);
				}
			}
		}


		/// <summary>
		/// Gets or sets the query text. Set to a new value resets CompiledAssembly to null and sets
		/// RequiresCompilation to true.
		/// </summary>
		public string QueryText
		{
			get { return _queryText; }
			set
			{
				// Null and unchanged text are ignored, so setting the same text again keeps the
				// compiled assembly.
				if((_queryText != value) && (value != null))
				{
					_queryText = value;
					MarkElementAsChanged(SearchQueryChangeType.QueryText);
				}
			}
		}


		/// <summary>
		/// Gets or sets the type of the element to return. Set to a new value resets CompiledAssembly to null.
		/// </summary>
		public SearchableElementType ElementType
		{
			get { return _elementType; }
			set
			{
				if(_elementType != value)
				{
					_elementType = value;
					MarkElementAsChanged(SearchQueryChangeType.ElementType);
				}
			}
		}


		/// <summary>
		/// Gets the description of this query definition
		/// </summary>
		public string Description
		{
			get { return ToString(); }
		}
	}
}
