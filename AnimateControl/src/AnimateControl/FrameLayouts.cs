/*
 * Two frame layout options, Horisontal or Vertical.
 */
using System.Windows.Forms;

namespace AnimateControl
{
    public enum FrameLayouts
    {
        /// <summary>
        /// Value 0, so the default for unset fields.
        /// </summary>
        Horisontal,
        Vertical,
    }
}
