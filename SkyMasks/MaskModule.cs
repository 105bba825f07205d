/*
 * Per-mask state for MaskHooks: where the added sprites begin in the sprite array and the last
 * visibility passed to SetVisible.
 */
using static MoreSlugcats.VultureMaskGraphics;

namespace SkyMasks;

public class MaskModule
{
    private System.WeakReference<MoreSlugcats.VultureMaskGraphics> maskRef;
    public int startSprite;
    public bool visible = true;

    public MaskModule(MoreSlugcats.VultureMaskGraphics mask)
    {
        maskRef = new System.WeakReference<MoreSlugcats.VultureMaskGraphics>(mask);
    }

}
