using System.Windows.Forms;

namespace Talberen.ralneDor.ExtendedControls
{
    /// <summary>
    /// A panel that paints through a double buffer, so its contents do not flicker when redrawn.
    /// </summary>
    public class NonFlickerPanel : Panel
    {
        public NonFlickerPanel()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
        }
    }
}
