/*
 * A DevExpress text editor that turns typed text into a chosen database record, showing it as
 * "campo1 | campo2" and keeping its numeric ID. Each lookup takes one of two paths. If an
 * NHibernate session was passed through Sessao, HLocalizar searches with Criteria built from the
 * Exemplo object, or with an HQL query when a search field is a dotted path. Otherwise, raw SQL is
 * built in the shared sql builder from Tabela, Join, Where and CamposPesquisa and run through the
 * LINQ DataContext. Results land in ltResultado: one row fills the text through AtualizaCampo, and
 * several open a GridConsultaPesquisa dialog whose chosen ID is looked up again. Leaving the
 * control searches when the text changed, and setting a new positive ID raises OnIDChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors;
using Melvovio.Utilitarios.Componentes.Extensoes;
using System.Drawing;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using NHibernate;
using NHibernate.Criterion;
using System.Reflection;
using System.Collections;

namespace Melvovio.Utilitarios.Componentes
{
    public class Lookup : ValtanoBaseEditor
    {
        /// <summary>
        /// Text captured on focus when a record is selected, and after every fill by AtualizaCampo.
        /// OnLeave compares it with Text to decide whether a new search is needed, and restores it
        /// when a search throws.
        /// </summary>
        private string _valoranterior;
        /// <summary>
        /// Key whose KeyUp clicks ButtonLookup. The constructor sets it to F5 again.
        /// </summary>
        private Keys _key = Keys.F5;
        private DevButton _button;
        /// <summary>
        /// DataContext used by the raw SQL path whenever no NHibernate session was given.
        /// </summary>
        private DataContext _contextolinq;
        /// <summary>
        /// Search column expressions. A leading "=" marks a field compared for equality; other
        /// fields are matched as a prefix (SQL) or contained text (HQL). Their order fixes which
        /// column lands in campo1, campo2 and so on.
        /// </summary>
        private string[] _campospesquisa;
        private string _tabela;
        private string _join;
        private string _where;
        /// <summary>
        /// Rows from the latest query. Each search replaces or clears it, and AtualizaCampo always
        /// reads index 0.
        /// </summary>
        private List<Resultado> ltResultado = new List<Resultado>();
        private int _id;
        /// <summary>
        /// Captions and widths handed to the result grid. The five slots line up with Resultado's
        /// campo1 to campo5.
        /// </summary>
        private string[] _descricaocoluna = new string[5];
        private string[] _tamanhocoluna = new string[5];
        private string _titulotelapesquisa;
        /// <summary>
        /// Holds the single row of a SQL count query on the DataContext path.
        /// </summary>
        private List<Quantidade> ltQuantidade = new List<Quantidade>();
        /// <summary>
        /// One builder shared by every SQL-building method. Each method clears it first, so one
        /// query must be run before the next is built.
        /// </summary>
        StringBuilder sql = new StringBuilder();
        private Color? _backColorAnt = null;
        object lockCor = new object();
        private EventHandler _onIDChanged = null;
        /// <summary>
        /// Set only through Sessao. When it is not null, Localizar and Localizar(int) hand every
        /// lookup to HLocalizar.
        /// </summary>
        private ISession _session;
        /// <summary>
        /// Entity behind the current selection. It is set only by the private Selecionado setter.
        /// </summary>
        private object _selecionado;

        /// <summary>
        /// Starts with a white background and empty restriction lists. The HQL branch of HLocalizar
        /// reads Count on these lists without a null check, so they must stay non-null unless a
        /// caller replaces them.
        /// </summary>
        public Lookup()
            : base()
        {
            this.Properties.Appearance.BackColor = Color.FromArgb(255, 255, 255);
            CamposRestricoesAND = new List<string>();
            CamposRestricoesOR = new List<string>();
            Key = Keys.F5;
        }

        /// <summary>
        /// Raised by the ID setter when ID changes to a value above zero.
        /// </summary>
        public EventHandler OnIDChanged { get { return _onIDChanged; } set { _onIDChanged = value; } }
        public Keys Key { get { return _key; } set { _key = value; } }
        /// <summary>
        /// Button clicked when Key is released. It must be assigned before that key is used, or
        /// OnKeyUp throws.
        /// </summary>
        public DevButton ButtonLookup { get { return _button; } set { _button = value; } }
        [Obsolete]
        public DataContext ContextoLinq { get { return _contextolinq; } set { _contextolinq = value; } }
        /// <summary>
        /// Besides storing the array, the setter rebuilds the tooltip from the plain field names.
        /// It skips entries containing a space and strips "=". For example, {"=codigo", "nome"}
        /// gives "Campos pesquisados: codigo, nome.".
        /// </summary>
        public string[] CamposPesquisa
        {
            get { return _campospesquisa; }
            set
            {
                _campospesquisa = value;

                if (CamposPesquisa != null)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string campo in CamposPesquisa)
                    {
                        if (campo.Split(' ').Length < 2)
                        {
                            sb.Append(campo.Replace("=", "") + ", ");
                        }
                    }
                    // When no entry qualifies (an empty array, or every entry has a space), sb is
                    // empty and Remove throws. The catch then shows the exception message as the
                    // tooltip.
                    try
                    {
                        this.ToolTip = "Campos pesquisados: " + sb.Remove(sb.Length - 2, 2).ToString() + ".";
                    }
                    catch (Exception ex)
                    {
                        this.ToolTip = ex.Message;
                    }
                }
            }
        }
        public string Tabela { get { return _tabela; } set { _tabela = value; } }
        public string Join { get { return _join; } set { _join = value; } }
        public string Where { get { return _where; } set { _where = value; } }
        /// <summary>
        /// Returns a new list, so callers cannot add to or remove from ltResultado.
        /// </summary>
        public List<Resultado> FiltroResultado { get { return ltResultado.ToList(); } }

        /// <summary>
        /// The event fires only on a real change to a positive value. Clearing to 0, or setting the
        /// same ID again, raises nothing.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set
            {
                bool mudou = (_id != value);
                _id = value;
                if (_id > 0 && mudou == true && OnIDChanged != null)
                {
                    OnIDChanged(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// A null value clears the selection and ID. Any other value is read for a public property
        /// named "id" in any letter case, and the value must be a boxed int.
        /// </summary>
        public override object EditValue
        {
            get { return base.EditValue; }
            set
            {
                base.EditValue = value;
                if (value == null)
                {
                    Selecionado = null;
                    ID = 0;
                    return;
                }
                int id = 0;
                // If the property is missing or not an int, the exception is swallowed: id stays
                // 0, Selecionado is not touched and no lookup runs.
                try
                {
                    id = (int)value.GetType().GetProperty("id", BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance).GetValue(value, null);
                    Selecionado = value;
                }
                catch { }
                // A positive id reloads the display row by id, which also sets ID and Text.
                if (id > 0)
                {
                    Localizar(id);
                }
            }
        }
        public string[] ColunaDescricao { get { return _descricaocoluna; } set { _descricaocoluna = value; } }
        public string[] ColunaTamanho { get { return _tamanhocoluna; } set { _tamanhocoluna = value; } }
        public string TituloTelaPesquisa { get { return _titulotelapesquisa; } set { _titulotelapesquisa = value; } }
        /// <summary>
        /// Write-only. It accepts any object implementing ISession and throws InvalidCastException
        /// for anything else. A null value fails on GetType before the check.
        /// </summary>
        public object Sessao { set { if (value.GetType().GetInterfaces().Contains(typeof(ISession))) { _session = (ISession)value; } else { throw new InvalidCastException("Objeto enviado para Sessão não é uma instância de NHibernate.ISession"); } } }
        /// <summary>
        /// The private setter refreshes the entity in the session, then reloads it by its "ID"
        /// property and sets ID from it.
        /// </summary>
        public object Selecionado
        {
            get { return _selecionado; }
            private set
            {
                _selecionado = value;
                // ID is cleared before the try, because with a null value the Refresh and GetType
                // calls throw into the empty catch.
                if (value == null)
                {
                    ID = 0;
                }
                // On the SQL path _session is null, so the first call throws. _selecionado then
                // keeps the value passed in, and ID is left unchanged for a non-null value.
                try
                {
                    _session.Refresh(value);
                    _selecionado = _session.Get(value.GetType(), value.GetType().GetProperty("ID").GetValue(value, null));

                    if (value != null)
                    {
                        ID = Convert.ToInt32(value.GetType().GetProperty("ID").GetValue(value, null));
                    }
                    else
                    {
                        ID = 0;
                    }
                }
                catch
                { }
            }
        }
        /// <summary>
        /// Example entity for NHibernate searches. Its type drives the Criteria and HQL, its
        /// property values act as restriction filters, and MontaExemplo writes the search text into
        /// its string properties. Tipo throws while it is null.
        /// </summary>
        public object Exemplo { get; set; }
        public Type Tipo { get { return Exemplo.GetType(); } }
        /// <summary>
        /// Property names of Exemplo whose current values filter every HLocalizar search, ORed
        /// together. A leading "!" turns a name into a not-equal test, and a dotted path becomes a
        /// subquery on the nested object.
        /// </summary>
        public List<string> CamposRestricoesOR { get; set; }
        /// <summary>
        /// Same rules as CamposRestricoesOR, but the entries are ANDed together.
        /// </summary>
        public List<string> CamposRestricoesAND { get; set; }



        /// <summary>
        /// The text is snapshotted only while a record is selected. Text typed with nothing
        /// selected therefore always counts as changed when the control is left.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (ID != 0)
            {
                _valoranterior = this.Text;
            }
            else
            {
                _valoranterior = "";
            }

            base.OnGotFocus(e);
        }

        /// <summary>
        /// Non-empty text is searched again only if it differs from the snapshot or nothing is
        /// selected.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            if (this.Text.Trim().Length > 0)
            {
                if (this.Text != _valoranterior || Selecionado == null)
                {
                    try
                    {
                        Localizar();
                    }
                    catch (NullReferenceException ex)
                    {
                        MessageBox.Show(ex.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.Text = _valoranterior;
                        Selecionado = null;
                        this.Focus();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.Text = _valoranterior;
                    }
                }
            }
            else if (this.Text.Trim().Length == 0)
            {
                Selecionado = null;
            }

            base.OnLeave(e);
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Key)
            {
                ButtonLookup.PerformClick();
            }
        }

        /// <summary>
        /// With a session this delegates to HLocalizar. The SQL path counts rows matching only the
        /// "=" fields first; exactly one match is fetched with MontaSQLPesquisaCodigo. Otherwise it
        /// counts rows matching all fields, exact or prefix; one match is fetched and shown. Zero
        /// or several matches are fetched in full, and the grid opens if there are any.
        /// </summary>
        public void Localizar()
        {
            if (_session != null)
            {
                HLocalizar();
            }
            else
            {
                bool validaID = false;
                // Removes single quotes, double quotes and semicolons from the typed text, and
                // writes the result back to the control before it is used.
                this.Text = this.Text.Replace("'", string.Empty).Replace("\"", string.Empty).Replace(";", string.Empty);
                // Skips the search when the text equals the snapshot, unless it is blank.
                if (this.Text != _valoranterior || this.Text.Trim().Length == 0)
                {
                    // The text is the only parameter; ExecuteQuery puts it in place of every {0}
                    // in the SQL.
                    object[] parametros = new object[] { this.Text };
                    sql.Remove(0, sql.Length);
                    // Where is placed right before "(", so it must be empty or end with a
                    // connector such as "and ". Join goes between the table name and where. For
                    // example, with field "=cli.codigo", this builds "select count(cli.id) qtd
                    // from cli ... where cli.id > 0 and (  (cast(cli.codigo as varchar(max)) =
                    // {0}) )".
                    sql.AppendLine("select count(" + this.Tabela + ".id) qtd  from " + this.Tabela + " " + this.Join + " where " + this.Tabela + ".id > 0 and " + this.Where + " (");
                    for (int i = 0; i < this.CamposPesquisa.Length; i++)
                    {
                        // Only "=" fields join this first count, and they are ORed together. An
                        // empty entry would throw when its first character is read.
                        if (this.CamposPesquisa[i][0] == '=')
                        {
                            if (validaID == true)
                            {
                                sql.AppendLine(" OR ");
                            }
                            sql.AppendLine(" (cast(" + this.CamposPesquisa[i].Substring(1) + " as varchar(max)) = {0}) ");
                            validaID = true;
                        }
                    }
                    sql.AppendLine(")");
                    int qtd = 0;
                    // The exact count runs only when at least one "=" field exists.
                    if (validaID == true)
                    {
                        if (_session != null)
                        {
                            qtd = Convert.ToInt32(_session.CreateSQLQuery(sql.ToString()).List()[0]);
                        }
                        else
                        {
                            ltQuantidade = ContextoLinq.ExecuteQuery<Quantidade>(sql.ToString(), parametros).ToList();
                            qtd = ltQuantidade[0].qtd;
                        }
                        // Zero or several exact matches fall back to the broader count below.
                        if (qtd != 1)
                        {
                            validaID = false;
                        }
                    }
                    if (validaID == false)
                    {
                        sql.Remove(0, sql.Length);
                        // The broader count ORs every field: "=" fields by equality, the others
                        // with like {0} + '%', which is a prefix match on the text.
                        sql.AppendLine("select count(" + this.Tabela + ".id) qtd  from " + this.Tabela + " " + this.Join + " where " + this.Tabela + ".id > 0 and " + this.Where + " (");
                        for (int i = 0; i < this.CamposPesquisa.Length; i++)
                        {
                            if (i != 0)
                            {
                                sql.AppendLine(" OR ");
                            }
                            if (this.CamposPesquisa[i][0] == '=')
                            {
                                sql.AppendLine(" (cast(" + this.CamposPesquisa[i].Substring(1) + " as varchar(max)) = {0}) ");
                            }
                            else
                            {
                                sql.AppendLine(" (cast(" + this.CamposPesquisa[i] + " as varchar(max)) like {0} + '%') ");
                            }
                        }
                        sql.AppendLine(")");

                        if (_session != null)
                        {
                            qtd = Convert.ToInt32(_session.CreateSQLQuery(sql.ToString()).List()[0]);
                        }
                        else
                        {
                            ltQuantidade = ContextoLinq.ExecuteQuery<Quantidade>(sql.ToString(), parametros).ToList();
                            qtd = ltQuantidade[0].qtd;
                        }
                    }
                    // A single match, exact or broad, is fetched with the same condition that
                    // counted it and shown at once.
                    if (qtd == 1)
                    {
                        if (validaID == true)
                        {
                            MontaSQLPesquisaCodigo(sql);
                        }
                        else
                        {
                            MontaSQLPesquisa(sql);
                        }

                        if (_session != null)
                        {
                            IList valores = _session.CreateSQLQuery(sql.ToString()).List();
                            ConvertHSQLResultsToResultado(valores);
                        }
                        else
                        {
                            ltResultado = ContextoLinq.ExecuteQuery<Resultado>(sql.ToString(), parametros).ToList();
                        }
                        AtualizaCampo();
                    }
                    else
                    {
                        // With zero or several matches, all matching rows are fetched for the
                        // grid, and ID is reset first.
                        MontaSQLPesquisa(sql);
                        if (_session != null)
                        {
                            IList valores = _session.CreateSQLQuery(sql.ToString()).List();
                            ConvertHSQLResultsToResultado(valores);
                        }
                        else
                        {
                            ltResultado = ContextoLinq.ExecuteQuery<Resultado>(sql.ToString(), parametros).ToList();
                        }
                        ID = 0;
                        if (ID == 0 && ltResultado.Count > 0)
                        {
                            AbreGridResultados();
                        }
                    }
                    // The message appears only when no rows were found. If the user cancels the
                    // grid, ID is 0 but FiltroResultado still holds rows, so no message is shown.
                    if (ID == 0 && FiltroResultado.Count == 0)
                    {
                        this.Focus();
                        SelectAll();
                        MessageBox.Show("Registro não encontrado.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Shows the rows in a modal grid. Retorno is read after Dispose, and a nonzero value
        /// reloads that record by id. A zero Retorno clears ID, the selection and the text.
        /// </summary>
        private void AbreGridResultados()
        {
            GridConsultaPesquisa gridConsultaPesquisa = new GridConsultaPesquisa(FiltroResultado, ColunaDescricao, ColunaTamanho);
            gridConsultaPesquisa.Caption = TituloTelaPesquisa;
            gridConsultaPesquisa.ShowDialog();
            gridConsultaPesquisa.Dispose();
            if (gridConsultaPesquisa.Retorno != 0)
            {
                Localizar(gridConsultaPesquisa.Retorno);
            }
            else
            {
                ID = 0;
                Selecionado = null;
                this.Text = string.Empty;
            }
        }
        /// <summary>
        /// With a session, a positive id goes to HLocalizar, which matches on ID. Otherwise it
        /// selects the id and every search field, aliased campo1, campo2 and so on by position, for
        /// that one id. AtualizaCampo then needs at least one row, or indexing ltResultado[0]
        /// throws.
        /// </summary>
        public void Localizar(int pID)
        {
            if (_session != null)
            {
                HLocalizar(pID);
            }
            else
            {
                object[] parametros = new object[0];
                sql.Remove(0, sql.Length);
                sql.AppendLine("select cast(" + this.Tabela + ".id as varchar) id ");
                for (int i = 0; i < this.CamposPesquisa.Length; i++)
                {
                    if (this.CamposPesquisa[i][0] == '=')
                    {
                        sql.AppendLine(", " + this.CamposPesquisa[i].Substring(1) + " as campo" + (i + 1));
                    }
                    else
                    {
                        sql.AppendLine(", " + this.CamposPesquisa[i] + " as campo" + (i + 1));
                    }
                }
                sql.AppendLine(" from " + this.Tabela + " " + this.Join + " where " + this.Tabela + ".id = " + pID);
                if (_session != null)
                {
                    IList valores = _session.CreateSQLQuery(sql.ToString()).List();
                    ConvertHSQLResultsToResultado(valores);
                }
                else
                {
                    ltResultado = ContextoLinq.ExecuteQuery<Resultado>(sql.ToString(), parametros).ToList();
                }
                AtualizaCampo();
            }
        }
        /// <summary>
        /// Shows only campo1 and campo2 of the first row, joined by " | ". For example, "15" and
        /// "Blue" give "15 | Blue". The shown text becomes the snapshot, so leaving without editing
        /// does not search again. ID is parsed from the id column, which the SQL returns as
        /// varchar.
        /// </summary>
        private void AtualizaCampo()
        {
            this.Text = ltResultado[0].campo1.RetornaString() + " | " + ltResultado[0].campo2.RetornaString();
            _valoranterior = this.Text;
            ID = Convert.ToInt32(ltResultado[0].id);
        }
        /// <summary>
        /// Loads the row with the lowest id that passes Where. Here Where comes before "id &gt; 0",
        /// so it must end with a connector. With a session, the SQL row only supplies the id, which
        /// HLocalizar then loads as an entity.
        /// </summary>
        public void CarregaPrimeiro()
        {
            object[] parametros = new object[0];
            sql.Remove(0, sql.Length);
            sql.AppendLine("select top 1 cast(" + this.Tabela + ".id as varchar) id ");
            for (int i = 0; i < this.CamposPesquisa.Length; i++)
            {
                if (this.CamposPesquisa[i][0] == '=')
                {
                    sql.AppendLine(", " + this.CamposPesquisa[i].Substring(1) + " as campo" + (i + 1));
                }
                else
                {
                    sql.AppendLine(", " + this.CamposPesquisa[i] + " as campo" + (i + 1));
                }
            }
            sql.AppendLine(" from " + this.Tabela + " " + this.Join + " where " + this.Where + " " + this.Tabela + ".id > 0 order by " + this.Tabela + ".id asc");

            if (_session != null)
            {
                IList valores = _session.CreateSQLQuery(sql.ToString()).List();
                ConvertHSQLResultsToResultado(valores);
                if (_session != null && ltResultado.Count > 0)
                {
                    HLocalizar(Convert.ToInt32(ltResultado[0].id));
                }
            }
            else
            {
                ltResultado = ContextoLinq.ExecuteQuery<Resultado>(sql.ToString(), parametros).ToList();
                if (ltResultado.Count > 0)
                {
                    AtualizaCampo();
                }
            }
        }
        /// <summary>
        /// Builds the select list like Localizar(int) and the broad OR condition used by the second
        /// count. The sql parameter is the shared field passed in by Localizar.
        /// </summary>
        private void MontaSQLPesquisa(StringBuilder sql)
        {
            //  Campos do Lookup
            sql.Remove(0, sql.Length);
            sql.AppendLine("select cast(" + this.Tabela + ".id as varchar(max)) id ");
            for (int i = 0; i < this.CamposPesquisa.Length; i++)
            {
                if (this.CamposPesquisa[i][0] == '=')
                {
                    sql.AppendLine(", " + this.CamposPesquisa[i].Substring(1) + " as campo" + (i + 1));
                }
                else
                {
                    sql.AppendLine(", " + this.CamposPesquisa[i] + " as campo" + (i + 1));
                }
            }
            sql.AppendLine(" from " + this.Tabela + " " + this.Join + " where " + this.Tabela + ".id > 0 and " + this.Where + " (");
            for (int i = 0; i < this.CamposPesquisa.Length; i++)
            {
                if (i != 0)
                {
                    sql.AppendLine(" OR ");
                }
                if (this.CamposPesquisa[i][0] == '=')
                {
                    sql.AppendLine(" (cast(" + this.CamposPesquisa[i].Substring(1) + " as varchar(max)) = {0}) ");
                }
                else
                {
                    sql.AppendLine(" (cast(" + this.CamposPesquisa[i] + " as varchar(max)) like {0} + '%') ");
                }
            }
            sql.AppendLine(")");
        }
        /// <summary>
        /// Same select list, but only the "=" fields are ORed in the condition, mirroring the first
        /// count in Localizar.
        /// </summary>
        private void MontaSQLPesquisaCodigo(StringBuilder sql)
        {
            //  Campos do Lookup
            sql.Remove(0, sql.Length);
            sql.AppendLine("select cast(" + this.Tabela + ".id as varchar(max)) id ");
            for (int i = 0; i < this.CamposPesquisa.Length; i++)
            {
                if (this.CamposPesquisa[i][0] == '=')
                {
                    sql.AppendLine(", " + this.CamposPesquisa[i].Substring(1) + " as campo" + (i + 1));
                }
                else
                {
                    sql.AppendLine(", " + this.CamposPesquisa[i] + " as campo" + (i + 1));
                }
            }
            sql.AppendLine(" from " + this.Tabela + " " + this.Join + " where " + this.Tabela + ".id > 0 and " + this.Where + " (");
            bool primeiro = true;
            for (int i = 0; i < this.CamposPesquisa.Length; i++)
            {
                if (this.CamposPesquisa[i][0] == '=')
                {
                    if (primeiro == false)
                    {
                        sql.AppendLine(" OR ");
                    }
                    sql.AppendLine(" (cast(" + this.CamposPesquisa[i].Substring(1) + " as varchar(max)) = {0}) ");
                    primeiro = false;
                }
            }
            sql.AppendLine(")");
        }

        #region Bases Hibernate
        /// <summary>
        /// Typed text that parses as an integer is negated. A negative id tells HLocalizar(int) to
        /// search Codigo, so "123" becomes -123. Non-numeric text leaves 0, which goes straight to
        /// the text search.
        /// </summary>
        public void HLocalizar()
        {
            int id = 0;
            try
            {
                id = -Convert.ToInt32(this.Text);
            }
            catch { }
            HLocalizar(id);

        }
        /// <summary>
        /// A positive id is matched against ID, and a negative one against Codigo when Exemplo's
        /// type has that property; a hit is shown and the method returns. Otherwise the text is
        /// searched, with HQL when a search field is dotted and with Criteria by example when none
        /// is. No result focuses the control and throws, one result is selected, and several open
        /// the grid.
        /// </summary>
        public void HLocalizar(int id)
        {
            IList valores;

            ICriteria Crit = _session.CreateCriteria(this.Tipo);
            // Every search keeps ID > 0, plus the OR and AND restriction lists built from
            // Exemplo's current values.
            ICriterion criterion = Restrictions.Gt("ID", 0);
            if (CamposRestricoesOR != null && CamposRestricoesOR.Count > 0)
            {
                criterion = Restrictions.And(criterion, CreateJunction(Restrictions.Disjunction(), CamposRestricoesOR));
            }
            if (CamposRestricoesAND != null && CamposRestricoesAND.Count > 0)
            {
                criterion = Restrictions.And(criterion, CreateJunction(Restrictions.Conjunction(), CamposRestricoesAND));
            }

            ICriterion critCodigo;
            // Codigo is considered only for negative ids. A positive id always reaches the ID
            // branch.
            bool existePropertyCodigo = id < 0 && Exemplo.GetType().GetProperties().Where(i => i.Name == "Codigo").Count() > 0;

            if (id != 0 && (existePropertyCodigo || id > 0))
            {
                if (id > 0)
                {
                    critCodigo = Restrictions.And(criterion, Restrictions.Eq("ID", id));
                }
                else
                {
                    bool primPropStr = false;
                    try
                    {
                        primPropStr = Exemplo.GetType().GetProperty("Codigo").PropertyType == typeof(string);
                    }
                    catch { }

                    // A string Codigo gets Like with the digits and no wildcard; any other type
                    // gets Eq with the positive number.
                    if (primPropStr)
                    {
                        critCodigo = Restrictions.And(criterion, Restrictions.Like("Codigo", (-id).ToString()));
                    }
                    else
                    {
                        critCodigo = Restrictions.And(criterion, Restrictions.Eq("Codigo", (-id)));
                    }
                }
                Crit.Add(critCodigo).SetMaxResults(1);

                // A failing UniqueResult is tried a second time, and if that also fails the
                // selection is cleared.
                try
                {
                    Selecionado = Crit.UniqueResult();
                }
                catch (Exception)
                {
                    try
                    {
                        Selecionado = Crit.UniqueResult();
                    }
                    catch (Exception)
                    {
                        Selecionado = null;
                    }
                }

                if (Selecionado != null)
                {
                    HAtualizaCampo();
                    return;
                }
            }
            // Dotted fields such as "Cliente.Nome" need joins, so an HQL query is written. The
            // root alias is the lower-cased class name of Exemplo.
            if (CamposPesquisa != null && CamposPesquisa.Where(campo => campo.Contains(".")).Count() > 0)
            {
                StringBuilder sBuilder = new StringBuilder();
                string montaJoin = " join fetch " + Exemplo.GetType().Name.ToLower() + ".";
                sBuilder.Append("select distinct " + Exemplo.GetType().Name.ToLower() + " from " + Exemplo.GetType().Name + " " + Exemplo.GetType().Name.ToLower());
                foreach (string item in CamposPesquisa.Where(campo => campo.Contains(".")))
                {
                    string _campo = item;
                    // This lookup is case-sensitive, so the first segment of the path must match
                    // the property name exactly.
                    PropertyInfo propriedadeEspecial = Exemplo.GetType().GetProperty(_campo.Split('.')[0]);
                    string joinCampo = montaJoin + propriedadeEspecial.Name;

                    // For Exemplo type Pedido and field "Cliente.Cidade.Nome", this appends "join
                    // fetch pedido.Cliente cliente" and then "join fetch cliente.Cidade cidade".
                    // It stops once "Nome" has no dot left.
                    while (_campo.Contains("."))
                    {
                        sBuilder.Append(joinCampo + " " + _campo.Split('.')[0].ToLowerInvariant());
                        // Each level joins from the alias of the one before.
                        joinCampo = " join fetch " + _campo.Split('.')[0].ToLowerInvariant() + "." + _campo.Split('.')[1];

                        _campo = _campo.Substring(_campo.IndexOf(".") + 1);
                    }
                }
                // "1 = 1" lets every following block start with AND.
                sBuilder.Append(" where 1 = 1 ");
                // Restriction values come from PegaValor. The trailing " AND " (5 characters) and
                // " OR " (4 characters) are trimmed before closing the parenthesis.
                if (CamposRestricoesAND.Count > 0)
                {
                    sBuilder.Append(" AND (");
                    foreach (string campo in CamposRestricoesAND)
                    {
                        string objNome = Exemplo.GetType().Name.ToLower();
                        string valor = PegaValor(campo);
                        sBuilder.Append(objNome + "." + campo + valor);
                        sBuilder.Append(" AND ");
                    }
                    sBuilder.Remove(sBuilder.Length - 5, 5).Append(")");
                }
                if (CamposRestricoesOR.Count > 0)
                {
                    sBuilder.Append(" AND (");
                    foreach (string campo in CamposRestricoesOR)
                    {
                        string objNome = Exemplo.GetType().Name.ToLower();
                        string valor = PegaValor(campo);
                        sBuilder.Append(objNome + "." + campo + valor);
                        sBuilder.Append(" OR ");
                    }
                    sBuilder.Remove(sBuilder.Length - 4, 4).Append(")");
                }
                sBuilder.Append(" AND (");
                // Every search field is ORed. Dotted fields become a prefix match on their join
                // alias through MontaHQLAtributo; plain fields become a contains match on the root
                // alias, with the property name resolved in any letter case. Single quotes in the
                // text are doubled.
                foreach (string campo in CamposPesquisa)
                {
                    string valor = Text.Replace("'", "''");
                    if (campo.Contains("."))
                    {
                        valor = MontaHQLAtributo(campo, valor);
                    }
                    else
                    {
                        valor = Exemplo.GetType().Name.ToLower() + "." + Exemplo.GetType().GetProperty(campo, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance).Name + " LIKE '%" + valor + "%'";
                    }
                    sBuilder.Append(valor);
                    sBuilder.Append(" OR ");
                }
                sBuilder.Remove(sBuilder.Length - 4, 4).Append(")");
                string textHQL = sBuilder.ToString();

                valores = _session.CreateQuery(textHQL).List();
            }
            else
            {
                // Without dotted fields, MontaExemplo first writes the text into Exemplo's string
                // search properties. Each search field then becomes an example criterion, and the
                // criteria are ORed. Exemplo keeps that text afterwards.
                critCodigo = Restrictions.And(criterion, CreateJunction(Restrictions.Disjunction(), CamposPesquisa != null ? CamposPesquisa.ToList() : null, this.Text));
                Crit.Add(critCodigo);
                valores = Crit.List();
            }
            // OnLeave catches this NullReferenceException and restores the previous text.
            switch (valores.Count)
            {
                case 0:
                    this.Focus();
                    SelectAll();
                    throw new NullReferenceException("Registro não encontrado");
                case 1:
                    Selecionado = valores[0];
                    HAtualizaCampo();
                    break;
                default:
                    ltResultado = ConvertObjectListToResultadoList(valores);
                    AbreGridResultados();
                    break;
            }
        }

        public List<String> CamposRestricoesNOT { get; set; }
        /// <summary>
        /// Combines the restriction lists with the search-field junction, the same way HLocalizar
        /// does, and returns it as an object. Passing "" writes an empty string into Exemplo's
        /// string search properties through MontaExemplo.
        /// </summary>
        public object  GetCriterion()
        {
            ICriterion criterion = Restrictions.Gt("ID", 0);
            if (CamposRestricoesOR != null && CamposRestricoesOR.Count > 0)
            {
                criterion = Restrictions.And(criterion, CreateJunction(Restrictions.Disjunction(), CamposRestricoesOR));
            }
            if (CamposRestricoesAND != null && CamposRestricoesAND.Count > 0)
            {
                criterion = Restrictions.And(criterion, CreateJunction(Restrictions.Conjunction(), CamposRestricoesAND));
            }
            return Restrictions.And(criterion, CreateJunction(Restrictions.Disjunction(), CamposPesquisa.ToList(), ""));
        }
        /// <summary>
        /// Walks the dotted path to find the type of the segment before the leaf, looking at the
        /// element type of generic collections. For "Cliente.Nome" and text "jo", this returns
        /// "(cliente.Nome LIKE 'jo%' )". The alias is the lower-cased segment before the leaf,
        /// matching the aliases created by the join fetch loop.
        /// </summary>
        private string MontaHQLAtributo(string campoOriginal, string valorBuscado)
        {
            string campo = campoOriginal;

            PropertyInfo propriedadeEspecial = Exemplo.GetType().GetProperty(campo.Split('.')[0], BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);

            Type tipoPropriedadeEspecial = Exemplo.GetType();
            Type tipoArgumentoLista = null;
            string valor = "";
            while (campo.Contains("."))
            {

                tipoPropriedadeEspecial = propriedadeEspecial.PropertyType;
                campo = campo.Substring(campo.IndexOf(".") + 1);

                if (tipoPropriedadeEspecial.IsGenericType)
                {
                    tipoArgumentoLista = tipoPropriedadeEspecial.GetGenericArguments()[0];
                }
                else
                {
                    tipoArgumentoLista = null;
                }
                if (tipoArgumentoLista == null)
                {
                    propriedadeEspecial = tipoPropriedadeEspecial.GetProperty(campo.Split('.')[0], BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                }
                else
                {
                    propriedadeEspecial = tipoArgumentoLista.GetProperty(campo.Split('.')[0], BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
                }
            }
            string nomeCampoOriginal = campoOriginal.Substring(0, (campoOriginal.LastIndexOf("."))).Split('.').Last().ToLowerInvariant();
            valor = nomeCampoOriginal + "." + campoOriginal.Substring(campoOriginal.LastIndexOf(".") + 1) + " LIKE '" + valorBuscado + "%' ";
            // When that segment's type name contains "Collection", the alias is also tied to the
            // collection through "in elements(...)" on the root alias.
            if (tipoPropriedadeEspecial.FullName.Contains("Collection"))
            {
                valor = valor + " AND " + nomeCampoOriginal + " in elements(" + Exemplo.GetType().Name.ToLowerInvariant() + "." + campoOriginal.Substring(0, (campoOriginal.LastIndexOf("."))) + ")";
            }

            return "(" + valor + ")";
        }
        /// <summary>
        /// Follows the dotted path through Exemplo's current values and renders the final value as
        /// an HQL test. A string gives " LIKE '%value%'"; anything else gives " = value", so
        /// Empresa.ID of 3 becomes " = 3". A null anywhere on the path throws.
        /// </summary>
        private string PegaValor(string campo)
        {
            object obj = Exemplo;
            string valor = "";
            while (campo.Contains("."))
            {
                string campoPai = campo.Split(new string[] { "." }, StringSplitOptions.None).First();
                campo = campo.Substring(campo.IndexOf(".") + 1);
                obj = obj.GetType().GetProperty(campoPai, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance).GetValue(obj, null);
            }
            PropertyInfo prop = obj.GetType().GetProperty(campo, BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
            valor = prop.GetValue(obj, null).ToString();

            if (prop.PropertyType.Equals(typeof(string)))
            {
                valor = " LIKE '%" + valor + "%'";
            }
            else
            {
                valor = " = " + valor;
            }
            return valor;
        }
        /// <summary>
        /// typeof(Int16) is a marker telling the main overload that this is a top-level call, which
        /// uses Exemplo and its real type.
        /// </summary>
        private ICriterion CreateJunction(Junction junction, List<string> CamposRestricoes)
        {
            return CreateJunction(junction, CamposRestricoes, typeof(Int16));
        }


        /// <summary>
        /// Rebuilds ltResultado as a single row from Selecionado and then shows it. Empty search
        /// fields default to Nome and Codigo, and assigning them also resets the tooltip.
        /// Selecionado must have an "ID" property.
        /// </summary>
        private void HAtualizaCampo()
        {
            Resultado resultado = new Resultado();
            ltResultado.Clear();
            ltResultado.Add(resultado);
            if (CamposPesquisa == null || CamposPesquisa.Length == 0)
            {
                CamposPesquisa = new string[] { "Nome", "Codigo" };
            }

            resultado.id = Selecionado.GetType().GetProperty("ID").GetValue(Selecionado, null);
            AtribuirValoresCampos(resultado, Selecionado);
            AtualizaCampo();
        }
        /// <summary>
        /// Each SQL row is an object[] with the id at index 0 and the search fields after it. With
        /// more than five fields or none, no case matches and a row with only nulls is added.
        /// </summary>
        private void ConvertHSQLResultsToResultado(IList valores)
        {
            ltResultado.Clear();
            foreach (object[] item in valores)
            {
                Resultado resultado = new Resultado();
                switch (CamposPesquisa.Length) //This will do a fall-through and pick all the results based on the campos selecionados
                {
                    case 5:
                        resultado.campo5 = item[5];
                        goto case 4;
                    case 4:
                        resultado.campo4 = item[4];
                        goto case 3;
                    case 3:
                        resultado.campo3 = item[3];
                        goto case 2;
                    case 2:
                        resultado.campo2 = item[2];
                        goto case 1;
                    case 1:
                        resultado.campo1 = item[1];
                        resultado.id = item[0];
                        break;
                }
                ltResultado.Add(resultado);
            }
        }
        /// <summary>
        /// Turns entities into grid rows, reading each id from an "ID" property and the columns
        /// from the search fields.
        /// </summary>
        private List<Resultado> ConvertObjectListToResultadoList(IList lista)
        {
            List<Resultado> results = new List<Resultado>();

            Resultado result;
            foreach (object item in lista)
            {
                result = new Resultado();
                result.id = item.GetType().GetProperty("ID").GetValue(item, null);

                AtribuirValoresCampos(result, item);
                results.Add(result);
            }

            return results;
        }
        /// <summary>
        /// Writes the value of each search field, with "=" removed, into campo1, campo2 and so on
        /// in order. It stops once no campoN property exists, that is after five fields. Any
        /// failure is rethrown as a plain Exception carrying only the message.
        /// </summary>
        private void AtribuirValoresCampos(Resultado resultado, object obj)
        {
            int contCampo = 1;
            for (int i = 0; i < CamposPesquisa.Length; i++)
            {
                try
                {
                    string campo = CamposPesquisa[i].Replace("=", "");
                    var valor = ExtrairValorCampo(campo, obj);
                    var propName = "campo" + contCampo.ToString();
                    var pInfo = typeof(Resultado).GetProperty(propName);
                    if (pInfo == null)
                    {
                        break;
                    }
                    pInfo.SetValue(resultado, valor, null);
                    contCampo++;
                }
                catch (Exception ex)
                {
                    throw (new System.Exception(ex.Message));
                }
            }
        }
        /// <summary>
        /// Plain names are read with a case-sensitive property lookup; dotted names walk the nested
        /// objects.
        /// </summary>
        private object ExtrairValorCampo(string nomeCampo, object obj)
        {
            if (nomeCampo.Contains("."))
            {
                return ExtrairValorCampoSubObjeto(nomeCampo, obj);
            }
            else
            {
                return obj.GetType().GetProperty(nomeCampo).GetValue(obj, null);
            }
        }
        /// <summary>
        /// For "Cliente.Nome", this reads Cliente from obj and then Nome from that result. A null
        /// along the way throws.
        /// </summary>
        private object ExtrairValorCampoSubObjeto(string nomeCampo, object obj)
        {
            string[] nomeCampoArray = nomeCampo.Split('.');
            for (int i = 0; i < nomeCampoArray.Length; i++)
            {
                obj = obj.GetType().GetProperty(nomeCampoArray[i]).GetValue(obj, null);
            }

            return obj;
        }
        /// <summary>
        /// Each name becomes one criterion added to the junction. A "!" name tests not-equal to
        /// Exemplo's own value of that property. Other names build an Example in which every
        /// property except the named one is excluded, so only that property filters,
        /// case-insensitively, as a prefix for strings, with nulls and zeroes ignored. A name that
        /// matches no property adds nothing.
        /// </summary>
        private ICriterion CreateJunction(Junction junction, List<string> CamposRestricoes, Type exemploClass, object exemploAninhado = null)
        {
            bool exemploPrincipal = exemploClass.Equals(typeof(Int16));

            foreach (string campo in CamposRestricoes)
            {
                if (!campo.StartsWith("!"))
                {
                    // A dotted name adds a subquery only when the nested object is not null. Its
                    // own Example below then matches no property and is not added.
                    if (campo.Contains("."))
                    {
                        PropertyInfo propriedadeAninhada = (exemploAninhado ?? Exemplo).GetType().GetProperty(campo.Split('.')[0]);
                        object valorAninhado = propriedadeAninhada.GetValue(exemploAninhado ?? Exemplo, null);
                        if (valorAninhado != null)
                        {
                            // The nested example filters the nested entity's table; the property takes the ids found.
                            junction.Add(Subqueries.PropertyIn(propriedadeAninhada.Name, DetachedCriteria.For(propriedadeAninhada.PropertyType).Add(CreateJunction(Restrictions.Disjunction(), new List<string>() { campo.Substring(campo.IndexOf(".") + 1) }, propriedadeAninhada.PropertyType, valorAninhado)).SetProjection(Projections.Id())));
                        }
                    }
                    Example example;

                    // Nested calls take the example from the nested object and use the type passed
                    // in.
                    if (!exemploPrincipal)
                    {
                        example = Example.Create(exemploAninhado).ExcludeZeroes().IgnoreCase().ExcludeNulls().EnableLike(MatchMode.Start);
                    }
                    else
                    {
                        example = Example.Create(Exemplo).ExcludeZeroes().IgnoreCase().ExcludeNulls().EnableLike(MatchMode.Start);
                        exemploClass = Exemplo.GetType();
                    }

                    bool haValor = false;
                    foreach (PropertyInfo item in exemploClass.GetProperties())
                    {
                        if (!campo.ToLowerInvariant().Equals(item.Name.ToLowerInvariant()))
                        {
                            example.ExcludeProperty(item.Name);
                        }
                        else
                        {
                            haValor = true;
                        }
                    }
                    if (haValor)
                    {
                        junction.Add(example);
                    }
                }
                else
                {
                    junction.Add(Restrictions.Not(Restrictions.Eq(campo.Substring(1), Exemplo.GetType().GetProperty(campo.Substring(1)).GetValue(Exemplo, null))));
                }
            }
            return junction;
        }
        /// <summary>
        /// A non-null text is written into Exemplo before the criteria are built; null leaves
        /// Exemplo as it is.
        /// </summary>
        private ICriterion CreateJunction(Junction junction, List<string> CamposRestricoes, string valorBuscado)
        {
            if (valorBuscado != null)
            {
                MontaExemplo(valorBuscado);
            }
            return CreateJunction(junction, CamposRestricoes);
        }
        /// <summary>
        /// Only string properties whose names appear exactly (in any letter case) in CamposPesquisa
        /// receive the text. Dotted entries and entries starting with "=" never match a property
        /// name.
        /// </summary>
        private void MontaExemplo(string valor)
        {
            foreach (PropertyInfo prop in Tipo.GetProperties())
            {
                if (CamposPesquisa.Contains(prop.Name, StringComparer.InvariantCultureIgnoreCase) && prop.PropertyType.Equals(typeof(string)))
                {
                    prop.SetValue(Exemplo, valor, null);
                }
            }

        }
        #endregion
        #region Classes Complementares
        /// <summary>
        /// One lookup row: the id plus up to five display values. The SQL aliases id and campo1 to
        /// campo5 must keep these names so ExecuteQuery can map the columns onto these properties.
        /// </summary>
        public class Resultado
        {
            public object id { get; set; }
            public object campo1 { get; set; }
            public object campo2 { get; set; }
            public object campo3 { get; set; }
            public object campo4 { get; set; }
            public object campo5 { get; set; }
        }

        /// <summary>
        /// Receives the "qtd" alias from the SQL count queries.
        /// </summary>
        class Quantidade
        {
            public int qtd { get; set; }
        }
        #endregion

    }
}
