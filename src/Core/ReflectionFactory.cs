/*
 * Provides the same delegate-creating operations as ExpressionFactory through plain reflection
 * calls made on every invocation. ExpressionFactory falls back to it for value-type and init-only
 * members. A single instance is created in the static constructor.
 */
namespace Core {
    //
    // Core.ReflectionFactory
    //
    using Utilities2;
    using App2;
    using System;
    using System.Reflection;
    
    internal partial class ReflectionFactory : DelegateFactoryBase {
        static ReflectionFactory() {
            instance = new ReflectionFactory();
        }
        
        internal static DelegateFactoryBase GetInstance() {
            return instance;
        } // GetInstance
        
        public override Invoker<object> CreateInvoker(MethodBase method) {
            Guard.ArgumentNotNull(method, ResourceStrings.MethodArgument());
            // Constructors are bound to ConstructorInfo.Invoke. Any other method is invoked with a
            // null target, as a static method would be.
            if (method is ConstructorInfo constructor) {
                return new Invoker<object>(constructor.Invoke);
            }
            return args => method.Invoke(null, args);
        } // CreateInvoker
        
        public override Func<T, object> CreateGetter<T>(PropertyInfo property) {
            Guard.ArgumentNotNull(property, ResourceStrings.PropertyArgument());
            // The null second argument means no index arguments, so this reads ordinary
            // non-indexed properties.
            return source => property.GetValue(source, null);
        } // CreateGetter
        
        public override Func<T, object> CreateFieldGetter<T>(FieldInfo field) {
            Guard.ArgumentNotNull(field, ResourceStrings.FieldArgument());
            return source => field.GetValue(source);
        } // CreateFieldGetter
        
        public override Action<T, object> CreateFieldSetter<T>(FieldInfo field) {
            Guard.ArgumentNotNull(field, ResourceStrings.FieldArgument());
            // FieldInfo.SetValue on a boxed struct target writes into that box, so value-type and
            // init-only fields that the expression path defers can be set here.
            return (target, value) => field.SetValue(target, value);
        } // CreateFieldSetter
        
        public override Action<T, object> CreatePropertySetter<T>(PropertyInfo property) {
            Guard.ArgumentNotNull(property, ResourceStrings.PropertyArgument());
            return (target, value) => property.SetValue(target, value, null);
        } // CreatePropertySetter
    }
}
