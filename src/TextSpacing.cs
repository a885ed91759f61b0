/*
 * Widens the letter spacing of UI text. Each character's quad is shifted right by _textSpacing
 * times its character index, reading the six-vertex triangle stream and writing back to the four
 * stored vertices, with stream slots 0–2 and 4 mapping to vertices 0–2 and 3.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
    //设置Text的间距
    public float _textSpacing = 1;
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }

        //获得顶点的信息
        List<UIVertex> _vertexs = new List<UIVertex>();
        vh.GetUIVertexStream(_vertexs);


        //改变顶点的位置（这里只能操作VertexHelper内存储的顶点）
        int _lenth = vh.currentIndexCount;
        // The loop starts at 6 so the first character stays in place, e.g. with spacing 2 the
        // third character (i / 6 = 2) moves 4 units.
        for (int i = 6; i < _lenth; i++)
        {
            var vertex = _vertexs[i];

            //新的位置
            vertex.position += new Vector3(_textSpacing * (i / 6), 0, 0);

            _vertexs[i] = vertex;
            //旧的顶点为6倍的文本个数
            if (i % 6 <= 2)
            {
                vh.SetUIVertex(vertex, (i / 6) * 4 + (i % 6));
            }
            if (i % 6 == 4)
            {
                vh.SetUIVertex(vertex, (i / 6) * 4 + (i % 6) - 1);
            }
        }

    }
}
