/*
 * Highlights a numeric spin editor in light blue while it holds focus. The original background is
 * saved when focus arrives and restored, then discarded, when it leaves. Whether a value is saved
 * also marks whether the highlight is on.
 */
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;
using System;

namespace Melvovio.Utilitarios.Componentes
{
    public class DevSpinEdit : SpinEdit
    {
        private Color? _backColorAnt;
        private object lockCor = new object();

        public DevSpinEdit()
        {
        }

        protected override void OnGotFocus(EventArgs e)
        {
            lock (lockCor)
            {
                // A repeated gain without a loss keeps the colour saved first.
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
                // Emptied so a later gain records the current colour again.
                _backColorAnt = null;
            }

            base.OnLostFocus(e);
        }
    }
}
