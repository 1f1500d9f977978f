using System.Drawing;
using System.Windows.Forms;

namespace Melretro.SQLsafe.Setup.Installer
{
    /// <summary>
    /// Gives a borderless form a drop edge: a one-pixel shadow-coloured frame drawn around its client area.
    /// </summary>
    public class DropEdges
    {
        private static readonly Color ShadowColor = Color.FromArgb(160, 160, 160);

        public void ApplyShadows(Form form)
        {
            form.Padding = new Padding(1);
            form.Paint += (sender, e) =>
                ControlPaint.DrawBorder(e.Graphics, form.ClientRectangle, ShadowColor, ButtonBorderStyle.Solid);
        }
    }
}
