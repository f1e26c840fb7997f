namespace Core
{
    /// <summary>
    /// The provider in use is the one last given to SetCurrent.
    /// </summary>
    public abstract class ProviderBase
    {
        private static ProviderBase current;

        public static void SetCurrent(ProviderBase provider)
        {
            current = provider;
        }
    }
}
