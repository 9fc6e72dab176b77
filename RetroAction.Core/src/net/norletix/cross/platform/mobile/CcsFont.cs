using net.norletix.cross;

namespace net.norletix.cross.platform.mobile
{
    /// <summary>
    /// Font for CocosSharp: CCLabel takes the name and size.
    /// </summary>
    internal class CcsFont : CrossFont
    {
        /// <summary>
        /// Takes the size first, while the base takes the name first.
        /// </summary>
        public CcsFont(int size, string fontName) : base(fontName, size)
        {
        }
    }
}
