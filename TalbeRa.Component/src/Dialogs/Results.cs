/*
 * Gives WinForms DialogResult values short names that dialogs can return and callers can compare
 * against.
 */
using System.Windows.Forms;

namespace TalbeRa.Component.Dialogs
{
    public static class Results
    {
        public const DialogResult Ok = DialogResult.OK;
        public const DialogResult Cancel = DialogResult.Cancel;
        public const DialogResult Yes = DialogResult.Yes;
        public const DialogResult No = DialogResult.No;
        /// <summary>
        /// Always has no DialogResult of its own, so it reuses Ignore.
        /// </summary>
        public const DialogResult Always = DialogResult.Ignore;
    }
}
