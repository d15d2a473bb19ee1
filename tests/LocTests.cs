/*
 * Feeds Loc.GetDictionary in-memory text with comment, valid, malformed and duplicate lines,
 * capturing Console output to check its parse rules and error messages. It then loads the Russian
 * table to check formatted lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocTests
{
    [Fact]
    public void GetDictionaryReadsKeyValueLinesAndReportsLinesWithoutSemicolon()
    {
        string text = "// comment;x\nOK; Хорошо\nab\nTWO;a%nb\nBROKEN LINE\nOK;again\n";
        StringWriter console = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(console);
        Dictionary<string, string> dict;
        try
        {
            dict = Loc.GetDictionary(new MemoryStream(Encoding.UTF8.GetBytes(text)), true);
        }
        finally
        {
            // Console is restored in finally so a throwing parse cannot leave later output going
            // into this writer.
            Console.SetOut(old);
        }

        Assert.Equal(2, dict.Count);
        Assert.Equal("Хорошо", dict["OK"]);
        Assert.Equal("a\nb", dict["TWO"]);
        Assert.Contains("Error in line: 5. Current line have no ;", console.ToString());
        Assert.Contains("Error in line: 6. Current key already have value.", console.ToString());

        Loc.LoadData(Language.Rus);
        Assert.Equal("Собрать 5 кварца", Loc.GetTextFormat("2", 5));
        // An unknown key yields null rather than an exception.
        Assert.Null(Loc.GetTextFormat("NO_SUCH_KEY", 5));
    }
}
