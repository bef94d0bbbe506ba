/*
 * Builds a demonstration window with one labelled row per editor of the library, a Lookup
 * searching a Cliente table, and a Validar button that lists each editor's validation result.
 * Adicionar lays out the rows: the field topo holds the next row's top and moves down after each
 * call, so the constructor's call order is the screen order. AbrirSessao runs before the Lookup is
 * set up because the Lookup needs the open session. That session queries a SQLite file in the temp
 * folder through SqlServerDriver and stays open while the form lives.
 */
using Melvovio.Utilitarios.Componentes.Extensoes;
using Melvovio.Utilitarios.Componentes.FuncoesValidacao;
using Melvovio.Utilitarios.Componentes.Mascaras;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Dialect;
using NHibernate.Tool.hbm2ddl;
using SqlServer;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Melvovio.Utilitarios.Componentes.Exemplo
{
    /// <summary>
    /// NHibernate maps this class through Mapeamento; its members are virtual so NHibernate can
    /// build proxies for it.
    /// </summary>
    public class Cliente
    {
        public virtual int ID { get; set; }
        public virtual int Codigo { get; set; }
        public virtual string Nome { get; set; }
    }

    /// <summary>
    /// A caller's form with each editor of the library, and a Lookup over a Cliente table kept in
    /// SQLite through the SQL Server stand-in.
    /// </summary>
    public class FormExemplo : Form
    {
        /// <summary>
        /// The assigned generator makes NHibernate take each ID from the object, so AbrirSessao
        /// must set ID before Save; assembly='Exemplo' must be the assembly that holds Cliente.
        /// </summary>
        private const string Mapeamento =
            "<hibernate-mapping xmlns='urn:nhibernate-mapping-2.2' assembly='Exemplo' namespace='Melvovio.Utilitarios.Componentes.Exemplo'>" +
            "<class name='Cliente'><id name='ID'><generator class='assigned'/></id><property name='Codigo'/><property name='Nome'/></class>" +
            "</hibernate-mapping>";

        /// <summary>
        /// Kept in a field as well as on the form, because Validar reads its GetValor separately.
        /// </summary>
        private readonly DevComboBoxEdit cboTipo = new DevComboBoxEdit { Name = "cboTipo" };
        private readonly ISession sessao;
        /// <summary>
        /// Top in pixels of the next row. Adicionar advances it by the editor's height plus 6; for
        /// example, a 40-pixel memo placed at 100 leaves it at 146.
        /// </summary>
        private int topo = 10;

        public FormExemplo()
        {
            Text = "Exemplo - Melvovio.Utilitarios.Componentes";
            Width = 420;

            // Both flags are set here. The tests show that an empty field reports "Campo
            // obrigatório" before any CPF check.
            Adicionar("CPF", new ValtanoBaseEditor { Name = "txtCpf", ValtanoMascara = Mascara.CPF, ValtanoValidacao = FuncaoValidacao.NaoNulo | FuncaoValidacao.Cpf });
            Adicionar("CNPJ", new ValtanoBaseEditor { Name = "txtCnpj", ValtanoMascara = Mascara.CNPJ, ValtanoValidacao = FuncaoValidacao.Cnpj });
            Adicionar("Telefone", new ValtanoBaseEditor { Name = "txtTelefone", ValtanoMascara = Mascara.TELEFONE });
            Adicionar("Valor", new ValtanoBaseEditor { Name = "txtValor", ValtanoMascara = Mascara.MONETARIO, ValtanoValidacao = FuncaoValidacao.MaiorQueZero });
            Adicionar("Nome", new DevTextEdit { Name = "txtNome" });
            Adicionar("Total", new DevCalcEdit { Name = "calcTotal" });
            Adicionar("Quantidade", new DevSpinEdit { Name = "spnQuantidade" });
            Adicionar("Observação", new DevMemoEdit { Name = "memObservacao", Height = 40 });
            // Items take the "number|text" form. GetValor returns the number before the bar (1 or
            // 2 here) and -1 while nothing is chosen, as the combo tests show.
            cboTipo.Properties.Items.AddRange(new object[] { "1|Um", "2|Dois" });
            Adicionar("Tipo", cboTipo);
            Adicionar("Entrega", new DevDateEdit { Name = "dtaEntrega" });
            Adicionar("Nascimento", new ValtanoDateEditor { Name = "dtaNascimento" });

            // This button serves as the editor's ButtonLookup, which the tests show a key press
            // clicking. It is also placed beside the editor by Adicionar.
            DevButton botaoProduto = new DevButton();
            botaoProduto.Click += (sender, e) => MessageBox.Show("Pesquisa de produtos", "Produto");
            Adicionar("Produto", new DevLookupEdit { Name = "lkeProduto", ButtonLookup = botaoProduto }, botaoProduto);

            // The session is opened once and never closed while the form lives; the Lookup runs
            // its searches through it.
            sessao = AbrirSessao();
            Lookup lkpCliente = new Lookup { Name = "lkpCliente", Tabela = "Cliente", TituloTelaPesquisa = "Clientes" };
            lkpCliente.Sessao = sessao;
            lkpCliente.Exemplo = new Cliente();
            // These three arrays pair up by position: search field, column caption, and column
            // width as text, which the results grid parses and ignores when it is not a number.
            lkpCliente.CamposPesquisa = new[] { "Nome", "Codigo" };
            lkpCliente.ColunaDescricao = new[] { "Nome", "Código" };
            lkpCliente.ColunaTamanho = new[] { "200", "80" };
            DevButton botaoCliente = new DevButton();
            // Any exception from Localizar is turned into a message box, so it does not escape the
            // click handler.
            botaoCliente.Click += (sender, e) =>
            {
                try
                {
                    lkpCliente.Localizar();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Aviso");
                }
            };
            lkpCliente.ButtonLookup = botaoCliente;
            Adicionar("Cliente", lkpCliente, botaoCliente);

            // Placed after the last Adicionar, so topo already lies below every row; the form's
            // height leaves 80 pixels under the button's top.
            Button validar = new Button { Text = "Validar", Left = 110, Top = topo };
            validar.Click += (sender, e) => Validar();
            Controls.Add(validar);
            Height = topo + 80;
        }

        /// <summary>
        /// Puts the label at x 10, nudged 3 pixels down to line up with the text. The editor goes
        /// at x 110 with width 250, and the optional button at x 365, just past the editor's right
        /// edge.
        /// </summary>
        private void Adicionar(string rotulo, Control editor, Control botao = null)
        {
            Controls.Add(new Label { Text = rotulo, Left = 10, Top = topo + 3, Width = 95 });
            // Keeps the editor's own height, so the memo created with Height = 40 stays 40.
            editor.SetBounds(110, topo, 250, editor.Height);
            Controls.Add(editor);
            if (botao != null)
            {
                botao.Location = new System.Drawing.Point(365, topo);
                Controls.Add(botao);
            }
            topo += editor.Height + 6;
        }

        private void Validar()
        {
            // Only direct children of the form that implement IDevEditor are listed. The name
            // loses its prefix (txtCpf gives Cpf), and an empty IsValid result means the field
            // passed.
            var mensagens = Controls.OfType<IDevEditor>()
                .Select(editor => ((Control)editor).PegarNomePropriedade() + ": " + editor.IsValid())
                .ToList();
            mensagens.Add("Tipo (GetValor): " + cboTipo.GetValor());
            MessageBox.Show(string.Join("\n", mensagens), "Validar");
        }

        private static ISession AbrirSessao()
        {
            Configuration configuracao = new Configuration();
            configuracao.DataBaseIntegration(db =>
            {
                db.Dialect<SQLiteDialect>();
                db.Driver<SqlServerDriver>();
                db.ConnectionString = "Data Source=" + Path.Combine(Path.GetTempPath(), "exemplo-clientes.db");
            });
            configuracao.AddXml(Mapeamento);
            // Create(false, true) runs the schema script against the file without printing it,
            // recreating the table so each start begins from the same rows.
            new SchemaExport(configuracao).Create(false, true);
            ISession sessao = configuracao.BuildSessionFactory().OpenSession();
            string[] nomes = { "Ana", "Antonio", "Bruno", "Carla", "Carlos" };
            for (int i = 0; i < nomes.Length; i++)
            {
                // Entry i becomes ID i + 1 and Codigo (i + 1) * 10; for example, i = 2 gives ID 3,
                // Codigo 30, Bruno.
                sessao.Save(new Cliente { ID = i + 1, Codigo = (i + 1) * 10, Nome = nomes[i] });
            }
            // Writes the inserts now, with no transaction, so the Lookup's later queries find the
            // rows.
            sessao.Flush();
            return sessao;
        }
    }
}
