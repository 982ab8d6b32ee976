/*
 * Tests how GameData picks a background sprite. Bg builds a BgCase whose time keys pair by index
 * with new, distinct BgCaseData objects, so Assert.Same shows which key GetBg chose. SetBgWeather
 * and SetBgTime change shared static state that every later GetBg call reads.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore;
using UnityEngine;
using Xunit;

public class GameDataTests
{
    static BgCase Bg(params string[] keys)
    {
        return new BgCase { Time = keys.ToList(), Sprites = keys.Select(x => new BgCaseData()).ToList() };
    }

    [Fact]
    public void GetBgWalksBackTowardMorningTryingTimeAndWeatherFirst()
    {
        BgCase street = Bg("morning", "evening", "evening|rainy"), room = Bg("afternoon", "afternoon|stormy");
        GameData.ConnectBg(new List<BgCase> { street, room });
        GameData.SetBgWeather("rainy");
        // Midnight gives 3 and the unknown dusk gives -1. With rainy set, street resolves to its
        // evening|rainy key; with a weather it lacks, it falls back to plain evening.
        Assert.Equal(3, GameData.SetBgTime("midnight"));
        Assert.Same(street.Sprites[2], GameData.GetBg(0));
        GameData.SetBgWeather("clean");
        Assert.Same(street.Sprites[1], GameData.GetBg(0));
        Assert.Equal(-1, GameData.SetBgTime("dusk"));
        GameData.SetBgTime("afternoon");
        Assert.Same(street.Sprites[0], GameData.GetBg(0));
        // Nothing matches before morning: the first key with the weather, else the first set.
        GameData.SetBgTime("morning");
        Assert.Same(room.Sprites[0], GameData.GetBg(1));
        GameData.SetBgWeather("stormy");
        Assert.Same(room.Sprites[1], GameData.GetBg(1));
    }
}
