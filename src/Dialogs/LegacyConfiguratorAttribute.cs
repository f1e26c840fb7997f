/*
 * Obsolete assembly-level alias that inherits all of ConfiguratorAttribute's file lookup and
 * loading unchanged.
 */
namespace Dialogs {
    //
    // Dialogs.LegacyConfiguratorAttribute
    //
    using Core;
    using System;
    
    [Serializable]
    [Obsolete("Use XmlConfiguratorAttribute instead of DOMConfiguratorAttribute")]
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class LegacyConfiguratorAttribute : ConfiguratorAttribute {
        public LegacyConfiguratorAttribute() {
        }
    }
}
