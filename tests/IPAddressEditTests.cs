/*
 * Checks that IsValid accepts only four dot-separated decimal fields from 0 to 255, and rejects
 * wrong field counts, empty fields, signs, empty input and null.
 */
using nsIPAddressEdit;
using Xunit;

public class IPAddressEditTests
{
	[Fact]
	public void OnlyFourDecimalFieldsOf0To255AreAnAddress()
	{
		Assert.True(IPAddressEdit.IsValid("192.168.0.255"));

		Assert.False(IPAddressEdit.IsValid("192.168.0.256"));
		Assert.False(IPAddressEdit.IsValid("192.168.0"));
		Assert.False(IPAddressEdit.IsValid("192.168.0.1.5"));
		Assert.False(IPAddressEdit.IsValid("192..0.1"));
		Assert.False(IPAddressEdit.IsValid("192.168.0.+1"));
		Assert.False(IPAddressEdit.IsValid(""));
		Assert.False(IPAddressEdit.IsValid(null));
	}
}
