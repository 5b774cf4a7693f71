/*
 * Star billboards fill all four slots for sun cells: the position, size data from the prefab's
 * StarVisuals, star color times intensity, and light-cookie color times intensity.
 */
using Assets.Code;
using Assets.Scripts;
using Prosper.Board;
using UnityEngine;

namespace Starborne.Client.Assets.Graphics.Scripts.BillboardGroups
{
    public class BillboardGroupStars : BillboardGroup
    {
        internal override void UpdateVertexDataTextureEntry(BillboardObject billboardObject)
        {
            Cell cell = Prosper.Board.Cell.At(billboardObject.Position);
            // Non-sun cells return without writing or setting Dirty.
            if (!cell.IsSun)
                return;

            StarVisuals starVisuals = CelestialPrefabManager.GetPrefab(cell.ContentType).GetComponent<StarVisuals>();

            // Alpha is scaled too: (1, 0.5, 0, 1) at intensity 2 gives (2, 1, 0, 2).
            Color starColor = starVisuals.StarColor * starVisuals.StarIntensity;
            Color lightCookieColor = starVisuals.LighCookieColor * starVisuals.LightCookieIntensity;

            int billboardIndex = billboardObject.Index;
            this.SetVector4(billboardObject.Position.ToVector3(), 0, billboardIndex);
            this.SetVector4(starVisuals.GetSizeData(), 1, billboardIndex);
            this.SetVector4(starColor, 2, billboardIndex);
            this.SetVector4(lightCookieColor, 3, billboardIndex);

            this.Dirty = true;
        }
    }
}
