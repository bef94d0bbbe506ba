/*
 * Five named integer constants, numbered 1 to 5, with no behavior here.
 */
namespace Melvovio.Utilitarios.Componentes
{
    public enum LayoutsHorario
    {
        horario2Digitos = 1,
        horario2DSemValidacao = 2,
        horario3Digitos = 3,
        horario4Digitos = 4,
        horario5Digitos = 5
    }
}
