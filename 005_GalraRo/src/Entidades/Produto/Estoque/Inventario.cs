/*
 * Records one inventory count of a product at a branch, optionally for one lot, within a numbered
 * reading (Leitura). Setting Filial or Lote also copies their codes into CodigoFilial and
 * LoteInterno. Setting Quantidade recomputes Status against the lot's outgoing quantity or the
 * branch stock. For that reason Lote, Produto and Filial should be set before Quantidade. The
 * counting user is loaded lazily from the logged-in credential when not assigned.
 */
using System;
using GalraRo.Core;
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Empresa;
using GalraRo.Entidades.Produto.Lote;
using GalraRo.Entidades.Seguranca;
using GalraRo.Regras.Seguranca;
using GalraRo.Repositorios.Produto.Estoque;
using GalraRo.Security;
using GalraRo.Spring.Data;

namespace GalraRo.Entidades.Produto.Estoque
{
    public class Inventario : DomainBaseRepository<Inventario, IInventarioRepository>
    {
        private double _quantidade;
        private FilialOrcamento _filial;
        private LoteProduto _lote;
        private Usuario _usuario;

        public virtual string CodigoFilial { get; set; }

        public virtual string LoteInterno { get; set; }

        public virtual int Leitura { get; set; }

        public virtual GalraRo.Entidades.Produto.Produto Produto { get; set; }

        public virtual FilialOrcamento Filial
        {
            get { return _filial; }
            set
            {
                _filial = value;
                // Reads value.Codigo, so assigning null throws.
                CodigoFilial = _filial.Codigo;
            }
        }

        public virtual LoteProduto Lote
        {
            get { return _lote; }
            set
            {
                _lote = value;
                // A null lot stores an empty LoteInterno instead of null.
                LoteInterno = _lote != null ? _lote.LoteInterno : string.Empty;
            }
        }

        public virtual double Quantidade
        {
            get
            {
                return _quantidade;
            }
            set
            {
                _quantidade = value;
                // Every assignment recomputes Status from the current Lote, Produto and Filial.
                DefinirStatus();
            }
        }

        public virtual Usuario Usuario
        {
            get
            {
                if (_usuario == null)
                {
                    // Loaded once from the logged-in credential's "OidUsuario" and cached. A user
                    // id that is not found throws.
                    var iduser = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");
                    _usuario = GalraRo.Entidades.Seguranca.Usuario.Repository.Get(iduser);
                    if (_usuario == null)
                        throw new NullReferenceException("Usuário não foi localizado.");
                }
                return _usuario;
            }
            set
            {
                _usuario = value;
            }
        }

        public virtual DateTime Retorno { get; set; }

        public virtual int Status { get; set; }

        public virtual int ItemNaoContado { get; set; }

        public virtual int ContagemEncerrada { get; set; }

        public virtual int QuantidadeRetorno { get; set; }

        public virtual string DescricaoLocalFisico { get; set; }

        public override bool Equals(object obj)
        {
            var outro = obj as Inventario;
            if (outro == null)
                return false;
            // Compares reading, branch code, product code and lot code, where a missing lot counts
            // as null. Filial and Produto must be set on both sides.
            return this.Leitura == outro.Leitura
                && Equals(this.Filial.Codigo, outro.Filial.Codigo)
                && Equals(this.Produto.Codigo, outro.Produto.Codigo)
                && Equals(this.Lote != null ? this.Lote.LoteInterno : null, outro.Lote != null ? outro.Lote.LoteInterno : null);
        }

        /// <summary>
        /// Hashes Leitura, branch code, product code and lot joined as one separated string.
        /// Filial and Produto must be set.
        /// </summary>
        public override int GetHashCode()
        {
            if (Lote != null)
                return string.Format("{0}|{1}|{2}|{3}", this.Leitura, this.Filial.Codigo, this.Produto.Codigo, this.Lote.LoteInterno).GetHashCode();
            else
                return string.Format("{0}|{1}|{2}", this.Leitura, this.Filial.Codigo, this.Produto.Codigo).GetHashCode();
        }

        private void DefinirStatus()
        {
            // Status 1 is the default. It stays 1 when there is neither a lot nor a product, or no
            // branch stock is found.
            Status = 1;

            if (Lote != null)
                Status = Lote.QuantidadeSaidaLote == _quantidade ? 0 : 1;
            else
            {
                if (Produto != null)
                {
                    // Without a lot, the count is compared with the branch stock quantity. Filial
                    // must already be set here, or Filial.Codigo throws.
                    var estoque = Produto.ObterEstoqueFilial(Filial.Codigo, false);
                    if (estoque != null)
                        Status = estoque.Quantidade == _quantidade ? 0 : 1;
                }
            }
        }

    }
}
