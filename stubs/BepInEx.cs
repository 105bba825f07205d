// Stand-in for BepInEx, the plugin loader: plugin attribute, base class and console logger.
using System;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public string Name;

        /// <summary>
        /// Keeps only Name; the BepInEx attribute also keeps GUID and Version.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version) => this.Name = Name;
    }

    public abstract class BaseUnityPlugin
    {
        protected Logging.ManualLogSource Logger;

        protected BaseUnityPlugin() => Logger = new Logging.ManualLogSource(((BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin))).Name);
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        readonly string name;

        public ManualLogSource(string name) => this.name = name;

        public void LogMessage(object data) => Console.WriteLine($"[Message: {name}] {data}");
        public void LogError(object data) => Console.WriteLine($"[Error: {name}] {data}");
    }
}
