/*
 * Records one entry of an order's history: AtribuirDadosPedido copies the order's branch, number,
 * statuses and seller, and SaveOrUpdate persists the entry and flushes straight away.
 */
using System;
using GalraRo.Comum;
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Security;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Venda
{
    public class HistoricoPedido : DomainBaseRepository<HistoricoPedido, IHistoricoPedidoRepository>
    {
        /// <summary>
        /// Empty strings keep these three fields non-null on a new entry unless a caller sets them
        /// otherwise.
        /// </summary>
        public HistoricoPedido()
        {
            TipoLiberacao = string.Empty;
            CodigoSenha = string.Empty;
            Reserva = string.Empty;
        }

        public override void SaveOrUpdate()
        {
            // The defaults below run only for an unsaved entry (Oid 0), so an update keeps its
            // identifier, text, date and user.
            if (Oid == 0)
            {
                Oid = ControlaOID.Repository.ObterNovoOID(GetType().Name);
                // If Historico is null, it ends up holding just this version suffix.
                Historico += string.Format(" Versão: {0}-OrcWeb", FenixConfig.VersaoAplicacao);
                if (Data == DateTime.MinValue) Data = DateTime.Now;
                // A user id that is zero, negative or exactly 7 is replaced by the logged-in
                // user's OidUsuario credential.
                if (OidUsuario <= 0 || OidUsuario == 7) OidUsuario = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
            }

            base.SaveOrUpdate();
            Flush();
        }

        #region Propriedades
        public virtual int Oid { get; set; }
        public virtual DateTime Data { get; set; }
        public virtual string CodigoFilial { get; set; }
        public virtual string Historico { get; set; }
        public virtual int NumeroPedido { get; set; }
        public virtual int SituacaoConferencia { get; set; }
        public virtual SituacaoVenda SituacaoVenda { get; set; }
        public virtual int OidUsuario { get; set; }
        public virtual string CodigoVendedor { get; set; }
        public virtual string CodigoSenha { get; set; }
        public virtual string TipoLiberacao { get; set; }
        public virtual string Reserva { get; set; }
        #endregion Propriedades

        #region Métodos
        public virtual void AtribuirDadosPedido(Pedido pedido)
        {
            CodigoFilial = pedido.Filial.Codigo;
            NumeroPedido = pedido.Numero;
            SituacaoConferencia = pedido.SituacaoConferencia;
            SituacaoVenda = pedido.Situacao;
            // pedido.Filial must not be null; a missing seller yields an empty code instead of
            // null.
            CodigoVendedor = pedido.Vendedor != null ? pedido.Vendedor.Codigo : string.Empty;
        }
        #endregion Métodos
    }
}
