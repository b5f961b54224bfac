using System.Globalization;
using UnityEngine;
using Xunit;
using static Host;

public class CodeScreenTests
{
    [Fact]
    public void OpensInTheDeviceLanguageAndShowsTheStartPanelForAStoredCode()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        PlayerPrefs.DeleteAll();
        Open("VrCode");
        var code = Scenes.Get<VRCode>("Canvas");
        Assert.Equal("Gib den Code deiner VR-Karte ein", code.txtCode.text);
        Assert.Equal("Aktivieren", code.txtActive.text);
        Assert.True(code.pnlCode.activeSelf);
        Assert.False(code.pnlStart.activeSelf);

        PlayerPrefs.SetString("vrcode", "vco123");
        Open("VrCode");
        code = Scenes.Get<VRCode>("Canvas");
        Assert.False(code.pnlCode.activeSelf);
        Assert.True(code.pnlStart.activeSelf);
        Assert.Equal("vco123", code.inputField.text);
    }
}
