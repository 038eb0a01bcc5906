/*
 * Wraps a SystemUpdateOptions value with a display name; both are fixed once constructed.
 */
using SystemUpdateAppCore.Services;
namespace SystemUpdateAppCore
{
    public class SystemUpdateOptionItem
    {
        public SystemUpdateOptionItem(string name, SystemUpdateOptions value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public SystemUpdateOptions Value { get; }

        /// <summary>
        /// Returns Name, so list and combo controls show the label instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
