/*
 * Accepts digits, commas and dots in any count or order, so "1,2.3" passes. "-1" and "1 000"
 * return "Valor inválido." Null or empty text passes.
 */
using System;

namespace Melvovio.Utilitarios.Componentes.FuncoesValidacao.Impl
{
    [Serializable()]
    internal class SomenteNumeralValidador : IValidador
    {
        public override string Validar(object editValue)
        {
            if (editValue != null)
            {
                string numero;
                numero = editValue.ToString();
                for (int cont = 0; cont < numero.Length; cont++)
                {
                    char letra = numero[cont];
                    if (!(char.IsDigit(letra)) && letra != ',' && letra != '.')
                        return "Valor inválido.";
                }
            }
            return "";
        }
    }
}
