// Small replacement for the RageSpline vector-shape plug-in (a renderer): it keeps the fill and outline
// colours and the outline width it is given, and counts its mesh rebuilds. Nothing is drawn.
using UnityEngine;

public interface IRageSpline
{
    void SetFillColor1(Color color);
    void SetOutlineColor1(Color color);
    void SetOutlineWidth(float width);
    void RefreshMesh(bool refreshFillTriangulation, bool refreshEdgeTriangulation, bool refreshPhysics);
}

public class RageSpline : MonoBehaviour, IRageSpline
{
    public Color fillColor1 = Color.white;
    public Color outlineColor1 = Color.black;
    public float outlineWidth = 1;
    public int refreshCount;
    public void SetFillColor1(Color color) => fillColor1 = color;
    public void SetOutlineColor1(Color color) => outlineColor1 = color;
    public void SetOutlineWidth(float width) => outlineWidth = width;
    public void RefreshMesh(bool refreshFillTriangulation, bool refreshEdgeTriangulation, bool refreshPhysics) => refreshCount++;
}
