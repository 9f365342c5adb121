using FrameWork.Versions.Base.CLR;
using Xunit;

public class ProductPathsTests
{
    [Fact]
    public void CategoryFolderComesFromItsDescAttrElseItsName()
    {
        Assert.Equal("Virtual Set Editor", ProductPaths.GetApplicationName(ProductCategory.Creative));
        Assert.EndsWith("ZennoNia\\Virtual Set Editor\\Configuration", ProductPaths.GetConfigurationPath(ProductCategory.Creative, true));
        Assert.Equal("PC_LS", ProductPaths.GetApplicationName(ProductCategory.PC_LS));
    }

    [Fact]
    public void SerialAloneNeverRegisters()
    {
        var registration = Registration.InitRegistrationObject(ProductCategory.TVS);
        Assert.True(registration.SetSerialNumber("AVTS-NC1IO-1"));
        registration.SetRegistrationTimeout(0);
        Assert.False(registration.IsRegistered());
        Assert.False(registration.IsAvTestMode());
    }
}
