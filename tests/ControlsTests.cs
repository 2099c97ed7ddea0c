using System;
using System.IO;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class ControlsTests
{
    private static T Node<T>(FContainer container)
    {
        return InGame.Nodes(container).OfType<T>().First();
    }

    private static void Drive(Transition transition, float step)
    {
        while (!transition.done)
            transition.Update(step);
    }

    [Fact]
    public void TransitionsSwapThePagesAndEndInPlace()
    {
        InGame.Run(0.1f);
        Page first = new Page(PageTypes.GamePage);
        Futile.stage.AddChild(first);
        Page second = new Page(PageTypes.GamePage);
        Drive(new TransitionInstant(first, second), 0.1f);
        Assert.Null(first.container);
        Assert.Same(Futile.stage, second.container);

        Page third = new Page(PageTypes.GamePage);
        TransitionCrossFade fade = new TransitionCrossFade(second, third, Color.black);
        FSprite overlay = (FSprite)fade.GetChildAt(0);
        fade.Update(0.4f);
        Assert.NotNull(second.container);
        Assert.Null(third.container);
        fade.Update(0.2f);
        Assert.Null(second.container);
        Assert.Same(Futile.stage, third.container);
        Assert.Equal(0f, overlay.color.r);
        Assert.InRange(overlay.alpha, 0.9f, 1f);
        Drive(fade, 0.1f);

        Page fourth = new Page(PageTypes.GamePage);
        TransitionSlideUp up = new TransitionSlideUp(third, fourth);
        Assert.Equal(-Futile.screen.height, fourth.y);
        up.Update(0.5f);
        Assert.Equal(Futile.screen.height * 0.5f, third.y, 0.01f);
        Drive(up, 0.1f);
        Assert.Equal(0f, fourth.y);
        Assert.Null(third.container);

        Page fifth = new Page(PageTypes.GamePage);
        TransitionSlideDown down = new TransitionSlideDown(fourth, fifth);
        Assert.Equal(Futile.screen.height, fifth.y);
        Drive(down, 0.1f);
        Assert.Equal(0f, fifth.y);
        Assert.Null(fourth.container);
        fifth.RemoveFromContainer();
    }

    [Theory]
    [InlineData(10f, 30f, false, "+20")]
    [InlineData(30f, 10f, false, "-20")]
    [InlineData(10f, 30f, true, "-20")]
    public void TrayGrowsCountsFloatsAndGoes(float start, float end, bool lowestIsBest, string floating)
    {
        InGame.Run(0.1f);
        Tray tray = new Tray(10, 400);
        Futile.stage.AddChild(tray);
        tray.Show(-100, 0, "Score {0}", start, end, "0", lowestIsBest);
        FLabel label = InGame.Nodes(tray).OfType<FLabel>().Single();

        string seen = string.Empty;
        for (int frame = 0; frame < 5 * 60 && tray.state != TrayStates.Idle; frame++)
        {
            if (!seen.EndsWith(tray.state.ToString()))
                seen += " " + tray.state;
            if (tray.state == TrayStates.Counting)
                Assert.Equal(floating, Node<Floater>(tray).text);
            InGame.Run(1f / 60);
        }

        Assert.Equal(" Appearing Delay Counting Showing Disappearing", seen);
        Assert.Equal(TrayStates.Idle, tray.state);
        Assert.Equal("Score " + end, label.text);
        Assert.Empty(InGame.Nodes(tray).OfType<Floater>());
        tray.RemoveFromContainer();
    }

    [Fact]
    public void ScoresGraphShowsTheRecentScores()
    {
        Stats.instance.Reset();
        ScoresGraph empty = new ScoresGraph(400, 300);
        Assert.Equal(2, InGame.Nodes(empty).OfType<FSprite>().Count(sprite => sprite.alpha < 0.2f));
        Assert.Contains(InGame.Nodes(empty).OfType<FLabel>(), label => label.text == "500");

        InGame.PlayRound(3f);
        InGame.PlayRound(11f);
        InGame.PlayRound(1f);
        ScoresGraph graph = new ScoresGraph(300, 300);
        Assert.Equal(3, InGame.Nodes(graph).OfType<FSprite>().Count(sprite => sprite.color.Equals(Defines.COLOR_STATS_DARK)));
        Assert.Single(InGame.Nodes(graph).OfType<Medal>());
        Assert.Contains(InGame.Nodes(graph).OfType<FLabel>(), label => label.text == "250");

        // A touch over the second bar shows its score.
        Futile.stage.AddChild(graph);
        InGame.Touch(320, 480);
        InGame.Run(0.5f);
        Assert.Equal("110", Node<FLabelShadow>(graph).text);
        Assert.Equal(MonsterStates.Closed, InGame.monster.state);
        InGame.Release();
        graph.RemoveFromContainer();
    }

    private class Sharing : SocialManager
    {
        public void Run()
        {
            CreateProgressIndicator();
            ShowProgressIndicator();
            InGame.Run(0.5f);
            HideProgressIndicator();
        }
    }

    [Fact]
    public void SharingShowsATurningSawUntilHidden()
    {
        InGame.Run(0.1f);
        Sharing sharing = new Sharing();
        sharing.Run();
        SharingProgressIndicator indicator = Node<SharingProgressIndicator>(MmmFingersMain.stageTransition);
        Saw saw = Node<Saw>(indicator);
        Assert.Equal(1f, indicator.alpha);
        Assert.InRange(saw.rotation, 170f, 190f);

        InGame.Run(0.5f);
        Assert.Null(indicator.container);
        float rotation = saw.rotation;
        InGame.Run(0.2f);
        Assert.Equal(rotation, saw.rotation);
    }

    [Fact]
    public void EffectsMakeTitlesButtonsAndFits()
    {
        InGame.Run(0.1f);
        FLabelShadow header = Effects.CreateHeader("Hi");
        Assert.Equal("Hi", header.text);
        Assert.Equal(Defines.HEADER_TEXT_COLOR, header.textColor);
        Assert.Equal(0.35f, header.shadowAlpha);

        FButtonScale button = Effects.CreateBigButton("Medal_Gold_2", "Go");
        Assert.Equal("Go", button.label.text);
        Futile.stage.AddChild(button);
        InGame.Touch(320, 480);
        Assert.Equal(0.9f, button.scale);
        InGame.Release();
        Assert.Equal(1f, button.scale);
        Assert.Equal(MonsterStates.Closed, InGame.monster.state);
        button.RemoveFromContainer();

        FLabel label = new FLabel("Font", "0123456789");
        Effects.ScaleToFitWidth(label, 100);
        Assert.Equal(0.5f, label.scale);
        FSprite sprite = new FSprite("Logo");
        Effects.ScaleToFitWidth(sprite, 140);
        Assert.Equal(0.5f, sprite.scale);
        FSpacer spacer = new FSpacer(FSpacerType.Horizontal, false);
        spacer.AddChild(new FSprite("Logo"));
        spacer.AddChild(new FSprite("Logo"));
        spacer.UpdatePositions();
        Effects.ScaleToFitWidth(spacer, 280);
        Assert.Equal(0.5f, spacer.scale);
    }

    [Fact]
    public void EmittersEmitMoveAndEnd()
    {
        InGame.Run(0.1f);
        Action<ParticleEmitter>[] presets =
        {
            e => Effects.InitEmitter_Medal_Star_Blast(e, new Vector2(0, 0), 64),
            e => Effects.InitEmitter_Medal_Halo_Blast(e, new Vector2(0, 0), 1.5f),
            e => Effects.InitEmitter_Line_Star_Blast(e, new Vector2(0, 0), 1),
        };
        foreach (Action<ParticleEmitter> preset in presets)
        {
            ParticleEmitter emitter = new ParticleEmitter("Particle_Star");
            preset(emitter);
            Futile.stage.AddChild(emitter);
            InGame.Run(0.2f);
            Assert.InRange(emitter.particleCount, emitter.maxParticles * 0.9f, emitter.maxParticles);
            Assert.Equal(emitter.particleCount, emitter.GetChildCount());
            InGame.Run(2f);
            Assert.Equal(0, emitter.particleCount);
            Assert.Equal(0, emitter.GetChildCount());
            emitter.RemoveFromContainer();
        }

        ParticleEmitter stars = new ParticleEmitter("Particle_Star");
        Effects.InitEmitter_Medal_Star_Blast(stars, new Vector2(0, 0), 64);
        Futile.stage.AddChild(stars);
        InGame.Run(0.2f);
        Assert.Contains(InGame.Nodes(stars).OfType<FSprite>(), particle => Mathf.Abs(particle.x) + Mathf.Abs(particle.y) > 10);
        stars.RemoveFromContainer();

        ParticleEmitter sparkle = new ParticleEmitter("Particle_Sparkle");
        Effects.InitEmitter_Medal_Sparkle(sparkle, new Vector2(0, 0), 64, 5);
        Futile.stage.AddChild(sparkle);
        InGame.Run(0.2f);
        FNode firstSparkle = sparkle.GetChildAt(0);
        InGame.Run(3f);
        Assert.Equal(5, sparkle.particleCount);
        Assert.Null(firstSparkle.container);
        sparkle.RemoveFromContainer();

        Settings.instance.qualityLevel = QualityLevel.Low;
        ParticleEmitter line = new ParticleEmitter("Particle_Star");
        Effects.InitEmitter_Line_Star_Blast(line, new Vector2(0, 0), 1);
        Settings.instance.qualityLevel = QualityLevel.High;
        Assert.Equal(25, line.maxParticles);
        // Hues from -1 to 1 wrap round: every particle has one channel at its lowest.
        Futile.stage.AddChild(line);
        InGame.Run(0.2f);
        float lowest = line.lumination - line.saturation * Mathf.Min(line.lumination, 1f - line.lumination);
        Assert.All(InGame.Nodes(line).OfType<FSprite>(), p => Assert.Equal(lowest, Mathf.Min(p.color.r, Mathf.Min(p.color.g, p.color.b)), 3));
        line.RemoveFromContainer();
    }

    [Fact]
    public void AddedTexturesBecomeElementsAndTheOldestAreUnloaded()
    {
        InGame.Run(0.1f);
        for (int i = 0; i < 34; i++)
            AdditionalTexturesManager.instance.LoadTexture("Photo_" + i, new Texture2D(32 + i, 16));
        Assert.Equal(33f, Futile.atlasManager.GetElementWithName("Photo_1").sourceRect.width);

        AdditionalTexturesManager.instance.Purge();
        Assert.False(AdditionalTexturesManager.instance.Contains("Photo_1"));
        Assert.Throws<ArgumentException>(() => Futile.atlasManager.GetElementWithName("Photo_1"));
        Assert.True(AdditionalTexturesManager.instance.Contains("Photo_2"));
        Assert.NotNull(Futile.atlasManager.GetElementWithName("Photo_33"));
    }

    [Fact]
    public void UtilitiesPrintFormatAndConvert()
    {
        InGame.Run(0.1f);
        FFont font = Futile.atlasManager.GetFontWithName("Font");
        Assert.False(NMUtils.HasPrintableCharacters(font, "\u2603\u2603"));
        Assert.True(NMUtils.HasPrintableCharacters(font, "\u2603a"));
        Assert.False(NMUtils.HasPrintableCharacters(null, "a"));

        FContainer container = new FContainer();
        FSprite sprite = new FSprite("Blank");
        sprite.x = 1;
        sprite.y = 2;
        container.AddChild(sprite);
        container.AddChild(new FLabel("Font", "hi"));
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        NMUtils.LogContainer(container);
        Console.SetOut(console);
        Assert.Equal("-FContainer\n--FSprite, (1, 2), Blank\n--FLabel, (0, 0), hi\n", printed.ToString().Replace("\r", ""));

        Assert.Equal("1,234,567", NMUtils.GetFormattedValue(1234567));
        Assert.Equal("---", '-'.Repeat(3));
        DateTime day = new DateTime(2026, 12, 18, 10, 9, 52);
        Assert.Equal(day, JsonReader.Deserialize<DateTime>(JsonWriter.Serialize(day, new DateTimeConverter()), new DateTimeConverter()));
    }
}
