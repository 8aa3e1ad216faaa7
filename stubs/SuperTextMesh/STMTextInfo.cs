// Stand-in for Super Text Mesh's per-character info (STMTextInfo) and the data assets it points at
// (STMMaterialData, STMFontData, STMQuadData, STMTextureData). A stand-in: plain holders of the
// settings that SubMeshData reads.
using UnityEngine;

public class STMTextInfo
{
    public STMMaterialData materialData;
    public STMFontData fontData;
    public STMQuadData quadData;
    public STMTextureData textureData;
}

public class STMMaterialData
{
    public Material material;
}

public class STMFontData
{
    public Font font;
    public bool overrideFilterMode;
    public FilterMode filterMode;
}

/// <summary>An inline sprite (&lt;quad=name&gt;).</summary>
public class STMQuadData
{
    public Texture texture;
    public bool overrideFilterMode;
    public FilterMode filterMode;
    public bool silhouette;
}

public class STMTextureData
{
    public Texture texture;
    public Vector2 tiling = Vector2.one;
}
