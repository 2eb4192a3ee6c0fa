/*
 * Holds one accounting fact: reference Oids, sign, reset flag, document, history text, value, and
 * links to ContaContabil and Venda. SaveOrUpdate fills in the identity and the defaults before
 * handing the record to the repository base and calling Flush. Callers may therefore leave the
 * reference Oids and the two strings unset.
 */
using GalraRo.Entidades.Comum;
using GalraRo.Entidades.Venda;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Contabilidade;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Contabilidade
{
    public class FatoContabil : DomainBaseRepository<FatoContabil, IFatoContabilRepository>
    {
        public virtual Int32 Oid
        {
            get;
            set;
        }

        public virtual Int32 OidFilial
        {
            get;
            set;
        }

        public virtual Int32 OidMovimento
        {
            get;
            set;
        }

        public virtual Int32 OidHistorico
        {
            get;
            set;
        }

        public virtual Int32 OidContaContabil
        {
            get;
            set;
        }

        public virtual Int32 OidOrigem
        {
            get;
            set;
        }

        public virtual Int32 OidTipo
        {
            get;
            set;
        }

        public virtual Boolean ZerarResultados
        {
            get;
            set;
        }

        public virtual Int32 Sinal
        {
            get;
            set;
        }

        public virtual String Documento
        {
            get;
            set;
        }

        public virtual String Historico
        {
            get;
            set;
        }

        public virtual Nullable<Decimal> Valor
        {
            get;
            set;
        }

        public virtual Int32 OidPessoa
        {
            get;
            set;
        }

        public virtual Int32 OidLivroTributo
        {
            get;
            set;
        }

        public virtual ContaContabil ContaContabil
        {
            get;
            set;
        }

        public virtual Venda.Venda Venda
        {
            get;
            set;
        }

        /// <summary>
        /// A new fact (Oid at or below 0) gets its Oid from ControlaOID keyed by the class name. An
        /// existing Oid is kept.
        /// </summary>
        public override void SaveOrUpdate()
        {
            if (this.Oid <= 0)
                this.Oid = DomainBaseRepository<ControlaOID, IControlaOIDRepository>.Repository.ObterNovoOID(this.GetType().Name);

            // Each reference Oid below 7 is raised to 7. For example, an OidFilial of 0 or 3
            // becomes 7, while 12 is kept. Unlike Movimento, no value of 7 is rejected.
            if (this.OidFilial < 7)
                this.OidFilial = 7;

            if (this.OidMovimento < 7)
                this.OidMovimento = 7;

            if (this.OidHistorico < 7)
                this.OidHistorico = 7;

            if (this.OidContaContabil < 7)
                this.OidContaContabil = 7;

            if (this.OidOrigem < 7)
                this.OidOrigem = 7;

            if (this.OidTipo < 7)
                this.OidTipo = 7;

            if (this.OidPessoa < 7)
                this.OidPessoa = 7;

            if (this.OidLivroTributo < 7)
                this.OidLivroTributo = 7;

            // A null Documento or Historico becomes an empty string. Valor, Sinal and
            // ZerarResultados are left as set, and the ContaContabil and Venda references are not
            // reconciled with OidContaContabil.
            if (this.Documento == null)
                this.Documento = String.Empty;

            if (this.Historico == null)
                this.Historico = String.Empty;

            // The base save runs only after every default above is in place, and Flush is called
            // straight after it.
            base.SaveOrUpdate();
            this.Flush();
        }
    }
}
