/*
 * Shows a memo editor in light blue while it holds focus. Gaining focus saves the current
 * background and applies the highlight. Losing focus puts the saved colour back and forgets it.
 * The colour changes before the base focus handling runs.
 */
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;
using System;

namespace Melvovio.Utilitarios.Componentes
{
    public class DevMemoEdit : MemoEdit
    {
        private Color? _backColorAnt;
        private object lockCor = new object();

        public DevMemoEdit()
        {
        }

        protected override void OnGotFocus(EventArgs e)
        {
            lock (lockCor)
            {
                // Skipped when a colour is already saved, which keeps the original colour.
                if (!_backColorAnt.HasValue)
                {
                    _backColorAnt = Properties.Appearance.BackColor;
                    Properties.Appearance.BackColor = Color.FromArgb(204, 229, 255);
                }
            }

            base.OnGotFocus(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            lock (lockCor)
            {
                if (_backColorAnt.HasValue)
                {
                    Properties.Appearance.BackColor = _backColorAnt.Value;
                }
                // Reset so the next focus gain saves the colour again.
                _backColorAnt = null;
            }

            base.OnLostFocus(e);
        }
    }
}
