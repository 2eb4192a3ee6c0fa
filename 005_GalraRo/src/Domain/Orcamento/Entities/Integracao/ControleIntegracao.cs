/*
 * Holds one integration control record and checks it before persistence. The OidIntegracao,
 * OidOperacao and OidStatus setters accept only integers defined in TipoIntegracaoSistema,
 * OperacaoIntegracaoSistema and SituacaoIntegracaoSistema. The ChavePrimaria setter rejects null
 * or empty text. SaveOrUpdate adds length checks, shortens Observacao, and then saves and flushes
 * through the base class. AdicionarHistorico copies the current status fields into a new
 * ControleIntegracaoHistorico child, so callers set the status first and then call it.
 */
using GalraRo.Comum;
using GalraRo.Core.Exceptions;
using GalraRo.Repositorios.Integracao;
using GalraRo.Spring.Data;
using System;
using System.Collections.Generic;

namespace GalraRo.Domain.Orcamento.Entities.Integracao
{
    public class ControleIntegracao : DomainBaseRepository<ControleIntegracao, IControleIntegracaoRepository>
    {
        #region Propriedades

        public virtual int Id { get; set; }
        
        private int _oidIntegracao;
        public virtual int OidIntegracao 
        { 
            get { return _oidIntegracao; } 
            set 
            {
                // Enum.IsDefined matches the int against the enum's declared values, so an
                // out-of-range number throws a plain Exception and the old value stays in place.
                if (!Enum.IsDefined(typeof(TipoIntegracaoSistema), value))
                    throw new Exception("OidIntegracao inválido");

                _oidIntegracao = value; 
            }
        }

        private string _chavePrimaria;
        public virtual string ChavePrimaria 
        { 
            get { return _chavePrimaria; }
            set
            {
                // Null and empty are refused, but text made only of whitespace still passes.
                if (String.IsNullOrEmpty(value))
                    throw new Exception("ChavePrimaria não informada");

                _chavePrimaria = value;
            }
        }

        public virtual string ChavePrimariaRelacionada { get; set; }

        private int _oidOperacao;
        public virtual int OidOperacao 
        { 
            get { return _oidOperacao; } 
            set
            {
                if (!Enum.IsDefined(typeof(OperacaoIntegracaoSistema), value))
                    throw new Exception("OidOperacao inválido");

                _oidOperacao = value;
            }
        }

        public virtual DateTime DataOperacao { get; set; }

        private int _oidStatus;
        public virtual int OidStatus 
        { 
            get { return _oidStatus; } 
            set
            {
                if (!Enum.IsDefined(typeof (SituacaoIntegracaoSistema), value))
                    throw new Exception("OidStatus inválido");

                _oidStatus = value;
            }
        }

        public virtual DateTime DataStatus { get; set; }

        public virtual int IdTipoErro { get; set; }

        public virtual string Observacao { get; set; }



        public virtual IList<ControleIntegracaoHistorico> Historicos { get; set; }

        public virtual ControleIntegracao ControleIntegracaoMestre { get; set; }
        
        #endregion

        #region Métodos de Negócio

        public override void SaveOrUpdate()
        {
            // A 31-character key throws DomainLayerException before anything is written, while
            // exactly 30 passes. ChavePrimariaRelacionada below has the same limit but may be
            // null.
            if (!String.IsNullOrEmpty(ChavePrimaria) && ChavePrimaria.Length > 30)
                throw new DomainLayerException($"Chave Primaria [{ChavePrimaria}] está maior que 30 caracteres, não poderá ser gravado.");

            if (!String.IsNullOrEmpty(ChavePrimariaRelacionada) && ChavePrimariaRelacionada.Length > 30)
                throw new DomainLayerException($"Chave Primaria Relacionada [{ChavePrimariaRelacionada}] está maior que 30 caracteres, não poderá ser gravado.");

            // An overlong Observacao is cut instead of refused: 300 characters keep the first 254.
            if (!String.IsNullOrEmpty(Observacao) && Observacao.Length > 254)
                Observacao = Observacao.Substring(0, 254);

            base.SaveOrUpdate();
            base.Flush();
        }
        
        public virtual void AdicionarHistorico()
        {
            // The list is created on first use, so a record built without history can still take
            // an entry.
            if (Historicos == null)
                Historicos = new List<ControleIntegracaoHistorico>();
            
            // Observacao may be null or empty. Text is cut to 254 characters so
            // the copy matches the saved value.
            if (!String.IsNullOrEmpty(Observacao) && Observacao.Length > 254)
                Observacao = Observacao.Substring(0, 254);

            // Each call appends a new entry that points back to this record, even if nothing has
            // changed since the last call. The entry is only added to the list and is not saved
            // here.
            Historicos.Add(new ControleIntegracaoHistorico() 
            { 
                ControleIntegracao = this,
                DataStatus = this.DataStatus,
                OidStatus = this.OidStatus,
                IdTipoErro = this.IdTipoErro,
                Observacao = this.Observacao
            });
        }

        #endregion
    }
}
