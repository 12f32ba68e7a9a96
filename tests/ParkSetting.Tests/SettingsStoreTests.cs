/*
 * Checks that a string written under a section and key is read back unchanged.
 */
using Framework.Utils;
using Xunit;

namespace ParkSetting.Tests
{
    public class SettingsStoreTests
    {
        [Fact]
        public void WrittenSettingIsReadBack()
        {
            IsolatedStorageHelper.WriteString("Test", "Key1", "v1");
            Assert.Equal("v1", IsolatedStorageHelper.ReadString("Test", "Key1", ""));
        }
    }
}
