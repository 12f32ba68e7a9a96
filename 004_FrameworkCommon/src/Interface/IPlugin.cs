/*
 * Contract for a loadable module: it returns its WPF Control, with ModuleKey defaulting to
 * UnSetting, and supports init and cleanup.
 */
using System.Windows.Controls;
using Framework.Common.Enums;

namespace Framework.Common.Interface
{
    public interface IPlugin
    {
        Control GetMainControl(ModuleKey moduleKey = ModuleKey.UnSetting);
        string GetVersion();
        void Init();
        void Clearup();
        string GetModuleType();
    }
}
