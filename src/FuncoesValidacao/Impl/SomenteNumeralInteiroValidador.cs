/*
 * Accepts text whose every character satisfies char.IsDigit, so "-5" and "1.0" return "Valor
 * inválido." Null or empty text passes with an empty string.
 */
using System;

namespace Melvovio.Utilitarios.Componentes.FuncoesValidacao.Impl
{
    [Serializable()]
    internal class SomenteNumeralInteiroValidador : IValidador
    {
        public override string Validar(object editValue)
        {
            if (editValue != null)
            {
                string numero;
                numero = editValue.ToString();
                for (int cont = 0; cont < numero.Length; cont++)
                {
                    if (!(char.IsDigit(numero[cont])))
                        return "Valor inválido.";
                }
            }
            return "";
        }
    }
}
