/*
 * Date editor carrying the same validation properties as the text editor, while its IsValid looks
 * only at the date. When Obrigatorio is true, which is the default, the selected date must have a
 * year of 1800 or later.
 */
namespace Melvovio.Utilitarios.Componentes
{
    using Melvovio.Utilitarios.Componentes.FuncoesValidacao;
    using System;

    public class ValtanoDateEditor :
         DevExpress.XtraEditors.DateEdit, IDevEditor
    {
        private FuncaoValidacao? _funcaoValidacao;
        private bool _obrigatorio = true;
        public ValtanoDateEditor()
        {
            // The mask pattern is also used to format the displayed value.
            Properties.Mask.UseMaskAsDisplayFormat = true;
        }

        public ValtanoBaseEditor.FuncaoValidacaoDelegate ValtanoFuncaoValidacao { get; set; }

        public FuncaoValidacao? ValtanoValidacao
        {
            get
            {
                return _funcaoValidacao;
            }
            set
            {

                if (!DesignMode)
                {
                    if (value.HasValue)
                    {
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

        public bool Obrigatorio
        {
            get
            {
                return _obrigatorio;
            }

            set
            {
                _obrigatorio = value;
            }
        }

        public string IsValid()
        {
            if (Obrigatorio)
            {
                // For example, 1799-12-31 yields the message and 1800-01-01 yields "", the empty
                // string meaning valid; with Obrigatorio false, any date passes.
                if (DateTime.Year >= 1800)
                {
                    return "";
                }

                return "Selecione uma data válida";
            }

            return "";

        }
    }
}
