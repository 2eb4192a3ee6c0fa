/*
 * Additional-data entry of a customer's credit file, typed by TipoDadoAdicional, with nullable
 * date and number fields alongside short and long text.
 */
using GalraRo.Comum;
using GalraRo.Regras.Cliente;
using GalraRo.Repositorios.Cliente;
using GalraRo.Repositorios.Comum;
using GalraRo.Spring.Data;
using System;

namespace GalraRo.Entidades.Cliente
{
    public class FichaCrediario : DomainBase<FichaCrediario, IClienteRepository, IClienteRules>
    {
        public int CodigoDadoAdicional { get; set; }
        public DateTime? Data { get; set; }
        public string Descricao { get; set; }
        public string Texto { get; set; }
        public string TextoLongo { get; set; }
        public TipoDadoAdicional Tipo { get; set; }
        public double? Valor { get; set; }
    }
}
