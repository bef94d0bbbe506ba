/*
 * Text editor that adds a named mask, a validation rule set and focus behaviour on top of the
 * DevExpress TextEdit. Setting ValtanoMascara applies the mask through MascarasFactory and, at run
 * time, turns on select-all-on-focus for the listed masks. Setting ValtanoValidacao builds the
 * rule delegate through FuncaoValidacaoFactory, and IsValid runs that delegate's chained rules
 * against EditValue and returns the first message. Typed characters are upper-cased, and the
 * background is tinted while focused and restored afterwards.
 */
namespace Melvovio.Utilitarios.Componentes
{

    using Melvovio.Utilitarios.Componentes.FuncoesValidacao;
    using Melvovio.Utilitarios.Componentes.Mascaras;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class ValtanoBaseEditor :
         DevExpress.XtraEditors.TextEdit, IDevEditor
    {
        private Mascara? _mascara;
        private FuncaoValidacao? _funcaoValidacao;
        private bool _selecionarTextoOnEnter;
        /// <summary>
        /// A rule returns an empty string when the value passes and a message otherwise; IsValid
        /// relies on that convention.
        /// </summary>
        public delegate string FuncaoValidacaoDelegate(object editValue);
        private Color? _backColorAnt;
        private object lockCor = new object();

        #region Props

        
        public Mascara? ValtanoMascara
        {
            get
            {
                return _mascara;
            }
            set
            {
                if (value.HasValue)
                {
                    // The mask is applied even in design mode, before the field is stored; a null
                    // value leaves the editor's current mask untouched.
                    MascarasFactory.SetMascara(value.Value, this);

                }

                _mascara = value;

                if (!DesignMode)
                {
                    if (value.HasValue)
                    {

                        // Only these masks switch select-all on, and nothing here switches it off,
                        // so moving to an unlisted mask or to null keeps an earlier true value.
                        switch (value.Value)
                        {
                            case Mascara.CNPJ:
                            case Mascara.CPF:
                            case Mascara.TELEFONE:
                            case Mascara.NUMERAL:
                            case Mascara.CEP:
                            case Mascara.MONETARIO:
                            case Mascara.NATURAIS:
                            case Mascara.PERCENTAGEM:
                            case Mascara.PORCENTAGEM4CASAS:
                            case Mascara.INSCRICAO:
                            case Mascara.DECIMAL4CASAS:
                            case Mascara.DECIMAL5CASAS:
                            case Mascara.NCM:
                            case Mascara.QTD:
                            case Mascara.CODIGOBARRA:
                            case Mascara.HORA:
                            case Mascara.CODIGO:
                                SelecionarTextoOnEnter = true;
                                break;
                        }

                    }
                }
            }
        }

        public FuncaoValidacao? ValtanoValidacao
        {
            get
            {
                return _funcaoValidacao;
            }
            set
            {

                // In design mode only the enum is stored, and the delegate is left as it was.
                if (!DesignMode)
                {
                    if (value.HasValue)
                    {
                        // This assignment replaces whatever rules ValtanoFuncaoValidacao held,
                        // including any chained onto it directly.
                        ValtanoFuncaoValidacao = FuncaoValidacaoFactory.ProduceFuncaoValidacao(value.Value);

                    }
                    else
                    {
                        ValtanoFuncaoValidacao = null;
                    }

                }


                _funcaoValidacao = value;

            }
        }

        public bool SelecionarTextoOnEnter
        {
            get
            {
                return _selecionarTextoOnEnter;
            }

            set
            {
                _selecionarTextoOnEnter = value;
            }
        }

        #endregion #Props

        /// <summary>
        /// May hold several chained rules. Assigning it directly sets the rules without changing
        /// ValtanoValidacao.
        /// </summary>
        public FuncaoValidacaoDelegate ValtanoFuncaoValidacao { get; set; }

        public string IsValid()
        {
            if (ValtanoFuncaoValidacao != null)
            {
                // Each chained rule is called on its own so evaluation can stop at the first
                // failure. With rules A and B, if A returns "" and B returns a message, B's
                // message is the result; a null delegate or all-empty results give "", meaning
                // valid.
                foreach (FuncaoValidacaoDelegate d in ValtanoFuncaoValidacao.GetInvocationList())
                {
                    string result = d(EditValue);
         
                        if (result != "")
                    {
                            return result;
                        }
                }
            }

            return "";
        }

        public ValtanoBaseEditor()
        {
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Every typed character is upper-cased before the base editor sees it; characters with
            // no upper-case form pass through unchanged.
            e.KeyChar = Char.ToUpper(e.KeyChar);
            base.OnKeyPress(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            lock (lockCor)
            {
                if (!_backColorAnt.HasValue)
                {
                    _backColorAnt = Properties.Appearance.BackColor;
                    Properties.Appearance.BackColor = Color.FromArgb(204, 229, 255);
                }
            }

            // Text is selected before the base handler runs, and never in design mode.
            if (!DesignMode)
            {
                if (SelecionarTextoOnEnter)
                {
                    SelectAll();
                }
            }

            base.OnGotFocus(e);
        }
        protected override void OnLostFocus(EventArgs e)
        {
            lock (lockCor)
            {
                if (_backColorAnt.HasValue)
                {
                    Properties.Appearance.BackColor = _backColorAnt.Value;
                }

                _backColorAnt = null;
            }

            base.OnLostFocus(e);
        }
    }
}
