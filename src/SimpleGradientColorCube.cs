/*
 * On start, colors the 24 vertices of the attached mesh, twelve with BottomColor and twelve with
 * TopColor, to form a two-color gradient.
 */
using UnityEngine;

namespace GakeNeko
{
    public class SimpleGradientColorCube : MonoBehaviour
    {
        /// <summary>
        /// 正面の上辺の色を元のTopcolorにする
        /// </summary>
        public Color TopColor = Color.blue;

        /// <summary>
        /// 正面の下辺の色を元のBottomColorにする
        /// </summary>
        public Color BottomColor = Color.cyan;

        /// <summary>
        /// 頂点ごとに色を決定する
        /// </summary>
        private void Start()
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            // The array length must equal the mesh's vertex count, which is 24 for Unity's
            // built-in cube. Each index below is assigned once.
            Color[] colors = new Color[24];
            colors[0] = BottomColor;
            colors[13] = BottomColor;
            colors[23] = BottomColor;
            colors[1] = BottomColor;
            colors[14] = BottomColor;
            colors[16] = BottomColor;
            colors[2] = TopColor;
            colors[8] = TopColor;
            colors[22] = TopColor;
            colors[3] = TopColor;
            colors[9] = TopColor;
            colors[17] = TopColor;
            colors[4] = TopColor;
            colors[10] = TopColor;
            colors[21] = TopColor;
            colors[5] = TopColor;
            colors[11] = TopColor;
            colors[18] = TopColor;
            colors[6] = BottomColor;
            colors[12] = BottomColor;
            colors[20] = BottomColor;
            colors[7] = BottomColor;
            colors[15] = BottomColor;
            colors[19] = BottomColor;

            // Reading filter.mesh gives this object its own mesh instance, so objects sharing the
            // original mesh keep their colors. The colors show only with a shader that uses vertex
            // colors.
            filter.mesh.colors = colors;
        }
    }
}
