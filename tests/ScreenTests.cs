/*
 * Runs several small screens and helpers: the upgrade icon driven by latest/windows.txt on the
 * test server, the quit dialog, the tooltip, and images and text colours that follow toggles. It
 * also covers the favourite icons, the download percentage, the clipboard, and the toast, table
 * layout and feedback examples. App.Printed captures console output, which is how opening a URL
 * and showing the toast are observed.
 */
using System.IO;
using EasyFeedback;
using UI.Tables;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Upgrade check, quit dialog, screen helpers, clipboard, plug-in examples.
public class ScreenTests
{
    [Fact]
    public void NewerVersionShowsTheIconAndTheClickOpensItsAddress()
    {
        // windows.txt holds a version and a download URL separated by a space.
        Directory.CreateDirectory(Path.Combine(App.ServerData, "latest"));
        string line = Path.Combine(App.ServerData, "latest", "windows.txt");
        File.WriteAllText(line, "3.4.2 https://downloads.example/breakpro-3.4.2.msi");
        App.Start();
        var up = App.Get<upgrade>();
        App.Frames(60);
        // Version 3.4.2 matches the program's own version, so the icon stays hidden, yet a click
        // still prints the URL; Until retries while the network check is still under way.
        Assert.True(App.Until(() => App.Printed(up.updateClick).Contains("OpenURL: https://downloads.example/breakpro-3.4.2.msi")));
        Assert.False(up.goUpdateIcon.activeSelf);

        File.WriteAllText(line, "3.5.1 https://downloads.example/breakpro-3.5.1.msi");
        App.Restart();
        up = App.Get<upgrade>();
        App.Frames(60);
        // 3.5.1 is newer, so once the check finishes the icon is shown along with the upgrade
        // label.
        Assert.True(App.Until(() => up.goUpdateIcon.activeSelf));
        Assert.Contains("OpenURL: https://downloads.example/breakpro-3.5.1.msi", App.Printed(up.updateClick));
        Assert.Equal(App.Text("_UPGRADE_AVAILABLE", "en"), up.txtUpgradeLabel.text);
    }

    [Fact]
    public void QuitDialogShowsGoesBackAndCloses()
    {
        App.Start();
        var dlg = App.Get<dialog>();
        Assert.False(dlg.goDialog.activeSelf);
        Assert.Equal(App.Text("_STOP", "en"), App.Get<translator_dialog>().txtForward.text);
        dlg.Show();
        // Status is true exactly while the dialog is shown.
        Assert.True(dlg.Status() && dlg.goDialog.activeSelf);
        dlg.Back();
        Assert.False(dlg.Status() || dlg.goDialog.activeSelf);
        // Back leaves the program running, while Close ends it, so the next frame returns false.
        Assert.True(App.Frames(1));
        dlg.Show();
        dlg.Close();
        Assert.False(App.Frames(1));
    }

    [Fact]
    public void ScreenHelpersFollowTheirControls()
    {
        App.Start();
        var tip = App.Get<Tooltip>();
        Assert.False(tip.gameObject.activeSelf);
        tip.TooltipShow();
        Assert.True(tip.gameObject.activeSelf);

        var hider = App.Get<toggleHider>();
        // The toggles are changed first, and a single frame lets each component apply the new
        // state.
        hider.tgl.isOn = true;
        var changer = App.Get<buttonTextChanger>();
        changer.GetComponent<Toggle>().isOn = true;
        var sub = App.Get<subButtonChanger>();
        App.Frames(1);
        Assert.True(hider.GetComponent<Image>().enabled);
        // A toggle that is on turns the text black; once off, it turns white.
        Assert.Equal((Color)new Color32(0, 0, 0, 255), changer.txt.color);
        Assert.Same(sub.secondImage, sub.myButton.sprite);
        hider.tgl.isOn = false;
        changer.GetComponent<Toggle>().isOn = false;
        sub.toggle.isOn = true;
        App.Frames(1);
        Assert.False(hider.GetComponent<Image>().enabled);
        Assert.Equal((Color)new Color32(255, 255, 255, 255), changer.txt.color);
        Assert.Same(sub.firstImage, sub.myButton.sprite);

        App.Get<tglActivate>().SetSelected();
        Assert.True(App.Get<tglActivate>().tglToggle.isOn);
        App.Get<btnSync>().setOn();
        Assert.True(App.Get<btnSync>().GetComponent<Toggle>().isOn);
        // safescaler leaves the panel's upper anchors at 1, 1.
        Assert.Equal(1f, App.Get<safescaler>().panel.anchorMax.x);
        Assert.Equal(1f, App.Get<safescaler>().panel.anchorMax.y);

        var icons = App.Get<exiconhandler>();
        // Video 101 is not a favourite, so only the add button is shown.
        globals.iSelectedVideo = 101;
        App.Frames(1);
        Assert.True(icons.btnAddFav.gameObject.activeSelf && !icons.btnRmFav.gameObject.activeSelf);
        // Both the entry and the count are set, so 101 is counted as a favourite and only the
        // remove button is shown.
        globals.iFavourites[0] = 101;
        globals.iFavCount = 1;
        App.Frames(1);
        Assert.True(!icons.btnAddFav.gameObject.activeSelf && icons.btnRmFav.gameObject.activeSelf);
        // With the play button inactive, both favourite buttons are hidden.
        icons.btnPlay.gameObject.SetActive(false);
        App.Frames(1);
        Assert.False(icons.btnAddFav.gameObject.activeSelf || icons.btnRmFav.gameObject.activeSelf);

        // The percentage text is built from iDownloadProgress: 42 becomes "42%".
        globals.iDownloadProgress = 42;
        App.Frames(1);
        Assert.Equal("42%", App.Get<DownloadProgress>().txtPercentage.text);
    }

    [Fact]
    public void ClipboardKeepsWhatIsSet()
    {
        ClipboardHelper.clipBoard = "TESTCOMPANY000000001";
        Assert.Equal("TESTCOMPANY000000001", ClipboardHelper.clipBoard);
    }

    [Fact]
    public void PluginExamplesAndFeedbackTexts()
    {
        // Language 1 gives the Finnish texts, and the language is also handed to both feedback
        // dropdowns.
        App.Start("update tbl_settings set language = 1");
        Assert.Contains("This is a Toast", App.Printed(App.Get<ToastExample>().Toast));
        var tables = App.Get<TableLayoutExampleController>();
        TableLayout first = tables.Examples[0], second = tables.Examples[1];
        first.gameObject.SetActive(false);
        // ShowExample activates the given layout and deactivates the others.
        tables.ShowExample(first);
        Assert.True(first.gameObject.activeSelf && !second.gameObject.activeSelf);

        var feedback = App.Get<translator_feedback>();
        Assert.Equal(App.Text("_FEEDBACK", "fi"), feedback.txtFeedback.text);
        Assert.Equal(App.Text("_CANCEL2", "fi"), feedback.txtCancel.text);
        Assert.Equal(1, feedback.PrioDropdown.language);
        Assert.Equal(1, feedback.CatDropdown.language);
    }
}
