using System.Reflection;

namespace Common.Utilities
{
    public static class CloneUtil
    {
        /// <summary>
        /// Copies every readable and writable public property of source onto target (a shallow
        /// copy: references are shared), so an edit can work on a copy of a model.
        /// </summary>
        public static void Clone<T>(T target, T source)
        {
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                {
                    p.SetValue(target, p.GetValue(source, null), null);
                }
            }
        }
    }
}
