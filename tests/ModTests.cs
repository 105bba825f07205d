using System.Linq;
using MoreSlugcats;
using UnityEngine;
using Xunit;

public class ModTests
{
    static ModTests() => Game.Start();

    [Fact]
    public void RippleNoLongerKeepsKarmaGatesShut()
    {
        // Ripple level 2 fails the unhooked check for every gate. The test expects the karma rule
        // to survive the hooks: 3 - 1 = 2 <= 2 opens, and 4 - 1 = 3 > 2 stays shut.
        DeathPersistentSaveData save = new() { karma = 2, maximumRippleLevel = 2f };

        Assert.True(Game.Gate(save, 3).MeetRequirement);
        Assert.False(Game.Gate(save, 4).MeetRequirement);
        Assert.Equal(2f, save.maximumRippleLevel);
    }

    [Fact]
    public void HornedMaskIsDrawnAsAntelopeMask()
    {
        RoomCamera rCam = new();
        // overrideAnchorVector bypasses the Slerp. In the unhooked formula, VecToDeg(-1, 0) =
        // atan2(-1, 0) = -90°, and |-90 / 180| * 8 = 4, which gives the 4 suffix expected below.
        VultureMaskGraphics graphics = new(null, new VultureMask.AbstractVultureMask { spriteOverride = "HornedMask" }, 0) { overrideAnchorVector = new Vector2(-1f, 0f) };
        RoomCamera.SpriteLeaser sLeaser = Game.Draw(graphics, rCam);
        FSprite[] sprites = sLeaser.sprites;

        // Five visible names, and the reads of sprites[6], require the leaser to end up with at
        // least seven sprites, more than the three Game.Draw allocates.
        Assert.Equal(new[] { "AntelopeMaskA4", "AntelopeMaskB4", "AntelopeMaskC4", "AntelopeMaskA4", "AntelopeMaskD4" }, Game.Shown(sLeaser));
        // Sprite 6 must sit first in Midground, ahead of sprites 3 to 5.
        Assert.Equal(new[] { sprites[6], sprites[3], sprites[4], sprites[5] }, rCam.ReturnFContainer("Midground").children);
        graphics.SetVisible(sLeaser, false);
        Assert.All(sprites.Skip(3).Take(4), sprite => Assert.False(sprite.isVisible));
        // Redrawing after SetVisible(false) must leave every sprite hidden, so DrawSprites must
        // not turn visibility back on.
        graphics.DrawSprites(sLeaser, rCam, 1f, default);
        Assert.Empty(Game.Shown(sLeaser));
    }

    [Fact]
    public void VultureMaskKeepsItsOwnSprites()
    {
        // A default AbstractVultureMask has a null spriteOverride, so the name falls back to
        // KrakenMask. Zero rotation vectors slerp to (0, 0), and atan2(0, 0) = 0 gives index 0.
        Assert.Equal(new[] { "KrakenMask0", "KrakenMask0", "KrakenMask0" }, Game.Shown(Game.Draw(new(null, new VultureMask.AbstractVultureMask(), 0), new RoomCamera())));
    }
}
