/*
 * Records one contact with a customer. It links to a customer, an activity, a reason, a
 * salesperson and an order, and each of these is loaded from its own repository by code. Instances
 * come from Criar, which uses the protected constructor and chains DefinirCliente,
 * DefinirAtividade and DefinirMotivo, or from Obter, which loads a stored record by number. Each
 * Definir method returns the same instance so calls can be chained, and skips the repository
 * lookup when the current reference already has the requested code.
 */
using GalraRo.Regras.Cliente;
using GalraRo.Regras.Vendedor;
using GalraRo.Regras.Venda;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Cliente.Atendimento;
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using System;
using GalraRo.Repositorios.Comum;
using GalraRo.Repositorios.Vendedor;
using GalraRo.Core.Exceptions;
using GalraRo.Entidades.Vendedor;
using GalraRo.Entidades.Venda;
using GalraRo.Entidades.Comum;

namespace GalraRo.Entidades.Cliente.Atendimento
{
    public class Atendimento : DomainBaseRepository<Atendimento, IAtendimentoRepository>
    {
        protected Atendimento()
        {
            // Stamps the record with the local clock time at construction; Data has only a
            // protected setter, and the shown code sets it nowhere else.
            Data = DateTime.Now;
        }

        #region Propriedades de Navegação
        public virtual Atividade Atividade { get; protected set; }
        public virtual Entidades.Cliente.Cliente Cliente { get; protected set; }
        #endregion

        #region Propriedades
        public virtual int Codigo { get; protected set; }
        public virtual string Contato { get; set; }
        public virtual DateTime Data { get; protected set; }
        public virtual DateTime? DataProximoContato { get; set; }
        public virtual bool Lido { get; protected set; }
        public virtual Entidades.Comum.Motivo Motivo { get; protected set; }
        public virtual Entidades.Venda.Pedido Pedido { get; protected set; }
        public virtual string Telefone { get; set; }
        public virtual string Texto { get; set; }
        public virtual GalraRo.Entidades.Vendedor.Vendedor Vendedor { get; protected set; }

        #endregion

        #region Métodos Estaticos 
        public static Atendimento Obter(int codigo)
        {
            Atendimento a = Repository.Get(codigo);

            // A null from Repository.Get becomes a DomainLayerException naming the code, so Obter
            // never returns null to its callers.
            if (a == null)
                throw new DomainLayerException(string.Format("Atendimento {0} não encontrado", codigo));

            return a;
        }

        public static Atendimento Criar(int codigoCliente, string codigoAtividade, string codigoMotivo)
        {
            Atendimento atendimento = new Atendimento();

            // Runs the lookups in the order customer, activity, reason; if any lookup throws, the
            // exception propagates and no instance is returned.
            atendimento.DefinirCliente(codigoCliente)
                .DefinirAtividade(codigoAtividade)
                .DefinirMotivo(codigoMotivo);

            return atendimento;
        }

        /// <summary>
        /// Define o Atributo Lido do Atendimento.
        /// </summary>
        /// <param name="lido">obrigatorio</param>
        public virtual Atendimento DefinirLido(bool lido)
        {
            // Lido has a protected setter, so this is the public way to change it; it returns this
            // so it can join a chain.
            Lido = lido;
            return this;
        }

        /// <summary>
        /// Define o cliente do Atendimento.
        /// </summary>
        /// <param name="codigo">Código do cliente a ser definido</param>
        public virtual Atendimento DefinirCliente(int codigo)
        {
            // While Cliente is null the null-conditional yields null, which never equals the code,
            // so the first call always loads; a repeat call with the same code keeps the loaded
            // object.
            if (Cliente?.Codigo == codigo)
                return this;

            Cliente = Entidades.Cliente.Cliente.Repository.Obter(codigo);
            
            return this;
        }
        /// <summary>
        /// Define a atividade no Atendimento.
        /// </summary>
        /// <param name="codigo">Atividade nova a ser usada</param>
        public virtual Atendimento DefinirAtividade(string codigo)
        {
            if (Atividade?.Codigo == codigo)
                return this;

            // The name Atividade here resolves to the type, as C# does when a property shares its
            // type's name, so this calls the static repository and not a member of the current
            // activity; Motivo and Pedido below work the same way.
            Atividade = Atividade.Repository.Get(codigo);
            
             return this;
        }
        /// <summary>
        /// Define o motivo no Atendimento.
        /// </summary>
        /// <param name="codigo">Motivo novo a ser usado</param>
        public virtual Atendimento DefinirMotivo(string codigo)
        {
            if (Motivo?.Codigo == codigo)
                return this;

            Motivo = Motivo.Repository.Get(codigo);

            return this;
        }
        /// <summary>
        /// Define o Vendedor no Atendimento.
        /// </summary>
        /// <param name="codigo">Vendedor novo a ser definido</param>
        public virtual Atendimento DefinirVendedor(string codigo)
        {
            if (Vendedor?.Codigo == codigo)
                return this;

            Vendedor = GalraRo.Entidades.Vendedor.Vendedor.Repository.Obter(codigo);

            return this;
        }
        /// <summary>
        /// Define o Orçamento no Atendimento.
        /// </summary>
        /// <param name="numero">Número do Orçamento novo.</param>
        public virtual Atendimento DefinirPedido(int numero)
        {
            // Compares by Numero, so asking again for the same order number keeps the current
            // order without a lookup.
            if (Pedido?.Numero == numero)
                return this;

            Pedido = Pedido.Repository.Get(numero);
            
            return this;
        }
        #endregion
    }
}
