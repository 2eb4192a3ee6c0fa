// Stand-in for fenix.ConstrutorFenix, the Fenix system's COM factory that builds its objects by class name.
using System;

namespace fenix
{
    public class ConstrutorFenix
    {
        public string cStringConexao { get; set; }

        /// <summary>
        /// Builds the object of class fenix.{classe} into instancia, a business class connected through cStringConexao;
        /// an unknown class throws.
        /// </summary>
        public void Cstr(ref object instancia, string classe)
        {
            var tipo = GetType().Assembly.GetType("fenix." + classe, true, true);
            instancia = Activator.CreateInstance(tipo);
            (instancia as ClasseNegocio)?.DefinirStringConexao(cStringConexao);
        }
    }
}
