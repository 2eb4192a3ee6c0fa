/*
 * Referrer record with a code, a name and an identifier, read through its repository with no rules
 * type.
 */
using GalraRo.Repositorios.Venda.Orcamento;
using GalraRo.Spring.Data;
using Spring.Data;

namespace GalraRo.Entidades.Cliente
{
    public class Indicador : DomainBaseNoRules<Indicador, IIndicadorRepository>
    {
        private int _oid;

        public int Codigo { get; set; }

        public string Nome { get; set; }
        public string Identificador { get; set; }

        public int Oid
        {
            get
            {
                return _oid;
            }
            set
            {
                // Setting Oid also copies the value into Codigo, so both agree afterwards; setting
                // Codigo directly leaves Oid unchanged.
                _oid = value;
                this.Codigo = value;
            }
        }


        public Indicador()
        {

        }
    }
}
