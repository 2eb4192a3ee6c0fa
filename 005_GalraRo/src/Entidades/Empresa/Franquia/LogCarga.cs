/*
 * Records that a Carga was handed to a franchise CNPJ by a user, with Data taken from the clock
 * when the object is built. Carga.RegistrarLog creates it through Criar and saves it. Codigo is
 * not set here.
 */
using GalraRo.Repositorios.Empresa.Franquia;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Empresa.Franquia
{
    public class LogCarga : DomainBaseRepository<LogCarga, ILogCargaRepository>
    {
        #region [ Construtores ]

        protected LogCarga() { }

        public LogCarga(Carga carga, String cnpjFranquia, Int32 codigoUsuario)
        {
            Carga = carga;
            CnpjFranquia = cnpjFranquia;
            RUsuario = codigoUsuario;
        }

        #endregion

        #region [ Propriedades ]

        public virtual Int32 Codigo
        {
            get;
            set;
        }

        public virtual Int32 RUsuario
        {
            get;
            set;
        }

        public virtual String CnpjFranquia
        {
            get;
            set;
        }

        public virtual Carga Carga
        {
            get;
            set;
        }

        /// <summary>
        /// The initializer runs for both constructors, so even an instance built through the
        /// protected one starts with the current local time.
        /// </summary>
        public virtual DateTime Data { get; set; } = DateTime.Now;

        #endregion

        #region [ Metodos ]
        public static LogCarga Criar(Carga carga, String cnpjFranquia, Int32 codigoUsuario)
        {
            return new LogCarga(carga, cnpjFranquia, codigoUsuario);
        }

        #endregion
    }
}
