/*
 * Drives the register screen through e-mail activation, PIN entry and licence-key entry against
 * the local test server that App starts, and checks LicenceValidate on malformed codes. Each fact
 * calls App.Start first, so it runs on a new data folder with globals re-initialised and
 * STUB_SERVER set to App.Server. Server replies arrive over the network, so they are awaited with
 * App.Until, which runs frames for up to 10 s.
 */
using System;
using UnityEngine;
using Xunit;

// Activation by e-mail and PIN, and by licence key.
public class ActivationTests
{
    [Fact]
    public void EmailAndPinAreRefusedByTheLicenceServer()
    {
        App.Start();
        // Language 2 is English, as the expected texts are read from the "en" file; one frame lets
        // the screen move on from the language choice.
        App.Get<settings>().SelectLanguage(2);
        App.Frames(1);
        var reg = App.Get<register>();
        // EmailCheck refuses the first address and accepts the second, which is seen through the
        // confirm button and tglEmailOk.
        reg.inputEmail.text = "worker@example";
        reg.EmailCheck();
        Assert.False(reg.goButtonEmailConfirm.activeSelf);
        reg.inputEmail.text = "worker@example.com";
        reg.EmailCheck();
        Assert.True(reg.tglEmailOk.isOn);
        Assert.True(reg.goButtonEmailConfirm.activeSelf);

        reg.ConfirmEmail();
        // The PIN field is expected to open even though the server says the address is not linked.
        Assert.True(App.Until(() => reg.txtInstructions.text == App.Text("_THE_EMAIL_ADDRESS_HAS_NOT_BEEN_LINKED_TO_THE_LICENCE", "en")));
        Assert.True(reg.goInputPin.activeSelf);

        // CheckPinLen sends nothing for five digits, so the prompt stays; with six it sends the
        // PIN, the server refuses it and no licence code is stored.
        reg.inputPin.text = "12345";
        reg.CheckPinLen();
        Assert.Equal(App.Text("_ENTER_THE_PERSONAL_ACTIVATION_CODE_SENT_TO_YOU_VIA_EMAIL", "en"), reg.txtInstructions.text);
        reg.inputPin.text = "123456";
        reg.CheckPinLen();
        Assert.True(App.Until(() => reg.txtInstructions.text == App.Text("_INCORRECT_ACTIVATION_CODE", "en")));
        Assert.Equal("", globals.sSettingsLicCode);

        // Back resets the program state to 0, empties the PIN field and shows the e-mail field
        // again.
        reg.Back();
        App.Frames(1);
        Assert.Equal(0, globals.iProgramState);
        Assert.Equal("", reg.inputPin.text);
        Assert.True(reg.goInputEmail.activeSelf);

        App.Get<settings>().SelectLanguage(2);
        App.Frames(1);
        reg.inputEmail.text = "other@example.com";
        reg.ConfirmEmail();
        Assert.True(App.Until(() => reg.txtInstructions.text == App.Text("_THE_EMAIL_ADDRESS_HAS_NOT_BEEN_LINKED_TO_THE_LICENCE", "en")));
    }

    [Fact]
    public void UnreachableServerShowsTheConnectionMessage()
    {
        App.Start();
        // Replaces the address App.Restart set, so the request made by ConfirmEmail goes to port 1
        // on loopback and cannot connect.
        Environment.SetEnvironmentVariable("STUB_SERVER", "http://127.0.0.1:1");
        var reg = App.Get<register>();
        reg.inputEmail.text = "worker@example.com";
        reg.ConfirmEmail();
        Assert.True(App.Until(() => reg.txtInstructions.text == App.Text("_FAILED_TO_CONNECT_TO_SERVER_CHECK_YOUR_NETWORK_CONNECTION_AND_TRY_AGAIN_LATER", "en")));
    }

    [Fact]
    public void CodeThatIsNotALicenceIsRefusedAndNothingIsSaved()
    {
        App.Start();
        App.Get<settings>().SelectLanguage(2);
        App.Frames(1);
        var reg = App.Get<register>();
        // Switches the register screen to licence-key entry before the key field is filled.
        reg.StateChange(2);
        reg.inputLicCode.text = StartTests.Lic;
        reg.ConfirmLicense();
        App.Frames(2);
        Assert.Equal(App.Text("_INVALID_LICENCEKEY", "en"), reg.txtInstructions.text);
        Assert.Equal("", globals.sSettingsLicCode);
        Assert.Equal((int)globals.programState.register, globals.iProgramState);
        // The lic column of user.db keeps 'nolic', so nothing was saved.
        Assert.Equal("nolic", App.Sql("select lic from tbl_settings"));
    }

    [Theory]
    [InlineData("")]
    [InlineData("TESTCOMPANY00000000120991231")]
    [InlineData("TESTCOMPANY00000000120991331AB")]
    [InlineData("TESTCOMPANY000000001XXXXXXXXAB")]
    [InlineData(StartTests.Lic)]
    [InlineData("TESTCOMPANY00000000120991231FF")]
    public void LicenceValidateRefusesMalformedCodes(string code)
    {
        // Every case must come back as default(DateTime), which is what LicenceValidate returns
        // for a refused code.
        Assert.Equal(default(DateTime), globals.LicenceValidate(code));
    }
}
