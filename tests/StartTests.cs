/*
 * Covers start-up: the first run creating user.db and showing the language screen, a stored or
 * registry licence leading to the register screen, tab switching with the idle exit counter, and
 * migrating an old tbl_settings that has no timing columns. The licence code declared here is
 * reused by the activation tests.
 */
using System.IO;
using Microsoft.Win32;
using UnityEngine;
using Xunit;

// Start and route.
public class StartTests
{
    // Not a licence: "ZZ" is no checksum.
    public const string Lic = "TESTCOMPANY000000001" + "20991231ZZ";

    [Fact]
    public void FirstRunMakesUserDbAndShowsTheLanguageScreen()
    {
        // On a new folder, start-up creates user.db from the schema and opens the language screen.
        App.Start();
        var menu = App.Get<MenuHandler>();
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "user.db")));
        Assert.Equal((int)globals.programState.language, globals.iProgramState);
        Assert.True(menu.lrLanguage.activeSelf);

        App.Get<settings>().SelectLanguage(2);
        App.Frames(1);
        Assert.True(menu.lrRegister.activeSelf);
        Assert.False(menu.lrLanguage.activeSelf);
    }

    [Fact]
    public void StoredLicenceThatIsNotValidGoesToRefreshAndRegister()
    {
        // The stored code is checked at start-up and refused, and the register screen shows the
        // server's status text.
        App.Start("update tbl_settings set firsttime = 0, lic = '" + Lic + "'");
        Assert.True(App.Until(() => globals.iProgramState == (int)globals.programState.register));
        Assert.Equal("status:licence not found", App.Get<terms>().txtLicEndMessage.text);
        Assert.False(globals.bLicOk);
        Assert.Equal(default(System.DateTime), globals.dtLicenceValid);
    }

    [Fact]
    public void PackageLicenceInTheRegistryMakesTheProgramStandalone()
    {
        // The value is removed in finally, so it is gone even if start-up throws; the program
        // reads it during App.Start.
        var key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\BREAK PRO\\BREAK PRO");
        key.SetValue("regkey", Lic);
        try
        {
            App.Start("update tbl_settings set firsttime = 0");
        }
        finally
        {
            key.DeleteValue("regkey");
        }
        // A registry licence makes the program standalone, with licence-key entry instead of
        // e-mail activation and lictype "company".
        Assert.True(globals.bStandalone);
        Assert.False(globals.bActivationEmail);
        Assert.Equal("company", PlayerPrefs.GetString("lictype"));
        Assert.Equal((int)globals.programState.register, globals.iProgramState);
        Assert.True(App.Get<register>().goInputLicense.activeSelf);
    }

    [Fact]
    public void SelectSwitchesTabsAndTheExitCounterQuits()
    {
        App.Start();
        var menu = App.Get<MenuHandler>();
        menu.select((int)globals.programState.statistics);
        App.Frames(1);
        Assert.True(menu.lrStatistics.activeSelf);
        Assert.True(menu.tglStatistics.isOn);

        // 590 one-second frames leave the program running, and select starts the count again; 20
        // more frames after the second 590, 610 s in all, end it, so the limit lies between 590
        // and 610 s.
        Assert.True(App.Frames(590, 1));
        menu.select((int)globals.programState.help);
        Assert.True(App.Frames(590, 1));
        Assert.False(App.Frames(20, 1));
    }

    [Fact]
    public void OldUserDbWithoutTimingColumnsIsMigrated()
    {
        // The old table lacks the timing begin, end and day-mask columns, and its groups value is
        // 1 + 8 + 16 + 256 + 1024.
        App.Start("drop table tbl_settings; create table tbl_settings (lic, userkey, timing INTEGER, groups INTEGER, favourites, owntime1, owntime2, owntime3, owntime4, owntime5, owntime6, owntime7, owntime8, owntimes INTEGER, firsttime INTEGER, language INTEGER, random INTEGER, volume INTEGER, pgmstate INTEGER, randompos INTEGER, nextview INTEGER);"
            + "insert into tbl_settings values ('nolic', 'nokey', 45, 1 + 8 + 16 + 256 + 1024, '', '', '', '', '', '', '', '', '', 0, 0, 2, 2, 1000, 0, 0, 0)");
        // Migration keeps bits 1, 8 and 16 and turns 256 and 1024 into 2048 and 4096, giving 6169,
        // which is also written back; begin, end and day mask get 8.00, 17.00 and 31, and timing
        // 45 is kept.
        Assert.Equal(1 + 16 + 8 + 2048 + 4096, globals.iSettingsRandomGroups);
        Assert.Equal("8.00", globals.sSettingsTimingBegin);
        Assert.Equal("17.00", globals.sSettingsTimingEnd);
        Assert.Equal(31, globals.iSettingsDayMask);
        Assert.Equal(1 + 16 + 8 + 2048 + 4096L, App.Sql("select groups from tbl_settings"));
        Assert.Equal(45, globals.iSettingsTiming);
    }
}
