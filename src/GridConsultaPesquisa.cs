namespace Melvovio.Utilitarios.Componentes
{
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Grid;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Search results dialog that Lookup opens when several records match. A double click or Enter
    /// on a row chooses it; Esc closes with Retorno 0.
    /// </summary>
    public class GridConsultaPesquisa : Form
    {
        private GridView gridView;
        private int _retorno;

        public GridConsultaPesquisa(List<Lookup.Resultado> resultados, string[] descricaoColuna, string[] tamanhoColuna)
        {
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(600, 400);

            GridControl gridControl = new GridControl();
            gridControl.Dock = DockStyle.Fill;
            gridView = new GridView(gridControl);
            gridControl.MainView = gridView;

            // One column for each campoN whose description is set; an empty width keeps the default.
            for (int i = 0; i < descricaoColuna.Length; i++)
            {
                if (!string.IsNullOrEmpty(descricaoColuna[i]))
                {
                    GridColumn coluna = gridView.Columns.AddVisible("campo" + (i + 1), descricaoColuna[i]);
                    int tamanho;
                    if (i < tamanhoColuna.Length && int.TryParse(tamanhoColuna[i], out tamanho))
                    {
                        coluna.Width = tamanho;
                    }
                }
            }
            gridControl.DataSource = resultados;
            gridView.DoubleClick += (sender, e) => Escolher();
            Controls.Add(gridControl);
        }

        public string Caption { get { return Text; } set { Text = value; } }

        /// <summary>
        /// The chosen row's id, 0 when the dialog closed without a choice.
        /// </summary>
        public int Retorno { get { return _retorno; } }

        private void Escolher()
        {
            Lookup.Resultado resultado = gridView.GetFocusedRow() as Lookup.Resultado;
            if (resultado != null)
            {
                _retorno = Convert.ToInt32(resultado.id);
                Close();
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                Escolher();
                return true;
            }
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
