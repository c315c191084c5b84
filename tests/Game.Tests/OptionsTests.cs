/*
 * Checks GameOptions against stored values and against the volume reply sent to the Singleton
 * object: "0" mutes the three volumes, "1" sets them to full, and other replies change nothing.
 * The quiet test drives Engine.Tick in 0.1 s steps, so each tick moves the volume by a fixed step
 * toward the quiet multiplier. The violence test writes an edited copy of the bundled
 * DynamicConfig to the configs cache path, which the game reads in place of the bundled file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The options, their quiet fade, the violence setting and the game volume reply.</summary>
public class OptionsTests : GameTest
{
    private static void GameVolumeReply(string volume)
    {
        // The reply comes in by SendMessage on the Singleton object, the way a native reply
        // arrives.
        GameObject.Find("Singleton").SendMessage("ExcuteCallbackHandler", volume);
    }

    [Fact]
    public void OptionsLoadTheirStoredValuesAndTheMuteReplyStoresZeroInAllThree()
    {
        // The stored value is what Get returns; an option with nothing stored reads 1.
        StorageManagerCached.Write("GameOptions.SoundVolume", 0.4f);
        Assert.Equal(0.4f, Singleton.GameOptions.SoundVolume.Get());
        Assert.Equal(1f, Singleton.GameOptions.MenuMusicVolume.Get());

        // A reply of "0" writes 0 to storage for all three volumes, not only in memory.
        GameVolumeReply("0");
        foreach (string name in new[] { "SoundVolume", "GameMusicVolume", "MenuMusicVolume" })
        {
            Assert.Equal(0f, StorageHelper.ReadXml<float>("GameOptions." + name, 1f));
        }
        Assert.Equal(0f, Singleton.GameOptions.GameMusicVolume.Get());
    }

    [Fact]
    public void TheFullReplySetsFullVolumeAndOtherRepliesLeaveTheVolumes()
    {
        Singleton.GameOptions.SoundVolume.Set(0.4f);
        GameVolumeReply("1");
        Assert.Equal(1f, Singleton.GameOptions.SoundVolume.Get());
        Assert.Equal(1f, Singleton.GameOptions.MenuMusicVolume.Get());

        // Reloading scene 0 gives a fresh boot before checking that "2" leaves the volume at 0.4.
        Application.LoadLevel(0);
        Run(1);
        Singleton.GameOptions.SoundVolume.Set(0.4f);
        GameVolumeReply("2");
        Assert.Equal(0.4f, Singleton.GameOptions.SoundVolume.Get());
    }

    [Fact]
    public void QuietFadesToTheMultiplierOverTheFadeTimeAndBackBroadcastingScaledAndBaseValues()
    {
        GameOptions.OptionFloat sound = Singleton.GameOptions.SoundVolume;
        sound.Set(0.5f);
        float quiet = Singleton.CommonConfig.SoundQuietMultiplier;
        // The per-tick change in the multiplier; for a quiet multiplier of 0.3 and a 1 s fade, a
        // 0.1 s tick moves it (1 - 0.3) * 0.1 / 1 = 0.07, so a volume of 0.5 becomes 0.5 * 0.93.
        float step = (1f - quiet) * 0.1f / Singleton.CommonConfig.SoundQuietFadeTime;
        var heard = new List<float>();
        var heardBase = new List<float>();
        // ChangeEvent receives the scaled value and ChangeEventSpecial the unscaled base value.
        sound.ChangeEvent = heard.Add;
        sound.ChangeEventSpecial = heardBase.Add;
        Run(1);

        Singleton.GameOptions.SetQuiet(true);
        Engine.Tick(0.1f);
        Assert.Equal(0.5f * (1f - step), sound.Get(), 4);
        Assert.Equal(sound.Get(), heard[0], 4);
        Assert.Equal(0.5f, heardBase[0]);
        Assert.Equal(0.5f, sound.GetBaseValue());

        // Twenty more ticks are more than the fade needs, so the volume must stop at the
        // multiplier.
        for (int i = 0; i < 20; i++)
        {
            Engine.Tick(0.1f);
        }
        Assert.Equal(0.5f * quiet, sound.Get(), 4);
        int broadcasts = heard.Count;
        // One broadcast per tick while fading, (1 - quiet) / step ticks, with room for two more
        // from rounding and the final clamp.
        Assert.InRange(broadcasts, (int)((1f - quiet) / step), (int)((1f - quiet) / step) + 2);
        // Once the target is reached, further ticks broadcast nothing.
        Engine.Tick(0.1f);
        Assert.Equal(broadcasts, heard.Count);
        // Menu music, stored at 1, is scaled to exactly the multiplier.
        Assert.Equal(quiet, Singleton.GameOptions.MenuMusicVolume.Get(), 4);

        Singleton.GameOptions.SetQuiet(false);
        Engine.Tick(0.1f);
        // Leaving quiet fades back up by the same step per tick.
        Assert.Equal(0.5f * (quiet + step), sound.Get(), 4);
        for (int i = 0; i < 20; i++)
        {
            Engine.Tick(0.1f);
        }
        Assert.Equal(0.5f, sound.Get());
        Assert.Equal(0.5f, heard[heard.Count - 1]);
        // The base value stays 0.5 throughout the fade.
        Assert.All(heardBase, v => Assert.Equal(0.5f, v));
    }

    [Fact]
    public void ViolenceFollowsTheDownloadedConfigIgnoringCaseAndKeepsTheStoredValueWhenItDoesNotParse()
    {
        string copy = Utils.GetConfigsCachePath("DynamicConfig");
        Directory.CreateDirectory(Path.GetDirectoryName(copy));
        string config = File.ReadAllText(Path.Combine(Application.dataPath, "Configs/XML/DynamicConfig.xml"));
        // The lower-case "teen" still parses to TEEN.
        File.WriteAllText(copy, config.Replace("<violence value=\"ADULT\"/>", "<violence value=\"teen\"/>"));
        Assert.Equal(GameOptions.ViolenceType.TEEN, Singleton.GameOptions.Violence.Get());

        Application.LoadLevel(0);
        Run(1);
        // "gore" does not parse, so the TEEN kept from the previous boot stays both in memory and
        // in storage.
        File.WriteAllText(copy, config.Replace("<violence value=\"ADULT\"/>", "<violence value=\"gore\"/>"));
        Assert.Equal(GameOptions.ViolenceType.TEEN, Singleton.GameOptions.Violence.Get());
        Assert.Equal(GameOptions.ViolenceType.TEEN, StorageHelper.ReadXml("GameOptions.Violence", GameOptions.ViolenceType.ADULT));
    }
}
