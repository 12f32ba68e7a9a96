/*
 * Gives IPlugin implementations a common base. Subclasses must supply the main control for a
 * module key, the module type and cleanup, while Init and AddPlugin do nothing and GetVersion
 * returns 1.0 unless overridden.
 */
using Framework.Common.Enums;
using System.Windows.Controls;

namespace Framework.Common.Interface
{
    public abstract class PluginBase : IPlugin
    {
        public abstract Control GetMainControl(ModuleKey moduleKey = ModuleKey.UnSetting);
        public abstract string GetModuleType();

        public abstract void Clearup();

        /// <summary>
        /// 模块初始化 多次被调用
        /// </summary>
        public virtual void Init() { }

        /// <summary>
        /// 获取模块版本
        /// </summary>
        /// <returns></returns>
        public virtual string GetVersion()
        {
            return "1.0";
        }

        /// <summary>
        /// 添加子模块
        /// </summary>
        /// <param name="module"></param>
        public virtual void AddPlugin(IPlugin module)
        {

        }
    }
}
