// Stand-in for the PaperPlaneTools rate-this-app dialog: it records that it was shown.
namespace PaperPlaneTools
{
    public class RateBox
    {
        public static RateBox Instance { get; } = new RateBox();
        public int ShownCount;
        public void Show() => ShownCount++;
    }
}
