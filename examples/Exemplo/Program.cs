/*
 * Starts the example by running FormExemplo as the application's main window.
 */
using System;
using System.Windows.Forms;

namespace Melvovio.Utilitarios.Componentes.Exemplo
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new FormExemplo());
        }
    }
}
