/*
 * Runs one instance only: a named mutex reveals an existing instance, and only the first shows the
 * intro form and runs the main form.
 */
namespace welnerex
{
    using System;
    using System.Windows.Forms;

    internal static class Program
    {
        [MTAThread]
        private static void Main()
        {
            bool createNew = true;
            // The using block holds the mutex handle open until Application.Run returns.
            using (new System.Threading.Mutex(true, typeof(Program).FullName, out createNew))
            {
                if (createNew)
                {
                    IntroForm introForm = new IntroForm();
                    introForm.Show();
                    introForm.Refresh();
                    MainForm mainForm = new MainForm();
                    Application.Run(mainForm);
                }
                else
                {
                    Application.Exit();
                }
            }
        }
    }
}
