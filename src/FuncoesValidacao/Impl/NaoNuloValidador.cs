/*
 * Null or whitespace-only input gives "Campo obrigatório"; anything else gives an empty string.
 */
using System;

namespace Melvovio.Utilitarios.Componentes.FuncoesValidacao.Impl
{
    [Serializable()]
    internal class NaoNuloValidador : IValidador
    {
        public override string Validar(object editValue)
        {
            return (editValue != null && editValue.ToString().Trim() != string.Empty) ? "" : "Campo obrigatório";
        }
    }
}
