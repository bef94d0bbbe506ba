/*
 * Turns any value into display text. Null becomes an empty string, a DateTime becomes its short
 * date in the current culture, and anything else uses its own ToString.
 */
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

namespace Melvovio.Utilitarios.Componentes.Extensoes
{
    public static class ObjectExtensao
    {
        internal static string RetornaString(this object valor)
        {
            if(valor == null)
            {
                return string.Empty;
            }
            if(valor.GetType() == typeof(DateTime))
            {
                return ((DateTime) valor).ToShortDateString();
            }
            return valor.ToString();
        }
    }

}
