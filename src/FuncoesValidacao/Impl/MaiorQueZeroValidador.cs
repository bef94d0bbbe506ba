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
                // Null converts to 0 and fails here. A non-numeric or empty string throws
                // FormatException, DBNull or another object InvalidCastException, and a number out
                // of the decimal range OverflowException: all are invalid values.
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
            catch (InvalidCastException)
            {
                return "Valor inválido.";
            }
            catch (OverflowException)
            {
                return "Valor inválido.";
            }
        }
    }
}
