using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// WinForms under Mono wants one thread: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melvovio.Utilitarios.Componentes.Tests
{
    /// <summary>
    /// Puts controls on a shown form and hands them the Windows messages that a user's keys send.
    /// </summary>
    internal static class Ajuda
    {
        public const int WM_KEYDOWN = 0x100;
        public const int WM_KEYUP = 0x101;
        private const int WM_CHAR = 0x102;

        public static Form Mostrar(params Control[] controles)
        {
            Form form = new Form();
            for (int i = 0; i < controles.Length; i++)
            {
                controles[i].Top = i * 30;
                form.Controls.Add(controles[i]);
            }
            // Closes any modal window still open after a while, so that a failing test cannot
            // hang the run on a message box that nobody answers.
            Timer guarda = new Timer { Interval = 3000 };
            guarda.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.Close());
            form.Disposed += (sender, e) => guarda.Dispose();
            guarda.Start();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static void Focar(Control controle)
        {
            controle.Focus();
            Application.DoEvents();
        }

        public static void Enviar(Control controle, int mensagem, Keys tecla)
        {
            Message m = Message.Create(controle.Handle, mensagem, (IntPtr)tecla, IntPtr.Zero);
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controle, new object[] { m });
        }

        public static void Digitar(Control controle, string texto)
        {
            foreach (char letra in texto)
            {
                Enviar(controle, WM_CHAR, (Keys)letra);
            }
        }

        /// <summary>
        /// A key that the window's message loop hands first to PreProcessMessage, as Enter and Esc.
        /// </summary>
        public static void Pressionar(Control controle, Keys tecla)
        {
            Message m = Message.Create(controle.Handle, WM_KEYDOWN, (IntPtr)tecla, IntPtr.Zero);
            controle.PreProcessMessage(ref m);
        }

        public static void Chamar(Control controle, string evento)
        {
            controle.GetType().GetMethod(evento, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controle, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Runs acao on the next modal window (results dialog or message box) once it is open, and
        /// closes it in any case.
        /// </summary>
        public static void AoAbrirJanela(Action<Form> acao)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form janela = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (janela == null)
                {
                    return;
                }
                timer.Dispose();
                try
                {
                    acao(janela);
                }
                finally
                {
                    if (janela.Visible)
                    {
                        janela.Close();
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// The text of Mono's message box window.
        /// </summary>
        public static string Mensagem(Form caixa)
        {
            return (string)caixa.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(caixa);
        }
    }
}
