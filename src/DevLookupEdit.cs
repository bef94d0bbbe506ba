/*
 * Extends a lookup editor in two ways. Releasing a chosen key (F5 unless changed) clicks an
 * attached button. The background turns light blue while the control has focus. Gaining focus
 * saves the current colour and losing focus restores it and clears it, so the two handlers rely on
 * alternating.
 */
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;
using System;

namespace Melvovio.Utilitarios.Componentes
{
    public class DevLookupEdit : LookUpEdit
    {
        private Keys _key;
        private Color? _backColorAnt;
        private SimpleButton _button;
        private object lockCor = new object();

        public DevLookupEdit()
        {
            Key = Keys.F5;
        }

        public Keys Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public SimpleButton ButtonLookup
        {
            get { return _button; }
            set { _button = value; }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // Does nothing when no button is attached, even if the key matches.
            if (e.KeyCode == this.Key && ButtonLookup != null)
            {
                ButtonLookup.PerformClick();
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            lock (lockCor)
            {
                // Only the first gain after a loss saves the colour, so a second gain in a row
                // never records the blue as the original.
                if (!_backColorAnt.HasValue)
                {
                    _backColorAnt = Properties.Appearance.BackColor;
                    Properties.Appearance.BackColor = Color.FromArgb(204, 229, 255);
                }
            }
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
                // Cleared even when nothing was saved, so the next gain captures whatever colour
                // is current then.
                _backColorAnt = null;
            }

            base.OnLostFocus(e);
        }
    }
}
