/*
 * Represents a load of products for a sales area, with a send flag, a deadline and a name. Its
 * static method hands a franchise CNPJ the loads the repository lists as valid and logs each
 * handover.
 */
using GalraRo.Core.Exceptions;
using GalraRo.Empresa.Franquia.Excecoes;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Empresa.Franquia;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraRo.Entidades.Empresa.Franquia
{
    public class Carga : DomainBaseRepository<Carga, ICargaRepository>
    {
        #region [ Propriedades ]

        public virtual Int32 Codigo
        {
            get;
            set;
        }

        public virtual AreaVenda AreaVenda
        {
            get;
            set;
        }

        public virtual IList<ProdutoCarga> Produtos
        {
            get;
            set;
        }

        public virtual Nullable<Boolean> Enviar
        {
            get;
            set;
        }

        public virtual DateTime DataLimite
        {
            get;
            set;
        }

        public virtual String Nome
        {
            get;
            set;
        }

        #endregion

        #region [ Metodos ]
        /// <summary>
        /// Resolves the area code from the CNPJ through the Pessoa repository and throws a
        /// DomainLayerException naming the CNPJ if none is found. It then lists the area's loads
        /// and throws NenhumaCargaDisponivelFranquiaException for a null or empty result. Otherwise
        /// it saves one LogCarga per load before returning the list, so every successful call
        /// writes logs.
        /// </summary>
        public static IList<Carga> ListarValidas(String cnpjFranquia, Int32 codigoUsuario)
        {
            var codigoAreaVenda = DomainBaseRepository<Pessoa, IPessoaRepository>.Repository.ObterCodigoAreaVendaFranquia(cnpjFranquia);
            if (!codigoAreaVenda.HasValue)
            {
                throw new DomainLayerException("Área de venda não encontrada para o CNPJ: " + cnpjFranquia);
            }

            IList<Carga> cargasValidas = Repository.ListarValidas(codigoAreaVenda.Value);
            if (cargasValidas != null && cargasValidas.Any())
            {
                foreach (Carga carga in cargasValidas)
                {
                    carga.RegistrarLog(cnpjFranquia, codigoUsuario);
                }
            }
            else
            {
                throw new NenhumaCargaDisponivelFranquiaException();
            }
            return cargasValidas;
        }

        /// <summary>
        /// Builds the entry through LogCarga.Criar and saves it at once.
        /// </summary>
        public virtual void RegistrarLog(String cnpjFranquia, Int32 codigoUsuario)
        {
            LogCarga logCarga = LogCarga.Criar(this, cnpjFranquia, codigoUsuario);
            logCarga.SaveOrUpdate();
        }

        #endregion
    }
}
