// Stand-in for Ninject.Web.Common (not served): keeps the application's kernel and hands it to
// MVC's DependencyResolver, as Ninject's MVC integration does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernelInstance;

        public IKernel Kernel { get { return kernelInstance; } }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            kernelInstance = createKernelCallback();
            DependencyResolver.SetResolver(new KernelResolver(kernelInstance));
        }

        public void ShutDown()
        {
            if (kernelInstance != null)
                kernelInstance.Dispose();
            kernelInstance = null;
        }

        private class KernelResolver : IDependencyResolver
        {
            private readonly IKernel kernel;

            public KernelResolver(IKernel kernel)
            {
                this.kernel = kernel;
            }

            public object GetService(Type serviceType)
            {
                return kernel.Get(serviceType);
            }

            public IEnumerable<object> GetServices(Type serviceType)
            {
                // Gives at most one service here, whereas Ninject resolves every matching binding.
                return new[] { kernel.Get(serviceType) }.Where(s => s != null);
            }
        }
    }

    public class OnePerRequestHttpModule : IHttpModule
    {
        /// <summary>
        /// Does nothing in this stub, whereas Ninject's module releases request-scoped objects at
        /// the end of each request.
        /// </summary>
        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }

    public class NinjectHttpModule : IHttpModule
    {
        private IHttpModule module;

        // Initializes the IHttpModule bound in the kernel.
        public void Init(HttpApplication context)
        {
            var kernel = new Bootstrapper().Kernel;
            module = kernel == null ? null : kernel.Get(typeof(IHttpModule)) as IHttpModule;
            if (module != null)
                module.Init(context);
        }

        public void Dispose()
        {
            if (module != null)
                module.Dispose();
        }
    }

    public class HttpApplicationInitializationHttpModule : IHttpModule
    {
        public void Init(HttpApplication context)
        {
        }

        public void Dispose()
        {
        }
    }
}
