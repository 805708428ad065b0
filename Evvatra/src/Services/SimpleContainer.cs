/*
 * One dictionary from service type to factory delegate is the whole container. Each Register
 * overload stores a factory, and Resolve looks one up and calls it. Create builds instances by
 * reflection and resolves their constructor arguments through the same dictionary. A later
 * registration for a type replaces the earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using XLabs.Ioc;
using Evvatra.Interfaces;

namespace Evvatra.Services
{
    /// <summary>
    /// The app's IContainer, handed to XLabs' Resolver: an instance registered is the one resolved;
    /// a registered type is built on each resolve through its constructor, whose parameters are
    /// resolved in turn; a single registration is built once, on first use.
    /// </summary>
    public class SimpleContainer : IContainer, IResolver
    {
        readonly Dictionary<Type, Func<object>> registrations = new Dictionary<Type, Func<object>>();

        public void Register<RegisterType>(RegisterType instance) where RegisterType : class
        {
            Set(typeof(RegisterType), () => instance);
        }

        public void Register<RegisterType>() where RegisterType : class
        {
            Set(typeof(RegisterType), () => Create(typeof(RegisterType)));
        }

        public void Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            Set(typeof(RegisterType), () => Create(typeof(RegisterImplementation)));
        }

        public void RegisterSingle<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            // Lazy runs Create only once, even when the first resolves race, and every later
            // resolve returns that object.
            var instance = new Lazy<object>(() => Create(typeof(RegisterImplementation)));
            Set(typeof(RegisterType), () => instance.Value);
        }

        public object Resolve(Type type)
        {
            Func<object> factory;
            lock (registrations)
                registrations.TryGetValue(type, out factory);
            // Invoked after the lock is released, so building an object does not keep the
            // dictionary locked; an unregistered type gives null, not an exception.
            return factory?.Invoke();
        }

        public bool IsRegistered(Type type)
        {
            lock (registrations)
                return registrations.ContainsKey(type);
        }

        void Set(Type type, Func<object> factory)
        {
            lock (registrations)
                registrations[type] = factory;
        }

        object Create(Type type)
        {
            // Uses the public instance constructor with the most parameters; a type without one
            // makes First throw.
            var constructor = type.GetTypeInfo().DeclaredConstructors
                .Where(c => c.IsPublic && !c.IsStatic)
                .OrderByDescending(c => c.GetParameters().Length)
                .First();
            // Every parameter type must be registered, or InvalidOperationException names the type
            // being built and the missing one.
            var arguments = constructor.GetParameters()
                .Select(p => IsRegistered(p.ParameterType) ? Resolve(p.ParameterType) : throw new InvalidOperationException($"{type.Name} needs {p.ParameterType.Name}, which is not registered."))
                .ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
