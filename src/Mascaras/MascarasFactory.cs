/*
 * Configures DevExpress TextEdit input masks by format. SetMascara loops over the given editors
 * and, for each one, sets the mask type, pattern, placeholders and sometimes right alignment
 * chosen by the Mascara value. Most cases only set properties. TELEFONE also attaches an
 * EditValueChanged handler and a KeyDown handler. These switch between a 10-digit and an 11-digit
 * phone pattern while typing, using FiltrarDigitos to count digits. Calling SetMascara again with
 * TELEFONE on the same editor adds another pair of handlers, since none are removed here.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using System;

namespace Melvovio.Utilitarios.Componentes.Mascaras
{

    [Serializable()]
    class MascarasFactory
    {
        /// <summary>
        /// Keeps only the characters for which char.IsDigit is true, so "(11) 9876-5432" becomes
        /// "1198765432". The phone handler calls it with a non-null string.
        /// </summary>
        static string FiltrarDigitos(string texto)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in texto)
            {
                if (char.IsDigit(c))
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// params lets callers pass several editors at once, and an empty array does nothing. Every
        /// editor receives the same format.
        /// </summary>
        public static void SetMascara(Mascara tipo, params TextEdit[] _mascaras)
        {
            foreach (TextEdit mascara in _mascaras)
            {
             
                // A value outside the enum matches no case and leaves the editor as it was. RegEx
                // masks restrict typing to text matching the pattern, while Numeric and DateTime
                // masks take .NET format strings.
                switch (tipo)
                {
                    case Mascara.CNPJ:
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // Two, three, three, four and two digits separated by '.', '.', '/' and
                        // '-'. CnpjValidador removes exactly these separators before checking.
                        // Without placeholders, unfilled positions show nothing.
                        mascara.Properties.Mask.EditMask = @"\d{2}\.\d{3}\.\d{3}/\d{4}-\d{2}";
                        mascara.Properties.Mask.ShowPlaceHolders = false;
                        break;
                    case Mascara.CPF:
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // Three groups of three digits joined by dots, then a hyphen and two
                        // digits. Those are the separators CpfValidador strips.
                        mascara.Properties.Mask.EditMask = @"\d{3}\.\d{3}\.\d{3}-\d{2}";
                        mascara.Properties.Mask.ShowPlaceHolders = false;
                        break;
                    case Mascara.TELEFONE:
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // No EditMask is assigned here; the EditValueChanged handler below chooses
                        // one whenever the value changes.
                        mascara.Properties.UseMaskAsDisplayFormat = true;
                        mascara.Properties.Mask.ShowPlaceHolders = false;

                        // Adiciona o evento para atualizar a máscara conforme o número de dígitos inseridos
                        mascara.EditValueChanged += (sender, e) =>
                        {
                            if (sender is TextEdit t)
                            {
                                // The fixed pattern holds 10 digits, as in (dd) dddd-dddd, and the
                                // variable one holds 11, as in (dd) ddddd-dddd.
                                var mascaraFixa = @"\(\d{2}\) \d{4}-\d{4}";
                                var mascaraVariavel = @"\(\d{2}\) \d{5}-\d{4}";
                                var textoSomenteDigitos = (t.EditValue?.ToString() ?? string.Empty);
                                textoSomenteDigitos = FiltrarDigitos(textoSomenteDigitos);
                                // The caret is saved so it can be put back after the mask is
                                // swapped. On a switch to the 11-digit pattern it goes one
                                // position further right.
                                int posCursor = t.SelectionStart;
                                // Up to 10 digits, such as "1198765432", keep the fixed pattern;
                                // an eleventh, as in "11987654321", selects the variable one. The
                                // mask is reassigned only when it differs, so further edits at the
                                // same length leave it alone.
                                if (textoSomenteDigitos.Length <= 10)
                                {
                                    if (t.Properties.Mask.EditMask != mascaraFixa)
                                    {
                                        t.Properties.Mask.EditMask = mascaraFixa;
                                        t.SelectionStart = posCursor;
                                    }
                                }
                                else
                                {
                                    if (t.Properties.Mask.EditMask != mascaraVariavel)
                                    {
                                        t.Properties.Mask.EditMask = mascaraVariavel;
                                        t.SelectionStart = posCursor + 1;
                                    }
                                }

                                t.SelectionLength = 0;
                                // The value is overwritten with the digit-only text, which drops
                                // the parentheses, space and hyphen from what is assigned. If this
                                // raises the event again, the second pass finds the same digits
                                // and mask and sets an equal value.
                                t.EditValue = textoSomenteDigitos;
                            }
                        };

                     
                        // A full 10-digit number, such as "(11) 9876-5432", is 14 characters. When
                        // a digit is typed with the caret at position 14, it is inserted there and
                        // stored in EditValue, which becomes "(11) 9876-54321". The handler above
                        // then sees 11 digits and switches to the variable pattern.
                        mascara.KeyDown += (sender, e) =>
                        {
                            if (sender is TextEdit t)
                            {
                                // Separa os números digitados tanto do Numerpad quanto do teclado numérico de cima.
                                char texto = '\0';
                                // The D0–D9 and NumPad0–NumPad9 key codes are each contiguous, so
                                // subtracting the first code gives the digit: NumPad7 minus
                                // NumPad0 is 7, which becomes '7'.
                                if (e.KeyCode >= System.Windows.Forms.Keys.D0 && e.KeyCode <= System.Windows.Forms.Keys.D9)
                                    texto = (char)('0' + (e.KeyCode - System.Windows.Forms.Keys.D0));
                                if (e.KeyCode >= System.Windows.Forms.Keys.NumPad0 && e.KeyCode <= System.Windows.Forms.Keys.NumPad9)
                                    texto = (char)('0' + (e.KeyCode - System.Windows.Forms.Keys.NumPad0));

                                // '\0' means the key was not a digit, so every other key is left
                                // to the mask alone.
                                if (texto != '\0')
                                {
                                    string textoref = t.Text;
                                    if (textoref.Length < 15 && t.SelectionStart == 14) // If para impedir o usuário de digitar números demais, já que agora é uma máscara livre.
                                    {
                                        textoref = textoref.Insert(t.SelectionStart, texto.ToString());
                                        t.EditValue = textoref;
                                    }
                                }
                            }
                        };
                        break;

                    case Mascara.EMAIL:
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // One or more word characters, optionally joined by '-', '+' or '.', then
                        // '@'. After it comes a domain with at least one further dot-separated
                        // part.
                        mascara.Properties.Mask.EditMask = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
                        mascara.Properties.Mask.ShowPlaceHolders = false;
                        break;

                    case Mascara.NUMERAL:
                        // Right-aligned; up to 15 digits, possibly none, with no sign or separator
                        // allowed.
                        mascara.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        mascara.Properties.Mask.EditMask = @"\d{0,15}";
                        mascara.Properties.Mask.ShowPlaceHolders = false;
                        break;

                    case Mascara.CEP:
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // Two digits, a dot, three digits, a hyphen and three digits: eight digits
                        // in all.
                        mascara.Properties.Mask.EditMask = @"\d{2}\.\d{3}-\d{3}";
                        mascara.Properties.Mask.ShowPlaceHolders = false;
                        break;

                    case Mascara.PLACA:
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // Three uppercase letters A to Z, a hyphen and four digits. A plate with a
                        // letter among its last four characters does not fit.
                        mascara.Properties.Mask.EditMask = @"[A-Z]{3}-\d{4}";
                        mascara.Properties.Mask.ShowPlaceHolders = false;
                        break;

                    case Mascara.MONETARIO:
                        mascara.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        mascara.Properties.Mask.MaskType = MaskType.Numeric;
                        // "c2" is the currency format of the current culture with two decimals.
                        // UseMaskAsDisplayFormat makes the editor show that same format when it is
                        // not being edited.
                        mascara.Properties.Mask.EditMask = "c2";
                        mascara.Properties.Mask.ShowPlaceHolders = true;
                        mascara.Properties.Mask.UseMaskAsDisplayFormat = true;
                        break;

                    case Mascara.NATURAIS:
                        mascara.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // Same as NUMERAL but limited to 11 digits.
                        mascara.Properties.Mask.EditMask = @"\d{0,11}";
                        mascara.Properties.Mask.ShowPlaceHolders = false;
                        break;

                    case Mascara.PERCENTAGEM:
                        mascara.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        mascara.Properties.Mask.MaskType = MaskType.Numeric;
                        // "P2" is the percent format with two decimals. PORCENTAGEM4CASAS below
                        // differs only in using four.
                        mascara.Properties.Mask.EditMask = "P2";
                        mascara.Properties.Mask.ShowPlaceHolders = true;
                        mascara.Properties.Mask.UseMaskAsDisplayFormat = true;
                        break;
                    case Mascara.PORCENTAGEM4CASAS:
                        mascara.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        mascara.Properties.Mask.MaskType = MaskType.Numeric;
                        mascara.Properties.Mask.EditMask = "P4";
                        mascara.Properties.Mask.ShowPlaceHolders = true;
                        mascara.Properties.Mask.UseMaskAsDisplayFormat = true;
                        break;

                    case Mascara.DECIMAL4CASAS:
                        mascara.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        mascara.Properties.Mask.MaskType = MaskType.Numeric;
                        // "N4" is a number with group separators and four decimals. DECIMAL5CASAS
                        // uses five, and QTD repeats these DECIMAL4CASAS settings exactly.
                        mascara.Properties.Mask.EditMask = "N4";
                        mascara.Properties.Mask.ShowPlaceHolders = true;
                        mascara.Properties.Mask.UseMaskAsDisplayFormat = true;
                        break;

                    case Mascara.DECIMAL5CASAS:
                        mascara.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        mascara.Properties.Mask.MaskType = MaskType.Numeric;
                        mascara.Properties.Mask.EditMask = "N5";
                        mascara.Properties.Mask.ShowPlaceHolders = true;
                        mascara.Properties.Mask.UseMaskAsDisplayFormat = true;
                        break;

                    case Mascara.INSCRICAO:
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // Matches either the literal word ISENTO or any sequence of digit runs,
                        // single dots and hyphens, so both "123.456-7" and "ISENTO" fit. The
                        // separators may come in any order.
                        mascara.Properties.Mask.EditMask = @"((\d{0,15}|\.{0,1}|\-{1})*)|ISENTO";
                        mascara.Properties.Mask.ShowPlaceHolders = true;
                        break;

                    case Mascara.NCM:
                        mascara.Properties.Mask.MaskType = MaskType.Simple;
                        // In a Simple mask each 9 is an optional digit position, shown as
                        // dddd.dd.dd. With SaveLiteral false the dots are kept out of EditValue,
                        // so "1234.56.78" is stored as "12345678".
                        mascara.Properties.Mask.EditMask = "9999.99.99";
                        mascara.Properties.Mask.ShowPlaceHolders = true;
                        mascara.Properties.Mask.SaveLiteral = false;
                        mascara.Properties.Mask.UseMaskAsDisplayFormat = true;
                        break;
                    case Mascara.QTD:
                        mascara.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        mascara.Properties.Mask.MaskType = MaskType.Numeric;
                        mascara.Properties.Mask.EditMask = "N4";
                        mascara.Properties.Mask.ShowPlaceHolders = true;
                        mascara.Properties.Mask.UseMaskAsDisplayFormat = true;
                        break;
                    case Mascara.CODIGOBARRA:
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // Zero to 20 digits.
                        mascara.Properties.Mask.EditMask = @"\d{0,20}";
                        mascara.Properties.Mask.ShowPlaceHolders = true;
                        mascara.Properties.Mask.UseMaskAsDisplayFormat = true;
                        break;

                    case Mascara.CARACTERES:
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // \p{L}+ requires one or more Unicode letters, accented ones included, so
                        // spaces, digits and punctuation cannot be typed.
                        mascara.Properties.Mask.EditMask = @"\p{L}+";
                        mascara.Properties.Mask.ShowPlaceHolders = false;
                        break;

                    case Mascara.DIAMES:
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // Day, then '/', then month. The day takes 1 to 31 with an optional
                        // leading 0, so "7" and "07" both fit, and the month takes 1 to 12 with an
                        // optional leading 0. Day and month are not checked against each other, so
                        // "31/2" fits.
                        mascara.Properties.Mask.EditMask = @"([012]?[1-9]|[123]0|31)/(0?[1-9]|1[012])";
                        mascara.Properties.Mask.ShowPlaceHolders = false;
                        break;

                    case Mascara.HORA:
                        mascara.Properties.Mask.MaskType = MaskType.DateTime;
                        // "t" is the short time pattern of the current culture.
                        mascara.Properties.Mask.EditMask = "t";
                        break;

                    case Mascara.DATAHORA:
                        mascara.Properties.Mask.MaskType = MaskType.DateTime;
                        // "D" is the long date pattern of the current culture.
                        mascara.Properties.Mask.EditMask = "D";
                        break;

                    case Mascara.CODIGO:
                        mascara.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
                        mascara.Properties.Mask.MaskType = MaskType.RegEx;
                        // Right-aligned; up to nine digits. The largest value, 999999999, is below
                        // int.MaxValue, 2147483647.
                        mascara.Properties.Mask.EditMask = @"\d{0,9}";
                        mascara.Properties.Mask.ShowPlaceHolders = false;
                        break;
                }
            }
        }
    }
}
