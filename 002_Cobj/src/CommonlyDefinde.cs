/*
 * Holds shared constants and a vertex layout. CO_CONST names the twelve channel slots (size,
 * position, yaw/pitch/roll, alpha, texture number and a blend flag) that ModelEffect uses to index
 * its keys. SkinnedMesh describes a vertex with a position, a normal, one texture coordinate,
 * three blend weights and four bone indices.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
    public class CO_CONST
    {
        public const int NOCHANGE = -1;

        /// <summary>
        /// Slots 0 to 11 index ModelEffect.Key and the rows of its per-frame buffer.
        /// SetMatrixFromKey interpolates slots below TEXNUM linearly and holds TEXNUM and ISDEST
        /// stepwise, so renumbering these slots changes how each channel is filled.
        /// </summary>
        public static Matrix IDENTITYMAT = Matrix.Identity;
        public static int SIZE_X = 0;
        public static int SIZE_Y = 1;
        public static int SIZE_Z = 2;
        public static int POSI_X = 3;
        public static int POSI_Y = 4;
        public static int POSI_Z = 5;
        public static int ROTATE_YAW = 6;
        public static int ROTATE_PITCH = 7;
        public static int ROTATE_ROLL = 8;
        public static int ALPHA = 9;
        public static int TEXNUM = 10;
        public static int ISDEST = 11;
    }


    /// <summary>
    /// ボーンがバインドされたメッシュの形式
    /// </summary>
    public struct SkinnedMesh : IVertexType
    {
        /// <summary>
        /// ブレンド率を初期化する
        /// </summary>
        public void Init()
        {
            // Only the weights are cleared; the position, normal, texture coordinate and indices
            // keep whatever values they held.
            blend.X = 0; blend.Y = 0;
            blend.Z = 0;
        }

        public Vector3 p;	//位置座標
        public Vector3 n;	//法線ベクトル
        public Vector2 tex1;	//テクスチャ座標
        public Vector3 blend;//ブレンド率
        public Vector4 index;//ボーンインデックス

        /// <summary>
        /// Each offset is the sum of the sizes of the fields before it: 12 bytes per Vector3 and 8
        /// for the Vector2. That gives offsets 0, 12, 24, 32 and 44 and a 60-byte vertex, so the
        /// fields must stay in this order.
        /// </summary>
        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
                               new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
                               new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
                               new VertexElement(24, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
                               new VertexElement(32, VertexElementFormat.Vector3, VertexElementUsage.BlendWeight, 0),
                               new VertexElement(44, VertexElementFormat.Vector4, VertexElementUsage.BlendIndices, 0)
                               );

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }


    }
}
