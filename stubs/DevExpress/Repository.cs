// Stand-in for DevExpress.XtraEditors.Repository and DevExpress.XtraEditors.Mask (DevExpress is
// served by no registry here): the editors' Properties. The mask settings are only kept;
// enforcing or formatting masks is DevExpress's engine and is not rebuilt.
using DevExpress.Utils;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType
    {
        None,
        RegEx,
        Numeric,
        Simple,
        DateTime,
        DateTimeAdvancingCaret
    }

    public class MaskProperties
    {
        public MaskProperties()
        {
            ShowPlaceHolders = true;
            SaveLiteral = true;
        }

        public MaskType MaskType { get; set; }
        public string EditMask { get; set; }
        public bool ShowPlaceHolders { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
        public bool SaveLiteral { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Mask;

    public class RepositoryItemTextEdit
    {
        public RepositoryItemTextEdit(TextBox dono)
        {
            Appearance = new AppearanceObject(dono);
            Mask = new MaskProperties();
        }

        public AppearanceObject Appearance { get; private set; }
        public MaskProperties Mask { get; private set; }
        public bool UseMaskAsDisplayFormat { get; set; }
    }

    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        public RepositoryItemComboBox(TextBox dono) : base(dono)
        {
            Items = new List<object>();
        }

        public List<object> Items { get; private set; }
    }
}
