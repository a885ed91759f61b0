/*
 * Paints a UI Text with a vertical gradient. ModifyMesh finds the lowest and highest vertex y and
 * maps each vertex's height to 0..1. CenterColor then turns that height into a colour: below
 * center it blends from bottomColor to a midpoint colour, and above it from the midpoint colour to
 * topColor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/TextGradient")]
[RequireComponent(typeof(Text))]
public class UICustomTextGradient : BaseMeshEffect
{
    //控制颜色
    public Color32 topColor = Color.white;
    [Range(0,1f)]
    public float center = 0.5f;
    public Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }
        int count = vh.currentVertCount;
        if (count == 0)
        {
            return;
        }
        List<UIVertex> vertexList = new List<UIVertex>();
        for (int r = 0; r < count; r++)
        {
            UIVertex vertex = new UIVertex();
            vh.PopulateUIVertex(ref vertex, r);
            vertexList.Add(vertex);
        }

        //渐变颜色控制
        float maxY = vertexList[0].position.y;
        float minY = vertexList[0].position.y;
        for (int i = 1; i < count; i++)
        {
            float y = vertexList[i].position.y;
            // else-if is enough here, because the first vertex seeds both bounds and no y can
            // exceed one and fall below the other.
            if (y > maxY)
            {
                maxY = y;
            }
            else if (y < minY)
            {
                minY = y;
            }
        }
        float all = maxY - minY;
        for (int t = 0; t < count; t++)
        {
            UIVertex ve = vertexList[t];
            //这里控制颜色的渐变
            ve.color = CenterColor(bottomColor, topColor, (ve.position.y - minY) / all);
            vh.SetUIVertex(ve, t);
        }
    }

    Color32 CenterColor(Color32 bc, Color32 tc, float time)
    {
        // The lowest and highest vertices take the end colours, so neither branch below divides by
        // zero when center is 0 or 1.
        if (time <= 0) return bc;
        if (time >= 1) return tc;
        // The midpoint colour is always the even blend of the two end colours. center only moves
        // the height at which it is reached.
        Color32 centerColor = Color32.Lerp(bottomColor, topColor, 0.5f);
        Color32 endColor = tc;
        if (time < this.center)
        {
            endColor = Color32.Lerp(bottomColor, centerColor, time / this.center);
        }
        else
        {
            endColor = Color32.Lerp(centerColor, topColor, (time - this.center) / (1 - this.center));
        }
        return endColor;
    }
}
