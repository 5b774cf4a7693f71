/*
 * Resource billboards: slot 0 holds the cell position and slot 1 its four harvest values rounded
 * to integers; slots 2 and 3 are left unwritten.
 */
using UnityEngine;

namespace Starborne.Client.Assets.Graphics.Scripts.BillboardGroups
{
    public class BillboardGroupResources : BillboardGroup
    {
        protected override int VertexDataCount
        {
            get
            {
                return 4;
            }
        }

        internal override void UpdateVertexDataTextureEntry(BillboardObject billboardObject)
        {
            // The position converts to a Vector4 with w 0.
            Vector3 position = billboardObject.Position.ToVector3();

            this.SetVector4(position, 0, billboardObject.Index);

            Prosper.Board.HarvestValue harvestValue = Prosper.Board.HarvestValueHelper.GetHarvestValue(Prosper.Board.Cell.At(billboardObject.Position));

            // RoundToInt returns the even integer on a .5 tie: 2.5 gives 2 and 3.5 gives 4.
            Vector4 harvestData = new Vector4(Mathf.RoundToInt((float)harvestValue.MR),
                Mathf.RoundToInt((float)harvestValue.GR),
                Mathf.RoundToInt((float)harvestValue.CR),
                Mathf.RoundToInt((float)harvestValue.LQ));

            this.SetVector4(harvestData, 1, billboardObject.Index);

            this.Dirty = true;
        }
    }
}
