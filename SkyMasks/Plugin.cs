/*
 * Hooks mod initialization to load the three mask atlases once and then install the mask hooks, so
 * the atlas frames exist before any mask draws.
 */
using BepInEx;
using UnityEngine;
using System;

namespace SkyMasks;

[BepInPlugin("Zenvovio.skymasks", "Sky Masks", "0.1.2")]
public class Plugin : BaseUnityPlugin
{
    public static readonly string MOD_ID = "Zenvovio.skymasks";
    private bool IsInit;
    public void OnEnable()
    {
        On.RainWorld.OnModsInit += RainWorld_OnModsInit;
    }

    private void RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
    {
        orig(self);
        // The flag keeps a repeated call from loading atlases and adding hooks again.
        if (IsInit) return;
        IsInit = true;
        try
        {
            LoadResources();
            MaskHooks.Init();
        }
        catch (Exception err)
        {
            Logger.LogError(err);
            // Logged, then rethrown so the failure still reaches the caller.
            throw;
        }
    }

    private void LoadResources()
    {
        Futile.atlasManager.LoadAtlas("atlases/TigerMask");
        Futile.atlasManager.LoadAtlas("atlases/AntelopeMask");
        Futile.atlasManager.LoadAtlas("atlases/KeatonMask");
        Log("Loaded Resources");
    }

    public static void Log(string m) { }
    public static void Log(string f, params object[] args) { }
}
