using GalraRo.Core.Exceptions;
using GalraRo.Data;
using GalraRo.Repositorios.Comum;
using GalraRo.Security;
using GalraRo.Spring.Data;
using Spring.Data;
using System;


namespace GalraRo.Entidades.Comum
{
    /// <summary>
    /// Classe generica para criar entidades do Universo, nesta entidade já é preenchido automaticamente as seguintes propriedades: Oid (campo chave da entidade) e Codigo, CriadoPor (usuario que criou a entidade), 
    /// AtualizadoPor (usuario que atualizou a entidade), CriadoEm (data de criacao da entidade), AtualizadoEm (data de atualizacao da entidade), CID (tag de identificacao da origem da informacao, veja tabela Item),
    /// Escopo (quem pode ver a entidade, veja tabela Item)
    /// </summary>
    /// <typeparam name="T">Tipo da propria classe, exemplo: se a classe for Produto, deve ser informada Produto</typeparam>
    /// <typeparam name="R">Tipo da classes de repositorios do dominio. exemplo se a classe for Produto o parametro dever ser RProduto</typeparam>
    public abstract class ItemBaseEntity<T, R> : DomainBaseRepository<T, R> where R : class, IRepositoryBase<T>
    {
        #region Campos

        private string _nome;
        private bool _novo;

        #endregion Campos

        #region Propriedades

        /// <summary>
        /// Campo chave da tabela, nao pode haver repetidos, pelo menos para o mesmo tipo de entidade
        /// </summary>
        public virtual int Oid { get; set; }

        /// <summary>
        /// Codigo da entidade, nao pode haver repetidos, pelo menos para o mesmo tipo de entidade
        /// </summary>
        public virtual int Codigo
        {
            get
            {
                return Oid;
            }
        }

        /// <summary>
        /// Nome da entidade
        /// </summary>
        public virtual string Nome
        {
            // A stored name equal to "#Apagado#" after trimming reads as null; the raw value is
            // kept in the field and written back unchanged.
            get { return (_nome?.Trim() == "#Apagado#" ? null : _nome); }
            set { _nome = value; }
        }

        /// <summary>
        /// Guarda no codigo internamente o usuario que criou
        /// </summary>
        public virtual int CriadoPor { get; protected set; }

        /// <summary>
        /// Guarda no codigo internamente o usuario que modificou
        /// </summary>
        public virtual int? AtualizadoPor { get; set; }

        /// <summary>
        /// Guarda a data que foi criada a entidade
        /// </summary>
        public virtual DateTime? CriadoEm { get; set; }

        /// <summary>
        /// Guarda a Ultima data que foi alterada a entidade
        /// </summary>
        public virtual DateTime? AtualizadoEm { get; set; }

        private int _cid;

        /// <summary>
        /// Identificador da origem da entidade
        /// </summary>
        public virtual int CID
        {
            get { return _cid; }
            // CID can be set only once to a value of 7 or more; once it holds such a value, later
            // assignments are ignored, and values below 7 are never stored.
            set
            {
                if (_cid < 7 && value >= 7)
                    _cid = value;
            }
        }

        /// <summary>
        /// Escopo da Entidade (Global, Resrito a filial ou restrito a usuario)
        /// </summary>
        public virtual int Escopo { get; set; }

        /// <summary>
        /// Codigo que pode ser utilizado pelo cliente na integracao das duas bases
        /// </summary>
        public virtual string CodigoItem { get; set; }

        /// <summary>
        /// Observacao no cadastro da entidade
        /// </summary>
        public virtual string Observacao { get; set; }

        #endregion Propriedades

        #region Construtores

        protected ItemBaseEntity()
        {
        }

        #endregion Construtores

        #region Metodos

        /// <summary>
        /// Draws a key only when none is set, and marks the entity as new.
        /// </summary>
        public virtual void GerarNovoOid()
        {
            if (Oid <= 0)
            {
                Oid = ControlaOID.Repository.ObterNovoOID(GetType().Name);
                _novo = true;
            }
        }

        public override void SaveOrUpdate()
        {
            // A record counts as new when it lacks a key, a creator or a creation date, so a row
            // missing any of these gets its creation data filled again on save.
            _novo = (((Oid <= 0) || (CriadoPor <= 0)) || ((CriadoEm == null) || (CriadoEm == DateTime.MinValue)));

            // The key is taken from the OID counter for this type's name only when none was set;
            // an existing positive Oid is kept.
            if (Oid <= 0)
                Oid = ControlaOID.Repository.ObterNovoOID(GetType().Name);

            if (_novo)
            {
                DefinirUsuarioCriacao();
                CriadoEm = DateTime.Now;
            }

            // The updater and update time are set on every save, new or not, before the per-class
            // column handling runs.
            DefinirUsuarioAtualizacao();
            AtualizadoEm = DateTime.Now;
            TratarColunasAntesDeSalvar();

            if (CriadoPor <= 0)
                throw new DomainLayerException($"Está gravando \"{GetType().Name}\" com campo \"CriadoPor\" zerado.");

            base.SaveOrUpdate();
            Flush();
        }

        public override void Delete()
        {
            // Keys from 0 to 100000 are refused here; deletion goes through the dependency removal
            // by Oid rather than the base delete.
            if (Oid >= 0 && Oid <= 100000)
                throw new Exception("OID interno não pode ser excluído.");

            Excluido.Repository.ExcluirDependenciasMasterEn(Oid);
        }

        /// <summary>
        /// Permite que cada classe faca o tratamento de coluna antes de salvar
        /// </summary>
        protected virtual void TratarColunasAntesDeSalvar()
        {
            // Before saving, CID below 7 becomes 7, Escopo below 7 becomes 7 except for 1, and
            // null texts become empty strings.
            if (CID < 7) CID = 7;

            if (Escopo < 7 && Escopo != 1) Escopo = 7;

            if (Nome == null) Nome = string.Empty;
            if (CodigoItem == null) CodigoItem = string.Empty;
            if (Observacao == null) Observacao = string.Empty;
        }

        /// <summary>
        /// Permite que cada classe faca o tratamento de inicializar colunas com default
        /// </summary>
        protected virtual void InicializarColunasComDefault()
        {
            CID = 7;
            Escopo = 7;
            Nome = string.Empty;
            CodigoItem = string.Empty;
            Observacao = string.Empty;
        }

        private void DefinirUsuarioCriacao()
        {
            // With no logged-in user CriadoPor stays as it was; a user whose id is 0 or less is
            // recorded as 1.
            if (UsuarioLogado.Current != null)
            {
                var oidUsuario = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario");

                if (oidUsuario > 0)
                {
                    CriadoPor = oidUsuario;
                }
                else
                {
                    CriadoPor = 1;
                }
            }
        }

        private void DefinirUsuarioAtualizacao()
        {
            // Like the creation step, with no logged-in user AtualizadoPor stays as it was.
            if (UsuarioLogado.Current != null)
                AtualizadoPor = UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario") > 0 ? UsuarioLogado.Current.UserCredential.GetData<int>("OidUsuario") : 1;
        }

        #endregion Metodos
    }
}
