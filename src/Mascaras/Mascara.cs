/*
 * Names the input formats that MascarasFactory.SetMascara applies to editors. Each of its 22
 * values, 0 to 21, has its own case there.
 */
namespace Melvovio.Utilitarios.Componentes.Mascaras
{
    public enum Mascara
    {
        CNPJ = 0,
        CPF = 1,
        TELEFONE = 2,
        EMAIL = 3,
        NUMERAL = 4,
        CEP = 5,
        PLACA = 6,
        MONETARIO = 7,
        NATURAIS = 8,
        PERCENTAGEM = 9,
        PORCENTAGEM4CASAS = 10,
        INSCRICAO = 11,
        DECIMAL4CASAS = 12,
        DECIMAL5CASAS = 13,
        NCM = 14,
        QTD = 15,
        CODIGOBARRA = 16,
        CARACTERES = 17,
        HORA = 18,
        DATAHORA = 19,
        CODIGO = 20,
        DIAMES = 21
    }
}
