/*
 * Detours the getter of RegionGate.MeetRequirement when the plugin is enabled. In story sessions
 * the original getter runs while the save's maximum ripple level is temporarily zero, and the
 * saved value is put back afterwards; other sessions call the original unchanged.
 */
using BepInEx;
using BepInEx.Logging;
using MonoMod.RuntimeDetour;
using System;
using System.Security;
using System.Security.Permissions;
using System.Reflection;

#pragma warning disable CS0618

namespace RippleGates
{
    [BepInPlugin(PLUGIN_GUID, PLUGIN_NAME, PLUGIN_VERSION)]
    public class RippleGates : BaseUnityPlugin
    {
        public const string PLUGIN_GUID = "ripplegates";
        public const string PLUGIN_NAME = "ripple doesn't disable karma gates";
        public const string PLUGIN_VERSION = "1.0";

        void OnEnable()
        {
            Logger.LogMessage("Adding new hook");
            try
            {
                // If the property or method lookup returns null, this throws and the catch only
                // logs it, leaving the getter unhooked. This plugin instance is passed because the
                // replacement is an instance method.
                _ = new Hook(
                    typeof(RegionGate).GetProperty("MeetRequirement", BindingFlags.Public | BindingFlags.Instance).GetGetMethod(),
                    typeof(RippleGates).GetMethod("RegionGate_get_MeetRequirement", BindingFlags.Public | BindingFlags.Instance), this
                );
                Logger.LogMessage("Hook added successfully");
            }
            catch (Exception error)
            {
                Logger.LogError(error);
            }
        }

        /// <summary>
        /// Mirrors the original getter, with the gate as its explicit first parameter.
        /// </summary>
        public delegate bool orig_get_MeetRequirement(RegionGate self);

        public bool RegionGate_get_MeetRequirement(orig_get_MeetRequirement orig, RegionGate self)
        {
            if (!(self.room.game.session is StoryGameSession session)) return orig(self);
            DeathPersistentSaveData save = session.saveState.deathPersistentSaveData;
            float rippleLevel = save.maximumRippleLevel;
            // Zeroed before calling the original, so its check reads zero instead of the stored
            // level.
            save.maximumRippleLevel = 0f;
            try
            {
                return orig(self);
            }
            finally
            {
                // Restoring in finally keeps the save from being left at zero if the original
                // throws.
                save.maximumRippleLevel = rippleLevel;
            }
        }
    }
}
