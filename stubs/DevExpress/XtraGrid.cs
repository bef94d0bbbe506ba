// Stand-in for DevExpress.XtraGrid (DevExpress is served by no registry here): the grid, its view
// and columns with the members that the library calls, backed by a WinForms DataGridView.
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Windows.Forms;

namespace DevExpress.XtraGrid
{
    public class GridControl : DataGridView
    {
        public GridControl()
        {
            // Only columns added through AddVisible appear here; DevExpress's GridView creates a
            // column for each field when it has none.
            AutoGenerateColumns = false;
            ReadOnly = true;
            AllowUserToAddRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        public GridView MainView { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView
    {
        private readonly GridControl grid;

        public GridView(GridControl grid)
        {
            this.grid = grid;
            Columns = new GridColumnCollection(grid);
        }

        public GridColumnCollection Columns { get; private set; }

        public event EventHandler DoubleClick
        {
            add { grid.DoubleClick += value; }
            remove { grid.DoubleClick -= value; }
        }

        public object GetFocusedRow()
        {
            return grid.CurrentRow == null ? null : grid.CurrentRow.DataBoundItem;
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        private readonly DataGridViewColumn coluna;

        public GridColumn(DataGridViewColumn coluna)
        {
            this.coluna = coluna;
        }

        public int Width
        {
            get { return coluna.Width; }
            set { coluna.Width = value; }
        }
    }

    public class GridColumnCollection
    {
        private readonly GridControl grid;

        public GridColumnCollection(GridControl grid)
        {
            this.grid = grid;
        }

        public GridColumn AddVisible(string fieldName, string caption)
        {
            DataGridViewTextBoxColumn coluna = new DataGridViewTextBoxColumn();
            coluna.DataPropertyName = fieldName;
            coluna.HeaderText = caption;
            grid.Columns.Add(coluna);
            return new GridColumn(coluna);
        }
    }
}
