/*
 * Holds part of ProjectController's state: a reference to a Project and a UserConfiguration, plus
 * typed events that subscribers can attach to for typed view, stored procedure call, table-valued
 * function call and value type definitions. Each event carries ProjectElementAddedRemovedEventArgs
 * closed over its element type, so handlers get the concrete definition type without casting.
 */
namespace SD.EldeRia.Pro.ApplicationCore.ProjectClasses
{
    public partial class ProjectController
    {
        /// <summary>
        /// Private fields of a partial class are visible to every part of that class.
        /// </summary>
        private Project _controlledProject;
        private SD.EldeRia.Pro.ApplicationCore.Configuration.UserConfiguration _preferences;
        /// <summary>
        /// The Added and Removed events of a pair share one argument type, so a single handler
        /// method can be attached to both.
        /// </summary>
        public event System.EventHandler<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.TypedViews.TypedViewDefinition>> TypedViewDefinitionAdded;
        public event System.EventHandler<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.TypedViews.TypedViewDefinition>> TypedViewDefinitionRemoved;
        public event System.EventHandler<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls.SPCallDefinition>> SPCallDefinitionAdded;
        public event System.EventHandler<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.StoredProcedureCalls.SPCallDefinition>> SPCallDefinitionRemoved;
        public event System.EventHandler<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.TvfCalls.TvfCallDefinition>> TvfCallDefinitionAdded;
        public event System.EventHandler<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.TvfCalls.TvfCallDefinition>> TvfCallDefinitionRemoved;
        public event System.EventHandler<SD.EldeRia.Pro.ApplicationCore.EventArguments.ProjectElementAddedRemovedEventArgs<SD.EldeRia.Pro.ApplicationCore.EntityModel.ValueTypeDefinition>> ValueTypeDefinitionAdded;
    }
}
