// Stands in for Autofac.Extras.CommonServiceLocator (not served): a CommonServiceLocator that resolves through Autofac.
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;

namespace Autofac.Extras.CommonServiceLocator
{
    public class AutofacServiceLocator : global::CommonServiceLocator.ServiceLocatorImplBase
    {
        readonly IComponentContext container;

        public AutofacServiceLocator(IComponentContext container)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return key == null ? container.Resolve(serviceType) : container.ResolveNamed(key, serviceType);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            var enumerable = typeof(IEnumerable<>).MakeGenericType(serviceType);
            return ((IEnumerable<object>)container.Resolve(enumerable)).ToArray();
        }
    }
}
