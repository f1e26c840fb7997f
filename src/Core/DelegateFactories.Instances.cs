namespace Core
{
    internal partial class ExpressionFactory
    {
        private static DelegateFactoryBase instance;
    }

    internal partial class ReflectionFactory
    {
        private static DelegateFactoryBase instance;
    }
}
