/*
 * Lists the two approval authority types, each pinned to an explicit code.
 */
namespace GalraRo.Financeiro
{
    public enum TipoDeAlcada
    {
        Aprovacao_DocumentoDeOrigemPagar = 38400,
        
        Aprovacao_OrdemDeCompra = 38401,
    }    
}
