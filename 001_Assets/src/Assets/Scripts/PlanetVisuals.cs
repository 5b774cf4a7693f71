/*
 * Packs a planet's look into billboard quad meshes for its body, its optional halo and its rings.
 * Init folds the diffuse row, the ramp settings and the radius into one vertex color and builds a
 * quad from it through the base class's CreateBillboardQuad. Init then builds a second quad for
 * all ring filters. In the editor Update calls Init every frame so inspector edits show at once,
 * and OnDisable destroys the generated meshes so they do not pile up.
 */
using System;
using Assets.Code;
using Assets.Code.Components.Renderers;
using Assets.Scripts;
using Prosper.Board;
using Sirenix.OdinInspector;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;

namespace Assets.Scripts
{
    [ExecuteInEditMode]
    public class PlanetVisuals : CelestialBodyVisuals {
        
        [Tooltip("Pick texture row in diffuse sampler")]
        public int Row;
        public float RowCount = 8;
        [Tooltip("Ramp Variation is the vertical axis of the gradient map lookup texture")]
        [Range(0,1)]
        public float RampVariation;
        [Tooltip("Ramp Blend is the amount of color grading, 1 is max, 0 is pure original diffuse")]
        [Range(0,1)]
        public float RampBlend;
        public bool DisplayHalo;
        [DisplayBasedOnBool("DisplayHalo")]
        public MeshFilter BillboardHaloMeshFilter;
        public bool DisplayRings;
        public MeshFilter[] RingMeshFilters;
        [ShowIf("DisplayRings")]
        public float RingsInnerRadius=1;
        [ShowIf("DisplayRings")]
        public float RingsRadius=2;
        [ShowIf("DisplayRings")]
        public float RingsVariation;

        #region methods

        protected void OnDisable()
        {
            // Destroy is not allowed outside play mode, so editor teardown uses DestroyImmediate.
            // This pattern repeats for every generated mesh here.
            if (Application.isPlaying) Destroy(BillboardMeshFilter.sharedMesh);
            else DestroyImmediate(BillboardMeshFilter.sharedMesh);
            if (DisplayHalo)
            {
                if (Application.isPlaying) Destroy(BillboardHaloMeshFilter.sharedMesh);
                else DestroyImmediate(BillboardHaloMeshFilter.sharedMesh);
            }
            // Every ring filter holds the same ring quad, so this loop destroys that mesh through
            // each filter in turn.
            foreach (var meshFilter in RingMeshFilters)
            {
                if (Application.isPlaying) Destroy(meshFilter.sharedMesh);
                else DestroyImmediate(meshFilter.sharedMesh);
            }
        }

        const float _rangeScale = 5; // for radius in color - necessary because no HD color
        protected void Update()
        {
            // With ExecuteInEditMode the mesh is rebuilt every editor frame, so inspector changes
            // appear without entering play mode.
            if(!Application.isPlaying) Init();
        }

        [ContextMenu("Init")]
        [Sirenix.OdinInspector.Button()]
        public void Init()
        {
            // Channels are row fraction, ramp variation, ramp blend and scaled radius. For
            // example, Row 3 with RowCount 8 gives 0.375 in red, and Radius 2.5 gives 0.5 in
            // alpha.
            Color color = new Color(Row / RowCount, RampVariation, RampBlend, GetRadiusInColor());
            var mesh = CreateBillboardQuad(color);
            if (Application.isPlaying)
            {
                BillboardMeshFilter.mesh = mesh;// create a copy of mesh
                if (DisplayHalo)  BillboardHaloMeshFilter.mesh = mesh; // create a copy of mesh
            }
            else
            {
                BillboardMeshFilter.sharedMesh = mesh;
                if(DisplayHalo)
                {
                    BillboardHaloMeshFilter.sharedMesh = mesh;
                }   
            }

            // The ring quad uses only the blue and alpha channels: RingsVariation, and the same
            // Radius / 5 scaling as the body.
            var ringColor = new Color(0,0,RingsVariation,Radius/_rangeScale);
            var ringMesh = CreateBillboardQuad(ringColor);
            foreach (var rings in RingMeshFilters)
            {
                // Rings stay in the hierarchy and are only toggled, so switching DisplayRings back
                // on needs no rebuild.
                rings.gameObject.SetActive(DisplayRings);
                if (Application.isPlaying) rings.mesh = ringMesh;
                else rings.sharedMesh = ringMesh;
            }
        }

        float GetRadiusInColor()
        {
            // For example, Radius 2.5 becomes 0.5.
            return Radius / _rangeScale;
        }
        #endregion
    }
}
