/*
 * Creates fenix component instances by class name for direct use, and refuses to when wrapper mode
 * is on. A registered COM ProgID "fenix.<classe>" is activated and configured with the cache
 * parameter, the connection string and an optional log folder; otherwise the shared
 * ConstrutorFenix builds the object. Instances created through the ProgID can be kept in a
 * process-wide cache keyed by class name.
 */
using System;
using System.Collections.Concurrent;
using GalraRo.Core;
using GalraRo.Integracao.Fenix.Exceptions;

namespace GalraRo.Integracao.Fenix
{
    public static class FenixFactory
    {
        static readonly ConcurrentDictionary<string, object> _cachedInstances = new ConcurrentDictionary<string, object>();

        private static fenix.ConstrutorFenix _contrutorFenix = null;

        public static fenix.ConstrutorFenix Construtor
        {
            get
            {
                // Built lazily on first use, with the connection string configured at that moment.
                return _contrutorFenix != null ? _contrutorFenix : (_contrutorFenix = new fenix.ConstrutorFenix { cStringConexao = FenixConfig.ConnectionString });
            }
        }

        private static void AddInstanceToCache(string className, object instance)
        {
            // The first instance stored for a class name is kept; later ones are not cached.
            if (_cachedInstances.ContainsKey(className))
                return;

            _cachedInstances[className] = instance;
        }

        private static object GetInstanceFromCache(string className)
        {
            return _cachedInstances.ContainsKey(className) ? _cachedInstances[className] : null;
        }

        public static object GetOrCreateInstance(string classe, bool cache = false)
        {
            if (FenixConfig.UsarFenixWrapper)
            {
                throw new Exception("FenixWrapper ativado. Acesso direto a dll fenix nao poder ser feito. (metodo FenixFactory.GetOrCreateInstance)");
            }

            // With cache true, a stored instance is returned as is, without being configured
            // again.
            dynamic instance = cache ? GetInstanceFromCache(classe) : null;

            try
            {
                if(instance != null) return instance;

                Type type;
                // Mono cannot activate COM (NotImplementedException): as for an unregistered ProgID, ConstrutorFenix builds it
                try { type = Type.GetTypeFromProgID("fenix." + classe); } catch (NotImplementedException) { type = null; }

                if (type != null)
                {
                    instance = Activator.CreateInstance(type);
                    
                    if (cache)
                    {
                        AddInstanceToCache(classe, instance);
                    }
                    
                    instance.DefinirParametroSemCache(FenixConfig.ParametroSemCache);
                    instance.DefinirStringConexao(FenixConfig.ConnectionString);
                    
                    if (!string.IsNullOrEmpty(FenixConfig.PastaLog))
                    {
                        instance.DefinirPastaLog(FenixConfig.PastaLog);
                    }
                }
                else
                {
                    // Cstr replaces this placeholder through ref; objects built this way are never
                    // cached.
                    instance = new object();

                    Construtor.Cstr(ref instance, classe);
                }
            }
            catch (Exception e)
            {
                // Any failure is wrapped together with whatever instance exists at that point,
                // which may be the placeholder or a partly configured object.
                throw new InicializarInstanciaException(e.Message, e, instance);
            }

            return instance;
        }
    }
}
