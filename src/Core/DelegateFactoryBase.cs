using System;
using System.Reflection;

namespace Core
{
    /// <summary>
    /// Calls a constructor or a static method with its arguments in an array.
    /// </summary>
    public delegate T Invoker<T>(params object[] args);

    /// <summary>
    /// Calls a method on the target with its arguments in an array.
    /// </summary>
    public delegate TResult MethodCall<T, TResult>(T target, params object[] args);

    /// <summary>
    /// Makes delegates that call methods, create instances and read or write properties and
    /// fields found by reflection. The typed invoker and the instance factory have plain
    /// reflection forms here, which a factory may replace with faster ones.
    /// </summary>
    internal abstract class DelegateFactoryBase
    {
        public abstract Invoker<object> CreateInvoker(MethodBase method);

        public virtual MethodCall<T, object> CreateTypedInvoker<T>(MethodBase method)
        {
            if (method is ConstructorInfo constructor)
            {
                return (target, args) => constructor.Invoke(args);
            }
            return (target, args) => method.Invoke(target, args);
        }

        public virtual Func<T> CreateInstanceFactory<T>(Type type)
        {
            return () => (T)Activator.CreateInstance(type);
        }

        public abstract Func<T, object> CreateGetter<T>(PropertyInfo property);

        public abstract Func<T, object> CreateFieldGetter<T>(FieldInfo field);

        public abstract Action<T, object> CreateFieldSetter<T>(FieldInfo field);

        public abstract Action<T, object> CreatePropertySetter<T>(PropertyInfo property);
    }
}
