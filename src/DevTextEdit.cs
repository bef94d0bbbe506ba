/*
 * Converts each typed character to upper case under the current culture before the base editor
 * handles the key press.
 */
using DevExpress.XtraEditors;
using System;
using System.Windows.Forms;

namespace Melvovio.Utilitarios.Componentes
{
    public class DevTextEdit : ValtanoBaseEditor
    {
        public DevTextEdit()
        {
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            e.KeyChar = Char.ToUpper(e.KeyChar);
            base.OnKeyPress(e);
        }
    }
}
