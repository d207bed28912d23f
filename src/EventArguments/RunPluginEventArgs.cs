using System;
using SD.EldeRia.Pro.ApplicationCore.Extensibility;

namespace SD.EldeRia.Pro.ApplicationCore.EventArguments
{
    /// <summary>
    /// Class which encapsulates the data required by the RunPlugin event in the framework ApplicationLogic.
    /// </summary>
    public class RunPluginEventArgs : EventArgs
    {
        #region constructors

        /// <summary>CTor</summary>
        public RunPluginEventArgs()
            : this(null, RunPluginEventArgumentType.Undefined, null, true, PluginExecutionType.Normal)
        {
        }


        /// <summary>
        /// CTor. Takes the project element argument for the plugin, and the type of that element
        /// </summary>
        /// <param name="projectElementArgument">The project element as argument for the plugin</param>
        /// <param name="type">The type of the element as argument for the plugin</param>
        /// <param name="description">Plugin description object to use</param>
        public RunPluginEventArgs(object projectElementArgument, RunPluginEventArgumentType type, PluginDescription description)
            : this(projectElementArgument, type, description, true, PluginExecutionType.Normal)
        {
        }


        /// <summary>
        /// CTor. Takes the project element argument for the plugin, and the type of that element
        /// </summary>
        /// <param name="projectElementArgument">The project element as argument for the plugin</param>
        /// <param name="type">The type of the element as argument for the plugin</param>
        /// <param name="description">Plugin description object to use</param>
        /// <param name="resetBeforeRun">If true, the projectElementArgument is reset to null before it's used by the plugin</param>
        public RunPluginEventArgs(object projectElementArgument, RunPluginEventArgumentType type, PluginDescription description, bool resetBeforeRun)
            : this(projectElementArgument, type, description, resetBeforeRun, PluginExecutionType.Normal)
        {
        }


        /// <summary>
        /// CTor. Takes the project element argument for the plugin, and the type of that element
        /// </summary>
        /// <param name="projectElementArgument">The project element as argument for the plugin</param>
        /// <param name="type">The type of the element as argument for the plugin</param>
        /// <param name="description">Plugin description object to use</param>
        /// <param name="resetBeforeRun">If true, the projectElementArgument is reset to null before it's used by the plugin</param>
        /// <param name="executionType">The way the plugin is to be executed.</param>
        public RunPluginEventArgs(object projectElementArgument, RunPluginEventArgumentType type, PluginDescription description, bool resetBeforeRun, PluginExecutionType executionType)
        {
            this.ProjectElementArgument = projectElementArgument;
            this.Type = type;
            this.Description = description;
            this.Cancel = false;
            this.ResetBeforeRun = resetBeforeRun;
            this.ExecutionType = executionType;
        }

        #endregion


        #region properties

        /// <summary>
        /// gets or sets the project element (Entity, Catalog, Schema) as argument for the plugin
        /// </summary>
        public object ProjectElementArgument { get; set; }
        /// <summary>
        /// gets or sets the RunPluginEventArgumentType value which determines what type the ProjectElementArgument has.
        /// </summary>
        public RunPluginEventArgumentType Type { get; set; }
        /// <summary>
        /// contains the descriptor of the plugin to run
        /// </summary>
        public PluginDescription Description { get; set; }
        /// <summary>
        /// gets or sets the cancel value. If true has to be canceled. Default is false.
        /// </summary>
        public bool Cancel { get; set; }
        /// <summary>
        /// If true, the projectElementArgument is reset to null before it's used by the plugin
        /// </summary>
        public bool ResetBeforeRun { get; set; }
        /// <summary>
        /// The way the plugin is to be executed.
        /// </summary>
        public PluginExecutionType ExecutionType { get; set; }
        #endregion
    }
}
