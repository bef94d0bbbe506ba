using Melvovio.Utilitarios.Componentes.FuncoesValidacao.Impl;
using System;

namespace Melvovio.Utilitarios.Componentes.FuncoesValidacao
{
    /// <summary>
    /// These are bit flags, so values combine with |. New members need an unused power of two.
    /// </summary>
    [Serializable()]
    [Flags]
    public enum FuncaoValidacao
    {
        /// <summary>
        /// se o valor for nulo ou vazio retornar mensagem  "Campo obrigatório"
        /// </summary>
        NaoNulo = 1,

        /// <summary>
        /// se o valor tiver caractere que não seja dígito, vírgula ou ponto retornar mensagem "Valor inválido."
        /// </summary>
        SomenteNumeral = 2,

        /// <summary>
        /// se o valor nao for letra retornar mensagem "Valor inválido."
        /// </summary>
        SomenteLetras = 4,

        /// <summary>
        /// se o CNPJ for invalido retornar mensagem "CNPJ inválido."
        /// </summary>
        Cnpj = 8,

        /// <summary>
        /// se o CPF for invalido retornar mensagem "CPF inválido."
        /// </summary>
        Cpf = 16,

        /// <summary>
        /// Se o valor tiver caractere que não seja dígito retornar mensagem "Valor inválido."
        /// </summary>
        SomenteNumeralInteiro = 32,

        /// <summary>
        /// se o valor não for maior que zero retornar mensagem "Valor tem que ser maior que 0 (Zero)."
        /// </summary>
        MaiorQueZero = 64
    }

    [Serializable()]
    public static class FuncaoValidacaoFactory
    {
        /// <summary>
        /// Combines the flags into one multicast delegate. The order is fixed here, whatever the
        /// order of the flags. With no flags set the result is null. When invoked, a multicast
        /// delegate returns only the last validator's message.
        /// </summary>
        public static ValtanoBaseEditor.FuncaoValidacaoDelegate ProduceFuncaoValidacao(FuncaoValidacao funcaoDesejada)
        {
            var funcao = default(ValtanoBaseEditor.FuncaoValidacaoDelegate);

            // Each flag is tested on its own bit, so any combination adds every matching
            // validator.
            if ((funcaoDesejada & FuncaoValidacao.NaoNulo) == FuncaoValidacao.NaoNulo)
            {
                funcao += new ValtanoBaseEditor.FuncaoValidacaoDelegate(new NaoNuloValidador().Validar);
            }
            if ((funcaoDesejada & FuncaoValidacao.Cnpj) == FuncaoValidacao.Cnpj)
            {
                funcao += new ValtanoBaseEditor.FuncaoValidacaoDelegate(new CnpjValidador().Validar);
            }
            if ((funcaoDesejada & FuncaoValidacao.Cpf) == FuncaoValidacao.Cpf)
            {
                funcao += new ValtanoBaseEditor.FuncaoValidacaoDelegate(new CpfValidador().Validar);
            }
            if ((funcaoDesejada & FuncaoValidacao.SomenteLetras) == FuncaoValidacao.SomenteLetras)
            {
                funcao += new ValtanoBaseEditor.FuncaoValidacaoDelegate(new SomenteLetrasValidador().Validar);
            }
            if ((funcaoDesejada & FuncaoValidacao.SomenteNumeral) == FuncaoValidacao.SomenteNumeral)
            {
                funcao += new ValtanoBaseEditor.FuncaoValidacaoDelegate(new SomenteNumeralValidador().Validar);
            }
            if ((funcaoDesejada & FuncaoValidacao.SomenteNumeralInteiro) == FuncaoValidacao.SomenteNumeralInteiro)
            {
                funcao += new ValtanoBaseEditor.FuncaoValidacaoDelegate(new SomenteNumeralInteiroValidador().Validar);
            }
            if ((funcaoDesejada & FuncaoValidacao.MaiorQueZero) == FuncaoValidacao.MaiorQueZero)
            {
                funcao += new ValtanoBaseEditor.FuncaoValidacaoDelegate(new MaiorQueZeroValidador().Validar);
            }
            return funcao;
        }
    }
}
