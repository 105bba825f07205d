/*
 * Replaces the look of three vulture mask kinds with frames from the mod's atlases by hooking the
 * mask graphics. Each constructed mask gets a MaskModule. InitiateSprites then appends five hidden
 * sprites and records where they start, and AddToContainer moves four of them to the Midground
 * layer. DrawSprites picks atlas frames from the mask's angle, hides three base sprites and copies
 * their positions onto the new ones. SetVisible stores visibility in the module so DrawSprites can
 * reapply it each frame.
 */
using System;
using System.Runtime.CompilerServices;
using RWCustom;
using UnityEngine;
using static MoreSlugcats.VultureMaskGraphics;

namespace SkyMasks;

public class MaskHooks
{
    /// <summary>
    /// Keyed weakly by the graphics object, so a module lives only as long as its mask; Add throws
    /// if the same mask is added twice.
    /// </summary>
    public static ConditionalWeakTable<MoreSlugcats.VultureMaskGraphics, MaskModule> modules = new();

    public static void Init()
    {
        On.MoreSlugcats.VultureMaskGraphics.ctor_PhysicalObject_AbstractVultureMask_int += VultureMaskGraphics_ctor_PhysicalObject_AbstractVultureMask_int;
        On.MoreSlugcats.VultureMaskGraphics.ctor_PhysicalObject_MaskType_int_string += VultureMaskGraphics_ctor_PhysicalObject_MaskType_int_string;
        On.MoreSlugcats.VultureMaskGraphics.InitiateSprites += VultureMaskGraphics_InitiateSprites;
        On.MoreSlugcats.VultureMaskGraphics.AddToContainer += VultureMaskGraphics_AddToContainer;
        On.MoreSlugcats.VultureMaskGraphics.DrawSprites += VultureMaskGraphics_DrawSprites;
        On.MoreSlugcats.VultureMaskGraphics.SetVisible += VultureMaskGraphics_SetVisible;

    }

    private static void VultureMaskGraphics_ctor_PhysicalObject_AbstractVultureMask_int(On.MoreSlugcats.VultureMaskGraphics.orig_ctor_PhysicalObject_AbstractVultureMask_int orig, MoreSlugcats.VultureMaskGraphics self, PhysicalObject attached, VultureMask.AbstractVultureMask abstractMask, int firstSprite)
    {
        // orig runs first so the object is fully built before it is keyed in the table.
        orig(self, attached, abstractMask, firstSprite);
        modules.Add(self, new MaskModule(self));
    }

    private static void VultureMaskGraphics_ctor_PhysicalObject_MaskType_int_string(On.MoreSlugcats.VultureMaskGraphics.orig_ctor_PhysicalObject_MaskType_int_string orig, MoreSlugcats.VultureMaskGraphics self, PhysicalObject attached, VultureMask.MaskType type, int firstSprite, string overrideSprite)
    {
        orig(self, attached, type, firstSprite, overrideSprite);
        modules.Add(self, new MaskModule(self));
    }

    private static void VultureMaskGraphics_AddToContainer(On.MoreSlugcats.VultureMaskGraphics.orig_AddToContainer orig, MoreSlugcats.VultureMaskGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, FContainer newContainer)
    {
        orig(self, sLeaser, rCam, newContainer);
        if (!modules.TryGetValue(self, out MaskModule module)) return;
        // startSprite stays 0 until InitiateSprites runs, and the array must hold all five added
        // sprites, so masks not yet extended are skipped. Only the first four sprites move to
        // Midground; the fifth is not moved here.
        if (module.startSprite > 0 && sLeaser.sprites.Length >= module.startSprite + 5)
        {
            FContainer fgContainer = rCam.ReturnFContainer("Foreground");
            FContainer midContainer = rCam.ReturnFContainer("Midground");

            for (int i = 0; i < 4; i++)
            {
                fgContainer.RemoveChild(sLeaser.sprites[module.startSprite + i]);
                midContainer.AddChild(sLeaser.sprites[module.startSprite + i]);
            }
        }
    }

    public static void VultureMaskGraphics_InitiateSprites(On.MoreSlugcats.VultureMaskGraphics.orig_InitiateSprites orig, MoreSlugcats.VultureMaskGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
        orig(self, sLeaser, rCam);
        if (!modules.TryGetValue(self, out MaskModule module)) return;
        // New sprites start right after the base ones, e.g. a base array of 5 gives startSprite 5
        // and new indices 5 to 9.
        module.startSprite = sLeaser.sprites.Length;
        Array.Resize(ref sLeaser.sprites, module.startSprite + 5);
        for (int i = module.startSprite; i < sLeaser.sprites.Length; i++)
        {
            // pixel is a placeholder; DrawSprites swaps in the real atlas frame.
            sLeaser.sprites[i] = new FSprite("pixel");
            sLeaser.sprites[i].isVisible = false;
        }
        // Called again with null so the added sprites get containers; the hook above then moves
        // four of them.
        self.AddToContainer(sLeaser, rCam, null);
    }

    public static void VultureMaskGraphics_DrawSprites(On.MoreSlugcats.VultureMaskGraphics.orig_DrawSprites orig, MoreSlugcats.VultureMaskGraphics self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
    {
        orig(self, sLeaser, rCam, timeStacker, camPos);
        if (!modules.TryGetValue(self, out MaskModule module)) return;
        // Interpolated by timeStacker like the base drawing; the override vectors below take
        // precedence.
        Vector2 rotationA = Vector3.Slerp(self.lastRotationA, self.rotationA, timeStacker);
        Vector2 rotationB = Vector3.Slerp(self.lastRotationB, self.rotationB, timeStacker);

        if (self.overrideRotationVector != null)
        {
            rotationA = self.overrideRotationVector.Value;
        }

        if (self.overrideAnchorVector != null)
        {
            rotationB = self.overrideAnchorVector.Value;
        }


        float maskAngle = Custom.VecToDeg(rotationB);
        // The absolute angle picks one of nine frames: 0 degrees gives 0, 90 gives 4, 180 gives 8.
        // The sign mirrors the sprite below, so -90 gives frame 4 flipped.
        int maskIndex = Custom.IntClamp(Mathf.RoundToInt(Mathf.Abs(maskAngle / 180f) * 8f), 0, 8);
        // The base sprite's element name tells the mask kind; a name matching none leaves
        // maskSpriteName empty and skips the replacement.
        string maskElementName = sLeaser.sprites[self.firstSprite].element.name;
        string maskSpriteName = "";

        if (maskElementName.StartsWith("SpikeMask"))
        {
            maskSpriteName = "TigerMask";
        }
        else if (maskElementName.StartsWith("HornedMask"))
        {
            maskSpriteName = "AntelopeMask";
        }
        else if (maskElementName.StartsWith("SadMask"))
        {
            maskSpriteName = "KeatonMask";
        }

        if (maskSpriteName != null && maskSpriteName != "")
        {
            sLeaser.sprites[module.startSprite].element = Futile.atlasManager.GetElementWithName(maskSpriteName + "A" + maskIndex);
            sLeaser.sprites[module.startSprite + 1].element = Futile.atlasManager.GetElementWithName(maskSpriteName + "B" + maskIndex);
            sLeaser.sprites[module.startSprite + 2].element = Futile.atlasManager.GetElementWithName(maskSpriteName + "C" + maskIndex);
            // Sprite 3 reuses the A frame; it is recolored dark and offset below to act as a
            // backing layer.
            sLeaser.sprites[module.startSprite + 3].element = Futile.atlasManager.GetElementWithName(maskSpriteName + "A" + maskIndex);

            // The first three base sprites are hidden only while a replacement is drawn.
            for (int i = 0; i < 3; i++) sLeaser.sprites[self.firstSprite + i].isVisible = false;

            // Antelope masks use a fifth D frame; the position this loop gives it is overwritten
            // below.
            for (int o = 0; o < (maskSpriteName == "AntelopeMask" ? 5 : 4); o++)
            {
                sLeaser.sprites[module.startSprite + o].isVisible = module.visible;
                sLeaser.sprites[module.startSprite + o].scaleX = Mathf.Sign(maskAngle);
                sLeaser.sprites[module.startSprite + o].x = sLeaser.sprites[self.firstSprite + o].x;
                sLeaser.sprites[module.startSprite + o].y = sLeaser.sprites[self.firstSprite + o].y;
                sLeaser.sprites[module.startSprite + o].rotation = Custom.VecToDeg(rotationA);
                sLeaser.sprites[module.startSprite + o].anchorX = .5f;
                sLeaser.sprites[module.startSprite + o].anchorY = .5f;
            }
        }

        // Sprite 0 takes base sprite 1's color blended 95% toward white; sprite 3 below takes it
        // 95% toward black.
        sLeaser.sprites[module.startSprite].color = Color.Lerp(sLeaser.sprites[self.firstSprite + 1].color, Color.white, .95f);

        Color.RGBToHSV(self.color, out float h, out float s, out float v);

        sLeaser.sprites[module.startSprite + 1].color = Color.HSVToRGB(h, Mathf.Min(s + .2f, 1), Mathf.Max(v - .05f));
        // The hue is scaled by 1.15 and shifted, wrapping into 0 to 1: h 0.5 gives 0.625, h 0.9
        // gives 1.035 - 0.95 = 0.085. Saturation and value rise, capped at 1.
        sLeaser.sprites[module.startSprite + 2].color = Color.HSVToRGB(h < (.95f / 1.15f) ? h * 1.15f + .05f : h * 1.15f - .95f, Mathf.Min(s + .2f, 1), Mathf.Min(v + .05f, 1));
        sLeaser.sprites[module.startSprite + 3].color = Color.Lerp(sLeaser.sprites[self.firstSprite + 1].color, Color.black, .95f);

        sLeaser.sprites[module.startSprite + 3].scaleY = 1.05f;
        sLeaser.sprites[module.startSprite + 3].y -= 1f;
        // Sprite 3 is 5% taller, one unit lower and behind sprite 0, so it shows as a dark edge
        // beneath the A frame.
        sLeaser.sprites[module.startSprite + 3].MoveBehindOtherNode(sLeaser.sprites[module.startSprite]);

        if (maskSpriteName == "AntelopeMask")
        {
            sLeaser.sprites[module.startSprite + 4].element = Futile.atlasManager.GetElementWithName("AntelopeMaskD" + maskIndex);
            // Same wrap with 1.2: h 0.5 gives 0.7, h 0.8 gives 0.96 - 0.9 = 0.06.
            sLeaser.sprites[module.startSprite + 4].color = Color.HSVToRGB(h < (.9f / 1.2f) ? h * 1.2f + .1f : h * 1.2f - .9f, Mathf.Min(s + .3f, 1), Mathf.Min(v + .4f, 1));
            // Placed on base sprite 2 rather than base sprite 4.
            sLeaser.sprites[module.startSprite + 4].x = sLeaser.sprites[self.firstSprite + 2].x;
            sLeaser.sprites[module.startSprite + 4].y = sLeaser.sprites[self.firstSprite + 2].y;
        }

        // While the held item blinks, about half the frames turn the five base sprites white.
        if (self.attachedTo is PlayerCarryableItem item && item.blink > 0 && UnityEngine.Random.value < 0.5f)
        {
            for (int j = 0; j < 5; j++)
            {
                sLeaser.sprites[self.firstSprite + j].color = Color.white;
            }
        }
    }

    public static void VultureMaskGraphics_SetVisible(On.MoreSlugcats.VultureMaskGraphics.orig_SetVisible orig, MoreSlugcats.VultureMaskGraphics self, RoomCamera.SpriteLeaser sLeaser, bool visible)
    {
        orig(self, sLeaser, visible);
        if (!modules.TryGetValue(self, out MaskModule module)) return;
        // Stored because DrawSprites reassigns isVisible each frame and must keep honoring the
        // last value.
        module.visible = visible;
        for (int i = 0; i < 4; i++)
        {
            sLeaser.sprites[module.startSprite + i].isVisible = visible;
        }
    }

}
