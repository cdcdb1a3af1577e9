// Stand-in for the Unity 2-4 dependency-injection container (Microsoft.Practices.Unity): type and
// instance registrations (optionally named), transient and container-controlled lifetimes, constructor
// injection, InjectionConstructor, DependencyOverrides, and building virtual-method-intercepted
// objects (see Interception.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer : IDisposable
    {
        IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers);

        IUnityContainer RegisterInstance(Type t, string name, object instance, LifetimeManager lifetime);

        object Resolve(Type t, string name, params ResolverOverride[] resolverOverrides);

        bool IsRegistered(Type t, string name);
    }

    /// <summary>Decides how many objects one registration makes; without one, every resolve makes a new object.</summary>
    public abstract class LifetimeManager
    {
        internal abstract object GetValue(Func<object> create);

        internal virtual void Dispose()
        {
        }
    }

    /// <summary>One object per registration, made on first resolve (or given to RegisterInstance), disposed with the container.</summary>
    public class ContainerControlledLifetimeManager : LifetimeManager
    {
        private readonly object sync = new object();
        private object value;
        private bool hasValue;

        internal void SetValue(object instance)
        {
            lock (sync)
            {
                value = instance;
                hasValue = true;
            }
        }

        internal override object GetValue(Func<object> create)
        {
            lock (sync)
            {
                if (!hasValue)
                {
                    value = create();
                    hasValue = true;
                }
                return value;
            }
        }

        internal override void Dispose()
        {
            lock (sync)
            {
                if (!(value is IUnityContainer))
                {
                    (value as IDisposable)?.Dispose();
                }
                value = null;
                hasValue = false;
            }
        }
    }

    internal sealed class TransientLifetimeManager : LifetimeManager
    {
        internal override object GetValue(Func<object> create)
        {
            return create();
        }
    }

    /// <summary>Something a registration carries beyond its types: a constructor choice, interception.</summary>
    public abstract class InjectionMember
    {
    }

    /// <summary>
    /// Picks the constructor and its arguments. Each value is either a Type (the parameter has exactly
    /// that type and is resolved, overrides first) or a value passed as is.
    /// </summary>
    public class InjectionConstructor : InjectionMember
    {
        public InjectionConstructor(params object[] parameterValues)
        {
            ParameterValues = parameterValues ?? new object[] { null };
        }

        internal object[] ParameterValues { get; private set; }

        internal bool Matches(ParameterInfo[] parameters)
        {
            if (parameters.Length != ParameterValues.Length)
            {
                return false;
            }
            for (var i = 0; i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                var value = ParameterValues[i];
                var matches = value is Type ? type == (Type)value
                    : value == null ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null
                    : type.IsInstanceOfType(value);
                if (!matches)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public abstract class ResolverOverride
    {
        internal abstract bool TryGetValue(Type dependencyType, out object value);
    }

    /// <summary>
    /// Values for dependencies of a given type (null included), used for every constructor parameter
    /// of that exact type in the whole Resolve call: the object asked for and everything built under it.
    /// </summary>
    public class DependencyOverrides : ResolverOverride, IEnumerable
    {
        private readonly Dictionary<Type, object> values = new Dictionary<Type, object>();

        public void Add(Type typeToOverride, object overrideValue)
        {
            values[typeToOverride] = overrideValue;
        }

        internal override bool TryGetValue(Type dependencyType, out object value)
        {
            return values.TryGetValue(dependencyType, out value);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return values.GetEnumerator();
        }
    }

    public class ResolutionFailedException : Exception
    {
        public ResolutionFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class UnityContainer : IUnityContainer
    {
        private readonly Dictionary<Tuple<Type, string>, Registration> registrations = new Dictionary<Tuple<Type, string>, Registration>();

        public UnityContainer()
        {
            RegisterInstance(typeof(IUnityContainer), null, this, null);
        }

        public IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            // The mapped type is only looked at when it is resolved, so a type that can't load here
            // (a WPF window under Mono) can still be registered.
            to = to ?? from;
            var registration = new Registration
            {
                To = to,
                Lifetime = lifetimeManager ?? new TransientLifetimeManager(),
                Members = injectionMembers ?? new InjectionMember[0]
            };
            lock (registrations)
            {
                registrations[Tuple.Create(from, name)] = registration;
            }
            return this;
        }

        public IUnityContainer RegisterInstance(Type t, string name, object instance, LifetimeManager lifetime)
        {
            // A lifetime of any other kind is dropped here and a null instance or lifetime is
            // accepted; real Unity keeps the given manager and throws ArgumentNullException for a
            // null instance.
            var manager = lifetime as ContainerControlledLifetimeManager ?? new ContainerControlledLifetimeManager();
            manager.SetValue(instance);
            return RegisterType(t, instance?.GetType() ?? t, name, manager);
        }

        public bool IsRegistered(Type t, string name)
        {
            lock (registrations)
            {
                return registrations.ContainsKey(Tuple.Create(t, name));
            }
        }

        public object Resolve(Type t, string name, params ResolverOverride[] resolverOverrides)
        {
            return Resolve(t, name, new BuildContext(resolverOverrides));
        }

        /// <summary>Disposes the objects that container-controlled registrations hold (but not this container).</summary>
        public void Dispose()
        {
            List<LifetimeManager> managers;
            lock (registrations)
            {
                managers = registrations.Values.Select(r => r.Lifetime).Distinct().ToList();
                registrations.Clear();
            }
            foreach (var manager in managers)
            {
                manager.Dispose();
            }
        }

        private object Resolve(Type type, string name, BuildContext context)
        {
            Registration registration;
            lock (registrations)
            {
                // The lookup is by exact type, so an open generic registration such as IList<>
                // does not serve a closed type here, as it does in real Unity.
                registrations.TryGetValue(Tuple.Create(type, name), out registration);
            }
            var step = type.FullName + (name == null ? "" : "(\"" + name + "\")")
                + (registration == null || registration.To == type ? "" : " as " + registration.To.FullName);
            // Real Unity does not detect a circular dependency and recurses until the stack
            // overflows; here the repeated step ends in a ResolutionFailedException that names the
            // chain.
            var isCycle = context.Chain.Contains(step);
            context.Chain.Add(step);
            try
            {
                if (isCycle)
                {
                    throw Failure(context, "it depends on itself", null);
                }
                if (registration != null)
                {
                    return registration.Lifetime.GetValue(() => Build(registration.To, registration.Members, context));
                }
                // Real Unity builds an unregistered concrete class under any name; here a name
                // with no registration always fails.
                if (name != null || !type.IsClass || type.IsAbstract || type == typeof(string) || type.ContainsGenericParameters)
                {
                    throw Failure(context, name == null ? "it is not registered and cannot be constructed" : "nothing is registered under that name", null);
                }
                return Build(type, new InjectionMember[0], context);
            }
            finally
            {
                context.Chain.RemoveAt(context.Chain.Count - 1);
            }
        }

        private object Build(Type type, InjectionMember[] members, BuildContext context)
        {
            var injection = members.OfType<InjectionConstructor>().LastOrDefault();
            // No [InjectionConstructor] attribute is read, and among equally long constructors the
            // first one reflection returns wins; real Unity honours the attribute and throws when
            // the longest length is shared.
            var constructor = type.GetConstructors()
                .Where(c => injection == null || injection.Matches(c.GetParameters()))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                throw Failure(context, injection == null ? "it has no public constructor" : "no public constructor matches its InjectionConstructor", null);
            }

            // Only constructor parameters are filled here; [Dependency] properties,
            // [InjectionMethod] methods, InjectionProperty and InjectionMethod are not applied as
            // real Unity applies them.
            var parameters = constructor.GetParameters();
            var arguments = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                var value = injection?.ParameterValues[i];
                arguments[i] = injection != null && !(value is Type) ? value : ResolveDependency(parameters[i].ParameterType, context);
            }

            try
            {
                // Interceptor<VirtualMethodInterceptor> alone turns on the handler pipeline here,
                // and InterceptionBehavior members are ignored; real Unity runs handlers only with
                // the PolicyInjectionBehavior added as a behaviour.
                return members.OfType<Interceptor<VirtualMethodInterceptor>>().Any() && VirtualMethodInterceptor.CanIntercept(type)
                    ? VirtualMethodInterceptor.CreateProxy(constructor, arguments, this)
                    : constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex)
            {
                throw Failure(context, "its constructor threw " + ex.InnerException.GetType().Name + ": " + ex.InnerException.Message, ex.InnerException);
            }
        }

        private object ResolveDependency(Type type, BuildContext context)
        {
            foreach (var resolverOverride in context.Overrides)
            {
                object value;
                if (resolverOverride != null && resolverOverride.TryGetValue(type, out value))
                {
                    return value;
                }
            }
            return Resolve(type, null, context);
        }

        private static ResolutionFailedException Failure(BuildContext context, string reason, Exception inner)
        {
            return new ResolutionFailedException(string.Format(
                "Resolution of the dependency failed: {0} could not be built because {1}. Chain: {2}.",
                context.Chain.Last(), reason, string.Join(" -> ", context.Chain)), inner);
        }

        private sealed class Registration
        {
            public Type To;
            public LifetimeManager Lifetime;
            public InjectionMember[] Members;
        }

        private sealed class BuildContext
        {
            public BuildContext(ResolverOverride[] overrides)
            {
                Overrides = overrides ?? new ResolverOverride[0];
            }

            public ResolverOverride[] Overrides { get; private set; }

            public List<string> Chain { get; } = new List<string>();
        }
    }

    /// <summary>The generic forms of the container calls.</summary>
    public static class UnityContainerExtensions
    {
        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), null, null, injectionMembers);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), null, lifetimeManager, injectionMembers);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name, params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), name, null, injectionMembers);
        }

        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
            where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), name, lifetimeManager, injectionMembers);
        }

        public static IUnityContainer RegisterType<T>(this IUnityContainer container, params InjectionMember[] injectionMembers)
        {
            return container.RegisterType(typeof(T), typeof(T), null, null, injectionMembers);
        }

        public static IUnityContainer RegisterType<T>(this IUnityContainer container, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            return container.RegisterType(typeof(T), typeof(T), null, lifetimeManager, injectionMembers);
        }

        public static IUnityContainer RegisterInstance<TInterface>(this IUnityContainer container, TInterface instance)
        {
            return container.RegisterInstance(typeof(TInterface), null, instance, null);
        }

        public static IUnityContainer RegisterInstance<TInterface>(this IUnityContainer container, string name, TInterface instance)
        {
            return container.RegisterInstance(typeof(TInterface), name, instance, null);
        }

        public static T Resolve<T>(this IUnityContainer container, params ResolverOverride[] overrides)
        {
            return (T)container.Resolve(typeof(T), null, overrides);
        }

        public static T Resolve<T>(this IUnityContainer container, string name, params ResolverOverride[] overrides)
        {
            return (T)container.Resolve(typeof(T), name, overrides);
        }

        public static bool IsRegistered<T>(this IUnityContainer container)
        {
            return container.IsRegistered(typeof(T), null);
        }
    }
}
