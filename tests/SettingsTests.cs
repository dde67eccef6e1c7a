/*
 * Checks that the settings screen shows the values stored in tbl_settings and that changes made on
 * it are written back, so the next start reads them. It also checks that times not in
 * hour-and-minute form are refused, that the last selected group or own time cannot be turned off,
 * that a quality or music change deletes downloaded videos, and that volume is saved and muted.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Settings and volume.
public class SettingsTests
{
    [Fact]
    public void ControlsShowStoredSettingsAndAChangeIsReadBackAtTheNextStart()
    {
        // Bit masks: groups 5 is 1 + 4, so groups 1 and 3; owntimes 3 turns on own times 1 and 2;
        // timing_mask 3 turns on days 1 and 2.
        App.Start("update tbl_settings set firsttime = 0, timing = 90, groups = 5, owntimes = 3, owntime1 = '9.00', timing_mask = 3");
        var set = App.Get<settings>();
        Assert.True(set.tglTiming90.isOn);
        Assert.False(set.tglTiming60.isOn);
        Assert.True(set.tglRandomGroup1.isOn && !set.tglRandomGroup2.isOn && set.tglRandomGroup3.isOn);
        Assert.True(set.tglTimingOwn2.isOn && !set.tglTimingOwn3.isOn);
        Assert.Equal("9.00", set.txtTimingOwn1.text);
        Assert.True(set.tglTimingDay2.isOn && !set.tglTimingDay3.isOn);

        App.Get<MenuHandler>().select(2);
        App.Frames(1);
        // Switching to own times stores the timing as 99999.
        set.tglTiming90.isOn = false;
        set.tglTimingOwn.isOn = true;
        set.tglRandomGroup2.isOn = true;
        set.tglTimingDay7.isOn = true;
        set.tglTimingOwn3.isOn = true;
        set.txtTimingOwn3.text = "12:30";
        set.txtTimingEnd.text = "16.15";
        App.Frames(2);
        Assert.True(set.goOwnTimes.activeSelf);

        App.Restart();
        set = App.Get<settings>();
        Assert.Equal(99999, globals.iSettingsTiming);
        Assert.True(set.tglTimingOwn.isOn);
        // Adding group 2 gives 5 + 2 = 7, day 7 adds 64 to make 3 + 64, and own time 3 adds 4 to
        // make 3 + 4 = 7.
        Assert.Equal(7, globals.iSettingsRandomGroups);
        Assert.Equal(3 + 64, globals.iSettingsDayMask);
        Assert.Equal(7, globals.iSettingsTimingOwn);
        Assert.Equal("12:30", set.txtTimingOwn3.text);
        Assert.Equal("16.15", globals.sSettingsTimingEnd);
        // Groups 7 builds the pool from two exercises per group, in group order.
        Assert.Equal(globals.iRandomPool, new[] { 101, 102, 201, 202, 301, 302 });
    }

    [Fact]
    public void TimeThatIsNotHourAndMinutesTurnsRedAndIsNotTaken()
    {
        App.Start("update tbl_settings set firsttime = 0");
        App.Get<MenuHandler>().select(2);
        App.Frames(1);
        var set = App.Get<settings>();
        // Hour 25 turns the field red, and SettingsChange keeps the earlier begin time, 8.00.
        set.txtTimingBegin.text = "25.00";
        App.Frames(1);
        Assert.Equal((Color)new Color32(248, 80, 80, 255), set.txtTimingBegin.colors.normalColor);
        set.SettingsChange();
        Assert.Equal("8.00", globals.sSettingsTimingBegin);

        // A colon is accepted as well as a dot, and one frame is enough to take the value without
        // calling SettingsChange.
        set.txtTimingBegin.text = "7:45";
        App.Frames(1);
        Assert.Equal(new Color(1, 1, 1, 1), set.txtTimingBegin.colors.normalColor);
        Assert.Equal("7:45", globals.sSettingsTimingBegin);

        var v = set.objValidator;
        // From these cases: the hour runs from 0 to 23, there is one separator, and the minutes
        // are exactly two digits from 00 to 59.
        Assert.True(v.TimeValidate("0.00") && v.TimeValidate("23:59"));
        Assert.False(v.TimeValidate("800"));
        Assert.False(v.TimeValidate("8.00.00"));
        Assert.False(v.TimeValidate("x.00"));
        Assert.False(v.TimeValidate("8.xx"));
        Assert.False(v.TimeValidate("8.5"));
        Assert.False(v.TimeValidate("24.00"));
        Assert.False(v.TimeValidate("8.60"));
    }

    [Fact]
    public void LastSelectedGroupOrOwnTimeCannotBeUnselected()
    {
        // Groups 1 and owntimes 4 each have a single choice set, so those toggles are locked until
        // a second one is turned on.
        App.Start("update tbl_settings set firsttime = 0, groups = 1, owntimes = 4");
        var set = App.Get<settings>();
        App.Frames(1);
        Assert.False(set.tglRandomGroup1.interactable);
        Assert.True(set.tglRandomGroup2.interactable);
        Assert.False(set.tglTimingOwn3.interactable);

        set.tglRandomGroup2.isOn = true;
        set.tglTimingOwn1.isOn = true;
        App.Frames(1);
        Assert.True(set.tglRandomGroup1.interactable);
        Assert.True(set.tglTimingOwn3.interactable);
    }

    [Fact]
    public void ChangeOfQualityOrMusicRemovesDownloadedVideos()
    {
        App.Start("update tbl_settings set firsttime = 0");
        App.Get<MenuHandler>().select(2);
        App.Frames(1);
        var set = App.Get<settings>();
        string video = Path.Combine(globals.sDataPath, "101.mp4");
        // A SettingsChange with nothing changed must not delete the video.
        set.SettingsChange();
        File.WriteAllText(video, "video");
        set.SettingsChange();
        Assert.True(File.Exists(video));

        set.tglQualityMedium.isOn = false;
        // Changing from medium to low quality deletes the video and stores quality 3.
        set.tglQualityLow.isOn = true;
        set.SettingsChange();
        Assert.False(File.Exists(video));
        Assert.Equal(3, PlayerPrefs.GetInt("quality"));

        File.WriteAllText(video, "video");
        // Turning music off also deletes the video and clears bMusic.
        set.tglMusic.isOn = false;
        set.SettingsChange();
        Assert.False(File.Exists(video));
        Assert.False(globals.bMusic);
    }

    [Fact]
    public void VolumeSetsBothSourcesAndIsSavedAndMuteSilencesThem()
    {
        App.Start("update tbl_settings set firsttime = 0");
        App.Get<MenuHandler>().select(2);
        var vol = App.Get<volume>();
        // The slider value is applied to both sources, and the volume column stores it times 1000:
        // 0.4 becomes 400.
        vol.AudioSlider.value = 0.4f;
        vol.SetVolumeBySlider();
        App.Frames(1);
        Assert.Equal(0.4f, vol.aSourceSpeak.volume);
        Assert.Equal(0.4f, vol.aSourceMusic.volume);
        Assert.Equal(400L, App.Sql("select volume from tbl_settings"));

        // Muting sets both sources to 0 and disables the slider and its handle.
        vol.tglMute.isOn = true;
        App.Frames(1);
        Assert.Equal(0f, vol.aSourceSpeak.volume);
        Assert.Equal(0f, vol.aSourceMusic.volume);
        Assert.False(vol.AudioSlider.interactable);
        Assert.False(vol.imgVolumeHandle.enabled);
    }
}
