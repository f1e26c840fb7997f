/*
 * Builds delegates by compiling System.Linq.Expressions trees with object-typed arguments and
 * results. The trees call methods and constructors, create instances, and read or write fields and
 * properties. Every boundary between object and a member's real type goes through EnsureCast,
 * which inserts a Convert only when one is needed. Writes into value types or init-only fields are
 * handed to ReflectionFactory instead. A single shared instance is created in the static
 * constructor.
 */
namespace Core {
    //
    // Core.ExpressionFactory
    //
    using Utilities2;
    using App2;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Reflection;
    
    internal partial class ExpressionFactory : DelegateFactoryBase {
        static ExpressionFactory() {
            instance = new ExpressionFactory();
        }
        
        internal static DelegateFactoryBase GetInstance() {
            return instance;
        } // GetInstance
        
        /// <summary>
        /// The lambda takes only the args array, and BuildCall gets no target. This suits
        /// constructors and static methods, whose branches in BuildCall never read the target.
        /// </summary>
        public override Invoker<object> CreateInvoker(MethodBase method) {
            Guard.ArgumentNotNull(method, ResourceStrings.MethodArgument());
            var resultType = typeof(object);
            var args = Expression.Parameter(typeof(object[]), ResourceStrings.ArgsParameter());
            var call = this.BuildCall(method, resultType, null, args);
            return Expression.Lambda(typeof(Invoker<object>), call, args).Compile() as Invoker<object>;
        } // CreateInvoker
        
        /// <summary>
        /// The target parameter is typed object and is cast inside the tree to the method's
        /// declaring type.
        /// </summary>
        public override MethodCall<T, object> CreateTypedInvoker<T>(MethodBase method) {
            Guard.ArgumentNotNull(method, ResourceStrings.MethodArgument());
            var resultType = typeof(object);
            var target = Expression.Parameter(resultType, ResourceStrings.TargetParameter());
            var args = Expression.Parameter(typeof(object[]), ResourceStrings.ArgsParameter());
            var call = this.BuildCall(method, resultType, target, args);
            return Expression.Lambda(typeof(MethodCall<T, object>), call, target, args).Compile() as MethodCall<T, object>;
        } // CreateTypedInvoker
        
        /// <summary>
        /// Produces an object-valued expression that calls method with arguments unpacked from
        /// args. Example for the static bool int.TryParse(string, out int) with args {"12", null}:
        /// slot 0 is cast to string and slot 1 is bound to a local int. The call returns true, the
        /// local's 12 is boxed back into args[1], and the block yields boxed true.
        /// </summary>
        private Expression BuildCall(MethodBase method, Type resultType, ParameterExpression target, ParameterExpression args) {
            var parameters = method.GetParameters();
            var arguments = new Expression[parameters.Length];
            IList<AssignmentInfo> refParameters = new List<AssignmentInfo>();
            for (var i = 0; i < parameters.Length; i++) {
                var parameter = parameters[i];
                var parameterType = parameter.ParameterType;
                var isByRef = false;
                if (parameterType.IsByRef) {
                    // A by-ref parameter is typed ref T, and the array value has to be converted
                    // to the element type T.
                    parameterType = parameterType.GetElementType();
                    isByRef = true;
                }
                var index = Expression.Constant(i);
                var element = Expression.ArrayIndex(args, index);
                Expression argument;
                if (TypeHelper.IsValueType(parameterType)) {
                    // For value types, a null slot is replaced by a new default instance before
                    // unboxing. Null therefore becomes default(T) instead of failing the
                    // conversion.
                    var notNull = Expression.Coalesce(element, Expression.New(parameterType));
                    argument = this.EnsureCast(notNull, parameterType);
                } else {
                    argument = this.EnsureCast(element, parameterType);
                }
                if (isByRef) {
                    // A by-ref argument must be a variable rather than a computed expression. The
                    // converted value is therefore parked in a local that the call receives and
                    // may overwrite.
                    var variable = Expression.Variable(parameterType);
                    refParameters.Add(new AssignmentInfo{
                               Value = argument, 
                               Variable = variable, 
                               IsOut = parameter.IsOut, 
                               Index = i
                           });
                    argument = variable;
                }
                arguments[i] = argument;
            }
            Expression call;
            if (method.IsConstructor) {
                call = Expression.New(method as ConstructorInfo, arguments);
            } else {
                if (method.IsStatic) {
                    call = Expression.Call(method as MethodInfo, arguments);
                } else {
                    var targetInstance = this.EnsureCast(target, method.DeclaringType);
                    call = Expression.Call(targetInstance, method as MethodInfo, arguments);
                }
            }
            if (method is MethodInfo methodInfo) {
                if (methodInfo.ReturnType != typeof(void)) {
                    call = this.EnsureCast(call, resultType);
                } else {
                    // Void methods yield a null constant, so every invoker returns an object.
                    call = Expression.Block(call, Expression.Constant(null));
                }
            } else {
                // Constructors produce the new instance, which is boxed when it is a value type.
                call = this.EnsureCast(call, resultType);
            }
            if (refParameters.Count > 0) {
                IList<ParameterExpression> variables = new List<ParameterExpression>();
                IList<Expression> body = new List<Expression>();
                foreach (var refParameter in refParameters) {
                    // Out parameters are left unassigned, because the callee must write them
                    // before reading them.
                    if (!refParameter.IsOut) {
                        body.Add(Expression.Assign(refParameter.Variable, refParameter.Value));
                    }
                    variables.Add(refParameter.Variable);
                }
                // The call result is kept in a local so the by-ref values can be copied back into
                // args after the call runs. The block ends with that local, so its value is the
                // block's result.
                var resultVariable = Expression.Variable(call.Type);
                variables.Add(resultVariable);
                body.Add(Expression.Assign(resultVariable, call));
                foreach (var refParameter in refParameters) {
                    var slot = Expression.ArrayAccess(args, Expression.Constant(refParameter.Index));
                    body.Add(Expression.Assign(slot, this.EnsureCast(refParameter.Variable, typeof(object))));
                }
                body.Add(resultVariable);
                call = Expression.Block(variables, body);
            }
            return call;
        } // BuildCall
        
        public override Func<T> CreateInstanceFactory<T>(Type type) {
            Guard.ArgumentNotNull(type, ResourceStrings.TypeArgument());
            // Abstract types get an Activator-based delegate instead of a compiled New.
            if (TypeHelper.IsAbstract(type)) {
                return () => {
                           return (T)Activator.CreateInstance(type);
                       };
            }
            try {
                var resultType = typeof(T);
                Expression creation = Expression.New(type);
                creation = this.EnsureCast(creation, resultType);
                return Expression.Lambda(typeof(Func<T>), creation).Compile() as Func<T>;
            } catch {
                return () => {
                           return (T)Activator.CreateInstance(type);
                       };
            }
        } // CreateInstanceFactory
        
        public override Func<T, object> CreateGetter<T>(PropertyInfo property) {
            Guard.ArgumentNotNull(property, ResourceStrings.PropertyArgument());
            var instanceType = typeof(T);
            var resultType = typeof(object);
            var source = Expression.Parameter(instanceType, ResourceStrings.InstanceParameter());
            // Passing true also finds non-public getters. A static getter gets a member access
            // with no instance.
            var getter = property.GetGetMethod(true);
            Expression access;
            if (getter.IsStatic) {
                access = Expression.MakeMemberAccess(null, property);
            } else {
                var target = this.EnsureCast(source, property.DeclaringType);
                access = Expression.MakeMemberAccess(target, property);
            }
            access = this.EnsureCast(access, resultType);
            return Expression.Lambda(typeof(Func<T, object>), access, source).Compile() as Func<T, object>;
        } // CreateGetter
        
        public override Func<T, object> CreateFieldGetter<T>(FieldInfo field) {
            Guard.ArgumentNotNull(field, ResourceStrings.FieldArgument());
            var source = Expression.Parameter(typeof(T), ResourceStrings.SourceParameter());
            Expression access;
            if (field.IsStatic) {
                access = Expression.Field(null, field);
            } else {
                var target = this.EnsureCast(source, field.DeclaringType);
                access = Expression.Field(target, field);
            }
            access = this.EnsureCast(access, typeof(object));
            var getter = Expression.Lambda<Func<T, object>>(access, source).Compile();
            return getter;
        } // CreateFieldGetter
        
        public override Action<T, object> CreateFieldSetter<T>(FieldInfo field) {
            Guard.ArgumentNotNull(field, ResourceStrings.FieldArgument());
            // Two cases use the reflection setter. Writing through a value converted from object
            // would only change an unboxed copy, and an init-only field cannot be the left side of
            // an Assign.
            if (TypeHelper.IsValueType(field.DeclaringType) || field.IsInitOnly) {
                return ReflectionFactory.GetInstance().CreateFieldSetter<T>(field);
            }
            var source = Expression.Parameter(typeof(T), ResourceStrings.SourceParameter());
            var value = Expression.Parameter(typeof(object), ResourceStrings.ValueParameter());
            Expression access;
            if (field.IsStatic) {
                access = Expression.Field(null, field);
            } else {
                var target = this.EnsureCast(source, field.DeclaringType);
                access = Expression.Field(target, field);
            }
            var convertedValue = this.EnsureCast(value, access.Type);
            var assignment = Expression.Assign(access, convertedValue);
            return Expression.Lambda(typeof(Action<T, object>), assignment, source, value).Compile() as Action<T, object>;
        } // CreateFieldSetter
        
        public override Action<T, object> CreatePropertySetter<T>(PropertyInfo property) {
            Guard.ArgumentNotNull(property, ResourceStrings.PropertyArgument());
            // The same reasoning as for fields applies: the setter call on a struct unboxed from
            // object would act on a copy.
            if (TypeHelper.IsValueType(property.DeclaringType)) {
                return ReflectionFactory.GetInstance().CreatePropertySetter<T>(property);
            }
            var instanceType = typeof(T);
            var valueType = typeof(object);
            var source = Expression.Parameter(instanceType, ResourceStrings.InstanceParameter());
            var value = Expression.Parameter(valueType, ResourceStrings.ValueParameter());
            var convertedValue = this.EnsureCast(value, property.PropertyType);
            var setter = property.GetSetMethod(true);
            Expression call;
            if (setter.IsStatic) {
                call = Expression.Call(setter, convertedValue);
            } else {
                var target = this.EnsureCast(source, property.DeclaringType);
                call = Expression.Call(target, setter, convertedValue);
            }
            return Expression.Lambda(typeof(Action<T, object>), call, source, value).Compile() as Action<T, object>;
        } // CreatePropertySetter
        
        /// <summary>
        /// Returns expression unchanged when it already has targetType, or when it is a reference
        /// type that targetType can hold; otherwise it wraps it in Convert. Example: string to
        /// object stays as is, int to object becomes a boxing Convert, and object to string becomes
        /// a cast.
        /// </summary>
        private Expression EnsureCast(Expression expression, Type targetType) {
            var expressionType = expression.Type;
            if (expressionType == targetType || !TypeHelper.IsValueType(expressionType) && targetType.IsAssignableFrom(expressionType)) {
                return expression;
            }
            return Expression.Convert(expression, targetType);
        } // EnsureCast
        
        #region Nested Type: AssignmentInfo
        
        /// <summary>
        /// Describes one by-ref parameter: the converted incoming value, the local passed to the
        /// call, whether it is out, and the args slot it is written back to.
        /// </summary>
        private class AssignmentInfo {
            public Expression Value;
            public ParameterExpression Variable;
            public bool IsOut;
            public int Index;
        } // AssignmentInfo
        
        #endregion
    }
}
