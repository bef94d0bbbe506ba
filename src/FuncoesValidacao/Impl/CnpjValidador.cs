/*
 * Checks a CNPJ by recomputing its two check digits. It returns "CNPJ inválido." on failure and an
 * empty string when the value is valid or null. Slashes, dots and hyphens are removed first, and
 * the remaining 14 characters are weighed against one shared weight string.
 */
using System;

namespace Melvovio.Utilitarios.Componentes.FuncoesValidacao.Impl
{
    [Serializable()]
    internal class CnpjValidador : IValidador
    {
        public override string Validar(object editValue)
        {
            if (editValue != null)
            {
                string varCNPJ = editValue.ToString();

                varCNPJ = varCNPJ.Replace("/", "");
                varCNPJ = varCNPJ.Replace(".", "");
                varCNPJ = varCNPJ.Replace("-", "");
                // All zeros would pass the check-digit test, so it is rejected explicitly, as is a
                // value of other than 14 characters.
                if (varCNPJ == "00000000000000" || varCNPJ.Length != 14)
                    return "CNPJ inválido.";


                int[] digitos, soma, resultado;
                int nrDig;
                // Both sums draw on this string. The first check digit uses its characters 1 to 12
                // as weights (5,4,3,2,9,…,2), and the second uses characters 0 to 12
                // (6,5,4,3,2,9,…,2).
                string pesos = "6543298765432";
                digitos = new int[14];
                soma = new int[2];
                soma[0] = 0;
                soma[1] = 0;
                resultado = new int[2];
                resultado[0] = 0;
                resultado[1] = 0;
                bool[] cnpjOK = new bool[2];
                cnpjOK[0] = false;
                cnpjOK[1] = false;

                try
                {
                    for (nrDig = 0; nrDig < 14; nrDig++)
                    {
                        // int.Parse throws on any non-digit left after stripping, such as a space
                        // or a letter, and the catch below turns that into the invalid message.
                        digitos[nrDig] = int.Parse(varCNPJ.Substring(nrDig, 1));
                        if (nrDig <= 11)
                        {
                            soma[0] = soma[0] + (digitos[nrDig] * int.Parse(pesos.Substring(nrDig + 1, 1)));
                        }
                        if (nrDig <= 12)
                        {
                            soma[1] = soma[1] + (digitos[nrDig] * int.Parse(pesos.Substring(nrDig, 1)));
                        }
                    }
                    for (nrDig = 0; nrDig < 2; nrDig++)
                    {
                        // A remainder of 0 or 1 requires a check digit of 0; otherwise the digit
                        // must equal 11 minus the remainder. For example, a sum of 268 leaves 4,
                        // so the digit must be 7.
                        resultado[nrDig] = (soma[nrDig] % 11);
                        if ((resultado[nrDig] == 0) || (resultado[nrDig] == 1))
                        {
                            cnpjOK[nrDig] = (digitos[12 + nrDig] == 0);
                        }
                        else
                        {
                            cnpjOK[nrDig] = (digitos[12 + nrDig] == (11 - (resultado[nrDig])));
                        }
                    }
                    return (cnpjOK[0] && cnpjOK[1]) ? "" : "CNPJ inválido.";
                }
                catch
                {
                    return "CNPJ inválido.";
                }
            }
            else
                return "";
        }
    }
}
