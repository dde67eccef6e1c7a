/*
 * Checks that a department picked from the list in the Departments pref is stored and leads on to
 * settings. It also checks that views in user.db reach the reporting server only once a Reporting
 * address is set, after which the server's report endpoints count them by department.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Department choice and usage reporting.
public class ReportingTests
{
    [Fact]
    public void DepartmentChoiceIsStoredAndSettingsOpen()
    {
        App.Start("update tbl_settings set firsttime = 0");
        // A slash-separated list; its first item, "Sales", becomes the first toggle in the list.
        PlayerPrefs.SetString("Departments", "Sales/Support");
        App.Restart();
        var menu = App.Get<MenuHandler>();
        menu.select((int)globals.programState.department);
        App.Frames(2);
        var depts = App.Get<departments>();
        Assert.True(depts.isActiveAndEnabled);
        Assert.False(depts.btnConfirm.interactable);
        var item = depts.Parent.Find("Department(Clone)");
        Assert.Equal("Sales", item.Find("Label").GetComponent<Text>().text);

        // With no toggle on, Click leaves the program on the department screen.
        depts.Click();
        Assert.Equal((int)globals.programState.department, globals.iProgramState);
        item.GetComponent<Toggle>().isOn = true;
        depts.Click();
        App.Frames(1);
        Assert.Equal("Sales", PlayerPrefs.GetString("Department"));
        // DepartmentsPrev keeps the list that the choice was made from.
        Assert.Equal("Sales/Support", PlayerPrefs.GetString("DepartmentsPrev"));
        Assert.Equal("Sales", globals.sDepartment);
        Assert.True(menu.lrSettings.activeSelf);
        Assert.False(menu.lrDepartment.activeSelf);
    }

    [Fact]
    public void ViewsReachTheReportingServerAndItsReportsCountThem()
    {
        // Three views starting 60 s in the past: videos 101 and 102 with 1 in the last column and
        // 103 with 2.
        long now = globals.GetEpoch() - 60;
        App.Start("update tbl_settings set firsttime = 0, lic = 'TESTCOMPANY00000001320991231ZZ'; insert into tbl_views values (" + now + ", 101, 1), (" + (now + 1) + ", 102, 1), (" + (now + 2) + ", 103, 2)");
        PlayerPrefs.SetString("lictype", "company");
        PlayerPrefs.SetString("Department", "Sales");
        App.Restart();
        // With a company licence, user2.db is created at start-up.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "user2.db")));
        string database = Path.Combine(App.ServerData, "static", "TESTCOMPANY000000013.db");
        // No reporting server set: nothing is uploaded.
        App.Frames(60);
        Thread.Sleep(2000);
        Assert.False(File.Exists(database));

        PlayerPrefs.SetString("Reporting", App.Server);
        App.Restart();
        Assert.True(App.Until(() => File.Exists(database) && PlayerPrefs.GetInt("ReportUpload") != 0, 0.05f));
        // The Sales count must settle on this exact reply; Support had no views, so all its counts
        // are zero.
        Assert.True(App.Until(() => App.Http("/report/usercount/TESTCOMPANY000000013/0/" + (now + 10) + "/Sales") == "OK:1:2:1", 0.05f));
        // The reply carries now + 1, one of the uploaded view times.
        Assert.Equal("OK " + (now + 1), App.Http("/get_ref/TESTCOMPANY000000013/key/" + globals.sSettingsUserCode + "/Sales"));
        Assert.Equal("OK:0:0:0", App.Http("/report/usercount/TESTCOMPANY000000013/0/" + (now + 10) + "/Support"));
    }
}
