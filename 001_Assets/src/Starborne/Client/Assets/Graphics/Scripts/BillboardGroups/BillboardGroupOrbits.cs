/*
 * Orbit billboards use two vectors per entry: slot 0 holds the parent body's position, and slot 1
 * holds the body's own position with a fixed width of 0.025 in w. Only Terrain and Moon cells get
 * through, and the cell's Body must be an OrbitingBody.
 */
using System;
using Assets.Code.Components.Renderers;
using Assets.Scripts;
using Prosper;
using Prosper.Board;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;

namespace Starborne.Client.Assets.Graphics.Scripts.BillboardGroups
{
    public class BillboardGroupOrbits: BillboardGroup
    {
        const float _orbitWidth = .05f;

        protected override int VertexDataCount
        {
            get
            {
                return 2;
            }
        }

        internal override void UpdateVertexDataTextureEntry(BillboardObject billboardObject)
        {
            Cell cell = Prosper.Board.Cell.At(billboardObject.Position);

            PlanetVisuals planetVisuals = null;
            // Station and Pirate leave planetVisuals null and so throw below; unlisted types throw
            // ArgumentOutOfRangeException.
            switch (cell.ContentType.Type)
            {
                case ContentType.Terrain:
                    planetVisuals = MapGenerator.Instance.PlanetPrefabs.Get(cell.ContentType.Id).GetComponent<PlanetVisuals>();
                    break;
                case ContentType.Station:
                    break;
                case ContentType.Moon:
                    planetVisuals = MapGenerator.Instance.MoonPrefabs.Get(cell.ContentType.Id).GetComponent<PlanetVisuals>();
                    break;
                case ContentType.Pirate:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // PlanetVisuals is fetched only to require that the prefab carries it.
            if (!planetVisuals)
                throw new NullReferenceException();

            // Converting from Vector3 leaves w at 0 for the parent position.
            Vector4 parentPosition = ((OrbitingBody)cell.Body).Parent.Position.ToVector3();
            Vector3 planetPos = billboardObject.Position.ToVector3();

            Vector4 orbitData = new Vector4(planetPos.x, planetPos.y, planetPos.z, 0.025f);

            this.SetVector4(parentPosition, 0, billboardObject.Index);
            this.SetVector4(orbitData, 1, billboardObject.Index);

            this.Dirty = true;
        }
    }
}
