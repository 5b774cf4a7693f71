/*
 * Derives a star's luminosity, temperature, radius and color from its spectral type and luminosity
 * class, and builds the billboard quads for the star and its optional corona. Each enum value
 * indexes a row of a range table, and FromRange picks a point inside that row with Mathf.Lerp.
 * GetRadius combines the temperature and luminosity results into a radius. Init packs StarColor
 * scaled by StarIntensity, plus a size vector, into one quad that the main filter and the corona
 * filter both use. In the editor Update reruns Init every frame, and OnDestroy frees the meshes.
 */
using System;
using Assets.Code;
using Assets.Code.Components.Renderers;
using Prosper.Board;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;

namespace Assets.Scripts
{
    [ExecuteInEditMode]
    public class StarVisuals : CelestialBodyVisuals {

        public Color StarColor;
        public Color LighCookieColor;
        public float StarIntensity;
        public float LightCookieIntensity;
        public bool DisplayCorona;
        public MeshFilter BillboardCoronaMeshFilter;
        [Range(0,5)]
        [Tooltip("Corona extent from star surface")]
        public float CoronaRadius;
        [Range(-1,1)]
        [Tooltip("Corona offset from star surface")]
        public float CoronaSurfaceOffset;
        public float LightCookieRadius;
        [HideInInspector]
        public SpectralTypes SpectralType;
        [HideInInspector]
        public float SpectralTypeRange = .5f;
        [HideInInspector]
        public LuminosityClasses LuminosityClass;
        const int _spectralTypesCount = 7;

        // output ranges
        readonly Vector2[] _absoluteMagnitudes = new[]
        {
            new Vector2(-10,-7), // "Hypergiant"
            new Vector2(-8 ,-6), // "Supergiant"
            new Vector2(-5 ,.5f),// "Giant"
            new Vector2(.1f,3), // "Subgiant"
            new Vector2(-4,17), // "MainSequence"
            new Vector2(10,15), // "Dwarf"
        };
        /// <summary>
        /// Rows are indexed by (int)SpectralType from O to M. GetColor divides these values by 60,
        /// the top of the O row.
        /// </summary>
        readonly Vector2[] _temperatures = new[]
        {
            new Vector2(30  ,60),   // O
            new Vector2(10  ,30),   // B
            new Vector2(7.5f,10),   // A
            new Vector2(6   ,7.5f), // F
            new Vector2(5   ,6),    // G
            new Vector2(3.5f,5),    // K
            new Vector2(2   ,3.5f), // M
        };

        /// <summary>
        /// Each row also follows the SpectralTypes order. Its x value is larger than its y, so the
        /// lerp runs from the hot end down.
        /// </summary>
        readonly Vector2[] _temperaturesSolarUnits = new[]
        {
            new Vector2(9.4f ,5.69f),   // O
            new Vector2(5.09f,1.84f),   // B
            new Vector2(1.63f,1.26f),   // A
            new Vector2(1.2f ,1.03f),   // F
            new Vector2(1.07f,0.92f),   // G
            new Vector2(0.9f ,0.67f),   // K
            new Vector2(0.65f,0.4f),    // M
        };
        
        #region methods
        static float GetLuminosity(float absoluteMagnitude)
        {
            // This is 100^(1/5), about 2.512.
            float hundredPow26 = Mathf.Pow(100, 1.0f/5.0f);
            // For example, a magnitude of 4.83 gives 10^0, which is 1. A magnitude of -0.17 gives
            // 10^(5/2.512), about 97.8.
            return Mathf.Pow(10, (absoluteMagnitude - 4.83f) / -hundredPow26);
        }
        
        public float GetLuminosity()
        {
            return GetLuminosity(GetStarAbsoluteMagnitude());
        }
        
        static float FromRange(float range, Vector2 bounds)
        {
            // Mathf.Lerp clamps its t to the range 0 to 1, so any range value outside it returns
            // an end of the bounds.
            return Mathf.Lerp(bounds.x, bounds.y, range);
        }

        public float GetStarAbsoluteMagnitude()
        {
            var bounds = _absoluteMagnitudes[(int) LuminosityClass];
            // The midpoint of the class range is always used. For example, Giant (-5, 0.5) gives
            // -2.25, and MainSequence (-4, 17) gives 6.5.
            return FromRange(0.5f, bounds);
        }

        public float GetStarTemperatureInSolarUnits()
        {
            var bounds = _temperaturesSolarUnits[(int) SpectralType];
            // For example, G (1.07, 0.92) gives 0.995.
            return FromRange(.5f, bounds);
        }
        
        public float GetStarTemperatureInKelvin()
        {
            var bounds = _temperatures[(int) SpectralType];
            // SpectralTypeRange is divided by 7 before the lerp. The default 0.5 gives t of about
            // 0.0714, so G (5, 6) yields about 5.07.
            return FromRange(SpectralTypeRange/_spectralTypesCount, bounds);
        }

        public static float GetRadiusInSolarUnits(float temperature,float luminosity)
        {
            var tpow4 = Mathf.Pow(temperature, 4);
            // Gives sqrt(L / T^4). For example, T = 1 and L = 1 give 1.
            var r = Mathf.Sqrt(luminosity / tpow4);
            return r;
        }
        
        public float GetRadius()
        {
            // For a MainSequence G star, T is 0.995 and L is about 0.216, so the radius comes out
            // near 0.47.
            var temp = GetStarTemperatureInSolarUnits();
            var lum = GetLuminosity();
            return GetRadiusInSolarUnits(temp,lum);
        }
        
        public Color GetColor(float temperature)
        {
            // Dividing by 60 maps the table range of 2 to 60 onto about 0.033 to 1 of the
            // gradient, which Evaluate then samples.
            return MapGenerator.Instance.KelvinColor.Evaluate(temperature/60);
        }

        public Color GetColor()
        {
            return GetColor(GetStarTemperatureInKelvin());
        }

        protected void Start()
        {
            // Builds the meshes once at startup in play mode. In the editor, Update does this
            // every frame instead.
            Init();
        }

        protected void Update()
        {
            if(!Application.isPlaying) Init();
        }

        protected void OnDestroy()
        {
            if (Application.isPlaying) Destroy(BillboardMeshFilter.sharedMesh);
            else DestroyImmediate(BillboardMeshFilter.sharedMesh);

            if (DisplayCorona)
            {
                if (Application.isPlaying) Destroy(BillboardCoronaMeshFilter.sharedMesh);
                else DestroyImmediate(BillboardCoronaMeshFilter.sharedMesh);
            }
        }

        [ContextMenu("Update")]
        public void Init()
        {
            Color color = StarColor;
            var sizeData=GetSizeData();
            // Intensity scales all four channels of StarColor, alpha included, before it becomes
            // the quad's vertex color.
            var mesh = CreateBillboardQuad(color*StarIntensity,sizeData);
            if (Application.isPlaying)
            {
                BillboardMeshFilter.mesh = mesh;
                if (DisplayCorona) BillboardCoronaMeshFilter.mesh = mesh; // create a copy of mesh
            }
            else
            {
                BillboardMeshFilter.sharedMesh = mesh;
                if (DisplayCorona) BillboardCoronaMeshFilter.sharedMesh = mesh; // create a copy of mesh
            }
        }

        public Vector4 GetSizeData()
        {
            // The light cookie radius is doubled here, while the other three components pass
            // through unchanged.
            return new Vector4(Radius,CoronaRadius,CoronaSurfaceOffset, LightCookieRadius * 2);
        }

        #endregion

        public enum LuminosityClasses
        {
            Hypergiant,
            Supergiant,
            Giant,
            Subgiant,
            MainSequence,
            Dwarf
        }

        public enum SpectralTypes
        {
            O,
            B,
            A,
            F,
            G,
            K,
            M
        }
        
        
    }
}
