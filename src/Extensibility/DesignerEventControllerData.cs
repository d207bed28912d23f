/*
 * Holds one set of event-to-plugin bindings and the callback that runs a plugin; the controller
 * keeps one such set per id and works on whichever is current.
 */
using System;
using System.Collections.Generic;
using SD.EldeRia.Pro.ApplicationCore.EventArguments;

namespace SD.EldeRia.Pro.ApplicationCore.Extensibility
{
    internal class DesignerEventControllerData
    {
        internal DesignerEventControllerData()
        {
            // Starts empty, so a set newly made for an id has no subscriptions.
            DesignerEventPluginBindings = new List<DesignerEventPluginBinding>();
        }

        internal List<DesignerEventPluginBinding> DesignerEventPluginBindings { get; private set; }
        internal Action<PluginBase, RunPluginEventArgs> RunPluginFunc { get; set; }
    }
}
