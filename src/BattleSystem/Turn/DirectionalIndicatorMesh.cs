/*
 * Draws a flat strip between two world points as a stretched quad, optionally split into two
 * segments with different materials at a fraction of its length. The constructor loads two
 * materials from Resources, keeps an instantiated copy of each, and builds one unit quad. The
 * public RenderMesh works out the split point, and the private overload places the quad with a
 * translate-rotate-scale matrix. Graphics.DrawMesh only draws for the current frame, so RenderMesh
 * has to be called every frame the strip should stay visible.
 */
using DalreDex.Core;
using UnityEngine;

namespace DalreDex.BattleSystem.Turn
{
    public class DirectionalIndicatorMesh
    {
        private const string DIRECTIONAL_INDICATOR_MATERIAL_PATH = "BattleSystem/Materials/DirectionIndicatorMaterial";
        private const string DIRECTIONAL_INDICATOR_ALT_MATERIAL_PATH = "BattleSystem/Materials/DirectionIndicatorAltMaterial";

        /// <summary>
        /// The constructor replaces this mesh with the quad returned by BuildMesh.
        /// </summary>
        private Mesh m_MainMesh = new Mesh();
        private Material m_MainMaterial;
        private Material m_AlternateMaterial;
        /// <summary>
        /// Used as the quad's local X scale, so it is the strip's world width across its direction.
        /// </summary>
        private float m_IndicatorWidth;

        public DirectionalIndicatorMesh(float a_IndicatorWidth)
        {
            //Setup resources.
            Material materialBase = Resources.Load<Material>(DIRECTIONAL_INDICATOR_MATERIAL_PATH);
            Assert.Check(materialBase != null, "Could not find path indicator material at BattleSystem/Materials/DirectionIndicatorMaterial");

            // Instantiate makes a separate material copy, so changes to it do not reach the loaded
            // asset.
            m_MainMaterial = GameObject.Instantiate(materialBase);

            materialBase = Resources.Load<Material>(DIRECTIONAL_INDICATOR_ALT_MATERIAL_PATH);
            Assert.Check(materialBase != null, "Could not find path indicator material at BattleSystem/Materials/DirectionIndicatorAltMaterial");

            m_AlternateMaterial = GameObject.Instantiate(materialBase);

            //Setup mesh.
            m_IndicatorWidth = a_IndicatorWidth;

            m_MainMesh = BuildMesh();
        }

        /// <summary>
        /// Builds a 1x1 quad on the XZ plane, centred on the origin and spanning -0.5 to 0.5 on
        /// both axes. A matrix centred on the segment midpoint with Z scale equal to the length
        /// then stretches it exactly from start to end.
        /// </summary>
        private Mesh BuildMesh()
        {
            Mesh resultMesh = new Mesh();

            Vector3[] vertices =
            {
                new Vector3( 0.5f, 0.0f, -0.5f),
                new Vector3(-0.5f, 0.0f, -0.5f),
                new Vector3( 0.5f, 0.0f,  0.5f),
                new Vector3(-0.5f, 0.0f,  0.5f)
            };

            int[] triangles =
            {
                0, 1, 2,
                3, 2, 1
            };

            // V goes from 0 at z = -0.5 to 1 at z = 0.5, so V runs along the strip from its start
            // to its end.
            Vector2[] uvs =
            {
                new Vector2(0, 0),
                new Vector2(1, 0),
                new Vector2(0, 1),
                new Vector2(1, 1)
            };

            resultMesh.vertices = vertices;
            resultMesh.triangles = triangles;
            resultMesh.uv = uvs;

            // Bounds are needed for culling the drawn mesh, and normals are needed for lighting.
            resultMesh.RecalculateBounds();
            resultMesh.RecalculateNormals();

            return resultMesh;
        }

        /// <summary>
        /// a_MainAlternateSwitchUnit is the fraction of the length drawn with the main material,
        /// and the rest uses the alternate one. For example, with start (0,0,0), end (0,0,4) and
        /// 0.25, switchDistance is 1. The main part covers z 0 to 1 and the alternate part covers z
        /// 1 to 4. Values of 1 or more draw the whole strip with the main material.
        /// </summary>
        public void RenderMesh(float a_DeltaTime, Vector3 a_StartPosition, Vector3 a_EndPosition, float a_MainAlternateSwitchUnit)
        {
            if(a_MainAlternateSwitchUnit < 1.0f)
            {
                Vector3 directionVector = a_EndPosition - a_StartPosition;
                float distance = directionVector.magnitude;

                // When start and end coincide and the fraction is below 1, nothing is drawn this
                // frame.
                if (distance > 0)
                {
                    Vector3 direction = directionVector * (1.0f / distance);

                    float switchDistance = distance * a_MainAlternateSwitchUnit;
                    Vector3 switchEndPosition = a_StartPosition + direction * switchDistance;

                    RenderMesh(a_StartPosition, switchEndPosition, m_MainMesh, m_MainMaterial);
                    RenderMesh(switchEndPosition, a_EndPosition, m_MainMesh, m_AlternateMaterial);
                }
            }
            else
            {
                RenderMesh(a_StartPosition, a_EndPosition, m_MainMesh, m_MainMaterial);
            }
        }

        /// <summary>
        /// The quad is centred on the midpoint, rotated so local Z points along the segment, and
        /// scaled on Z by the length. For example, start (0,0,0) and end (0,0,4) give centre
        /// (0,0,2) and Z scale 4, so the quad covers z 0 to 4.
        /// </summary>
        private void RenderMesh(Vector3 a_StartPosition, Vector3 a_EndPosition, Mesh a_Mesh, Material a_Material)
        {
            Matrix4x4 matrix;

            //Code based on PathIndicatorMesh.
            Vector3 directionVector = a_EndPosition - a_StartPosition;
            float distance = directionVector.magnitude;

            if (distance > 0)
            {
                Vector3 direction = directionVector * (1.0f / distance);
                Vector3 matrixPosition = a_StartPosition + (direction * (distance * 0.5f));

                matrix = Matrix4x4.TRS(matrixPosition, Quaternion.LookRotation(direction), new Vector3(m_IndicatorWidth, 1.0f, distance));
            }
            else
            {
                //If the distance is <=0, set a zero-scale matrix at the end position.
                matrix = new Matrix4x4();
                matrix.SetColumn(3, new Vector4(a_EndPosition.x, a_EndPosition.y, a_EndPosition.z, 1));
            }

            // Submits the mesh on layer 0 for this frame only.
            Graphics.DrawMesh(a_Mesh, matrix, a_Material, 0);
        }
    }
}
