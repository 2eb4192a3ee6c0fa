using System;
using System.Configuration;

namespace GalraRo.Core
{
    /// <summary>
    /// Where the parameters are kept between reads.
    /// </summary>
    public enum CacheParametros
    {
        Nenhum,
        ApplicationCache
    }

    /// <summary>
    /// Which caches are on, from the appSettings of the same names ("true" turns one on).
    /// CacheParametros names a value of the enum.
    /// </summary>
    public static class CacheConfig
    {
        public static bool CacheAplicacaoAtivado => Flag(nameof(CacheAplicacaoAtivado));
        public static bool CacheUsuarioLogadoAtivado => Flag(nameof(CacheUsuarioLogadoAtivado));
        public static bool CacheRequisicaoAtivado => Flag(nameof(CacheRequisicaoAtivado));
        public static bool LogarOperacoesCacheRequisicao => Flag(nameof(LogarOperacoesCacheRequisicao));

        public static CacheParametros CacheParametros =>
            Enum.TryParse(ConfigurationManager.AppSettings[nameof(CacheParametros)], true, out CacheParametros valor) ? valor : CacheParametros.Nenhum;

        private static bool Flag(string chave) => string.Equals(ConfigurationManager.AppSettings[chave], "true", StringComparison.OrdinalIgnoreCase);
    }
}
