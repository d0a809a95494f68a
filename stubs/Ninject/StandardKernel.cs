// Stand-in for the Ninject package (not served here): the members 005 and 016 call. A module's
// Load binds services to implementations; the kernel creates an implementation through its widest
// constructor whose parameters are given as constructor arguments or are bound services, and keeps
// one instance of a binding in singleton scope.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ninject.Modules
{
    public abstract class NinjectModule
    {
        internal readonly List<Binding> Bindings = new List<Binding>();

        public abstract void Load();

        protected Binding Bind<TService>()
        {
            var binding = new Binding(typeof(TService));
            Bindings.Add(binding);
            return binding;
        }
    }

    public class Binding
    {
        internal readonly Type Service;
        internal Type Implementation;
        internal bool Singleton;
        internal object Instance;
        internal readonly Dictionary<Type, object> Arguments = new Dictionary<Type, object>();

        internal Binding(Type service)
        {
            Service = Implementation = service;
        }

        public Binding To<TImplementation>()
        {
            Implementation = typeof(TImplementation);
            return this;
        }

        public Binding InSingletonScope()
        {
            Singleton = true;
            return this;
        }

        public Binding WithConstructorArgument(Type type, object value)
        {
            Arguments[type] = value;
            return this;
        }
    }
}

namespace Ninject
{
    using Ninject.Modules;

    public class StandardKernel
    {
        private readonly Dictionary<Type, Binding> _bindings = new Dictionary<Type, Binding>();

        public StandardKernel(params NinjectModule[] modules)
        {
            foreach (var module in modules)
            {
                module.Load();
                // A later binding for the same service replaces the earlier one in this stub;
                // Ninject keeps both, and Get on such a service fails as ambiguous.
                foreach (var binding in module.Bindings)
                    _bindings[binding.Service] = binding;
            }
        }

        public T Get<T>()
        {
            return (T)Resolve(typeof(T));
        }

        private object Resolve(Type service)
        {
            Binding binding;
            // An unbound service throws here; Ninject binds an unbound concrete class to itself
            // and creates it.
            if (!_bindings.TryGetValue(service, out binding))
                throw new InvalidOperationException("No binding for " + service.FullName);
            if (binding.Instance != null)
                return binding.Instance;
            var constructor = binding.Implementation.GetConstructors()
                .Where(c => c.GetParameters().All(p => binding.Arguments.ContainsKey(p.ParameterType) || _bindings.ContainsKey(p.ParameterType)))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
                throw new InvalidOperationException("No usable constructor for " + binding.Implementation.FullName);
            var arguments = constructor.GetParameters()
                .Select(p => binding.Arguments.ContainsKey(p.ParameterType) ? binding.Arguments[p.ParameterType] : Resolve(p.ParameterType))
                .ToArray();
            var instance = constructor.Invoke(arguments);
            if (binding.Singleton)
                binding.Instance = instance;
            return instance;
        }
    }
}
