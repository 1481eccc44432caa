/*
 * Runs the sample host of the library's dialogs. It needs a service URL as its first argument,
 * which it uses both for the update check and for the login. It applies one Style to the update
 * and login dialogs, checks the version first, then hands a plain window to the login dialog as
 * its main form. Since Application.Run is given the login form, not the main window, closing the
 * main window has to end the message loop explicitly.
 */
namespace Example
{
    #region using

    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using TalbeRa.Component;
    using TalbeRa.Component.Dialogs;
    #endregion using

    /// <summary>
    /// Example.exe serviceUrl: checks for an update, then shows the login dialog, whose main form
    /// is a plain window; closing that window ends the program.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // Without an argument there is no URL for the update check or the login, so the
            // program prints its usage and returns before any window exists.
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: Example.exe <service url>, e.g. http://127.0.0.1:8080/");
                return;
            }

            Application.EnableVisualStyles();

            Style style = new Style();
            style.PrimaryBackColor = Color.White;
            style.SecondaryBackColor = Color.Gainsboro;

            SoftwareUpdater updater = new SoftwareUpdater();
            updater.WebServiceUrl = args[0];
            updater.ApplicationName = "Example";
            updater.ApplicationTitle = "Example";
            updater.DialogStyle = style;
            // The version check runs before any form is created, with the same style the login
            // dialog gets.
            updater.CheckVersion();

            Form mainForm = new Form();
            mainForm.Text = "Example - Main window";
            mainForm.StartPosition = FormStartPosition.CenterScreen;
            mainForm.Controls.Add(new Label { Text = "Logged in.", Location = new Point(15, 15), AutoSize = true });
            // The login form owns the message loop and hides itself after a successful login, so
            // closing this window would otherwise leave the process running with no window.
            mainForm.FormClosed += delegate { Application.Exit(); };

            LoginParams lParams = new LoginParams();
            lParams.Url = args[0];
            lParams.Title = "Example";
            // The application id is the Guid attribute of this assembly; without such an attribute
            // the [0] index throws IndexOutOfRangeException.
            lParams.AppId = ((GuidAttribute)typeof(Program).Assembly.GetCustomAttributes(typeof(GuidAttribute), false)[0]).Value;
            lParams.MainForm = mainForm;

            Application.Run(new FormLogin(lParams, style));
        }
    }
}
