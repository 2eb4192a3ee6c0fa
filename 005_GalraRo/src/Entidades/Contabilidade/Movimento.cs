/*
 * Holds an accounting movement with act, chart, group, name, date, accounted marker, file and two
 * numeric fields, built on ItemBaseEntity. SaveOrUpdate first normalises unset values and rejects
 * any movement whose chart ends up as 7. It then runs TratarColunasAntesDeSalvar, the base save
 * and Flush, in that order.
 */
using System;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Contabilidade;

namespace GalraRo.Entidades.Contabilidade
{
    public class Movimento : ItemBaseEntity<Movimento, IMovimentoRepository>
    {
        #region [ Construtor ]
        public Movimento()
        {
            CID = 119;
        }
        #endregion

        #region [ Propriedades ]
        public virtual Int32 OidAtoFinanceiro
        {
            get;
            set;
        }

        public virtual Int32 OidPlanoDeContas
        {
            get;
            set;
        }

        public virtual Int32 OidGrupo
        {
            get;
            set;
        }

        public virtual String NomeExterno
        {
            get;
            set;
        }

        public virtual Nullable<DateTime> Data
        {
            get;
            set;
        }

        public virtual Nullable<Single> Contabilizado
        {
            get;
            set;
        }

        public virtual String Arquivo
        {
            get;
            set;
        }

        public virtual Int32 TwNumOrdNfe
        {
            get;
            set;
        }

        public virtual Int32 TwNumOrdNfs
        {
            get;
            set;
        }
        #endregion

        public override void SaveOrUpdate()
        {
            // An unset act or chart (below 7) is set to 7; a chart of 7 triggers the exception
            // further down.
            if (this.OidAtoFinanceiro < 7)
                this.OidAtoFinanceiro = 7;

            if (this.OidPlanoDeContas < 7)
                this.OidPlanoDeContas = 7;

            // Data is nullable, so a null date passes this test unchanged. Only DateTime.MinValue
            // is turned into null.
            if (this.Data == DateTime.MinValue)
                this.Data = null;

            if (this.NomeExterno == null)
                this.NomeExterno = String.Empty;

            if (this.Arquivo == null)
                this.Arquivo = String.Empty;

            // OidGrupo uses a different threshold from the fields above: only 0 or a negative
            // value becomes 7, so values 1 to 6 are kept.
            if (this.OidGrupo <= 0)
                this.OidGrupo = 7;

            // A missing Contabilizado becomes 0, and an existing value is kept.
            if (!this.Contabilizado.HasValue)
                this.Contabilizado = 0F;

            // Reached when the chart was missing (set to 7 above) or was 7.
            if (this.OidPlanoDeContas == 7)
                throw new Core.Exceptions.DomainLayerException("Não é permitido gravar Movimento Contábil sem Plano de Contas.");

            // The column treatment runs only after every default and the chart check, so a
            // rejected movement never reaches it.
            TratarColunasAntesDeSalvar();
            base.SaveOrUpdate();
            this.Flush();
        }
    }
}
