/// <summary>
/// Holds two settable values, an int and a string; unset, they stay 0 and null.
/// </summary>
public class FiltroParametroECommerce
{
    public int OidPlataforma { get; set; }
    public string NomeInternoParametro { get; set; }
}
