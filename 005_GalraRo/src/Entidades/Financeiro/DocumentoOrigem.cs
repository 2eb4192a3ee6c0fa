using System;
using GalraRo.Data;
using GalraRo.Entidades.Comum;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Financeiro;
using Spring.Transaction.Interceptor;

namespace GalraRo.Entidades.Financeiro
{
    /// <summary>
    /// Sobreescrita da entidade que modela o documento origem para o financeiro.
    /// Mais especificamente essa classe possui as tabelas Dcorigen e Dtorigen, onde concentra-se os campos que estão nas mesmas.
    /// Portanto, essa classe NÃO é uma classe abstrata.
    /// </summary>
    public class DocumentoOrigem : DocumentoOrigemBase<DocumentoOrigem, IDocumentoOrigemRepository>
    {

        /// <summary>
        /// Valor da dedução.
        /// </summary>
        public virtual double ValorDeducao { get; set; }

        /// <summary>
        /// Número da Nota fiscal eletronica.
        /// </summary>
        public virtual string NFEletronica { get; set; }


        /// <summary>
        /// Nonzero only when set through the constructor; it decides whether a classification is
        /// created after the save.
        /// </summary>
        private int _oidClassificacao = 0;


        /// <summary>
        /// Leaves columns uninitialized; only the other constructor applies defaults.
        /// </summary>
        public DocumentoOrigem() { }

        /// <summary>
        /// Defaults are applied before CodigoItem is set, so the given code is not overwritten.
        /// </summary>
        public DocumentoOrigem(string codigoItem, int oidClassificacao = 0)
            : this()
        {
            // This call sets CID to 142 before the base defaults.
            InicializarColunasComDefault();

            CodigoItem = codigoItem;
            _oidClassificacao = oidClassificacao;
        }

        public override void SaveOrUpdate()
        {
            if (Serie == null)
                Serie = string.Empty;

            if (Formula == null)
                Formula = string.Empty;

            if (NFEletronica == null)
                NFEletronica = string.Empty;

            //Se a classificação for menor ou igual a 7
            //Valida SE a CID exceto venda representante
            if (_oidClassificacao <= 7 && Oid == 0 && (CID == 142 || CID <= 7))
            {
                // This throw comes before the document is saved, so nothing is written.
                throw new Exception("Documento de origem não foi classificado");
            }

            // The flush must come before the classification, which refers to this document's Oid.
            base.SaveOrUpdate();
            Flush();

            // The classification is created only for codes above 7.
            if (_oidClassificacao > 7)
            {
                var classificacao = new Classificacao();
                classificacao.DefinirCategoria(_oidClassificacao);
                classificacao.DefinirItem(Oid);

                // The document is already flushed when this runs, so an exception from here does
                // not undo the document by itself.
                classificacao.SaveOrUpdate();
            }
        }

        /// <summary>
        /// Documents of origin default CID to 142 when it is 7 or less.
        /// </summary>
        protected override void TratarColunasAntesDeSalvar()
        {
            if (CID <= 7)
                CID = 142;
            base.TratarColunasAntesDeSalvar();
        }

        /// <summary>
        /// CID is set first, then the base applies the shared code defaults.
        /// </summary>
        protected override void InicializarColunasComDefault()
        {
            CID = 142;
            base.InicializarColunasComDefault();
        }
    }
}
