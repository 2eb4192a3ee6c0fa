// Stand-in for Spring.NET's Spring.Data.NHibernate.LocalSessionFactoryObject: a factory object whose
// product (what the container hands out for its id) is the NHibernate ISessionFactory built from
// HibernateProperties, after subclasses add to the configuration in PostProcessConfiguration.
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;
using Spring.Objects.Factory;

namespace Spring.Data.NHibernate
{
    public class LocalSessionFactoryObject : IFactoryObject, IInitializingObject, IDisposable
    {
        /// <summary>NHibernate settings, e.g. dialect, connection.driver_class, connection.connection_string.</summary>
        public IDictionary<string, string> HibernateProperties { get; set; }

        /// <summary>Creates the tables and columns the mappings name that the database lacks yet.</summary>
        public bool SchemaUpdate { get; set; }

        public Configuration Configuration { get; private set; }

        private ISessionFactory _sessionFactory;

        public void AfterPropertiesSet()
        {
            var config = new Configuration();
            if (HibernateProperties != null)
                config.AddProperties(HibernateProperties);
            PostProcessConfiguration(config);
            Configuration = config;
            if (SchemaUpdate)
                new SchemaUpdate(config).Execute(false, true);
            _sessionFactory = config.BuildSessionFactory();
        }

        protected virtual void PostProcessConfiguration(Configuration config)
        {
        }

        public object GetObject() => _sessionFactory;

        public Type ObjectType => typeof(ISessionFactory);

        public bool IsSingleton => true;

        public void Dispose() => _sessionFactory?.Dispose();
    }
}
