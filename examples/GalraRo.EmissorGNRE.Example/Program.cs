using System;
using System.Configuration;
using System.IO;
using GalraRo.EmissorGNRE.Library.Services;

namespace GalraRo.EmissorGNRE.Example
{
    /// <summary>
    /// Sends the GNRE guides of the NF-e notes that wait for one (DADOSNOTANFE.EMITIRGNRE = 1) in the branches of
    /// emissao.gnre.Filial through GNREService.EnviarGuias, on the program's own container (objects.xml beside the exe,
    /// the database of App.config), and prints the guides the GNRE component printed to the file printer that
    /// tecnospeed.gnre.Impressora names. The receipt goes to DADOSNOTANFE.RECIBOGNRE, with EMITIRGNRE = 2.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var impressora = ConfigurationManager.AppSettings["tecnospeed.gnre.Impressora"];
            File.Delete(impressora);

            new GNREService().EnviarGuias();

            if (File.Exists(impressora)) Console.Write(File.ReadAllText(impressora));
            return 0;
        }
    }
}
