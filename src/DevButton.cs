/*
 * A DevExpress simple button preset to 24 by 20 pixels with the caption "...", exposing settable
 * form, type, object-array and grid references that this class itself never reads.
 */
namespace Melvovio.Utilitarios.Componentes
{
    using DevExpress.XtraGrid;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class DevButton : DevExpress.XtraEditors.SimpleButton
    {
        public DevButton()
        {
            Size = new Size(24, 20);
            Text = "...";
        }

        public Form SubForm { get; set; }

        public Type SubFormType { get; set; }
        public object[] SubFormTypeParams { get; set; }

        public Type GridControlType { get; set; }
        public object[] GridControlTypeParams { get; set; }

        public GridControl GridControl { get; set; }
    }
}
