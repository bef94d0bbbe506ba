// Stand-in for DevExpress.Utils (DevExpress is served by no registry here): the appearance
// settings that the editors use, painted onto the WinForms control that owns them.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum HorzAlignment
    {
        Default,
        Far
    }

    public class AppearanceObject
    {
        private readonly TextBox dono;
        private Color backColor;

        public AppearanceObject(TextBox dono)
        {
            this.dono = dono;
            TextOptions = new TextOptions(dono);
        }

        /// <summary>
        /// Paints the control's background; reading gives back what was set.
        /// </summary>
        public Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
                dono.BackColor = value;
            }
        }

        public TextOptions TextOptions { get; private set; }
    }

    public class TextOptions
    {
        private readonly TextBox dono;
        private HorzAlignment hAlignment;

        public TextOptions(TextBox dono)
        {
            this.dono = dono;
        }

        /// <summary>
        /// Far aligns the text right.
        /// </summary>
        public HorzAlignment HAlignment
        {
            get { return hAlignment; }
            set
            {
                hAlignment = value;
                dono.TextAlign = value == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            }
        }
    }
}
