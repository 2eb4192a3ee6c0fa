/*
 * Subclasses Spring's LocalSessionFactoryObject to hook NHibernate configuration post-processing.
 * It installs QueryHintInterceptor and then runs the base processing. When mapping assemblies are
 * named, it adds every Fluent NHibernate class map found in them to the same Configuration, and it
 * can also write the mappings out as files.
 */
using System.Reflection;
using FluentNHibernate.Cfg;
using NHibernate;
using NHibernate.Cfg;
using Spring.Data.NHibernate;

namespace GalraRo.Spring.Data.NHibernate
{
    public class FluentNHibernateLocalSessionFactoryObject : LocalSessionFactoryObject
    {
        public string FluentNHibernateExportDirectory { get; set; }
        public string[] FluentNHibernateMappingAssemblies { get; set; }

        protected override void PostProcessConfiguration(Configuration config)
        {
	        // The interceptor is registered on the Configuration itself, so every session built
	        // from the resulting factory prepares its SQL through it.
	        config.SetInterceptor(new QueryHintInterceptor());
            base.PostProcessConfiguration(config);
            // With no assembly names set, no fluent mappings are added and only the base
            // configuration applies.
            if (FluentNHibernateMappingAssemblies != null)
                Fluently.Configure(config)
                        .Mappings(m =>
                                    {
                                        foreach (string assemblyName in FluentNHibernateMappingAssemblies)
                                        {
                                            // Each entry is a full or simple assembly name for
                                            // Assembly.Load; a name that cannot be resolved throws
                                            // and stops configuration.
                                            m.FluentMappings.AddFromAssembly(Assembly.Load(assemblyName));
                                            // The export target is set inside the loop, so it is
                                            // applied once for each listed assembly.
                                            if (!string.IsNullOrEmpty(FluentNHibernateExportDirectory))
                                                m.FluentMappings.ExportTo(FluentNHibernateExportDirectory);
                                        }
                                    })
                        .BuildConfiguration();
        }
    }
}
