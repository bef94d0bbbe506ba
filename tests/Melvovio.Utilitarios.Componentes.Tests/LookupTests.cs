/*
 * Exercises the Lookup search field from a user's side, against a Banco database shared by all
 * tests in the class, along two paths: an NHibernate session with an example Cliente, and the LINQ
 * context set up by PeloContexto. Each test configures the lookup, registers any handler for a
 * dialog the search will open, then types and leaves the field through Buscar, and checks the
 * resulting text, ID and selected entity. Dialog handlers return closures because the dialog is
 * handled while Buscar runs, and its outcome is read only after Buscar returns.
 */
using DevExpress.XtraGrid;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

#pragma warning disable 612 // ContextoLinq is obsolete, and still a path that callers take.

namespace Melvovio.Utilitarios.Componentes.Tests
{
    /// <summary>
    /// xUnit builds one Banco for the whole class, while the constructor and Dispose run around
    /// every test, so each test gets a fresh session, form and lookup.
    /// </summary>
    public class LookupTests : IClassFixture<Banco>, IDisposable
    {
        private readonly Banco banco;
        private readonly ISession sessao;
        /// <summary>
        /// Second control on the form; focusing it makes the lookup lose focus, which is what runs
        /// the search in Buscar.
        /// </summary>
        private readonly Button outro = new Button();
        private readonly Lookup lookup = new Lookup();
        private readonly Form form;

        public LookupTests(Banco banco)
        {
            this.banco = banco;
            sessao = banco.AbrirSessao();
            form = Ajuda.Mostrar(outro, lookup);
            lookup.Tabela = "Cliente";
            // With these description columns the session path shows text such as "Antonio | 20".
            lookup.ColunaDescricao = new[] { "Nome", "Código" };
        }

        public void Dispose()
        {
            form.Dispose();
            sessao.Dispose();
        }

        private void PelaSessao(params string[] campos)
        {
            lookup.Sessao = sessao;
            lookup.Exemplo = new Cliente();
            // With no fields given, the search covers Nome and Codigo, so "20" matches by code and
            // "bru" by the start of a name.
            lookup.CamposPesquisa = campos.Length > 0 ? campos : new[] { "Nome", "Codigo" };
        }

        private void PeloContexto(Lookup alvo)
        {
            alvo.Tabela = "Cliente";
            alvo.ContextoLinq = banco.AbrirContexto();
            // As the LINQ tests assert, the leading '=' makes Codigo an exact match, and this
            // path's text follows the search fields, giving "20 | Antonio".
            alvo.CamposPesquisa = new[] { "=Codigo", "Nome" };
        }

        /// <summary>
        /// Types the text over what the field holds and leaves it, as a user does.
        /// </summary>
        private void Buscar(string texto)
        {
            Ajuda.Focar(lookup);
            lookup.SelectAll();
            Ajuda.Digitar(lookup, texto);
            Ajuda.Focar(outro);
        }

        /// <summary>
        /// On the results dialog, checks the rows and chooses the second with Enter; gives its id.
        /// </summary>
        private Func<int> EscolherSegundaLinha()
        {
            // Stays -1 if the dialog never opens, so the test's ID assertion then fails instead of
            // passing by accident.
            int escolhido = -1;
            Ajuda.AoAbrirJanela(janela =>
            {
                GridControl grade = (GridControl)Assert.IsType<GridConsultaPesquisa>(janela).Controls[0];
                // Only two rows are expected for "an", one for Ana and one for Antonio.
                Assert.Equal(2, grade.Rows.Count);
                grade.CurrentCell = grade.Rows[1].Cells[0];
                // Read from the bound row before Enter is pressed, so the test can compare it with
                // the lookup's ID afterwards.
                escolhido = Convert.ToInt32(((Lookup.Resultado)grade.Rows[1].DataBoundItem).id);
                Ajuda.Pressionar(grade, Keys.Enter);
            });
            return () => escolhido;
        }

        private Func<string> LerMensagem()
        {
            string mensagem = null;
            Ajuda.AoAbrirJanela(janela => mensagem = Ajuda.Mensagem(janela));
            return () => mensagem;
        }

        [Fact]
        public void SessaoAchaPeloCodigo()
        {
            PelaSessao();
            int mudancas = 0;
            // Counts ID changes so the test can assert that one successful search raises exactly
            // one event.
            lookup.OnIDChanged += (sender, e) => mudancas++;
            Buscar("20");
            Assert.Equal("Antonio | 20", lookup.Text);
            Assert.Equal(2, lookup.ID);
            Assert.Equal("Antonio", ((Cliente)lookup.Selecionado).Nome);
            Assert.Equal(1, mudancas);
        }

        [Fact]
        public void SessaoAchaPeloInicioDoTexto()
        {
            PelaSessao();
            Buscar("bru");
            Assert.Equal("Bruno | 30", lookup.Text);
            Assert.Equal(3, lookup.ID);
        }

        [Fact]
        public void SessaoComVariosAbreOsResultadosEFicaNoEscolhido()
        {
            PelaSessao();
            Func<int> escolhido = EscolherSegundaLinha();
            Buscar("an");
            Assert.Equal(escolhido(), lookup.ID);
            // Maps the chosen row to its text: ID 1 gives "Ana | 10", any other ID gives "Antonio
            // | 20".
            Assert.Equal(escolhido() == 1 ? "Ana | 10" : "Antonio | 20", lookup.Text);
        }

        [Fact]
        public void SessaoSemResultadoAvisaEDevolveOTextoAnterior()
        {
            PelaSessao();
            lookup.Text = "ZZZ";
            // Calling Localizar directly, with no user search, surfaces the not-found condition as
            // an exception carrying the message.
            Assert.Equal("Registro não encontrado", Assert.Throws<NullReferenceException>(() => lookup.Localizar()).Message);

            // A successful search first, so there is earlier text ("Ana | 10") for the failed
            // search to put back.
            Buscar("10");
            // Registered only now, so that the message handled is the one from the "zzz" search.
            Func<string> mensagem = LerMensagem();
            Buscar("zzz");
            Assert.Equal("Registro não encontrado", mensagem());
            Assert.Equal("Ana | 10", lookup.Text);
        }

        [Fact]
        public void RestricoesLimitamABusca()
        {
            PelaSessao();
            lookup.Exemplo = new Cliente { Codigo = 20 };
            // With Codigo 20 as an AND restriction, "AN" keeps Antonio only, so ID 2.
            lookup.CamposRestricoesAND.Add("Codigo");
            lookup.Text = "AN";
            lookup.Localizar();
            Assert.Equal(2, lookup.ID);

            lookup.CamposRestricoesAND.Clear();
            // The '!' negates the restriction: "AN" matches Ana and Antonio, excluding Codigo 20
            // leaves Ana, ID 1.
            lookup.CamposRestricoesOR.Add("!Codigo");
            lookup.Text = "AN";
            lookup.Localizar();
            Assert.Equal(1, lookup.ID);

            // A dotted restriction filters by the nested entity's value.
            lookup.Exemplo = new Cliente { Cidade = new Cidade { Nome = "Natal" } };
            lookup.CamposRestricoesOR.Clear();
            lookup.CamposRestricoesAND.Add("Cidade.Nome");
            lookup.Text = "AN";
            lookup.Localizar();
            Assert.Equal(2, lookup.ID);

            // And through each level of a deeper path.
            lookup.Exemplo = new Cliente { Cidade = new Cidade { Estado = new Estado { Nome = "Rio" } } };
            lookup.CamposRestricoesAND[0] = "Cidade.Estado.Nome";
            lookup.Text = "AN";
            lookup.Localizar();
            Assert.Equal(2, lookup.ID);
        }

        [Fact]
        public void CampoComPontoBuscaPeloJoin()
        {
            // A dotted search field searches through the related entity, so "reci" finds Ana
            // through her city and the text shows the city name.
            PelaSessao("Nome", "Cidade.Nome");
            Buscar("reci");
            Assert.Equal("Ana | Recife", lookup.Text);
            Assert.Equal(1, lookup.ID);

            PelaSessao("Nome", "Cidade.Estado.Nome");
            Buscar("pern");
            Assert.Equal("Ana | Pernambuco", lookup.Text);
        }

        [Fact]
        public void ContextoLinqAchaPeloCodigoExatoEPeloInicio()
        {
            PeloContexto(lookup);
            Buscar("20");
            Assert.Equal("20 | Antonio", lookup.Text);
            Assert.Equal(2, lookup.ID);
            Buscar("bru");
            Assert.Equal("30 | Bruno", lookup.Text);
            Assert.Equal(3, lookup.ID);
        }

        [Fact]
        public void ContextoLinqAchaPorQualquerDosCamposExatos()
        {
            PeloContexto(lookup);
            // "3" does not equal any Codigo but equals Bruno's ID, so the extra exact field is
            // what finds ID 3.
            lookup.CamposPesquisa = new[] { "=Codigo", "=ID", "Nome" };
            Buscar("20");
            Assert.Equal(2, lookup.ID);
            Buscar("3");
            Assert.Equal("30 | 3", lookup.Text);
            Assert.Equal(3, lookup.ID);
        }

        [Fact]
        public void ContextoLinqComVariosAbreOsResultados()
        {
            PeloContexto(lookup);
            Func<int> escolhido = EscolherSegundaLinha();
            Buscar("an");
            Assert.Equal(escolhido(), lookup.ID);
        }

        [Fact]
        public void ContextoLinqSemResultadoAvisa()
        {
            PeloContexto(lookup);
            Func<string> mensagem = LerMensagem();
            Buscar("zzz");
            Assert.Equal("Registro não encontrado.", mensagem());
            // On the LINQ path a search with no match leaves ID at 0.
            Assert.Equal(0, lookup.ID);
        }

        [Fact]
        public void LocalizarPeloIdNosDoisCaminhos()
        {
            PelaSessao();
            lookup.Localizar(3);
            Assert.Equal("Bruno | 30", lookup.Text);
            Assert.Equal(3, lookup.ID);

            Lookup linq = new Lookup();
            PeloContexto(linq);
            // This lookup was never put on a form; finding by ID works on it directly.
            linq.Localizar(2);
            Assert.Equal("20 | Antonio", linq.Text);
            Assert.Equal(2, linq.ID);
        }

        [Fact]
        public void CarregaPrimeiroNosDoisCaminhos()
        {
            PelaSessao();
            lookup.CarregaPrimeiro();
            Assert.Equal("Ana | 10", lookup.Text);
            Assert.Equal(1, lookup.ID);

            Lookup linq = new Lookup();
            PeloContexto(linq);
            linq.CarregaPrimeiro();
            Assert.Equal("10 | Ana", linq.Text);
            Assert.Equal(1, linq.ID);
        }

        [Fact]
        public void EditValueSelecionaELimpa()
        {
            PelaSessao();
            Cliente cliente = sessao.Get<Cliente>(2);
            lookup.EditValue = cliente;
            Assert.Equal(2, lookup.ID);
            Assert.Same(cliente, lookup.Selecionado);
            Assert.Equal("Antonio | 20", lookup.Text);

            lookup.EditValue = null;
            Assert.Equal(0, lookup.ID);
            Assert.Null(lookup.Selecionado);
            Assert.Equal("", lookup.Text);

            Lookup linq = new Lookup();
            PeloContexto(linq);
            // A new Cliente holding only an ID is enough here: the assert expects the text to be
            // built from the stored row, "30 | Bruno".
            linq.EditValue = new Cliente { ID = 3 };
            Assert.Equal(3, linq.ID);
            Assert.Equal("30 | Bruno", linq.Text);
        }

        [Fact]
        public void ResultadosMostramAsColunasEFecharSemEscolhaLimpa()
        {
            PelaSessao();
            // An empty width string leaves the second column at the default width of a
            // DataGridView text column, which the assert compares against.
            lookup.ColunaTamanho = new[] { "150", "" };
            lookup.TituloTelaPesquisa = "Clientes";
            List<string> vistos = new List<string>();
            Ajuda.AoAbrirJanela(janela =>
            {
                DataGridView grade = (DataGridView)janela.Controls[0];
                vistos.Add(janela.Text);
                vistos.AddRange(grade.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText + " " + c.Width));
                // Escape closes the results without a choice, which the asserts below expect to
                // clear both ID and text.
                Ajuda.Pressionar(grade, Keys.Escape);
            });
            Buscar("an");
            Assert.Equal(new[] { "Clientes", "Nome 150", "Código " + new DataGridViewTextBoxColumn().Width }, vistos);
            Assert.Equal(0, lookup.ID);
            Assert.Equal("", lookup.Text);
        }

        [Fact]
        public void TeclaDoLookupClicaOBotao()
        {
            DevButton botao = new DevButton();
            int cliques = 0;
            botao.Click += (sender, e) => cliques++;
            form.Controls.Add(botao);
            lookup.ButtonLookup = botao;
            // A key-up of F5 sent to the lookup should click its linked button exactly once.
            Ajuda.Enviar(lookup, Ajuda.WM_KEYUP, Keys.F5);
            Assert.Equal(1, cliques);
        }

        [Fact]
        public void CamposPesquisaViramDica()
        {
            lookup.CamposPesquisa = new[] { "Nome", "=Codigo", "Nome Completo" };
            // The expected tip drops the '=' prefix and leaves out "Nome Completo".
            Assert.Equal("Campos pesquisados: Nome, Codigo.", lookup.ToolTip);
        }

        [Fact]
        public void SessaoRecusaOQueNaoEISession()
        {
            InvalidCastException erro = Assert.Throws<InvalidCastException>(() => lookup.Sessao = new object());
            Assert.Equal("Objeto enviado para Sessão não é uma instância de NHibernate.ISession", erro.Message);
        }

        [Fact]
        public void GetCriterionServeAUmaConsultaDoChamador()
        {
            PelaSessao();
            lookup.Exemplo = new Cliente { Codigo = 30 };
            lookup.CamposRestricoesAND.Add("Codigo");
            // GetCriterion is cast to ICriterion and used in the caller's own criteria query; the
            // Codigo 30 restriction leaves only Bruno.
            IList<Cliente> clientes = sessao.CreateCriteria<Cliente>().Add((ICriterion)lookup.GetCriterion()).List<Cliente>();
            Assert.Equal("Bruno", clientes.Single().Nome);
        }
    }
}
