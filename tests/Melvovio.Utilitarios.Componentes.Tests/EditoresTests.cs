/*
 * xUnit tests for the library's editors, each shown on a real form through Ajuda. They are driven
 * either by focus changes and synthetic key messages, or by setting Text and EditValue directly.
 * Together they check the focus tint and its undo, upper-casing of typed letters, the settings
 * each Mascara writes into Properties.Mask, the telephone pattern switch, the order of validation
 * messages, the date limits, the lookup key, combo values and the name-prefix cut. Ajuda.Mostrar
 * starts a timer that closes stray modal windows, so a failing test does not block the serial run.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using Melvovio.Utilitarios.Componentes.Extensoes;
using Melvovio.Utilitarios.Componentes.FuncoesValidacao;
using Melvovio.Utilitarios.Componentes.Mascaras;
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Melvovio.Utilitarios.Componentes.Tests
{
    public class EditoresTests
    {
        /// <summary>
        /// The colour every editor is expected to paint while focused.
        /// </summary>
        private static readonly Color Tinta = Color.FromArgb(204, 229, 255);

        [Fact]
        public void FocoTingeOFundoEDevolveACorAnterior()
        {
            // One of each editor type, so the same loop checks that they all share the focus
            // behaviour.
            TextEdit[] editores = { new DevTextEdit(), new ValtanoBaseEditor(), new Lookup(), new DevCalcEdit(), new DevComboBoxEdit(),
                new DevDateEdit(), new DevLookupEdit(), new DevMemoEdit(), new DevSpinEdit() };
            Button outro = new Button();
            using (Form form = Ajuda.Mostrar(outro))
            {
                form.Controls.AddRange(editores);
                foreach (TextEdit editor in editores)
                {
                    // Set before focusing: this is the colour the editor must restore when focus
                    // leaves.
                    editor.Properties.Appearance.BackColor = Color.Yellow;
                    Ajuda.Focar(editor);
                    Assert.Equal(Tinta, editor.BackColor);
                    // A second focus event before the loss must not save the tint as the colour to restore.
                    Ajuda.Chamar(editor, "OnGotFocus");
                    Ajuda.Focar(outro);
                    Assert.Equal(Color.Yellow, editor.BackColor);
                }
            }
        }

        [Fact]
        public void LetrasDigitadasChegamEmMaiusculas()
        {
            // Three editor types that upper-case typed letters.
            foreach (TextEdit editor in new TextEdit[] { new ValtanoBaseEditor(), new DevTextEdit(), new Lookup() })
            {
                string recebidas = "";
                editor.KeyPress += (sender, e) => recebidas += e.KeyChar;
                using (Ajuda.Mostrar(editor))
                {
                    Ajuda.Focar(editor);
                    // Each character arrives as a WM_CHAR. Both EditValue and the KeyPress handler
                    // must see capitals, so the conversion happens before KeyPress handlers run;
                    // the space and digit pass unchanged.
                    Ajuda.Digitar(editor, "joão 1");
                    Assert.Equal("JOÃO 1", editor.EditValue);
                    Assert.Equal("JOÃO 1", recebidas);
                }
            }
        }

        [Fact]
        public void MascaraDaListaSelecionaOTextoAoFocar()
        {
            ValtanoBaseEditor editor = new ValtanoBaseEditor();
            Button outro = new Button();
            using (Ajuda.Mostrar(outro, editor))
            {
                // The mask is set after the form is shown.
                editor.ValtanoMascara = Mascara.CPF;
                editor.Text = "52998224725";
                Ajuda.Focar(editor);
                // Mono's TextBox selects all on the first focus only: the caret placed here stays
                // unless the editor selects.
                editor.Select(2, 0);
                Ajuda.Focar(outro);
                Ajuda.Focar(editor);
                Assert.Equal(MaskType.RegEx, editor.Properties.Mask.MaskType);
                // 11 is the full length of "52998224725", so the whole text must be selected after
                // refocusing, despite the caret placed above.
                Assert.Equal(11, editor.SelectionLength);
            }
        }

        [Fact]
        public void MascarasConfiguramCadaGrupo()
        {
            ValtanoBaseEditor texto = new ValtanoBaseEditor { ValtanoMascara = Mascara.CNPJ };
            Assert.Equal(@"\d{2}\.\d{3}\.\d{3}/\d{4}-\d{2}", texto.Properties.Mask.EditMask);
            // CNPJ's RegEx mask hides placeholders and stays left-aligned, while MONETARIO aligns
            // right.
            Assert.False(texto.Properties.Mask.ShowPlaceHolders);
            Assert.Equal(HorizontalAlignment.Left, texto.TextAlign);

            ValtanoBaseEditor numero = new ValtanoBaseEditor { ValtanoMascara = Mascara.MONETARIO };
            Assert.Equal(MaskType.Numeric, numero.Properties.Mask.MaskType);
            // A numeric mask with the .NET currency format string, two decimal places, also used
            // for display.
            Assert.Equal("c2", numero.Properties.Mask.EditMask);
            Assert.True(numero.Properties.Mask.UseMaskAsDisplayFormat);
            Assert.Equal(HorizontalAlignment.Right, numero.TextAlign);

            ValtanoBaseEditor ncm = new ValtanoBaseEditor { ValtanoMascara = Mascara.NCM };
            Assert.Equal(MaskType.Simple, ncm.Properties.Mask.MaskType);
            // NCM's Simple mask keeps its literal characters out of the stored value.
            Assert.False(ncm.Properties.Mask.SaveLiteral);

            ValtanoBaseEditor hora = new ValtanoBaseEditor { ValtanoMascara = Mascara.HORA };
            Assert.Equal(MaskType.DateTime, hora.Properties.Mask.MaskType);
            Assert.Equal("t", hora.Properties.Mask.EditMask);
            Assert.True(hora.SelecionarTextoOnEnter);

            // Masks left out of the setter's list do not switch the selection on.
            Assert.False(new ValtanoBaseEditor { ValtanoMascara = Mascara.EMAIL }.SelecionarTextoOnEnter);
        }

        [Fact]
        public void TelefoneGuardaSoDigitosETrocaDePadrao()
        {
            ValtanoBaseEditor editor = new ValtanoBaseEditor();
            using (Ajuda.Mostrar(editor))
            {
                // The text as the 8-digit pattern shows ten digits, with the caret at its end.
                editor.Text = "(81) 3456-7890";
                editor.ValtanoMascara = Mascara.TELEFONE;
                Ajuda.Focar(editor);
                // 14 is the length of "(81) 3456-7890", so the caret sits at its end.
                editor.SelectionStart = 14;
                // A key-down for 9 is enough. The value grows to 11 digits, 8134567890 followed by
                // 9, and the mask changes to the 5-digit pattern.
                Ajuda.Enviar(editor, Ajuda.WM_KEYDOWN, Keys.D9);
                Assert.Equal("81345678909", editor.EditValue);
                Assert.Equal(@"\(\d{2}\) \d{5}-\d{4}", editor.Properties.Mask.EditMask);

                // Formatted text set as EditValue is stored as its 10 digits, and the mask returns
                // to the 4-digit pattern.
                editor.EditValue = "(81) 3456-7890";
                Assert.Equal("8134567890", editor.EditValue);
                Assert.Equal(@"\(\d{2}\) \d{4}-\d{4}", editor.Properties.Mask.EditMask);
            }
        }

        [Fact]
        public void ValidacaoDevolveAPrimeiraMensagemDaCadeia()
        {
            ValtanoBaseEditor campo = new ValtanoBaseEditor();
            using (Ajuda.Mostrar(campo))
            {
                IDevEditor editor = campo;
                // With no validation set, IsValid returns an empty string.
                Assert.Equal("", editor.IsValid());
                editor.ValtanoValidacao = FuncaoValidacao.Cpf | FuncaoValidacao.NaoNulo;
                Assert.Equal("Campo obrigatório", editor.IsValid());
                Ajuda.Focar(campo);
                // An incomplete CPF fails; typing the last 5 completes 529.982.247-25, which
                // passes.
                Ajuda.Digitar(campo, "529.982.247-2");
                Assert.Equal("CPF inválido.", editor.IsValid());
                Ajuda.Digitar(campo, "5");
                Assert.Equal("", editor.IsValid());

                editor.ValtanoValidacao = FuncaoValidacao.Cpf | FuncaoValidacao.Cnpj;
                // Both checks run on the valid CPF, and the one that fails gives its message.
                Assert.Equal("CNPJ inválido.", editor.IsValid());
                editor.ValtanoFuncaoValidacao = valor => "Regra própria";
                // The custom function's message is returned ahead of the Cnpj failure.
                Assert.Equal("Regra própria", editor.IsValid());
            }
        }

        /// <summary>
        /// A fresh editor, never shown, whose value is set directly instead of typed.
        /// </summary>
        private static string Validar(FuncaoValidacao funcao, object valor)
        {
            ValtanoBaseEditor editor = new ValtanoBaseEditor { ValtanoValidacao = funcao };
            editor.EditValue = valor;
            return editor.IsValid();
        }

        [Fact]
        public void CadaValidadorAceitaERecusa()
        {
            // Text made only of spaces counts as empty.
            Assert.Equal("Campo obrigatório", Validar(FuncaoValidacao.NaoNulo, "  "));
            Assert.Equal("", Validar(FuncaoValidacao.Cnpj, "11.222.333/0001-81"));
            Assert.Equal("CNPJ inválido.", Validar(FuncaoValidacao.Cnpj, "11.222.333/0001-82"));
            Assert.Equal("CNPJ inválido.", Validar(FuncaoValidacao.Cnpj, "00.000.000/0000-00"));
            Assert.Equal("", Validar(FuncaoValidacao.Cpf, "529.982.247-25"));
            Assert.Equal("CPF inválido.", Validar(FuncaoValidacao.Cpf, "529.982.247-52"));
            Assert.Equal("CPF inválido.", Validar(FuncaoValidacao.Cpf, "529.982.a47-25"));
            Assert.Equal("", Validar(FuncaoValidacao.SomenteLetras, "ÁGUA"));
            Assert.Equal("Valor inválido.", Validar(FuncaoValidacao.SomenteLetras, "AB1"));
            // SomenteNumeral accepts '.' and ',' but refuses '-'.
            Assert.Equal("", Validar(FuncaoValidacao.SomenteNumeral, "1.2,3"));
            Assert.Equal("Valor inválido.", Validar(FuncaoValidacao.SomenteNumeral, "1-2"));
            Assert.Equal("", Validar(FuncaoValidacao.SomenteNumeralInteiro, "123"));
            Assert.Equal("Valor inválido.", Validar(FuncaoValidacao.SomenteNumeralInteiro, "1.2"));
            Assert.Equal("", Validar(FuncaoValidacao.MaiorQueZero, "5"));
            Assert.Equal("Valor tem que ser maior que 0 (Zero).", Validar(FuncaoValidacao.MaiorQueZero, "0"));
            Assert.Equal("Valor inválido.", Validar(FuncaoValidacao.MaiorQueZero, "ABC"));
            // A database null and a 30-digit number both give "Valor inválido." rather than being
            // compared with zero.
            Assert.Equal("Valor inválido.", Validar(FuncaoValidacao.MaiorQueZero, DBNull.Value));
            Assert.Equal("Valor inválido.", Validar(FuncaoValidacao.MaiorQueZero, new string('9', 30)));
        }

        [Fact]
        public void DataObrigatoriaPedeUmaDataValida()
        {
            ValtanoDateEditor editor = new ValtanoDateEditor();
            DevDateEdit outro = new DevDateEdit();
            using (Ajuda.Mostrar(editor, outro))
            {
                // An empty ValtanoDateEditor fails by default.
                Assert.Equal("Selecione uma data válida", editor.IsValid());
                Ajuda.Focar(editor);
                // The text comes from the current culture's short date format, so it parses back.
                // The 31st of December 1799 is refused and the 1st of January 1800 is accepted.
                Ajuda.Digitar(editor, new DateTime(1799, 12, 31).ToShortDateString());
                Assert.Equal("Selecione uma data válida", editor.IsValid());
                // Cleared first, because Digitar appends to the existing text.
                editor.Text = "";
                Ajuda.Digitar(editor, new DateTime(1800, 1, 1).ToShortDateString());
                Assert.Equal("", editor.IsValid());
                editor.Text = "";
                // With Obrigatorio false, an empty date passes.
                editor.Obrigatorio = false;
                Assert.Equal("", editor.IsValid());
                Assert.Equal(MaskType.DateTimeAdvancingCaret, outro.Properties.Mask.MaskType);
            }
        }

        [Fact]
        public void TeclaDoLookupEditClicaOBotao()
        {
            DevLookupEdit editor = new DevLookupEdit();
            DevButton botao = new DevButton();
            int cliques = 0;
            botao.Click += (sender, e) => cliques++;
            using (Ajuda.Mostrar(editor, botao))
            {
                // F5 does nothing before ButtonLookup is set. After that, one F5 key-up gives the
                // first click.
                Ajuda.Enviar(editor, Ajuda.WM_KEYUP, Keys.F5);
                editor.ButtonLookup = botao;
                Ajuda.Enviar(editor, Ajuda.WM_KEYUP, Keys.F5);
                Assert.Equal(1, cliques);
                // Setting Key to F2 replaces F5: the next F5 is ignored and F2 gives the second
                // click.
                editor.Key = Keys.F2;
                Ajuda.Enviar(editor, Ajuda.WM_KEYUP, Keys.F5);
                Ajuda.Enviar(editor, Ajuda.WM_KEYUP, Keys.F2);
                Assert.Equal(2, cliques);
            }
        }

        [Fact]
        public void DevButtonEOBotaoDeReticencias()
        {
            DevButton botao = new DevButton { SubFormType = typeof(Form), SubFormTypeParams = new object[] { 1 } };
            // DevButton sets its own 24 by 20 size and "..." caption; SubFormType is kept as
            // given.
            Assert.Equal(new Size(24, 20), botao.Size);
            Assert.Equal("...", botao.Text);
            Assert.Equal(typeof(Form), botao.SubFormType);
        }

        [Fact]
        public void GetValorLeONumeroOuCaiNoIndice()
        {
            DevComboBoxEdit combo = new DevComboBoxEdit();
            combo.Properties.Items.AddRange(new object[] { "12|Nome", "Dois" });
            combo.EditValue = "12|Nome";
            // "12|Nome" gives the number before the bar, "Dois" has no bar and gives its index 1,
            // and a null value gives -1.
            Assert.Equal(12, combo.GetValor());
            combo.EditValue = "Dois";
            Assert.Equal(1, combo.GetValor());
            combo.EditValue = null;
            Assert.Equal(-1, combo.GetValor());
        }

        [Fact]
        public void PegarNomePropriedadeCortaOPrefixo()
        {
            // "txtNomeCliente" loses "txt", while "campo" gives an empty string.
            Assert.Equal("NomeCliente", new DevTextEdit { Name = "txtNomeCliente" }.PegarNomePropriedade());
            Assert.Equal("", new DevTextEdit { Name = "campo" }.PegarNomePropriedade());
        }
    }
}
