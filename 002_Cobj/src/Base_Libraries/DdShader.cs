using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
    //3Dモデル描画用シェーダ（0:NormalMesh 1:SkinMesh）
    public class DdShader
    {
        public List<Effect> EffectData = null;

        public void SetNormalMeshParam(ModelInstance.RenderParam param) { }
        public void SetSkinMeshParam(ModelInstance.RenderParam param) { }

        public void End()
        {
            EffectData = null;
        }
    }
}
