/*
 * Icon billboards: slot 0 holds the position with an icon index in w, and any extra vectors passed
 * to Add fill the slots after it.
 */
using Prosper;
using UnityEngine;

namespace Starborne.Client.Assets.Graphics.Scripts.BillboardGroups
{
    public class BillboardGroupIcons : BillboardGroup
    {
        public bool ForceIconIndex;

        [DisplayBasedOnBool("ForceIconIndex", true)]
        public int IconIndex;

        public override void Remove(HexIndex hexIndex)
        {
            if(!this.BillboardObjects.ContainsKey(hexIndex))
                return;

            BillboardObject bbObject = this.BillboardObjects[hexIndex];
            bbObject.Active = false;

            // Unlike the base, removal also zeroes slot 0 and marks Dirty, so the slot's position
            // and icon index are cleared on the next upload.
            this.SetVector4(Vector3.zero, 0, bbObject.Index);

            this.Dirty = true;
        }

        internal override void UpdateVertexDataTextureEntry(BillboardObject billboardObject)
        {
            Vector4 posData = billboardObject.Position.ToVector3();
            posData[3] = this.ForceIconIndex ? this.IconIndex : 0;
            this.SetVector4(posData, 0, billboardObject.Index);

            for (int dataIndex = 0; dataIndex < billboardObject.Data.Length; dataIndex++)
            {
                Vector4 data = billboardObject.Data[dataIndex];
                int offset = 1 + dataIndex;

                // With VertexDataCount 4 at most three extra vectors fit; a fourth throws after
                // the first three are already written.
                if (offset == this.VertexDataCount)
                    throw new System.IndexOutOfRangeException("billboardObject data[].Count is larger than available VertexDataCount");

                this.SetVector4(data, offset, billboardObject.Index);
            }

            this.Dirty = true;
        }
    }
}
