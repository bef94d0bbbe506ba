/*
 * Date editor that uses the DevExpress advancing-caret date mask and highlights its background
 * during focus. The colour present at GotFocus is kept in a nullable field and swapped for a fixed
 * highlight. At LostFocus it is written back, after which the field is reset so the cycle can
 * repeat.
 */
namespace Melvovio.Utilitarios.Componentes
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.XtraEditors.Mask;

    public class DevDateEdit :
        DevExpress.XtraEditors.DateEdit
    {
        private Color? _backColorAnt;
        private object lockCor = new object();
        public DevDateEdit() : base()
        {
            // With this mask type the caret moves on to the next date part once the current part
            // is filled in.
            Properties.Mask.MaskType = MaskType.DateTimeAdvancingCaret;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            lock (lockCor)
            {
                // Only the first GotFocus of a focus period records the colour, so the highlight
                // itself is never saved as the original.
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

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
        }

        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidating(e);
        }



        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            lock (lockCor)
            {
                if (_backColorAnt.HasValue)
                {
                    Properties.Appearance.BackColor = _backColorAnt.Value;
                }

                _backColorAnt = null;
            }
            base.OnLostFocus(e);
        }
    }
}
