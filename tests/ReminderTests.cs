/*
 * Exercises the break-reminder screen: which exercises start_now offers and in what order, the
 * delay and skip actions that end the program, and the notifications sent through the launcher log
 * in timing mode. Settings and view history are written to user.db before start-up, and frame
 * lengths stand in for time passing.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Break reminder.
public class ReminderTests
{
    [Fact]
    public void ExercisesComeFromTheSelectedGroupsWithTheRecentlyDoneLast()
    {
        // Groups value 2 selects the 2xx exercises; 202 was viewed yesterday and 201 today, so 202
        // comes first and the one done most recently comes last.
        App.Start("update tbl_settings set firsttime = 0, groups = 2; insert into tbl_views values (" + App.Noon(1) + ", 202, 1), (" + App.Noon(0) + ", 201, 1)");
        App.Get<MenuHandler>().select((int)globals.programState.timing);
        App.Frames(2);
        var start = App.Get<start_now>();
        Assert.True(App.Get<MenuHandler>().lrTiming.activeSelf);
        Assert.Equal("CHEST OPENER", start.txtSelected.text);
        Assert.Equal("202_296x296", start.ExImage.sprite.name);
        start.Next();
        Assert.Equal("ARM CIRCLES", start.txtSelected.text);
        // StartVideo selects the exercise on show, and Next after the last one wraps back to the
        // first.
        start.StartVideo();
        Assert.Equal(201, globals.iSelectedVideo);
        start.Next();
        Assert.Equal("CHEST OPENER", start.txtSelected.text);
        start.Prev();
        Assert.Equal("ARM CIRCLES", start.txtSelected.text);
        Assert.Equal(App.Text("_SKIP_THIS_TIME", "en"), App.Get<translatorTiming>().txtSkip.text);
    }

    [Fact]
    public void StartWithThreeFavouritesReachesItsScreenAndShowsThemFromTheStoredPosition()
    {
        // With favourites 301, 401 and 501 and randompos 1, the second one is shown first; two
        // Prev steps wrap past 301 round to 501.
        App.Start("update tbl_settings set firsttime = 0, random = 1, favourites = '301:401:501', randompos = 1");
        Assert.True(globals.bSettingsLoaded);
        Assert.True(App.Get<MenuHandler>().lrLanguage.activeSelf);
        App.Get<MenuHandler>().select((int)globals.programState.timing);
        App.Frames(2);
        var start = App.Get<start_now>();
        Assert.Equal("REACH UP", start.txtSelected.text);
        start.Prev();
        start.Prev();
        Assert.Equal("WRIST CIRCLES", start.txtSelected.text);
    }

    [Fact]
    public void Delay10MinStoresTheNextViewAndQuitsAndSkipNowQuits()
    {
        App.Start("update tbl_settings set firsttime = 0");
        App.Get<timing>().Delay10Min();
        // Frames returns false because the program quit; nextview is about 600 s ahead, and the
        // range allows for time passing during the test.
        Assert.False(App.Frames(1));
        Assert.InRange((long)App.Sql("select nextview from tbl_settings") - globals.GetEpoch(), 595, 600);

        App.Restart();
        // The restart has cleared nextview back to 0.
        Assert.Equal(0L, App.Sql("select nextview from tbl_settings"));
        App.Get<timing>().SkipNow();
        Assert.False(App.Frames(1));
    }

    [Fact]
    public void TimingModeSendsFiveNotificationsAMinuteApartThroughTheLauncher()
    {
        string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "breaklauncher.log");
        File.Delete(log);
        App.Start("update tbl_settings set firsttime = 0, language = 3");
        globals.iNotifyCount = 5;   // as -mode_timing sets it once the licence is in order
        for (int i = 1; i <= 5; i++)
        {
            // A 31 s frame sends one notification and lowers the count by one; the 30 s frame
            // after it sends nothing, so the count stays the same.
            App.Frames(1, 31);
            Assert.Equal(5 - i, globals.iNotifyCount);
            // Frames of 0 s let real time pass while the launcher writes its log line, without
            // moving the program's clock.
            Assert.True(App.Until(() => File.Exists(log) && File.ReadAllLines(log).Length == i, 0));
            App.Frames(1, 30);
            Assert.Equal(5 - i, globals.iNotifyCount);
        }
        // Each of the five log lines holds the same launcher arguments.
        Assert.All(File.ReadAllLines(log), line => Assert.Equal("-notify -3", line));
    }
}
