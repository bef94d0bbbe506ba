/*
 * Returns the control's Name from its first uppercase A–Z letter onward, so "txtNomeCliente" gives
 * "NomeCliente". A name with no such letter gives an empty string, and accented capitals are
 * skipped.
 */
using DevExpress.XtraEditors;
using Melvovio.Utilitarios.Componentes.FuncoesValidacao;
using Melvovio.Utilitarios.Componentes.Mascaras;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Melvovio.Utilitarios.Componentes.Extensoes
{
    public static class ControlExtensao
    {

        public static string PegarNomePropriedade(this Control controle)
        {
            var primeiraLetra = controle.Name.ToCharArray().Where(x => x >= 'A' && x <= 'Z').FirstOrDefault();

            if (primeiraLetra == default(char))
                return string.Empty;

            var index = controle.Name.IndexOf(primeiraLetra);

            return controle.Name.Substring(index);
        }
    }

}
