/*
 * Base of the validators: each Validar returns error text, empty meaning valid.
 */
using System;

namespace Melvovio.Utilitarios.Componentes.FuncoesValidacao
{
    [Serializable()]
    internal abstract class IValidador
    {
        public abstract string Validar(object editValue);
    }
}
