/*
 * Checks the terms, licence and purchase flows of the running app against a test server that
 * refuses licence refreshes and payments. Terms text is compared with the files under
 * Resources/terms for each language index set in globals. Accepting the terms moves the app to the
 * register state with the server's refusal message. The other tests check that departments fetched
 * for a company licence reach PlayerPrefs and globals, and that an unpaid purchase clears the
 * licence code and shows the buy button.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Terms of use, background licence work, purchase.
public class TermsTests
{
    /// <summary>
    /// Reads the expected text for a name such as terms1_fi from
    /// Application.dataPath/Resources/terms.
    /// </summary>
    static string Terms(string name)
    {
        return File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "terms", name + ".txt"));
    }

    [Fact]
    public void TermsFollowTheLanguageAndAcceptingAsksForARefreshThatIsRefused()
    {
        // Language 1 gives the fi texts. The test then sets 3 and 4 directly and expects se and en
        // after one frame each, checking both the plain and P fields.
        App.Start("update tbl_settings set language = 1");
        App.Get<MenuHandler>().select((int)globals.programState.terms);
        App.Frames(1);
        var text = App.Get<translatorTerms>();
        Assert.Equal(Terms("terms1_fi"), text.txtTerms1.text);
        Assert.Equal(Terms("terms2_fi"), text.txtTerms2P.text);
        Assert.Equal(App.Text("_TERMS_OF_USE", "fi"), text.txtTopic.text);
        globals.iSettingsLanguage = 3;
        App.Frames(1);
        Assert.Equal(Terms("terms1_se"), text.txtTerms1P.text);
        globals.iSettingsLanguage = 4;
        App.Frames(1);
        Assert.Equal(Terms("terms2_en"), text.txtTerms2.text);

        // Accepting stores EulaRev 1. The refused refresh then moves the app to register and shows
        // the raw status text.
        App.Get<terms>().AcceptTerms();
        Assert.Equal(1, PlayerPrefs.GetInt("EulaRev"));
        Assert.True(App.Until(() => globals.iProgramState == (int)globals.programState.register));
        Assert.Equal("status:licence not found", App.Get<terms>().txtLicEndMessage.text);

        // The assertion expects App.Frames to report false after the order click.
        App.Get<terms>().OrderClick();
        Assert.False(App.Frames(1));
    }

    [Fact]
    public void DepartmentsAreFetchedAndARefusedRefreshClearsReporting()
    {
        Directory.CreateDirectory(Path.Combine(App.ServerData, "departments"));
        // The test server answers the department request for this licence with this file's
        // content.
        File.WriteAllText(Path.Combine(App.ServerData, "departments", "TESTCOMPANY000000006"), "Sales/Support");
        App.Start("update tbl_settings set firsttime = 0, lic = 'TESTCOMPANY00000000620991231ZZ'");
        PlayerPrefs.SetString("Reporting", App.Server);
        Assert.True(App.Until(() => PlayerPrefs.GetString("Departments") == "Sales/Support"));
        Assert.Equal("Sales/Support", globals.sDepartments);
        App.Frames(200);
        // The 'x' default tells a missing key apart from the empty value the refused refresh
        // leaves.
        Assert.True(App.Until(() => PlayerPrefs.GetString("Reporting", "x") == ""));
    }

    [Fact]
    public void PurchaseIsAnsweredUnpaidWithTheFailureMessageAndTheBuyButton()
    {
        // Language 2 is expected to give the en texts checked below.
        App.Start("update tbl_settings set firsttime = 0, language = 2");
        var t = App.Get<terms>();
        var menu = App.Get<MenuHandler>();
        menu.select((int)globals.programState.buy);
        App.Frames(2);
        Assert.True(menu.lrBuy.activeSelf);
        Assert.False(App.Get<buy>().goBtnBuy.activeSelf);
        Assert.Equal(App.Text("_ORDER_THE_PROGRAM_STANDALONE", "en"), App.Get<translator_buy>().txtBuyTermsP.text);
        t.goButtonBuy.SetActive(false);

        // While bBuyDelay is set the subscribe button reads _WAIT. The unpaid answer to trx-1
        // clears the flag and the licence code and shows the buy button again.
        globals.bBuyDelay = true;
        App.Frames(1);
        Assert.Equal(App.Text("_WAIT", "en"), App.Get<translator_buy>().txtButtonSubscribeP.text);
        t.PurchaseSucceed("trx-1");
        Assert.True(App.Until(() => !globals.bBuyDelay));
        Assert.EndsWith("(status:payment not received)", t.txtLicEndMessage.text);
        Assert.True(t.goButtonBuy.activeSelf);
        Assert.Equal("", globals.sSettingsLicCode);
        App.Frames(1);
        Assert.Equal(App.Text("_SUBSCRIBE", "en"), App.Get<translator_buy>().txtButtonSubscribeP.text);

        globals.bBuyDelay = true;
        // PurchaseFailed clears the flag at once, with no frame in between.
        t.PurchaseFailed();
        Assert.False(globals.bBuyDelay);
    }
}
