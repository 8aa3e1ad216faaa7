/*
 * Records the material, font, textures, mask tiling, filter mode and triangle indices for one
 * sub-mesh of a SuperTextMesh, taking values from per-character text info where present and the
 * mesh's defaults otherwise; AsMaterial then builds a material from them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SubMeshData
{
	public Material refMat;
	public Font refFont;
	public Texture refTex;
	public Texture refMask;
	public Vector2 maskTiling;
	public List<int> tris = new List<int>();
	public FilterMode refFilter;

	public SubMeshData(SuperTextMesh stm)
	{
		refMat = stm.textMaterial;
		refFont = stm.font;
		refFilter = stm.filterMode;
	}
	public SubMeshData(SuperTextMesh stm, STMTextInfo info)
	{
		refMat = info.materialData != null ? info.materialData.material : stm.textMaterial;
		refFont = info.fontData != null ? info.fontData.font : stm.font;
		if (info.quadData != null)
		{
			if (info.quadData.overrideFilterMode)
				refFilter = info.quadData.filterMode;
			else
				refFilter = stm.filterMode;
		}
		else if (info.fontData != null)
		{
			if (info.fontData.overrideFilterMode)
				refFilter = info.fontData.filterMode;
			else
				refFilter = stm.filterMode;
		}
		else
			refFilter = stm.filterMode;
		refMask = info.textureData != null ? info.textureData.texture : null;
		maskTiling = info.textureData != null ? info.textureData.tiling : Vector2.one;
		// A non-silhouette quad uses its own texture as the mask, replacing any textureData mask.
		if (info.quadData != null && !info.quadData.silhouette)
			refMask = info.quadData.texture;
		refTex = info.quadData != null ? info.quadData.texture : null;
	}

	public Material AsMaterial
	{
		get {
			// Each read of AsMaterial creates a new Material instance.
			Material mat = new Material(refMat.shader);

			mat.CopyPropertiesFromMaterial(refMat);
			// Without a quad texture, the font material's main texture is used.
			mat.SetTexture("_MainTex", refTex ?? refFont.material.mainTexture);
			mat.SetTexture("_MaskTex",refMask);
			mat.SetTextureScale("_MaskTex", maskTiling);
			mat.mainTexture.filterMode = refFilter;
			return mat;
		}
	}

}
