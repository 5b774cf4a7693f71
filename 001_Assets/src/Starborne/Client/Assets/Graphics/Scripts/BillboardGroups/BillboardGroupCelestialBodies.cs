/*
 * Fills slot 0 for Terrain and Moon cells with the cell position and, in w, the radius from the
 * CelestialBodyVisuals on the cell's prefab.
 */
using Assets.Code;
using Assets.Scripts;
using Prosper.Board;
using UnityEngine;

namespace Starborne.Client.Assets.Graphics.Scripts.BillboardGroups
{
    public class BillboardGroupCelestialBodies : BillboardGroup
    {
        internal override void UpdateVertexDataTextureEntry(BillboardObject billboardObject)
        {
            Cell cell = Prosper.Board.Cell.At(billboardObject.Position);
            // Other content types return before writing, so Dirty is not set and the slot keeps
            // its previous bytes.
            if (cell.ContentType.Type != ContentType.Terrain && cell.ContentType.Type != ContentType.Moon)
                return;

            CelestialBodyVisuals celestialBodyVisuals = CelestialPrefabManager.GetPrefab(cell.ContentType).GetComponent<CelestialBodyVisuals>();

            int billboardIndex = billboardObject.Index;
            Vector3 pos = billboardObject.Position.ToVector3();
            this.SetVector4(new Vector4(pos.x, pos.y, pos.z, celestialBodyVisuals.Radius), 0, billboardIndex);

            this.Dirty = true;
        }
    }
}
