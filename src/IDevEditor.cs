/*
 * Contract for an editor exposing a validation delegate, optional FuncaoValidacao flags and an
 * IsValid string check.
 */
using Melvovio.Utilitarios.Componentes.FuncoesValidacao;

namespace Melvovio.Utilitarios.Componentes
{
    public interface IDevEditor
    {
        ValtanoBaseEditor.FuncaoValidacaoDelegate ValtanoFuncaoValidacao { get; set; }

        FuncaoValidacao? ValtanoValidacao { get; set; }

        string IsValid();
    }
}
