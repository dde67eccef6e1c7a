/*
 * Drives the running app through its statistics screen and checks the numbers and bars it shows
 * for three sources: the local view table, a company database served by the test server, and
 * department data uploaded to a reporting server. Each test seeds its data first, through SQL in
 * App.Start, a SQLite file or HTTP calls. It then opens the screen with OpenStatistics and reads
 * results back from named UI objects through Shown, so the tests depend on those GameObject names.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Personal and company statistics.
public class StatisticsTests
{
    /// <summary>
    /// GameObject.Find only finds active objects, so a hidden or missing name throws here and fails
    /// the test.
    /// </summary>
    static string Shown(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    // After the refresh of a stored company licence has been refused.
    static statistics OpenStatistics()
    {
        // Waits until the licence code is empty or the program state equals 1 before switching
        // screens; the assert fails if App.Until gives up.
        Assert.True(App.Until(() => "" == globals.sSettingsLicCode || globals.iProgramState == 1));
        App.Get<MenuHandler>().select((int)globals.programState.statistics);
        // Advances two frames so the statistics screen is active before Get and Shown read from
        // it.
        App.Frames(2);
        return App.Get<statistics>();
    }

    [Fact]
    public void PersonalReportShowsBarsPerDayOrWeekDaysTotalAndAverage()
    {
        // The assertions treat Noon(n) as noon n days back. Day 0 holds two status-1 views and one
        // status-2 view, day 1 holds one status-1 view, and day 20 lies outside the default range.
        // The expected figures are 2 days and 3 counted views, so status 2 is left out, an average
        // of 3/2 = 1.5, and a peak of 2. That puts today's bar at 2/2 = 1 and yesterday's at 1/2 =
        // 0.5.
        App.Start("update tbl_settings set firsttime = 0; insert into tbl_views values (" + App.Noon(0) + ", 101, 1), (" + App.Noon(0) + ", 102, 1), (" + App.Noon(0) + ", 103, 2), (" + App.Noon(1) + ", 201, 1), (" + App.Noon(20) + ", 201, 1)");
        var stats = OpenStatistics();
        Assert.Equal("2", Shown("txtStatDays"));
        Assert.Equal("3", Shown("txtStatTotal"));
        Assert.Equal((1.5f).ToString("F1"), Shown("txtStatAvg"));
        Assert.Equal((2f).ToString("F1"), Shown("labStat1"));
        Assert.Equal(1f, GameObject.Find("Bar (6)").transform.localScale.y);
        Assert.Equal(0.5f, GameObject.Find("Bar (5)").transform.localScale.y);
        Assert.Equal(0f, GameObject.Find("Bar (0)").transform.localScale.y);
        Assert.Null(GameObject.Find("Bar (7)"));
        Assert.Equal(DateTime.Today.Day + "\n" + DateTime.Today.Month, Shown("BarLabel (6)"));

        // With a scale of 100 the day-20 view counts, giving 3 days. No Bar (15) exists, and
        // BarLabel (1) shows the date 92 days back (-99 + 7).
        stats.SetScale(100);
        Assert.Equal("3", Shown("txtStatDays"));
        Assert.Equal(DateTime.Today.AddDays(-99 + 7).Day + "\n" + DateTime.Today.AddDays(-99 + 7).Month, Shown("BarLabel (1)"));
        Assert.Null(GameObject.Find("Bar (15)"));
    }

    [Fact]
    public void CompanyReportCountsTheDownloadedCompanyDatabaseWithItsUsers()
    {
        // The file name matches the licence code set below up to its last characters.
        Directory.CreateDirectory(Path.Combine(App.ServerData, "static"));
        using (var c = new SqliteConnection("Data Source=" + Path.Combine(App.ServerData, "static", "TESTCOMPANY000000011.db")))
        {
            c.Open();
            var cmd = c.CreateCommand();
            // Four rows from three user keys. The status-3 row for 'c' is not counted, so the
            // expected report is 2 users, 3 views and 2 days.
            cmd.CommandText = "create table tbl_views (timestamp INTEGER, video INTEGER, status INTEGER, userkey); insert into tbl_views values ("
                + App.Noon(0) + ", 101, 1, 'a'), (" + App.Noon(1) + ", 101, 1, 'a'), (" + App.Noon(1) + ", 102, 1, 'b'), (" + App.Noon(1) + ", 102, 3, 'c')";
            cmd.ExecuteNonQuery();
        }
        App.Start("update tbl_settings set firsttime = 0, lic = 'TESTCOMPANY00000001120991231ZZ'");
        PlayerPrefs.SetString("lictype", "company");
        // Restart makes the app start again with the new licence and licence type.
        App.Restart();
        var stats = OpenStatistics();
        stats.SelectCompanyUsage();
        // Right after selection the user count is still '-'. The 25 frames let the report fill in
        // and company.db appear under persistentDataPath.
        Assert.Equal("-", stats.txtUsers.text);
        App.Frames(25);
        Assert.Equal("2", stats.txtUsers.text);
        Assert.Equal("3", Shown("txtStatTotal"));
        Assert.Equal("2", Shown("txtStatDays"));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "company.db")));

        // The personal report reads the local table, which this test leaves empty, so the total
        // drops to 0.
        stats.GetPersonalReport();
        Assert.Equal("0", Shown("txtStatTotal"));
    }

    [Fact]
    public void DepartmentReportsComeFromTheReportingServer()
    {
        // Registers two users of one company in two departments and uploads two views for the
        // first user as URL-encoded form data.
        App.Http("/get_ref/TESTCOMPANY000000012/key/user12a/Sales");
        App.Http("/upload/user12a", "data=" + Uri.EscapeDataString("[\n{\"ts\":" + App.Noon(0) + ",\"v\":101,\"s\":1},\n{\"ts\":" + App.Noon(2) + ",\"v\":102,\"s\":1}\n]"));
        App.Http("/get_ref/TESTCOMPANY000000012/key/user12b/Support");
        App.Start("update tbl_settings set firsttime = 0, lic = 'TESTCOMPANY00000001220991231ZZ'");
        PlayerPrefs.SetString("lictype", "company");
        PlayerPrefs.SetInt("mode_hr", 2);
        PlayerPrefs.SetString("Departments", "Sales/Support");
        PlayerPrefs.SetString("Reporting", "http://reporting.example");
        App.Restart();
        var stats = OpenStatistics();
        Assert.True(stats.goModeDepartment.activeSelf);
        stats.SelectDepartment();
        Assert.True(stats.goDepartment.activeSelf);
        // Ticks the first department toggle found. The expected 1 user and 2 views on days 0 and 2
        // match user12a's upload alone, so today's bar is full and yesterday's is empty.
        stats.ParentL.Find("Department(Clone)").GetComponent<Toggle>().isOn = true;
        stats.Click();
        Assert.True(App.Until(() => Shown("labStat1") == (1f).ToString("F1")));
        Assert.Equal("1", stats.txtUsers.text);
        Assert.Equal("2", Shown("txtStatTotal"));
        Assert.Equal("2", Shown("txtStatDays"));
        Assert.Equal(1f, GameObject.Find("Bar (6)").transform.localScale.y);
        Assert.Equal(0f, GameObject.Find("Bar (5)").transform.localScale.y);

        // A January 2020 range holds none of the uploaded views, so total and users fall to 0 and
        // no bars are drawn.
        stats.txtBegin.text = "1.1.2020";
        stats.txtEnd.text = "31.1.2020";
        stats.Search();
        Assert.True(App.Until(() => Shown("txtStatTotal") == "0"));
        App.Frames(5);
        Assert.Null(GameObject.Find("Bar (0)"));
        Assert.Equal("0", stats.txtUsers.text);

        // With the reporting address cleared, the search is expected to leave '???' in the days
        // field.
        PlayerPrefs.SetString("Reporting", "");
        stats.Search();
        Assert.True(App.Until(() => Shown("txtStatDays") == "???"));
    }
}
