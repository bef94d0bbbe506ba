// Stand-in for the DevExpress.XtraEditors editors (DevExpress is served by no registry here),
// each a TextBox with the members that the library calls.
using DevExpress.XtraEditors.Repository;
using System;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class TextEdit : TextBox
    {
        private object editValue;
        private bool mostrandoValor;
        private readonly System.Windows.Forms.ToolTip dica = new System.Windows.Forms.ToolTip();

        public TextEdit()
        {
            Properties = new RepositoryItemTextEdit(this);
        }

        public RepositoryItemTextEdit Properties { get; protected set; }

        public event EventHandler EditValueChanged;

        /// <summary>
        /// Kept in step with Text: typing sets it to the text, setting it shows it as text.
        /// </summary>
        public virtual object EditValue
        {
            get { return editValue; }
            set { AtribuirValor(value, true); }
        }

        public string ToolTip
        {
            get { return dica.GetToolTip(this); }
            set { dica.SetToolTip(this, value); }
        }

        protected virtual object TextoParaValor(string texto)
        {
            return texto;
        }

        protected virtual string ValorParaTexto(object valor)
        {
            return Convert.ToString(valor);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (!mostrandoValor)
            {
                AtribuirValor(TextoParaValor(Text), false);
            }
        }

        private void AtribuirValor(object valor, bool mostrar)
        {
            // EditValueChanged is raised only when the value really changes.
            if (Equals(editValue, valor))
            {
                return;
            }
            editValue = valor;
            if (mostrar)
            {
                mostrandoValor = true;
                Text = ValorParaTexto(valor);
                mostrandoValor = false;
            }
            EditValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// EditValue stays the typed string here, while DevExpress's CalcEdit and SpinEdit hold a
    /// decimal.
    /// </summary>
    public class CalcEdit : TextEdit
    {
    }

    public class SpinEdit : TextEdit
    {
    }

    public class LookUpEdit : TextEdit
    {
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
        }
    }

    public class DateEdit : TextEdit
    {
        /// <summary>
        /// The date in EditValue, or DateTime.MinValue while the editor is empty.
        /// </summary>
        public DateTime DateTime
        {
            // Read-only in this stub; DevExpress's DateEdit.DateTime can also be set.
            get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; }
        }

        protected override object TextoParaValor(string texto)
        {
            DateTime data;
            return DateTime.TryParse(texto, out data) ? (object)data : null;
        }

        protected override string ValorParaTexto(object valor)
        {
            return valor is DateTime ? ((DateTime)valor).ToShortDateString() : Convert.ToString(valor);
        }
    }

    public class ComboBoxEdit : TextEdit
    {
        public ComboBoxEdit()
        {
            base.Properties = new RepositoryItemComboBox(this);
        }

        public new RepositoryItemComboBox Properties
        {
            get { return (RepositoryItemComboBox)base.Properties; }
        }

        public int SelectedIndex
        {
            get { return Properties.Items.IndexOf(EditValue); }
        }
    }

    public class SimpleButton : Button
    {
    }
}
