using System;
using System.Collections.Generic;
using BRINENOR.EldeRia.Pro.ApplicationCore.EventArguments;

namespace BRINENOR.EldeRia.Pro.ApplicationCore.Extensibility
{
    internal class DesignerEventControllerData
    {
        internal DesignerEventControllerData()
        {
            DesignerEventPluginBindings = new List<DesignerEventPluginBinding>();
        }

        internal List<DesignerEventPluginBinding> DesignerEventPluginBindings { get; private set; }
        internal Action<PluginBase, RunPluginEventArgs> RunPluginFunc { get; set; }
    }
}
