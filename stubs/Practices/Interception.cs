// Stand-in for Unity's policy-injection interception (Microsoft.Practices.Unity.InterceptionExtension):
// a registration carrying Interceptor<VirtualMethodInterceptor> is built as a Castle DynamicProxy class
// proxy, and each virtual member marked with HandlerAttributes runs through the handlers they create.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Castle.DynamicProxy;

namespace Microsoft.Practices.Unity.InterceptionExtension
{
    public delegate IMethodReturn InvokeHandlerDelegate(IMethodInvocation input, GetNextHandlerDelegate getNext);

    public delegate InvokeHandlerDelegate GetNextHandlerDelegate();

    public interface ICallHandler
    {
        /// <summary>A handler calls <c>getNext()(input, getNext)</c> to go on to the next handler or the method.</summary>
        IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext);

        /// <summary>Handlers run in ascending Order (ties: attribute declaration order).</summary>
        int Order { get; set; }
    }

    public interface IMethodInvocation
    {
        IParameterCollection Arguments { get; }

        IParameterCollection Inputs { get; }

        MethodBase MethodBase { get; }

        object Target { get; }

        IMethodReturn CreateMethodReturn(object returnValue, params object[] outputs);

        IMethodReturn CreateExceptionMethodReturn(Exception ex);
    }

    public interface IMethodReturn
    {
        object ReturnValue { get; set; }

        Exception Exception { get; set; }
    }

    public interface IParameterCollection
    {
        int Count { get; }

        object this[int index] { get; }

        object this[string parameterName] { get; }

        string ParameterName(int index);

        ParameterInfo GetParameterInfo(int index);

        bool ContainsParameter(string parameterName);
    }

    /// <summary>Marks a method, property or class whose calls run through the handler it creates.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Class)]
    public abstract class HandlerAttribute : Attribute
    {
        /// <summary>Called with the container that built the object, on every intercepted call.</summary>
        public abstract ICallHandler CreateHandler(IUnityContainer container);

        /// <summary>Not applied by the pipeline itself: CreateHandler should copy it to the handler.</summary>
        public int Order { get; set; }
    }

    public class InterceptionBehavior<TBehavior> : InjectionMember
    {
    }

    public class Interceptor<TInterceptor> : InjectionMember
    {
    }

    /// <summary>The behaviour of running HandlerAttribute handlers; VirtualMethodInterceptor implies it here.</summary>
    public class PolicyInjectionBehavior
    {
    }

    /// <summary>Builds intercepted objects as subclasses (Castle DynamicProxy class proxies).</summary>
    public class VirtualMethodInterceptor
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();

        /// <summary>Non-sealed classes that DynamicProxy can reach (public, or internal with InternalsVisibleTo).</summary>
        internal static bool CanIntercept(Type type)
        {
            return type.IsClass && !type.IsSealed && ProxyUtil.IsAccessible(type);
        }

        /// <summary>Creates the proxy through the proxy's twin of <paramref name="constructor"/>.</summary>
        internal static object CreateProxy(ConstructorInfo constructor, object[] arguments, IUnityContainer container)
        {
            var type = constructor.DeclaringType;
            var proxyType = Generator.ProxyBuilder.CreateClassProxyType(type, Type.EmptyTypes, ProxyGenerationOptions.Default);
            var parameterTypes = new[] { typeof(IInterceptor[]) }
                .Concat(constructor.GetParameters().Select(p => p.ParameterType)).ToArray();
            var interceptors = new IInterceptor[] { new PolicyInterceptor(type, container) };
            return proxyType.GetConstructor(parameterTypes).Invoke(new object[] { interceptors }.Concat(arguments).ToArray());
        }
    }

    internal sealed class PolicyInterceptor : IInterceptor
    {
        private static readonly ConcurrentDictionary<Tuple<Type, MethodInfo>, HandlerAttribute[]> AttributeCache =
            new ConcurrentDictionary<Tuple<Type, MethodInfo>, HandlerAttribute[]>();

        private readonly Type type;
        private readonly IUnityContainer container;

        public PolicyInterceptor(Type type, IUnityContainer container)
        {
            this.type = type;
            this.container = container;
        }

        public void Intercept(IInvocation invocation)
        {
            var attributes = AttributeCache.GetOrAdd(Tuple.Create(type, invocation.Method), key => FindAttributes(key.Item1, key.Item2));
            if (attributes.Length == 0)
            {
                invocation.Proceed();
                return;
            }

            var handlers = attributes.Select(a => a.CreateHandler(container)).Where(h => h != null).OrderBy(h => h.Order).ToList();
            var input = new MethodInvocation(invocation);
            var result = Step(handlers, 0, invocation)(input, () => Step(handlers, 1, invocation));
            if (result.Exception != null)
            {
                ExceptionDispatchInfo.Capture(result.Exception).Throw();
            }

            // A handler that swallowed an exception may leave no value where the method returns a struct.
            var returnType = invocation.GetConcreteMethod().ReturnType;
            invocation.ReturnValue = result.ReturnValue == null && returnType.IsValueType && returnType != typeof(void)
                ? Activator.CreateInstance(returnType)
                : result.ReturnValue;
        }

        // The pipeline from handler 'index' on; past the last handler, the real method (its exception
        // captured in the returned IMethodReturn).
        private static InvokeHandlerDelegate Step(List<ICallHandler> handlers, int index, IInvocation invocation)
        {
            if (index < handlers.Count)
            {
                return (input, getNext) => handlers[index].Invoke(input, () => Step(handlers, index + 1, invocation));
            }
            return (input, getNext) =>
            {
                try
                {
                    invocation.Proceed();
                    return input.CreateMethodReturn(invocation.ReturnValue);
                }
                catch (Exception ex)
                {
                    return input.CreateExceptionMethodReturn(ex);
                }
            };
        }

        // The method's handler attributes (also on the property it belongs to), those of the interface
        // members it implements, then those of the class.
        private static HandlerAttribute[] FindAttributes(Type type, MethodInfo method)
        {
            var found = new List<HandlerAttribute>(HandlersOn(method));
            foreach (var contract in type.GetInterfaces())
            {
                var map = type.GetInterfaceMap(contract);
                for (var i = 0; i < map.TargetMethods.Length; i++)
                {
                    if (SameMethod(map.TargetMethods[i], method))
                    {
                        found.AddRange(HandlersOn(map.InterfaceMethods[i]));
                    }
                }
            }
            found.AddRange(Attribute.GetCustomAttributes(type, typeof(HandlerAttribute), true).Cast<HandlerAttribute>());
            return found.ToArray();
        }

        private static IEnumerable<HandlerAttribute> HandlersOn(MethodInfo method)
        {
            var property = !method.IsSpecialName ? null : method.DeclaringType
                .GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .FirstOrDefault(p => p.GetAccessors(true).Any(a => SameMethod(a, method)));
            var onProperty = property == null ? new Attribute[0] : Attribute.GetCustomAttributes(property, typeof(HandlerAttribute), true);
            return Attribute.GetCustomAttributes(method, typeof(HandlerAttribute), true).Concat(onProperty).Cast<HandlerAttribute>();
        }

        private static bool SameMethod(MethodInfo a, MethodInfo b)
        {
            return a.DeclaringType == b.DeclaringType && a.MetadataToken == b.MetadataToken;
        }
    }

    internal sealed class MethodInvocation : IMethodInvocation
    {
        public MethodInvocation(IInvocation invocation)
        {
            var parameters = invocation.Method.GetParameters();
            Arguments = new ParameterCollection(invocation.Arguments, parameters, p => true);
            Inputs = new ParameterCollection(invocation.Arguments, parameters, p => !p.IsOut);
            MethodBase = invocation.GetConcreteMethod();
            Target = invocation.InvocationTarget;
        }

        public IParameterCollection Arguments { get; private set; }

        public IParameterCollection Inputs { get; private set; }

        public MethodBase MethodBase { get; private set; }

        public object Target { get; private set; }

        /// <summary>Outputs are not copied: ref/out values set by the real method reach the caller anyway.</summary>
        public IMethodReturn CreateMethodReturn(object returnValue, params object[] outputs)
        {
            return new MethodReturn { ReturnValue = returnValue };
        }

        public IMethodReturn CreateExceptionMethodReturn(Exception ex)
        {
            return new MethodReturn { Exception = ex };
        }
    }

    internal sealed class MethodReturn : IMethodReturn
    {
        public object ReturnValue { get; set; }

        public Exception Exception { get; set; }
    }

    /// <summary>A live view of some of the call's arguments.</summary>
    internal sealed class ParameterCollection : IParameterCollection
    {
        private readonly object[] values;
        private readonly ParameterInfo[] parameters;
        private readonly int[] positions;

        public ParameterCollection(object[] values, ParameterInfo[] parameters, Func<ParameterInfo, bool> include)
        {
            this.values = values;
            this.parameters = parameters;
            positions = Enumerable.Range(0, parameters.Length).Where(i => include(parameters[i])).ToArray();
        }

        public int Count
        {
            get { return positions.Length; }
        }

        public object this[int index]
        {
            get { return values[positions[index]]; }
        }

        public object this[string parameterName]
        {
            get
            {
                var index = IndexOf(parameterName);
                if (index < 0)
                {
                    throw new ArgumentException("No parameter is named " + parameterName + ".", "parameterName");
                }
                return this[index];
            }
        }

        public string ParameterName(int index)
        {
            return GetParameterInfo(index).Name;
        }

        public ParameterInfo GetParameterInfo(int index)
        {
            return parameters[positions[index]];
        }

        public bool ContainsParameter(string parameterName)
        {
            return IndexOf(parameterName) >= 0;
        }

        private int IndexOf(string parameterName)
        {
            return Array.FindIndex(positions, p => parameters[p].Name == parameterName);
        }
    }
}
