/*
 * Checks a CPF by recomputing its two check digits from the first nine. A null value gives an
 * empty string, and any failed check returns "CPF inválido."
 */
using System;
using System.Linq;

namespace Melvovio.Utilitarios.Componentes.FuncoesValidacao.Impl
{
    [Serializable()]
    internal class CpfValidador : IValidador
    {
        public override string Validar(object editValue)
        {
            if (editValue != null)
            {
                var cpf = editValue.ToString();
                // Weights 10 down to 2 apply to the first nine digits. Weights 11 down to 2 apply
                // to those nine plus the first computed digit.
                int[] multiplicador1 = new int[9] { 10, 9, 8, 7, 6, 5, 4, 3, 2 };
                int[] multiplicador2 = new int[10] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 };

                // Trim runs before the length check, so leading and trailing spaces are ignored,
                // but inner spaces remain and fail it.
                cpf = cpf.Trim();
                cpf = cpf.Replace(".", "").Replace("-", "");
                // Only dots and hyphens are removed, so any other separator makes the length
                // differ from 11. A letter or other non-digit, or eleven identical digits, is
                // invalid too.
                if (cpf.Length != 11 || cpf.Any(c => c < '0' || c > '9') || cpf == new string(cpf[0], 11))
                    return "CPF inválido.";
                else
                {
                    var tempCpf = cpf.Substring(0, 9);
                    var soma = 0;
                    for (int i = 0; i < 9; i++)
                        soma += int.Parse(tempCpf[i].ToString()) * multiplicador1[i];

                    // A remainder below 2 gives digit 0, otherwise 11 minus the remainder. A sum
                    // of 210 leaves 1 and gives 0; a sum of 215 leaves 6 and gives 5.
                    int resto = soma % 11;
                    if (resto < 2)
                        resto = 0;
                    else
                        resto = 11 - resto;

                    var digito = resto.ToString();
                    tempCpf = tempCpf + digito;
                    soma = 0;
                    for (int i = 0; i < 10; i++)
                        soma += int.Parse(tempCpf[i].ToString()) * multiplicador2[i];

                    resto = soma % 11;
                    if (resto < 2)
                        resto = 0;
                    else
                        resto = 11 - resto;

                    // String plus int concatenates, so digito now holds both digits as text, for
                    // example "0" and 5 become "05".
                    digito = digito + resto;

                    // The two computed check digits must match the last two characters.
                    return cpf.EndsWith(digito) ? "" : "CPF inválido.";
                }
            }
            return "";
        }
    }
}
