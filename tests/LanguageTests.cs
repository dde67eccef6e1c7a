/*
 * Checks that translator components take their texts from the file of the selected language and
 * set them once per change, not every frame. It also checks that a language change deletes
 * downloaded videos, that the last choice is read back after a restart, and that the help screen
 * shows language-specific images and stops a prepared video.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Language and help.
public class LanguageTests
{
    [Fact]
    public void TextsFollowTheLanguageAndAChangeRemovesDownloadedVideos()
    {
        App.Start();
        App.Get<settings>().SelectLanguage(1);
        App.Frames(2);
        Assert.Equal(App.Text("_SETTINGS", "fi"), App.Get<translatorMenu>().txtSettings.text);
        // Set once a language, not again every frame.
        var texts = new[] { App.Get<translatorMenu>().txtSettings, App.Get<translatorTiming>().txtSkip, App.Get<translator_programs>().tabGroups, App.Get<translator_departments>().txtSelectDepartment, App.Get<translator_statistics>().txtSearchButton };
        // The texts are blanked and a frame is run; anything rewriting them every frame would make
        // them non-empty again.
        foreach (var text in texts)
            text.text = "";
        App.Frames(1);
        Assert.All(texts, text => Assert.Equal("", text.text));

        // A file named like a downloaded video is placed in sDataPath; the language changes below
        // must delete it.
        string video = Path.Combine(globals.sDataPath, "101.mp4");
        File.WriteAllText(video, "video");
        App.Get<MenuHandler>().select(2);
        App.Frames(2);
        string[] codes = { "fi", "en", "sv", "ru" };
        // Counting down from 4 ends on Finnish, which Restart must then read back as 1; for
        // example language 3 maps to codes[2], "sv".
        for (int language = 4; language >= 1; language--)
        {
            App.Get<settings>().SelectLanguage2(language);
            App.Frames(2);
            string code = codes[language - 1];
            Assert.Equal(App.Text("_SETTINGS", code), App.Get<translatorMenu>().txtSettings.text);
            Assert.Equal(App.Text("_30_MIN", code), App.Get<translator_settings>().txtTiming30.text);
            Assert.Equal(App.Text("_ACTIVATION", code), App.Get<translator_register>().txtTopic.text);
            Assert.Equal(App.Text("_HELP_1", code), App.Get<translator_help>().txtHelp1.text);
            Assert.True(App.Get<settings>().tglLanguageFi.isOn == (language == 1));
        }
        Assert.False(File.Exists(video));
        // Guards against the fi and sv files having the same text, in which case the loop could
        // pass without any change of language.
        Assert.NotEqual(App.Text("_SETTINGS", "fi"), App.Text("_SETTINGS", "sv"));

        App.Restart();
        Assert.Equal(1, globals.iSettingsLanguage);
    }

    [Fact]
    public void HelpShowsItsImagesTextsAndVersionAndStopsThePlayer()
    {
        App.Start("update tbl_settings set language = 3");
        // The flag is set before help opens, because opening help must clear it.
        globals.bVideoPrepared = true;
        App.Get<MenuHandler>().select((int)globals.programState.help);
        App.Frames(1);
        var help = App.Get<translator_help>();
        Assert.True(App.Get<MenuHandler>().lrHelp.activeSelf);
        Assert.False(globals.bVideoPrepared);
        Assert.Equal("help1_sv", help.imgHelp1.sprite.name);
        Assert.Equal("help7_sv", help.imgHelp7.sprite.name);
        Assert.Equal(App.Text("_HELP_VIDEO", "sv"), help.txtVideoTitle.text);
        Assert.StartsWith("Version: 3.4.2", help.txtCopyright.text);
    }
}
