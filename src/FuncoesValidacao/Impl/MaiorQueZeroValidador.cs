using System;

namespace Melvovio.Utilitarios.Componentes.FuncoesValidacao.Impl
{
    [Serializable()]
    internal class MaiorQueZeroValidador : IValidador
    {
        public override string Validar(object editValue)
        {
            try
            {
                // DBNull and empty strings convert to 0 and fail here. Null also converts to 0. A
                // non-numeric string throws FormatException.
                return (Convert.ToDecimal(editValue) > 0M) ? "" : "Valor tem que ser maior que 0 (Zero).";
            }
            catch (ArgumentException)
            {
                return "Valor inválido.";
            }
            catch (FormatException)
            {
                return "Valor inválido.";
            }
        }
    }
}
