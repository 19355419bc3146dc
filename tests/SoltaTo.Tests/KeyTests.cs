/*
 * Checks the product code derived from a product name and version, and the round trip of a serial
 * key issued by clsService.Get_Serialkey and checked by Client.ValidateKey.
 */
using System;
using SoltaTo;
using Xunit;

public class KeyTests
{
    // Made-up hardware ids, of no real machine.
    const string Hid = "1A2B-3C4D-5E6F-7A8B";
    const string OtherHid = "9F8E-7D6C-5B4A-3F2E";

    /// <summary>
    /// The padded name must give the code of the unpadded name's hash, so this also checks that
    /// surrounding spaces are ignored.
    /// </summary>
    [Fact]
    public void ProductCodeTakesTheMd5CharactersAtTheStepPositions()
    {
        // MD5("SoltaTo v1.0") = A7B42486AF45E5D2B84E97BD26B314D1; characters 2,3,5,7,11,13,17,19,23,29.
        Assert.Equal("7B284EB4B1", new Client().Get_Productcode(" SoltaTo ", "1.0"));
    }

    [Fact]
    public void IssuedKeyValidatesOnlyForItsHardwareIdAndProduct()
    {
        Client client = new Client();
        string prdcode = client.Get_Productcode("SoltaTo", "1.0");
        // Issued with Validupto 30 days out, a 10-day lease and 7 days' grace; the expected
        // validUpto is today plus the lease.
        string key = new clsService().Get_Serialkey(Hid, DateTime.Today.AddDays(30), 10, 7, prdcode).Serialkey;

        Serialinfo info = client.ValidateKey(Hid, key, prdcode);
        Assert.True(info.isValid);
        Assert.Equal(DateTime.Today.AddDays(10), info.validUpto);
        Assert.Equal(7, info.Gracetime);

        // A different hardware id, a different product code, or a key cut to 20 characters must
        // each fail validation.
        Assert.False(client.ValidateKey(OtherHid, key, prdcode).isValid);
        Assert.False(client.ValidateKey(Hid, key, client.Get_Productcode("OtherProduct", "1.0")).isValid);
        Assert.False(client.ValidateKey(Hid, key.Substring(0, 20), prdcode).isValid);
    }

    [Fact]
    public void LeaseIsCutToValiduptoAndNoKeyIsIssuedPastIt()
    {
        clsService service = new clsService();
        // A 92-day lease with Validupto five days out is cut to 5 days, ending on Validupto.
        SerialInfo cut = service.Get_Serialkey(Hid, DateTime.Today.AddDays(5), 92, 10, "7B284EB4B1");
        Assert.Equal(5, cut.Leasetime);
        Assert.Equal(DateTime.Today.AddDays(5), cut.Validupto);

        // With Validupto already past, no key is issued and Serialkey stays null.
        Assert.Null(service.Get_Serialkey(Hid, DateTime.Today.AddDays(-1), 92, 10, "7B284EB4B1").Serialkey);
    }
}
