/*
 * UI mesh effect that tints each vertex of a graphic by height, blending from bottomColor at the
 * lowest vertex to topColor at the highest.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    public Color32 topColor = Color.white;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper helper)
    {
        // Nothing to do when disabled or empty; returning here also keeps the read of vertices[0]
        // below from failing.
        if (!IsActive() || helper.currentVertCount == 0)
            return;

        var vertices = new List<UIVertex>();
        helper.GetUIVertexStream(vertices);

        //fetch lowest and highest Y coordinate
        float bottomY = vertices[0].position.y;
        float topY = vertices[0].position.y;

        for (int i = 1; i < vertices.Count; i++)
        {
            float y = vertices[i].position.y;
            if (y > topY)
            {
                topY = y;
            }
            else if (y < bottomY)
            {
                bottomY = y;
            }
        }

        float height = topY - bottomY;

        // Apply the gradient
        UIVertex v = new UIVertex();
        for (int i = 0; i < helper.currentVertCount; i++)
        {
            helper.PopulateUIVertex(ref v, i);
            // The fraction is 0 at bottomY and 1 at topY: with bottomY 0 and height 40, a vertex
            // at y 10 lands a quarter of the way toward topColor.
            v.color = Color32.Lerp(bottomColor, topColor, (v.position.y - bottomY) / height);
            helper.SetUIVertex(v, i);
        }
    }
}
