using System;
using SD.EldeRia.Pro.ApplicationCore.GeneralDataStructures;

namespace SD.EldeRia.Pro.ApplicationCore.EventArguments
{
    /// <summary>
    /// EventArgs for the ShowLogViewer event
    /// </summary>
    public class PluginShowLogViewerEventArgs : EventArgs
    {
        /// <summary>
        /// CTor
        /// </summary>
        /// <param name="toView">The log node to view</param>
        /// <param name="description">The description to show in the log viewer</param>
        /// <param name="caption">The caption to use for one or more of the results</param>
        /// <param name="title">The title to use for the log viewer</param>
        /// <param name="context">The context in which the log viewer was shown</param>
        public PluginShowLogViewerEventArgs(LogNode toView, string description, string caption, string title, LogViewerContext context)
        {
            this.ToView = toView;
            this.Description = description;
            this.Caption = caption;
            this.Title = title;
            this.Context = context;
        }


        /// <summary>
        /// The description  to show in the log viewer.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// The title to use for the log viewer
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// The caption to use for one or more of the results
        /// </summary>
        public string Caption { get; set; }
        /// <summary>
        /// Context in which the log viewer was shown
        /// </summary>
        public LogViewerContext Context { get; set; }
        /// <summary>
        /// The log node to view
        /// </summary>
        public LogNode ToView { get; set; }
    }
}
