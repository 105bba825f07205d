// Stand-in for the game (Assembly-CSharp with More Slugcats) and its HookGen On. hooks.
using System;
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour;
using RWCustom;
using UnityEngine;
using Hooks = On.MoreSlugcats.VultureMaskGraphics;
using MaskGraphics = MoreSlugcats.VultureMaskGraphics;
using SpriteLeaser = RoomCamera.SpriteLeaser;

public class RainWorld
{
    public RainWorld()
    {
        Futile.atlasManager.AddElement("pixel");
        foreach (string mask in new[] { "KrakenMask", "SpikeMask", "HornedMask", "SadMask" })
            for (int i = 0; i <= 8; i++) Futile.atlasManager.AddElement(mask + i);
    }

    public void OnModsInit() => (On.RainWorld.OnModsInit ?? ((orig, self) => orig(self)))(self => { }, this);
}

public class RegionGate
{
    public Room room;
    public int karmaRequirement;

    public virtual bool MeetRequirement => Hook.Call(MethodBase.GetCurrentMethod(), (RegionGate self) =>
    {
        DeathPersistentSaveData save = (self.room.game.session as StoryGameSession)?.saveState.deathPersistentSaveData;
        return save == null || save.maximumRippleLevel < 1f && self.karmaRequirement - 1 <= save.karma;
    }, this);
}

public class Room { public RainWorldGame game; }
public class RainWorldGame { public GameSession session; }

public class GameSession { }
public class StoryGameSession : GameSession { public SaveState saveState; }

public class SaveState { public DeathPersistentSaveData deathPersistentSaveData; }
public class DeathPersistentSaveData { public int karma; public float maximumRippleLevel; }

public class PhysicalObject { }
public class PlayerCarryableItem : PhysicalObject { public int blink; }

public class VultureMask : PlayerCarryableItem
{
    public class AbstractVultureMask { public string spriteOverride; }

    public class MaskType { }
}

public class RoomCamera
{
    readonly Dictionary<string, FContainer> containers = new();

    /// <summary>
    /// Makes a container for any name on first request; the game's RoomCamera creates its fixed set
    /// of named layers up front.
    /// </summary>
    public FContainer ReturnFContainer(string name) => containers.TryGetValue(name, out FContainer container) ? container : containers[name] = new();

    public class SpriteLeaser { public FSprite[] sprites; }
}

namespace RWCustom
{
    public static class Custom
    {
        public static float VecToDeg(Vector2 v) => (float)(Math.Atan2(v.x, v.y) * 180.0 / Math.PI);
        public static int IntClamp(int value, int min, int max) => Math.Max(min, Math.Min(max, value));
    }
}

namespace MoreSlugcats
{
    public class VultureMaskGraphics
    {
        public PhysicalObject attachedTo;
        public Vector2 rotationA, lastRotationA, rotationB, lastRotationB;
        public Vector2? overrideRotationVector, overrideAnchorVector;
        public int firstSprite;
        public Color color;
        public string overrideSprite;

        public VultureMaskGraphics(PhysicalObject attached, VultureMask.AbstractVultureMask abstractMask, int firstSprite) =>
            (Hooks.ctor_PhysicalObject_AbstractVultureMask_int ?? ((orig, self, o, mask, first) => orig(self, o, mask, first)))((self, o, mask, first) =>
            {
                self.attachedTo = o;
                self.firstSprite = first;
                self.overrideSprite = mask.spriteOverride;
            }, this, attached, abstractMask, firstSprite);

        public void InitiateSprites(SpriteLeaser sLeaser, RoomCamera rCam) => (Hooks.InitiateSprites ?? ((orig, self, s, cam) => orig(self, s, cam)))((self, s, cam) =>
        {
            for (int i = self.firstSprite; i < self.firstSprite + 3; i++) s.sprites[i] = new FSprite("pixel");
            self.AddToContainer(s, cam, null);
        }, this, sLeaser, rCam);

        public void AddToContainer(SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContainer) => (Hooks.AddToContainer ?? ((orig, self, s, cam, c) => orig(self, s, cam, c)))((self, s, cam, container) =>
        {
            container ??= cam.ReturnFContainer("Items");
            for (int i = self.firstSprite; i < self.firstSprite + 3; i++) container.AddChild(s.sprites[i]);
        }, this, sLeaser, rCam, newContainer);

        public void DrawSprites(SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) => (Hooks.DrawSprites ?? ((orig, self, s, cam, t, pos) => orig(self, s, cam, t, pos)))((self, s, cam, t, pos) =>
        {
            Vector2 anchor = self.overrideAnchorVector ?? Vector3.Slerp(self.lastRotationB, self.rotationB, t);
            int index = Custom.IntClamp(Mathf.RoundToInt(Mathf.Abs(Custom.VecToDeg(anchor) / 180f) * 8f), 0, 8);
            for (int i = self.firstSprite; i < self.firstSprite + 3; i++)
            {
                s.sprites[i].element = Futile.atlasManager.GetElementWithName((self.overrideSprite ?? "KrakenMask") + index);
                s.sprites[i].color = self.color;
            }
        }, this, sLeaser, rCam, timeStacker, camPos);

        public void SetVisible(SpriteLeaser sLeaser, bool visible) => (Hooks.SetVisible ?? ((orig, self, s, v) => orig(self, s, v)))((self, s, v) =>
        {
            for (int i = self.firstSprite; i < self.firstSprite + 3; i++) s.sprites[i].isVisible = v;
        }, this, sLeaser, visible);
    }
}

namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        /// <summary>
        /// A plain Action field, not a HookGen event: handlers combined with += each get the
        /// unhooked orig and run one after another, whereas HookGen chains each hook around the
        /// previous ones.
        /// </summary>
        public static Action<orig_OnModsInit, global::RainWorld> OnModsInit;
    }
}

namespace On.MoreSlugcats
{
    public static class VultureMaskGraphics
    {
        public delegate void orig_ctor_PhysicalObject_AbstractVultureMask_int(MaskGraphics self, PhysicalObject attached, VultureMask.AbstractVultureMask abstractMask, int firstSprite);
        public delegate void orig_ctor_PhysicalObject_MaskType_int_string(MaskGraphics self, PhysicalObject attached, VultureMask.MaskType type, int firstSprite, string overrideSprite);
        public delegate void orig_InitiateSprites(MaskGraphics self, SpriteLeaser sLeaser, RoomCamera rCam);
        public delegate void orig_AddToContainer(MaskGraphics self, SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContainer);
        public delegate void orig_DrawSprites(MaskGraphics self, SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
        public delegate void orig_SetVisible(MaskGraphics self, SpriteLeaser sLeaser, bool visible);

        /// <summary>
        /// Like On.RainWorld, these are plain fields, so handlers added with += are not chained as
        /// they would be with HookGen.
        /// </summary>
        public static Action<orig_ctor_PhysicalObject_AbstractVultureMask_int, MaskGraphics, PhysicalObject, VultureMask.AbstractVultureMask, int> ctor_PhysicalObject_AbstractVultureMask_int;
        public static Action<orig_ctor_PhysicalObject_MaskType_int_string, MaskGraphics, PhysicalObject, VultureMask.MaskType, int, string> ctor_PhysicalObject_MaskType_int_string;
        public static Action<orig_InitiateSprites, MaskGraphics, SpriteLeaser, RoomCamera> InitiateSprites;
        public static Action<orig_AddToContainer, MaskGraphics, SpriteLeaser, RoomCamera, FContainer> AddToContainer;
        public static Action<orig_DrawSprites, MaskGraphics, SpriteLeaser, RoomCamera, float, Vector2> DrawSprites;
        public static Action<orig_SetVisible, MaskGraphics, SpriteLeaser, bool> SetVisible;
    }
}
