// The game's part: enables both plugins, initialises the mods, then uses two karma gates and draws masks.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using MoreSlugcats;

public static class Game
{
    public static void Start()
    {
        // Calls each plugin's OnEnable by reflection, public or not, so that their hooks are in
        // place before anything else runs. Constructing a plugin needs a BepInPlugin attribute on
        // its class, because the BaseUnityPlugin stub reads its Name and would throw on a null
        // cast result.
        foreach (BaseUnityPlugin plugin in new BaseUnityPlugin[] { new RippleGates.RippleGates(), new SkyMasks.Plugin() })
            plugin.GetType().GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(plugin, null);
        // Constructing RainWorld also registers the pixel and mask atlas elements that FSprite
        // looks up. OnModsInit must come after every OnEnable so that a delegate set on
        // On.RainWorld.OnModsInit is called.
        new RainWorld().OnModsInit();
    }

    /// <summary>
    /// Builds the shortest chain that MeetRequirement walks: room, game, story session, save state,
    /// then the given save data. The save data is assigned by reference, so every gate made from
    /// one save reads the same object.
    /// </summary>
    public static RegionGate Gate(DeathPersistentSaveData save, int karmaRequirement) =>
        new() { karmaRequirement = karmaRequirement, room = new Room { game = new RainWorldGame { session = new StoryGameSession { saveState = new SaveState { deathPersistentSaveData = save } } } } };

    public static RoomCamera.SpriteLeaser Draw(VultureMaskGraphics mask, RoomCamera rCam)
    {
        // Three slots cover the unhooked InitiateSprites, which fills firstSprite through
        // firstSprite + 2; with firstSprite above 0 those indexes would run past the array.
        RoomCamera.SpriteLeaser sLeaser = new() { sprites = new FSprite[3] };
        mask.InitiateSprites(sLeaser, rCam);
        // A timeStacker of 1 makes the Slerp in DrawSprites return the current rotationB instead
        // of lastRotationB.
        mask.DrawSprites(sLeaser, rCam, 1f, default);
        return sLeaser;
    }

    /// <summary>
    /// Keeps array order and skips hidden sprites; a slot left null would throw here.
    /// </summary>
    public static string[] Shown(RoomCamera.SpriteLeaser sLeaser) => sLeaser.sprites.Where(sprite => sprite.isVisible).Select(sprite => sprite.element.name).ToArray();

    static void Main()
    {
        Start();
        // Karma is stored zero-based, so karma 2 prints as 3. A ripple level of 2 fails the
        // unhooked `maximumRippleLevel < 1f` check, so without hooks every gate here stays shut.
        DeathPersistentSaveData save = new() { karma = 2, maximumRippleLevel = 2f };
        // The unhooked karma rule passes when requirement - 1 <= karma: 3 - 1 = 2 passes, 5 - 1 =
        // 4 does not.
        foreach (int karma in new[] { 3, 5 })
            Console.WriteLine($"Karma {karma} gate, save at karma {save.karma + 1} with ripple {save.maximumRippleLevel}: {(Gate(save, karma).MeetRequirement ? "opens" : "stays shut")}");
        // A null entry leaves spriteOverride unset, and the unhooked DrawSprites then falls back
        // to KrakenMask.
        foreach (string mask in new[] { "SpikeMask", "HornedMask", "SadMask", null })
            Console.WriteLine($"{mask ?? "Vulture mask"}: {string.Join(", ", Shown(Draw(new(null, new VultureMask.AbstractVultureMask { spriteOverride = mask }, 0), new RoomCamera())))}");
    }
}
