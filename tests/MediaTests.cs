/*
 * Covers video download by the downloader, using files that ServerFile places in the folder the
 * test server serves. It also covers deleting old videos when the stored media version is older,
 * fetching the end logo named after the licence, loading subtitle rows from tbl_srt for one video
 * and language, and choosing the exercise guide image from the selected video.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Media, subtitles, exercise guide image.
public class MediaTests
{
    /// <summary>
    /// Writes the file into App.ServerData, from which the test server serves it, and returns the
    /// content so it can be compared with the downloaded copy.
    /// </summary>
    static string ServerFile(string folder, string name, string content)
    {
        Directory.CreateDirectory(Path.Combine(App.ServerData, folder));
        File.WriteAllText(Path.Combine(App.ServerData, folder, name), content);
        return content;
    }

    [Fact]
    public void VideoForQualityLanguageAndMusicIsFetchedOnce()
    {
        // The server file name must match the one the downloader builds from language 3, quality 3
        // with qualityh264 0 and music 0.
        string video = ServerFile("data/3.5.1", "101_low_sv_nm.mp4", "a video for low quality, Swedish, no music");
        App.Start("update tbl_settings set firsttime = 0, language = 3");
        PlayerPrefs.SetInt("qualityh264", 0);
        PlayerPrefs.SetInt("quality", 3);
        PlayerPrefs.SetInt("music", 0);
        // Restart, so that the prefs set after App.Start are read at start-up.
        App.Restart();
        var down = App.Get<downloader>();
        // Before the file is on disk, both calls return 1 and the download starts; once it has
        // finished, both return 2 and nothing is fetched again.
        Assert.Equal(1, down.doDownloadCheck("101"));
        Assert.Equal(1, down.doDownload("101"));
        Assert.True(globals.bDownloading);
        Assert.True(App.Until(() => globals.iDownloadStatus == 1));
        Assert.Equal(video, File.ReadAllText(Path.Combine(globals.sDataPath, "101.mp4")));
        Assert.False(globals.bDownloading);
        Assert.Equal("100%", App.Get<DownloadProgress>().txtPercentage.text);
        Assert.Equal(2, down.doDownload("101"));
        Assert.Equal(2, down.doDownloadCheck("101"));

        // The server has no file for 102, so the download still starts but ends with
        // iDownloadStatus 2 and leaves no 102.mp4 behind.
        Assert.Equal(1, down.doDownload("102"));
        Assert.True(App.Until(() => globals.iDownloadStatus == 2));
        Assert.False(File.Exists(Path.Combine(globals.sDataPath, "102.mp4")));
    }

    [Fact]
    public void NewMediaVersionRemovesOldVideosAndTheEndLogoIsFetched()
    {
        string logo = ServerFile("logo", "TESTCOMPANY000000014", "the company's end logo");
        // The logo's server name matches the start of the stored licence code.
        App.Start("update tbl_settings set firsttime = 0, lic = 'TESTCOMPANY00000001420991231ZZ'");
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "101.mp4"), "old");
        // A stored media version lower than "030501" makes the next start delete 101.mp4 and store
        // the new version.
        PlayerPrefs.SetString("media_version", "030400");
        App.Restart();
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "101.mp4")));
        Assert.Equal("030501", PlayerPrefs.GetString("media_version"));
        string end = Path.Combine(globals.sDataPath, globals.imgEnd);
        Assert.True(App.Until(() => File.Exists(end)));
        Assert.Equal(logo, File.ReadAllText(end));
    }

    [Fact]
    public void SubtitlesAreLoadedForTheSelectedVideoAndLanguage()
    {
        // Of the four rows, only two belong to video 101 in language 1, so iSubtitleRows is 2;
        // they are read in begin order, with the second starting at 1500 and ending at 3000.
        App.Start("update tbl_settings set firsttime = 0, language = 1; insert into tbl_srt values (101, 1, 0, 1500, 'Nosta'), (101, 2, 0, 1500, 'Lift'), (102, 1, 0, 900, 'Laske'), (101, 1, 1500, 3000, 'Laske')");
        globals.iSelectedVideo = 101;
        App.Get<dbSrt>().LoadSrt();
        Assert.Equal(2, globals.iSubtitleRows);
        Assert.Equal("Nosta", globals.srt_subtitles[0]);
        Assert.Equal("Laske", globals.srt_subtitles[1]);
        Assert.Equal(1500, globals.srt_begin[1]);
        Assert.Equal(3000, globals.srt_end[1]);
    }

    [Fact]
    public void GuideImageFollowsTheSelectedVideo()
    {
        App.Start();
        var guide = App.Get<exinstructions>();
        // Each change of iSelectedVideo gets one frame so that exinstructions can swap the sprite.
        globals.iSelectedVideo = 701;
        App.Frames(1);
        Assert.Same(guide.exGuideImage_Stand_Stick, guide.imgTarget.sprite);
        globals.iSelectedVideo = 1501;
        App.Frames(1);
        Assert.Same(guide.exGuideImage_Sit, guide.imgTarget.sprite);
    }
}
