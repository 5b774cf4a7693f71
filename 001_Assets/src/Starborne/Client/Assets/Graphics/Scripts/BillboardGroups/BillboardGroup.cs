/*
 * Packs per-cell billboard data into a float texture that the shader on a tiling mesh reads. Cells
 * map by HexIndex to slots below GroupSize. Subclasses turn each entry into VertexDataCount RGBA
 * vectors, write them with SetVector4 into a byte array and set Dirty; Update then uploads the
 * whole array at most once per frame. Base removal only marks an entry inactive, and Prune
 * reclaims its slot when a new cell arrives while the group is full. Start builds the byte array,
 * the texture and the per-target meshes and materials; OnDestroy frees them.
 */
namespace Starborne.Client.Assets.Graphics.Scripts.BillboardGroups
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Prosper;
    using UnityEngine;

    public class BillboardGroup : MonoBehaviour
    {
        /// <summary>
        /// Slot capacity: the number of billboards the group, its mesh and its texture hold.
        /// </summary>
        public enum Sizes
        {
            Size8 = 8,
            Size32 = 32,
            Size64 = 64,
            Size128 = 128,
            Size256 = 256,
            Size512 = 512,
            Size1024 = 1024,
            Size2048 = 2048,
            Size4096 = 4096,
            Size8192 = 8192,
            Size16384 = 16384,
            Size65536 = 65536
        }

        /// <summary>
        /// Keyed by cell; an entry keeps its slot Index while inactive, until Prune drops it.
        /// </summary>
        internal Dictionary<HexIndex, BillboardObject> BillboardObjects = new Dictionary<HexIndex, BillboardObject>();

        public Sizes Size = Sizes.Size2048;

        public bool OptimizeTextureRatio;

        [HideInNormalInspector]
        public bool Log;

        public GameObject[] Targets;

        /// <summary>
        /// Four float channels per RGBA texel and four bytes per float, so one data vector fills
        /// one 16-byte texel.
        /// </summary>
        private const int _vertexDataChannels = 4;

        private const int _bytePrecision = 4;

        [HideInInspector]
        private byte[] _vertexDataTextureBytes;

        private Texture2D _vertexDataTexture;

        [HideInNormalInspector] public int Count;

        protected virtual int GroupSize
        {
            get { return (int)this.Size; }
        }

        protected virtual int VertexDataCount
        {
            get { return 4; }
        }

        /// <summary>
        /// Example: VertexDataCount 4 gives 4 * 4 * 4 = 64 bytes per billboard, one row of four
        /// texels.
        /// </summary>
        private int EntryByteSize
        {
            get { return this.VertexDataCount * _vertexDataChannels * _bytePrecision; }
        }

        internal bool Dirty { get; set; }

        protected void Start()
        {
            this.Setup();
        }

        protected void OnDestroy()
        {
            this.Clear();
        }

        protected void Update()
        {
            this.transform.position = SingletonMonoBehaviour<RtsCamera>.Instance.LookAt;

            // Subclasses set Dirty after each write, so many Adds in one frame cost a single
            // upload.
            if (this.Dirty)
            {
                if (this.Log)
                {
                    Debug.Log("BillboardGroup flagged as Dirty", this.gameObject);
                }
                this.UpdateVertexDataTexture();
                this.Dirty = false;
            }
        }

        public virtual void Add(HexIndex cellPos, params Vector4[] data)
        {
            // A known cell is reactivated in its existing slot and its data rewritten, with no new
            // index.
            if (this.BillboardObjects.ContainsKey(cellPos))
            {
                BillboardObject item = this.BillboardObjects[cellPos];
                item.Active = true;
                item.Data = data;
                this.UpdateVertexDataTextureEntry(item);
                return;
            }

            BillboardObject obj = new BillboardObject(cellPos, data);

            if (this.BillboardObjects.Count < this.GroupSize)
            {
                // Indices are handed out as the lowest slot that no entry in the dictionary holds.
                obj.Index = this.FreeIndex();
            }
            else
            {
                // Full: drop inactive entries to free their slots. If every entry is still active,
                // the new cell is discarded with a warning.
                this.Prune();

                if (this.BillboardObjects.Count >= this.GroupSize)
                {
                    Debug.LogWarning("More active entries than available indices in _billboardObjects", this.gameObject);
                    return;
                }

                obj.Index = this.FreeIndex();
            }

            this.BillboardObjects.Add(obj.Position, obj);
            this.Count = this.BillboardObjects.Count;
            this.UpdateVertexDataTextureEntry(obj);
        }

        public virtual void Remove(HexIndex hexIndex)
        {
            // Only flags the entry; its bytes stay in the texture data until the slot is reused or
            // a subclass clears them.
            if (this.BillboardObjects.ContainsKey(hexIndex))
            {
                this.BillboardObjects[hexIndex].Active = false;
            }
        }

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is reset or
        /// added.
        /// </summary>
        [ContextMenu("Reset")]
        public virtual void Reset()
        {
            this.Clear();
            this.Setup();
        }

        internal virtual void UpdateVertexDataTextureEntry(BillboardObject billboardObject)
        {
            throw new Exception("BillboardGroup base class call, you need to reimplement this in child class");
        }

        private void Setup()
        {
            int optimalTextureSize = this.OptimalTextureSize();

            // Without optimization the buffer is exactly GroupSize rows of EntryByteSize bytes,
            // matching the VertexDataCount by GroupSize texture.
            this._vertexDataTextureBytes = new byte[this.OptimizeTextureRatio
                ? optimalTextureSize * optimalTextureSize * this.EntryByteSize
                : this.GroupSize * this.EntryByteSize];
            this.CreateVertexDataTexture();

            foreach (GameObject target in this.Targets)
            {
                // Each target gets a mesh for GroupSize billboards and its own material copy, so
                // binding this group's texture leaves the shared material untouched.
                target.GetComponent<MeshFilter>().mesh = CreateTilingMesh.CreateMesh(this.GroupSize);

                Renderer renderer = target.GetComponent<Renderer>();
                renderer.material = new Material(renderer.sharedMaterial);
                renderer.material.SetTexture("_VertexDataTex", this._vertexDataTexture);
                renderer.material.SetInt("_VertexDataCount", this.VertexDataCount);
            }
        }

        private void Clear()
        {
            this._vertexDataTextureBytes = null;
            this.BillboardObjects.Clear();
            this.DestroyVertexDataTexture();
        }

        private int FreeIndex()
        {
            // Example: used {0, 1, 3} gives 2; inactive entries still count until Prune removes
            // them.
            HashSet<int> used = new HashSet<int>(this.BillboardObjects.Values.Select(b => b.Index));
            int index = 0;
            while (used.Contains(index))
            {
                index++;
            }

            return index;
        }

        private void Prune()
        {
            // Builds a new dictionary of the active entries only, which releases the inactive ones
            // and their slots.
            this.BillboardObjects = this.BillboardObjects
                .Where(p => p.Value.Active)
                .ToDictionary(p => p.Key, p => p.Value);

            if (this.Log)
            {
                Debug.Log("Pruning: _billboardObjects has " + this.BillboardObjects.Count + " active entries");
            }
        }

        private void CreateVertexDataTexture()
        {
            this.DestroyVertexDataTexture();
            int optimalTextureSize = this.OptimalTextureSize();

            // A linear float texture with no mipmaps, point filtering and clamping, so the shader
            // reads each stored float exactly.
            this._vertexDataTexture = new Texture2D(this.OptimizeTextureRatio ? optimalTextureSize : this.VertexDataCount,
                this.OptimizeTextureRatio ? optimalTextureSize : this.GroupSize,
                TextureFormat.RGBAFloat, false, true)
            {
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Point,
            };
        }

        private void DestroyVertexDataTexture()
        {
            if (this._vertexDataTexture)
            {
                // Destroy is not allowed outside play mode, so edit mode uses DestroyImmediate.
                if (Application.isPlaying)
                {
                    Destroy(this._vertexDataTexture);
                }
                else
                {
                    DestroyImmediate(this._vertexDataTexture);
                }
                this._vertexDataTexture = null;
            }
        }

        private void UpdateVertexDataTexture()
        {
            if (!this._vertexDataTexture)
            {
                // Raised when Update finds Dirty set while no texture exists, as after Clear.
                throw new MissingReferenceException("VertexDataTexture hasn't been initialized");
            }
            this._vertexDataTexture.LoadRawTextureData(this._vertexDataTextureBytes);
            this._vertexDataTexture.Apply();
        }

        private int OptimalTextureSize()
        {
            // Example: GroupSize 2048 and VertexDataCount 4 give sqrt(8192), which truncates to 90
            // and rounds up to 128.
            return GetUpperPowerOfTwo((int)Mathf.Sqrt(this.GroupSize * this.VertexDataCount));
        }

        private static int GetUpperPowerOfTwo(int value)
        {
            int n;

            // Doubles from 1 until n reaches value; any value of 1 or less returns 1.
            for (n = 1; n < value; n *= 2)
            {
            }

            return n;
        }

        internal void SetVector4(Vector4 data, int dataIndex, int billboardIndex)
        {
            // Example: billboard 3, data slot 1 and 64-byte entries give index0 192 and index1
            // 208, with component i at 208 + 4i; the bytes are in BitConverter's machine order.
            int index0 = billboardIndex * this.EntryByteSize;

            for (int i = 0; i < 4; i++)
            {
                byte[] bytes = BitConverter.GetBytes(data[i]);
                int index1 = index0 + dataIndex * _vertexDataChannels * _bytePrecision;

                for (int j = 0; j < _bytePrecision; j++)
                {
                    this._vertexDataTextureBytes[index1 + i * _vertexDataChannels + j] = bytes[j];
                }
            }
        }

        internal class BillboardObject
        {
            public HexIndex Position;

            public int Index;

            public bool Active;

            public Vector4[] Data;

            /// <summary>
            /// Entries start active; Add assigns their Index.
            /// </summary>
            public BillboardObject(HexIndex position, params Vector4[] data)
            {
                this.Position = position;
                this.Active = true;
                this.Data = data;
            }
        }
    }
}
