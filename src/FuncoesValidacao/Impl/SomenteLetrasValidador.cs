/*
 * Accepts text made only of characters for which char.IsLetter is true, so accented letters pass
 * while spaces, digits and punctuation return "Valor inválido."; null or empty text passes.
 */
using System;

namespace Melvovio.Utilitarios.Componentes.FuncoesValidacao.Impl
{
    [Serializable()]
    internal class SomenteLetrasValidador : IValidador
    {
        public override string Validar(object editValue)
        {
            if (editValue != null)
            {
                string letra;
                letra = editValue.ToString();
                for (int cont = 0; cont < letra.Length; cont++)
                {
                    if (!(char.IsLetter(letra[cont])))
                        return "Valor inválido.";
                }
            }
            return "";
        }
    }
}
