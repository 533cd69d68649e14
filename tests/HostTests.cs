/*
 * Runs the example host's Program.Main with a scripted stdin and a captured stdout. It then checks
 * the printed text for a socket position, a usage message, a sound and a final line naming the
 * scene.
 */
using System;
using System.IO;
using Xunit;

public class HostTests : SceneTest
{
    [Fact]
    public void TheHostConnectsBlocksWalksToTheChestAndLoadsTheMenu()
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        Console.SetIn(new StringReader("drag 604 245 496 347\ndrag 748 245 568 347\ntap 597 374\nwait\nwait 40\nquit\n"));
        // The real console output is restored even if Main throws.
        try { Program.Main(); }
        finally { Console.SetOut(console); }
        string text = output.ToString();
        Assert.Contains("Socket Block2/fPointB at (604, 373)", text);
        Assert.Contains("usage: tap x y", text);
        Assert.Contains("Sound: touch", text);
        Assert.EndsWith("Now in scene _Puz_Menu" + Environment.NewLine, text);
    }
}
