/*
 * Checks the shipped data files against the classes that read them. config.json must name every
 * Config property and point to existing images. buttons.json must hold a page 1, give each button
 * an id, lead each menu button to an existing page and find each button image. Both tests read
 * from src relative to the test binaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using fenvanex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

public class DonneesTests
{
    // src/, where the shipped config.json, buttons.json and images are, from tests/bin/<config>/<tfm>/.
    private static readonly string src = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "src");

    [Fact]
    public void ConfigRemplitChaqueChamp()
    {
        var json = JObject.Parse(File.ReadAllText(Path.Combine(src, "config.json")));
        foreach (var champ in typeof(Config).GetProperties())
        {
            // Matching ignores case, so a key background satisfies the property Background.
            Assert.True(json.GetValue(champ.Name, StringComparison.OrdinalIgnoreCase) != null, champ.Name);
        }
        var config = JsonConvert.DeserializeObject<Config>(json.ToString());
        // Only the literal default needs no file; any other value is treated as a path under src.
        Assert.True(config.Background == "default" || File.Exists(Path.Combine(src, config.Background)));
        Assert.True(File.Exists(Path.Combine(src, config.Back)));
    }

    [Fact]
    public void BoutonsTrouvesEtImagesPresentes()
    {
        var lespages = JsonConvert.DeserializeObject<List<Page>>(File.ReadAllText(Path.Combine(src, "buttons.json")));
        Assert.Contains(lespages, p => p.Numero == 1);
        foreach (Page unepage in lespages)
        {
            foreach (btn unbtn in unepage.Lesboutons)
            {
                Assert.False(string.IsNullOrEmpty(unbtn.id));
                if (unbtn.type == "menu")
                {
                    Assert.Contains(lespages, p => p.Numero == unbtn.Numpage);
                }
                // Each image sits in a folder named after its page number, so Background a.png on
                // page 2 must be src/2/a.png.
                Assert.True(File.Exists(Path.Combine(src, unepage.Numero.ToString(), unbtn.Background)), unbtn.Background);
            }
        }
    }
}
