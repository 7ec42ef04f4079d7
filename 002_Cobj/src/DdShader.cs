/*
 * Passes a model's render parameters to the two mesh effects. SetNormalMeshParam uses
 * EffectData[0], and SetSkinMeshParam uses EffectData[1] plus the bone matrices. Both go through
 * SetParam, which sets only parameters the effect declares. If EffectData is null or has too few
 * entries, the call does nothing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace JaldaFen
{
    //3Dモデル描画用シェーダ（0:NormalMesh 1:SkinMesh）
    //引数名 World,View,Projection,LightVec,LightColor,Texture,Bones で渡す。Effect に無い引数は設定しない
    public class DdShader
    {
        public List<Effect> EffectData = null;

        public void SetNormalMeshParam(ModelInstance.RenderParam param)
        {
            if (EffectData == null || EffectData.Count < 1) return;
            SetParam(EffectData[0], param);
        }

        public void SetSkinMeshParam(ModelInstance.RenderParam param)
        {
            if (EffectData == null || EffectData.Count < 2) return;
            SetParam(EffectData[1], param);
            // Bones are set only when the parameters carry bone matrices and the skinned effect
            // has a Bones parameter.
            if (param.MatBone != null && EffectData[1].Parameters["Bones"] != null) EffectData[1].Parameters["Bones"].SetValue(param.MatBone);
        }

        //行列・ライト・テクスチャを渡す
        private void SetParam(Effect ef, ModelInstance.RenderParam param)
        {
            if (ef.Parameters["World"] != null) ef.Parameters["World"].SetValue(param.MatWorld);
            if (ef.Parameters["View"] != null) ef.Parameters["View"].SetValue(param.MatView);
            if (ef.Parameters["Projection"] != null) ef.Parameters["Projection"].SetValue(param.MatProj);
            if (ef.Parameters["LightVec"] != null) ef.Parameters["LightVec"].SetValue(param.LightVec);
            if (ef.Parameters["LightColor"] != null) ef.Parameters["LightColor"].SetValue(param.LightColor);
            // The texture comes from the global texture list by TexNum. If the index is out of
            // range or the slot is empty, Texture is not set and keeps its previous value.
            TexData[] tex = GV.G_Main.SystemTexture;
            if (ef.Parameters["Texture"] != null && tex != null && param.TexNum >= 0 && param.TexNum < tex.Length && tex[param.TexNum] != null)
                ef.Parameters["Texture"].SetValue(tex[param.TexNum].Tex);
        }

        public void End()
        {
            // After this, both setters return at once until EffectData is assigned again.
            EffectData = null;
        }
    }
}
