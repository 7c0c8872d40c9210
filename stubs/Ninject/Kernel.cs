// Stand-in for Ninject (not served): a kernel that binds a type to another type or to a method,
// and builds bound types and concrete classes through their constructors.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ninject
{
    public interface IContext
    {
    }

    public interface IBindingToSyntax<T>
    {
        void To<TImplementation>() where TImplementation : T;
        void ToMethod(Func<IContext, T> method);
    }

    public interface IKernel : IDisposable
    {
        IBindingToSyntax<T> Bind<T>();
        object Get(Type service);
    }

    public class StandardKernel : IKernel, IContext
    {
        private readonly Dictionary<Type, Func<IContext, object>> bindings = new Dictionary<Type, Func<IContext, object>>();

        public IBindingToSyntax<T> Bind<T>()
        {
            return new Binding<T>(this);
        }

        /// <summary>
        /// Gives null when no binding or constructor fits, whereas Ninject throws an activation
        /// exception.
        /// </summary>
        public object Get(Type service)
        {
            Func<IContext, object> method;
            if (bindings.TryGetValue(service, out method))
                return method(this);
            if (service.IsAbstract || service.IsInterface || service.IsGenericTypeDefinition)
                return null;
            foreach (var constructor in service.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var arguments = constructor.GetParameters().Select(p => p.ParameterType.IsValueType || p.ParameterType == typeof(string) ? null : Get(p.ParameterType)).ToArray();
                if (arguments.All(a => a != null))
                    return constructor.Invoke(arguments);
            }
            return null;
        }

        /// <summary>
        /// Only forgets the bindings here; Ninject's kernel also disposes the objects it tracks.
        /// </summary>
        public void Dispose()
        {
            bindings.Clear();
        }

        private class Binding<T> : IBindingToSyntax<T>
        {
            private readonly StandardKernel kernel;

            public Binding(StandardKernel kernel)
            {
                this.kernel = kernel;
            }

            public void To<TImplementation>() where TImplementation : T
            {
                kernel.bindings[typeof(T)] = context => kernel.Get(typeof(TImplementation));
            }

            public void ToMethod(Func<IContext, T> method)
            {
                kernel.bindings[typeof(T)] = context => method(context);
            }
        }
    }
}
