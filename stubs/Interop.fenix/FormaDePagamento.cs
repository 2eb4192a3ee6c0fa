// Stand-in for fenix.FormaDePagamento, the Fenix system's payment form class: the payment forms of FORMADEPAGAR_R.
namespace fenix
{
    public class FormaDePagamento : ClasseNegocio
    {
        protected override string ConsultaLista => "select oid, nome from formadepagar_r where oid > 7";

        protected override string OrdemLista => "q.nome, q.oid";
    }
}
