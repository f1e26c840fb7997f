using System;

namespace Core
{
    public partial class ConfiguratorAttribute
    {
        private string configFile;

        private string configFileExtension;

        private bool watch;
    }

    public sealed partial class ProviderTypeAttribute
    {
        private Type providerType;
    }
}
