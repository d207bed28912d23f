namespace SD.EldeRia.Pro.ApplicationCore.CodeGenerationMetaData.Templates
{
	/// <summary>
	/// Binds a template group to a template id and a template language.
	/// </summary>
	public class TemplateBinding
	{
		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="templateLanguageName">Name of the template language.</param> 
		/// <param name="templateID">The template ID.</param> 
		/// <param name="templatePathFileName">Name of the template path file.</param>
		public TemplateBinding(string templateLanguageName, string templateID, string templatePathFileName) : this(templateLanguageName, templateID, templatePathFileName, false) { }


		/// <summary>
		/// CTor
		/// </summary>
		/// <param name="templateLanguageName">Name of the template language.</param> 
		/// <param name="templateID">The template ID.</param> 
		/// <param name="templatePathFileName">Name of the template path file.</param>
		/// <param name="includeOnly">Flag which is set when the template the binding is bound to is an include only template</param>
		public TemplateBinding(string templateLanguageName, string templateID, string templatePathFileName, bool includeOnly)
		{
			this.TemplateLanguageName = templateLanguageName;
			this.TemplateID = templateID;
			this.TemplatePathFilename = templatePathFileName;
			this.IncludeOnly = includeOnly;
		}
		#region Class Property Declarations

		/// <summary>
		/// Gets or sets the name of the template language to use for generation of the template.
		/// </summary>
		public string TemplateLanguageName { get; set; }

		/// <summary>
		/// Gets or sets the template ID to use for generation of the template.
		/// </summary>
		public string TemplateID { get; set; }

		/// <summary>
		/// Gets or sets the full path/filename of the template which has to be generated.
		/// </summary>
		public string TemplatePathFilename { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this template instance is an Include Only tasks. Not really a binding but it's useful to store this as well in the instances. 
		/// </summary>
		public bool IncludeOnly { get; set; }
		#endregion
	}
}
