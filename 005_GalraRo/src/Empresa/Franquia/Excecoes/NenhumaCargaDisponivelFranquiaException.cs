/*
 * Domain exception raised with the fixed message "Nenhuma carga disponível".
 */
using GalraRo.Core.Exceptions;

namespace GalraRo.Empresa.Franquia.Excecoes
{
	public class NenhumaCargaDisponivelFranquiaException : DomainLayerException
	{
		public NenhumaCargaDisponivelFranquiaException() : base("Nenhuma carga disponível")
		{

		}
	}
}
