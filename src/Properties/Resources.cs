using System.Drawing;

namespace DedAn.Properties
{
    /// <summary>
    /// The button images. The art is not part of the sources: each image is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap confirm_32_grey => new Bitmap(32, 32);
        internal static Bitmap delete_32_grey => new Bitmap(32, 32);
        internal static Bitmap Stop => new Bitmap(32, 32);
        internal static Bitmap mouseR => new Bitmap(32, 32);
        internal static Bitmap arrow_large_up => new Bitmap(32, 32);
        internal static Bitmap resultset_first => new Bitmap(16, 16);
        internal static Bitmap resultset_previous => new Bitmap(16, 16);
        internal static Bitmap resultset_next => new Bitmap(16, 16);
    }
}
