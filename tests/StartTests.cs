/*
 * Checks startup in separate game processes: what loads, how saved preferences and sound files in
 * the working directory change it, and what the title shows. Each process test writes its inputs
 * into a fresh directory before Player.Play and reads the output or PlayerPrefs.json after quit.
 * The other tests use the shared in-process game at the title and inspect Settings and the
 * monster's nodes directly.
 */
using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartLoadsResetsAndShowsTheTitle()
    {
        string directory = Player.NewDirectory();
        // No PlayerPrefs.json exists yet, so the start treats the data as older and resets it,
        // printing the message checked below.
        string output = Player.Play(directory, "wait 2;dump;quit");

        Assert.Contains("TextManager: loaded English", output);
        Assert.Contains("Futile: loading atlas Atlases/Game", output);
        foreach (string font in new[] { "Font", "Font_Big", "Font_Small" })
            Assert.Contains("Futile: loading font " + font + " from Atlases/" + font, output);
        Assert.Contains("AudioController: category Sound FXs volume 1", output);
        Assert.Contains("AudioController: music enabled", output);
        Assert.Contains("Data was saved with an older version", output);
        // Each dash is one level of nesting: the message bar sits on the transition stage, the
        // monster inside the game page.
        Assert.Contains("-FStage(Transition)\n--MessageBar", output);
        Assert.Contains("--GamePage\n---Monster", output);
        Assert.Contains("BEST", output);
        Assert.Contains("touch and hold to play", output);

        string prefs = File.ReadAllText(Path.Combine(directory, "PlayerPrefs.json"));
        // The reset writes the current version and all three saved sections.
        Assert.Contains("\"Last_version_played\": 2", prefs);
        Assert.Contains("\"Stats\":", prefs);
        Assert.Contains("\"Achievements\":", prefs);
        Assert.Contains("\"Splatters\":", prefs);
    }

    [Fact]
    public void SavedSettingsAreApplied()
    {
        string directory = Player.NewDirectory();
        File.WriteAllText(Path.Combine(directory, "PlayerPrefs.json"),
            "{\"Last_version_played\":2,\"Settings\":\"{\\\"soundFxOn\\\":false,\\\"musicOn\\\":false,\\\"language\\\":\\\"Pirate\\\"}\"}");
        string output = Player.Play(directory, "wait 2;dump;quit");

        Assert.Contains("AudioController: category Sound FXs volume 0", output);
        Assert.Contains("AudioController: music disabled", output);
        // Muted sound still plays, at volume 0, and with no sound file given the item has no clip.
        Assert.Contains("AudioController: play Jaw_Slam (clip none) at volume 0", output);
        Assert.Contains("TextManager: loaded Pirate", output);
        Assert.Contains("ARR, BEST", output);
        // Version 2 is current, so the saved settings are kept rather than reset.
        Assert.DoesNotContain("Data was saved with an older version", output);
    }

    [Fact]
    public void ResetSettingsAreSavedAsTheDefaults()
    {
        InGame.Run(0.1f);
        Settings.instance.musicOn = false;
        Settings.instance.Save();
        // Reset must save the defaults itself, since Load then reads music as on despite the
        // earlier save of off; this also leaves the shared game with music on.
        Settings.instance.Reset();
        Settings.instance.Load();
        Assert.True(Settings.instance.musicOn);
    }

    [Fact]
    public void SoundFilesReplaceTheirItemsAndSoundsPlay()
    {
        string directory = Player.NewDirectory();
        // Empty files are enough: an item is replaced from a file named after it, and a file with
        // no matching item is reported.
        File.WriteAllText(Path.Combine(directory, "Jaw_Slam.wav"), string.Empty);
        File.WriteAllText(Path.Combine(directory, "Roar.ogg"), string.Empty);
        string output = Player.Play(directory, "wait 1;" + Player.Round(1) + "quit");

        Assert.Contains("Replacing audio item: Jaw_Slam\nReplacement succesful!", output);
        Assert.Contains("Can't find audio item: Roar", output);
        Assert.Contains("AudioController: play Jaw_Slam (clip Jaw_Slam) at volume 1", output);
        Assert.Contains("AudioController: play Jaw_Slam_Reverse (clip none)", output);
        Assert.Contains("AudioController: play Mmm (clip none)", output);
    }

    [Fact]
    public void TheIdleTitleBobsAndDrools()
    {
        InGame.Run(1f);
        Monster monster = InGame.monster;
        Assert.Equal(MonsterStates.Closed, monster.state);
        FLabel touchLabel = InGame.Nodes(monster).OfType<FLabel>().Single(label => label.text == "touch and hold to play");
        Assert.Equal(1f, touchLabel.alpha);

        // Child 1 of the monster is taken as the top jaw, whose y bobs while idle.
        FContainer topJaw = (FContainer)monster.GetChildAt(1);
        Drop drop = InGame.Nodes(monster).OfType<Drop>().Single();
        float lowestJaw = float.MaxValue, highestJaw = float.MinValue;
        int drops = 0;
        bool fell = false;
        float lastY = 0;
        for (int frame = 0; frame < 60 * 12; frame++)
        {
            // A drop counts as new when it goes from obsolete back to live within one frame.
            bool wasObsolete = drop.obsolete;
            InGame.Run(1f / 60);
            lowestJaw = System.Math.Min(lowestJaw, topJaw.y);
            highestJaw = System.Math.Max(highestJaw, topJaw.y);
            if (wasObsolete && !drop.obsolete)
                drops++;
            else if (!drop.obsolete && drop.y < lastY)
                fell = true;
            lastY = drop.y;
        }

        // Over 12 seconds the jaw should move through 3 to about 4 units, and at least two drops
        // should form.
        Assert.InRange(highestJaw - lowestJaw, 3f, 4.01f);
        Assert.True(fell);
        Assert.True(drops >= 2);
    }
}
