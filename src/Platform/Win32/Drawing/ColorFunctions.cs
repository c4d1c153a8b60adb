namespace Quaratia.Platform.Drawing
{
    internal static partial class ColorFunctions
    {
        /// <summary>
        /// Shows the Windows colour dialog on startColor. The dialog has no alpha, so resultColor
        /// is opaque; it is startColor when the dialog is cancelled.
        /// </summary>
        public static bool ShowColorDialog(AxColor startColor, out AxColor resultColor)
        {
            using (var dialog = new System.Windows.Forms.ColorDialog { FullOpen = true, Color = System.Drawing.Color.FromArgb(startColor.R, startColor.G, startColor.B) })
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    resultColor = AxColor.FromArgb(dialog.Color.R, dialog.Color.G, dialog.Color.B);
                    return true;
                }
            }
            resultColor = startColor;
            return false;
        }
    }
}
