/*
 * Builds two RGBAFloat point-sampled textures that let shaders light the board from nearby stars,
 * and publishes them as global shader textures. The lookup texture holds one entry per star, made
 * of position plus falloff and then color with the falloff radius in alpha. The index texture
 * gives each hex cell up to four star indices into that lookup. Game mode reads the non-void
 * systems from the board map, and demo mode uses up to four scene stars. All writes go to CPU byte
 * arrays and set Dirty, and Update uploads both arrays to the GPU once per change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.Scripts;
using Prosper;
using Prosper.Board;
using Sirenix.OdinInspector;
using Starborne.Commons.Board;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Starborne.Graphics
{
    
    /// <summary>
    /// Integer data-textures are hard. To cut corners we put the *float representation* of an int into each pixels' value a.k.a. what is stored is 1234567.0 and not 1234567/255 , 1234567/255^2 , 1234567/255^3 , 1234567/255^4 for example.
    /// </summary>
    public class LightingVertexDataTexture : MonoBehaviour
    {
        public Mode SetupMode;
        [ShowIf("IsDemo")]
        public DemoLight[] DemoLights = new DemoLight[_starIndicesCount];
        public float RadiusMultiplier = 8f;

        private const int _starIndicesCount = 4; // because we deem this enough to render beautiful lighting results. Also, this number is the amount of channels for the vertex data texture
        /// <summary>
        /// This is keyed by each star prefab's position in CelestialPrefabManager's list and looked
        /// up by a cell's PrefabId, so those two must agree. An id with no entry makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, Star> _starsTempData = new Dictionary<int, Star>();

        private const int _vertexDataChannels = 4; // Because ARGB Float data textures have 4 channels and this goes hand in hand with our _starIndicesCount constraint (we will place the max of X,Y,Z,F (xyz position and falloff radius) next to each other (for memory alignment purposes)
        /// <summary>
        /// How many bytes are used to store one value
        /// </summary>
        private const int _bytePrecision = 4;

        /// <summary>
        /// Any write to the byte arrays sets this. Update uploads both textures and then clears it.
        /// </summary>
        internal bool Dirty;
        private byte[] _starIndexTextureBytes;
        private Texture2D _starIndexTexture;

        private byte[] _starsLookupTextureBytes;
        private Texture2D _starsLookupTexture;

        /// <summary>
        /// Holds, for each index-texture texel, four distances that parallel its four channels. A
        /// value of float.MaxValue marks a free channel.
        /// </summary>
        private float[,][] _distanceToClosestStar;
        private const int _starsDataCount = 2; // position,falloff and color,intensity
        private const string _starIndexTextureName="_StarIndexDataTex";
        private const string _starLookupTextureName="_StarLookupDataTex";

        /// <summary>
        /// Both sizes are per side in entries. The lookup texture is twice as wide because each
        /// entry spans two pixels.
        /// </summary>
        private int _starIndexTextureSize;
        private int _starsLookupTextureSize;

        protected bool IsDemo()
        {
            return SetupMode == Mode.Demo;
        }

        public void OnValidate()
        {
            // Trims the array to at most four entries, since the demo only has four channels to
            // fill.
            if(DemoLights.Length > _starIndicesCount) DemoLights = DemoLights.Take(_starIndicesCount).ToArray();
        }

        public void Start()
        {
            switch(SetupMode)
            {
                    case Mode.Game:
                    {
                        SetupForGame();
                    }
                    break;
                    case Mode.Demo:
                    {
                        SetupForDemo();
                    } break;
                // Any Mode value other than Game or Demo is rejected here.
                default: throw new ArgumentOutOfRangeException();
            }
        }

        [ContextMenu("Setup from Map data")]
        void SetupForGame()
        {
            // GetUpperPowerOfTwo(700) gives 1024, so the index texture is 1024 by 1024 texels.
            _starIndexTextureSize = IndexTextureSize();

            // _systems is static, so every instance shares it, and each game setup replaces it.
            _systems = BoardManager.GetMap().Systems
                // filter out void systems
                .Where(s => Cell.At(s.Value.GetCenter()).ContentType.Type != ContentType.Void)
                // convert into a dictionary
                .ToDictionary(s => s.Key, s => s.Value);
            Debug.Log($"all system centers: {BoardManager.GetMap().Systems.Count}, non-void system center:{_systems.Count}");
            var systemsCount = _systems.Count+1; // +1 to add a sentinel index
            // For example, 50 systems plus the sentinel give 51, whose square root 7.14 rounds up
            // to 8, so the lookup holds 64 entries.
            _starsLookupTextureSize = GetUpperPowerOfTwo(Mathf.CeilToInt(Mathf.Sqrt(systemsCount)));
            _starIndexTextureBytes   = new byte[_starIndexTextureSize   * _starIndexTextureSize   * _vertexDataChannels * _bytePrecision]; // setting the initial index of stars to zero means there are no stars
            _starsLookupTextureBytes = new byte[_starsLookupTextureSize * _starsLookupTextureSize * _starsDataCount * _vertexDataChannels * _bytePrecision];
            
            // Order matters in this setup. The sizes and byte arrays must exist before the
            // textures and distances, and the temp data must exist before both passes that read
            // prefab data.
            CreateVertexDataTexture(ref _starIndexTexture   ,_starIndexTextureSize);
            CreateVertexDataTexture(ref _starsLookupTexture ,_starsLookupTextureSize,dataCount : _starsDataCount);
            InitDistancesArray();
            // CreateStarsDataTextureFromMap and ProcessMap both walk _systems starting at index 1.
            // The index written per cell therefore names that system's lookup entry, as long as
            // _systems does not change between the two calls.
            SetStarsTempData();
            CreateStarsDataTextureFromMap();
            ProcessMap();
            Shader.SetGlobalTexture(_starIndexTextureName , _starIndexTexture);
            Shader.SetGlobalTexture(_starLookupTextureName, _starsLookupTexture);
        }
        
        static int IndexTextureSize()
        {
            var size= GetUpperPowerOfTwo(700);
            return size;
        }

        [ContextMenu("Setup for Demo")]
        [Button()]
        void SetupForDemo()
        {
            // Here the index texture is a single texel.
            _starIndexTextureSize = 1;
            var systemsCount = _starIndicesCount;
            // Four lights give a square root of 2, so this is a 2 by 2 lookup texture.
            _starsLookupTextureSize = GetUpperPowerOfTwo(Mathf.CeilToInt(Mathf.Sqrt(systemsCount)));
            _starIndexTextureBytes   = new byte[_starIndexTextureSize   * _starIndexTextureSize   * _vertexDataChannels * _bytePrecision]; // setting the initial index of stars to zero means there are no stars
            _starsLookupTextureBytes = new byte[_starsLookupTextureSize * _starsLookupTextureSize * _starsDataCount * _vertexDataChannels * _bytePrecision];
            
            CreateVertexDataTexture(ref _starIndexTexture   , _starIndexTextureSize);
            CreateVertexDataTexture(ref _starsLookupTexture , _starsLookupTextureSize,dataCount : _starsDataCount);
            
            for (int i = 0; i < systemsCount; i++)
            {
                var demoLight = i < DemoLights.Length ? DemoLights[i] : null;
                // Entries fill row by row. For example, i = 3 with size 2 lands at (1, 1).
                var x = i % _starsLookupTextureSize;
                var y = i / _starsLookupTextureSize;
                // An empty slot gets all zeros, so it adds no light.
                if(demoLight==null || demoLight.StarVisual == null)
                {
                    SetVector4(Vector4.zero, _starsDataCount, 0, x, y, ref _starsLookupTextureBytes, _starsLookupTextureSize); // position and falloff
                    SetVector4(Vector4.zero, _starsDataCount, 1, x, y, ref _starsLookupTextureBytes, _starsLookupTextureSize); // color and intensity
                    continue;
                }
                var position = demoLight.StarVisual.transform.position;
                var positionAndFalloff = new Vector4(position.x  , position.y  , position.z  ,0);
                // Position w stays 0. Alpha is overwritten on the next lines with the falloff
                // radius scaled by RadiusMultiplier.
                var colorAndIntensity  = demoLight.StarVisual.LighCookieColor * demoLight.StarVisual.StarIntensity * demoLight.Intensity;
                var colorAndFalloff = (Color) colorAndIntensity;
                colorAndFalloff.a = demoLight.StarVisual.LightCookieRadius * RadiusMultiplier; 
                SetVector4(positionAndFalloff , _starsDataCount, 0, x, y, ref _starsLookupTextureBytes, _starsLookupTextureSize);
                SetVector4(colorAndFalloff    , _starsDataCount, 1, x, y, ref _starsLookupTextureBytes, _starsLookupTextureSize);
            }
            
            for (int x = 0; x < systemsCount; x++) // since the first sampler is all zero and "RGBA" we need a scheme that assigns "R" a 1 at a different spatial locations, since "writing" it each time will change previous contributions
            {
                // After this loop the lone texel holds (0, 1, 2, 3), which points each channel at
                // one of the four lookup entries.
                SetPixelComponent(x, x, 0, 0, ref _starIndexTextureBytes, _starIndexTextureSize);
            }
            
            Dirty = true; // triggering update for upload to the gpu

            Shader.SetGlobalTexture(_starIndexTextureName , _starIndexTexture);
            Shader.SetGlobalTexture(_starLookupTextureName, _starsLookupTexture);
            
            // Update is not called by the engine outside play mode here, so it is invoked directly
            // to upload.
            if(!Application.isPlaying) Update();
        }

        void CreateStarsDataTextureFromMap()
        {
            // Entry 0 is the all-zero sentinel. An index texel left at 0 therefore points at no
            // light.
            SetVector4(Vector4.zero, _starsDataCount, 0, 0, 0, ref _starsLookupTextureBytes, _starsLookupTextureSize); // position and falloff
            SetVector4(Vector4.zero, _starsDataCount, 1, 0, 0, ref _starsLookupTextureBytes, _starsLookupTextureSize); // color and intensity

            // creating the sampler that contains all star positions and their data i.e. one entry per system
            var starIndex = 1;
            foreach (var system in _systems)
            {
                var starHex = system.Value.GetCenter();
                int prefabId = Cell.At(starHex).ContentType.PrefabId;

                var x = starIndex % _starsLookupTextureSize;
                var y = starIndex / _starsLookupTextureSize;
                var position = _XHexIndex.ToVector3(starHex);
                var positionAndFalloff = new Vector4(position.x  , position.y  , position.z  ,0);
                    
                // The color is scaled by intensity. The cast yields a Color so that alpha can
                // carry the scaled falloff.
                var color = _starsTempData[prefabId].Color * _starsTempData[prefabId].Intensity;
                var colorAndFalloff = (Color) color;
                colorAndFalloff.a = _starsTempData[prefabId].Falloff * RadiusMultiplier; // multiplying by t to make it more visible in editor and in-game 
                SetVector4(positionAndFalloff , _starsDataCount, 0, x, y, ref _starsLookupTextureBytes, _starsLookupTextureSize);
                SetVector4(colorAndFalloff    , _starsDataCount, 1, x, y, ref _starsLookupTextureBytes, _starsLookupTextureSize);
                starIndex++;
            }
        }

        private void ProcessMap()
        {
            var starIndex = 1;
            foreach (var system in _systems)
            {
                var starHex = system.Value.GetCenter();
                var prefabId = Cell.At(starHex).ContentType.PrefabId;
                // Each system's star index is written into every cell within its scaled falloff.
                Splat(starHex,prefabId,starIndex);
                starIndex++;
            }
        }

        void Splat(HexIndex starHex, int prefabId , int starIndex)
        {
            // For example, a falloff of 2.3 with a multiplier of 8 gives ceil(18.4), which is 19
            // hexes.
            var radius = Mathf.CeilToInt(_starsTempData[prefabId].Falloff * RadiusMultiplier);
            var area = starHex.GetArea(radius);
            foreach (var hexIndex in area)
            {
                // Hexes whose Length exceeds 350 are skipped and get no entry.
                if(hexIndex.Length>350) continue;
                SetStarIndexTextureEntry(hexIndex, starHex , starIndex);
            }
        }

        void SetStarIndexTextureEntry(HexIndex hexIndex, HexIndex starHex , int starIndex)
        {
            // The distance is measured in world space between the cell and the star centers.
            // GetIndex uses it to decide which stars a texel keeps.
            var distance = Vector3.Magnitude(_XHexIndex.ToVector3(hexIndex) - _XHexIndex.ToVector3(starHex));
            var texel = Hex2Tex(hexIndex);
            var x = (int) texel.x;
            var y = (int) texel.y;
            var componentIndex = 0;
            // When all four channels already hold closer stars, this texel stays unchanged.
            if(!GetIndex(ref componentIndex,x,y,distance)) return; // we are full
            SetPixelComponent(starIndex, componentIndex, x , y , ref _starIndexTextureBytes, _starIndexTextureSize);
            Dirty = true;
        }
        
        /// <summary>
        /// Takes the channel with the largest stored distance, so empty channels are used first
        /// and only the farthest stored star is replaced by a closer one.
        /// </summary>
        bool GetIndex(ref int componentIndex,int x, int y, float distance)
        {
            // With ties, the lowest channel wins. A fresh texel therefore fills channel 0 first,
            // then 1, 2 and 3.
            var largest = 0;
            for (int i = 1; i < _starIndicesCount; i++)
            {
                if(_distanceToClosestStar[x,y][i]>_distanceToClosestStar[x,y][largest]) largest = i;
            }
            // For example, with stored distances of 5, 9, 3 and 7, a new distance of 6 replaces
            // the 9 in channel 1, while 9 or more is rejected.
            if(distance>=_distanceToClosestStar[x,y][largest]) return false;
            _distanceToClosestStar[x,y][largest]=distance;
            componentIndex = largest;
            return true;
        }
        
        void SetStarsTempData()
        {
            _starsTempData.Clear();
            // c follows the enumeration order of the prefab list, which becomes the key that
            // PrefabId is matched against.
            var c = 0;
            var starTilePrefabs = CelestialPrefabManager.GetPrefabs(ContentType.Star);
            foreach (var tilePrefab in starTilePrefabs)
            {
                var star = tilePrefab.GameObject.GetComponent<StarVisuals>();
                _starsTempData.Add(c,new Star { Color = star.LighCookieColor, Intensity = star.LightCookieIntensity, Falloff = star.LightCookieRadius });
                c++;
            }
        }
        
        internal struct Star
        {
            public Color Color;
            public float Intensity;
            public float Falloff;
        }

        public enum Mode
        {
            Game,
            Demo
        }
        
        static void CreateVertexDataTexture(ref Texture2D dataTexture, int textureSize,int dataCount = 1)
        {
            DestroyVertexDataTexture(ref dataTexture);
            // The width is multiplied by dataCount so each entry's pixels sit side by side in a
            // row. Point filtering and clamping stop neighbouring floats from blending.
            dataTexture = new Texture2D(textureSize * dataCount, textureSize, TextureFormat.RGBAFloat, false, true)
            {
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Point
            };
        }

        static void DestroyVertexDataTexture(ref Texture2D dataTexture)
        {
            if (!dataTexture) return;
            if (Application.isPlaying) Destroy(dataTexture);
            else DestroyImmediate(dataTexture);
            dataTexture = null;
        }

        static void UpdateVertexDataTexture(ref Texture2D dataTexture , byte[] dataTextureBytes)
        {
            if (!dataTexture) throw new MissingReferenceException(dataTexture.name + " hasn't been initialized");
            // The array length must equal width times height times 16 bytes. Both setups size
            // their arrays to match the textures they create.
            dataTexture.LoadRawTextureData(dataTextureBytes);
            dataTexture.Apply();
        }

        static void SetVector4(Vector4 data, int dataCount, int dataIndex, int x, int y, ref byte[] vertexDataTextureBytes , int textureSize)
        {
            // For example, a size 2 lookup (dataCount 2) has a row stride of 128 bytes. At x = 1,
            // y = 1 and dataIndex 1, writing starts at 128 + 32 + 16 = 176.
            var texelIndex = y * textureSize * dataCount * _vertexDataChannels * _bytePrecision; // in one column take all texels for that row
            var pixelIndex = x * dataCount      * _vertexDataChannels * _bytePrecision; // in the row take that dataset i.e. offsetX
            for (int i = 0; i < 4; i++)
            {
                var bytes = BitConverter.GetBytes(data[i]);
                for (int j = 0; j < 4; j++)
                {
                    var index = texelIndex + pixelIndex + (dataIndex * _vertexDataChannels * _bytePrecision);
                    vertexDataTextureBytes[index + i * _bytePrecision + j] = bytes[j];
                }
            }
        }

        static void SetPixelComponent(int value, int dataComponentIndex, int x, int y, ref byte[] vertexDataTextureBytes , int textureSize)
        {
            // The integer is stored as its float value, as the class summary describes.
            var bytes = BitConverter.GetBytes((float)value);
            var texelIndex = y * textureSize * _vertexDataChannels *_bytePrecision; // in one column take all texels for that row
            var pixelIndex = x * _vertexDataChannels * _bytePrecision; // in the row take that dataset i.e. offsetX
            for (int j = 0; j < 4; j++)
            {
                // Each channel takes four bytes. For example, size 1024 at x = 3, y = 2, channel 1
                // starts at 32768 + 48 + 4 = 32820.
                var index = texelIndex + pixelIndex + (dataComponentIndex * _vertexDataChannels);
                vertexDataTextureBytes[index + j] = bytes[j];
            }
        }

        
        
        Vector2 Hex2Tex(HexIndex hexIndex)
        {
            // This centers hex (0, 0) in the texture. With size 1024, hex (-3, 10) maps to texel
            // (509, 522).
            var offset = _starIndexTextureSize / 2;
            return new Vector2(hexIndex.Q + offset, hexIndex.R + offset);;
        }

        private static Dictionary<int, ASystem> _systems;

        static int GetUpperPowerOfTwo(int value)
        {
            // Returns the smallest power of two that is at least value. An input of 0 or 1 gives
            // 1, 9 gives 16 and 700 gives 1024.
            int power = 1;
            while (power < value)
            {
                power *= 2;
            }
            return power;
        }

        void InitDistancesArray()
        {
            // This allocates size squared small arrays, which is over a million for the 1024 game
            // texture.
            _distanceToClosestStar = new float[_starIndexTextureSize,_starIndexTextureSize][];
            for (int i = 0; i < _starIndexTextureSize; i++)
            {
                for (int j = 0; j < _starIndexTextureSize; j++)
                {
                    _distanceToClosestStar[i,j] = new float[_starIndicesCount];
                    for (int k = 0; k < _starIndicesCount; k++)
                    {
                        _distanceToClosestStar[i,j][k] = float.MaxValue;
                    }
                }
            }
        }

        public void Update()
        {
            // Uploading only when Dirty is set avoids pushing both textures to the GPU every
            // frame.
            if (!Dirty) return;
            UpdateVertexDataTexture(ref _starIndexTexture   , _starIndexTextureBytes);
            UpdateVertexDataTexture(ref _starsLookupTexture , _starsLookupTextureBytes);
            Dirty = false;
        }
        public void OnDestroy()
        {
            _starIndexTextureBytes = null;
            DestroyVertexDataTexture(ref _starIndexTexture);
            // Both textures are destroyed and their fields set to null, so a later setup starts
            // from scratch.
            DestroyVertexDataTexture(ref _starsLookupTexture);
        }

        [Serializable]
        public class DemoLight
        {
            public StarVisuals StarVisual;
            public float Intensity = 1f;
        }
    }
}
